/*
 * Changes to the scene named by "name" with the transition from "effect", keeping the current
 * scene stack through ChangeType.CurrentStack. IsEnd is always true, so the script moves on at
 * once; without a name, only the script error check runs.
 */
using System.Collections.Generic;

public class AddScene : ICommand, IPreCommand
{

	public string Tag
	{
		get
		{
			return "AddScene";
		}
	}


	public void PreCommand( Dictionary<string, string> command )
	{
	}

	public void Command( Dictionary<string, string> command )
	{
		string name = CommandController.GetCommand( "name", command, string.Empty );
		string effect = CommandController.GetCommand( "effect", command, ((int)Core.Scene.ChangeSceneManager.eChangeType.DEFAULT).ToString() );
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( !string.IsNullOrEmpty( name ), "[AddScene] nameが指定されていません。", ( Condition ) =>
		{
			if ( Condition )
			{
				// effect must be an integer in Int16 range or Convert throws; the enum cast
				// accepts any number, e.g. "2" becomes eChangeType value 2, and the default string
				// parses back to DEFAULT.
				int intEffect = System.Convert.ToInt16( effect );
				var enumEffect = ( Core.Scene.ChangeSceneManager.eChangeType )intEffect;
				Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene( name, enumEffect, SceneManager.ChangeType.CurrentStack, true );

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
