using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

public class ScenarioTests
{
	[Fact]
	public void CommandLinesParseIntoTagAndKeys()
	{
		var controller = new CommandController();
		var command = controller.CommandAnalytics( "@window　active=true  time=0.5 wait // 0.5秒で出す" );
		Assert.Equal( "window", command[ CommandController.TAG_KEY ] );
		Assert.Equal( "true", command[ "active" ] );
		Assert.Equal( "0.5", command[ "time" ] );
		Assert.Equal( string.Empty, command[ "wait" ] );
		Assert.Equal( 4, command.Count );
		Assert.Empty( controller.CommandAnalytics( "おはよう @window" ) );
		Assert.Empty( controller.CommandAnalytics( "// @window active=true" ) );

		Assert.Equal( "1", CommandController.GetCommand( "fade", command, "1" ) );
		Assert.Equal( "0.1", CommandController.GetCommand( "time", controller.CommandAnalytics( "@window time=" ), "0.1" ) );
	}

	static System.Action<string> s_logged;

	static ScenarioManager Start( string script, List<string> errors )
	{
		Engine.Reset();
		Engine.Logged -= s_logged;
		s_logged = ( line ) => { if ( line.StartsWith( "[Error] [Scenario]" ) ) errors.Add( line ); };
		Engine.Logged += s_logged;
		var manager = Engine.SceneObject( "Story" ).AddComponent<ScenarioManager>();
		manager.Play( script );
		Engine.RunFrame();
		return manager;
	}

	[Fact]
	public void TapsStepThroughTheLinesAndJumpSkipsToTheLabel()
	{
		var errors = new List<string>();
		var host = new Host( null, Path.GetTempPath() );
		var manager = Start( "[ミナ]おはよう\n@jump name=next\n飛ばされる\n@label name=next // ここへ\n二行目\n", errors );
		Assert.Contains( "Name \"ミナ\"", host.Dump() );
		Assert.Contains( "Message \"おはよう\"", host.Dump() );
		host.Execute( "tap Touch" );
		Assert.Contains( "Name \"\"", host.Dump() );
		Assert.Contains( "Message \"二行目\"", host.Dump() );
		var log = manager.GetScenarioLog();
		Assert.Equal( new[] { "ミナ", "" }, log.ConvertAll( x => x.name ) );
		Assert.Equal( new[] { "おはよう", "二行目" }, log.ConvertAll( x => x.message ) );
		Assert.Empty( errors );
	}

	[Fact]
	public void ScriptErrorsAreReportedWithTheirLineAndPlayGoesOn()
	{
		var errors = new List<string>();
		var host = new Host( null, Path.GetTempPath() );
		Start( "@nosuch a=1\n@jump\n@jump name=nowhere\n@label\n最後", errors );
		Assert.Equal( 4, errors.Count );
		Assert.Contains( "1行目: [nosuch]", errors[ 0 ] );
		Assert.Contains( "4行目: [label] name", errors[ 1 ] );
		Assert.Contains( "2行目: [jump] name", errors[ 2 ] );
		Assert.Contains( "3行目: [jump] 飛び先がありません。nowhere", errors[ 3 ] );
		Assert.Contains( "Message \"最後\"", host.Dump() );
	}
}
