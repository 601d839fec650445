using System.Collections.Generic;

public class ChangeFace : ICommand, IPreCommand
{

	public string Tag
	{
		get
		{
			return "changeface";
		}
	}

	
	public void PreCommand( Dictionary<string, string> command )
	{
	}

	/// <summary>
	/// Both keys are checked, but the error callbacks do nothing, so a failed key check does not stop
	/// the lookups below; a character that is not found ends the command.
	/// </summary>
	public void Command( Dictionary<string, string> command )
	{

		string resource = CommandController.GetCommand( "resource", command, string.Empty );
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( !string.IsNullOrEmpty( resource ), "[changeface] resourceが指定されていません。", ( Condition ) => { } );
		string change = CommandController.GetCommand( "face", command, string.Empty );
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( !string.IsNullOrEmpty( change ), "[changeface] faceが指定されていません。", ( Condition ) => { } );

		// The resource value is used as the child name of a character object under the chara root.
		var chkTransform = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.Game.Chara.FindChild( resource );
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( chkTransform != null, "[changeface]Not Found CharaName:" + resource, ( Condition ) => { } );
		if ( chkTransform == null ) return;
		var chkCharacter = chkTransform.GetComponent<Character>();
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( chkCharacter != null, "[changeface]Not Found CharaName:" + resource, ( Condition ) => { } );
		if ( chkCharacter == null ) return;
		chkCharacter.ChangeFace( change );
		
	}


	public bool IsEnd
	{
		get
		{
			return true;
		}
	}



}
