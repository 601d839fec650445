/*
 * Changes to the scene named by "name" with the "effect" transition, as AddScene does but with
 * ChangeType.ALLDestory. effect must parse as an Int16, or Convert throws. IsEnd is always true,
 * so the script does not wait for the change.
 */
using System.Collections.Generic;

public class JumpScene : ICommand, IPreCommand
{

	public string Tag
	{
		get
		{
			return "JumpScene";
		}
	}

	
	public void PreCommand( Dictionary<string, string> command )
	{
	}

	public void Command( Dictionary<string, string> command )
	{
		string name = CommandController.GetCommand( "name", command, string.Empty );
		// The default is DEFAULT's integer written as a string, so parsing it back gives DEFAULT.
		string effect = CommandController.GetCommand( "effect", command, ((int)Core.Scene.ChangeSceneManager.eChangeType.DEFAULT).ToString() );
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( !string.IsNullOrEmpty( name ), "[JumpScene] nameが指定されていません。", ( Condition ) => 
			{ 
				if ( Condition ) 
				{
					int intEffect = System.Convert.ToInt16(effect);
					var enumEffect = ( Core.Scene.ChangeSceneManager.eChangeType )intEffect;
					Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene( name, enumEffect, SceneManager.ChangeType.ALLDestory, true); 

				}
			} );
		
	}


	public bool IsEnd
	{
		get
		{
			return true;
		}
	}



}
