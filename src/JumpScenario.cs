/*
 * Reads "name" and, when it is non-empty, asks ScenarioManager to JumpToTag it from inside the
 * error-check callback; IsEnd is always true, so the command completes at once.
 */
using System.Collections.Generic;

public class JumpScenario : ICommand, IPreCommand
{

	public string Tag
	{
		get
		{
			return "jump";
		}
	}

	
	public void PreCommand( Dictionary<string, string> command )
	{
	}

	public void Command( Dictionary<string, string> command )
	{
		string name = CommandController.GetCommand( "name", command, string.Empty );
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( !string.IsNullOrEmpty( name ), "[jump] nameが指定されていません。", ( Condition ) => { if ( Condition ) Core.Base.CachedMonoSingleton<ScenarioManager>.instance.JumpToTag( name ); } );
		
	}


	public bool IsEnd
	{
		get
		{
			return true;
		}
	}



}
