/*
 * Tests the story script player. CommandController turns an "@tag key=value" line into a
 * dictionary. Play boots an offline game, loads the 04_Story prefab, hooks the engine log to
 * collect scenario errors and exceptions, and starts a script. Each test then drives that script
 * with virtual-clock waits, taps and dumps of the scene tree. The log handler is static, shared
 * state: Play removes the previous handler before adding its own, so only the newest errors list
 * receives lines.
 */
using System.Collections.Generic;
using System.Globalization;
using Core.Sound;
using Player;
using UnityEngine;
using Xunit;

public class ScenarioTests
{
	[Fact]
	public void CommandLinesParseIntoTagAndKeys()
	{
		var controller = new CommandController();
		// The tag is followed by a full-width space, keys are split by double spaces, and a
		// trailing // remark follows. The asserts show that these spaces all separate keys and the
		// remark is dropped. A key without "=" maps to an empty string, so the count is 4: the tag
		// plus three keys.
		var command = controller.CommandAnalytics( "@window　active=true  time=0.5 wait // 0.5秒で出す" );
		Assert.Equal( "window", command[ CommandController.TAG_KEY ] );
		Assert.Equal( "true", command[ "active" ] );
		Assert.Equal( "0.5", command[ "time" ] );
		Assert.Equal( string.Empty, command[ "wait" ] );
		Assert.Equal( 4, command.Count );
		// Only a line that starts with @ is a command; text before the @, or a leading //, yields
		// an empty dictionary.
		Assert.Empty( controller.CommandAnalytics( "おはよう @window" ) );
		Assert.Empty( controller.CommandAnalytics( "// @window active=true" ) );

		// GetCommand falls back to the default both for a missing key and, as the next call shows,
		// for a key given with an empty value.
		Assert.Equal( "1", CommandController.GetCommand( "fade", command, "1" ) );
		Assert.Equal( "0.1", CommandController.GetCommand( "time", controller.CommandAnalytics( "@window time=" ), "0.1" ) );
	}

	/// <summary>
	/// Kept between tests so Play can unhook the previous test's handler; otherwise every earlier
	/// errors list would keep receiving lines.
	/// </summary>
	static System.Action<string> s_logged;

	/// <summary>
	/// 起動したゲームに 04_Story を置いて台本を再生する。スクリプトエラーと例外は errors に
	/// </summary>
	static Host Play( string script, List<string> errors, System.Action<ScenarioManager> setup = null )
	{
		var host = TestGame.Offline();
		host.Wait( 1f );	// the first scene's change to 00_Logo ends
		Engine.Logged -= s_logged;
		// For scenario errors this drops the "[Error] [Scenario] " prefix and the word after it,
		// keeping the text from the next character on; exception lines are kept whole.
		s_logged = ( line ) => { if ( line.StartsWith( "[Error] [Scenario]" ) ) errors.Add( line.Substring( line.IndexOf( ' ', "[Error] [Scenario] ".Length ) + 1 ) ); else if ( line.StartsWith( "[Exception]" ) ) errors.Add( line ); };
		Engine.Logged += s_logged;
		var manager = ( (GameObject)Object.Instantiate( Resources.Load( "Scene/04_Story" ) ) ).GetComponent<ScenarioManager>();
		if ( setup != null ) setup( manager );
		manager.Play( script );
		// One frame lets the script start before the caller inspects the stage.
		Engine.RunFrame();
		return host;
	}

	[Fact]
	public void TapsStepThroughTheLinesAndJumpSkipsToTheLabel()
	{
		var errors = new List<string>();
		// The jump to the label skips "飛ばされる", so only two lines reach the log.
		var host = Play( "[ミナ]おはよう\n@jump name=next\n飛ばされる\n@label name=next // ここへ\n二行目\n", errors );
		Assert.Contains( "Name \"ミナ\"", host.Dump() );
		host.Wait( 0.5f );
		Assert.Contains( "Message \"おはよう\"", host.Dump() );
		host.Execute( "tap Touch" );
		host.Wait( 0.5f );
		// A line without a [name] prefix clears the name box.
		Assert.Contains( "Name \"\"", host.Dump() );
		Assert.Contains( "Message \"二行目\"", host.Dump() );
		var log = ScenarioManager.instance.GetScenarioLog();
		Assert.Equal( new[] { "ミナ", "" }, log.ConvertAll( x => x.name ) );
		Assert.Equal( new[] { "おはよう", "二行目" }, log.ConvertAll( x => x.message ) );
		Assert.Empty( errors );
	}

	[Fact]
	public void MissingKeysAndTagsAreReportedWithTheirLineAndPlayGoesOn()
	{
		var errors = new List<string>();
		// Every line but the last is a faulty command; play must report each one and still reach
		// "最後".
		var host = Play( "@nosuch a=1\n@jump\n@jump name=nowhere\n@label\n@AddScene effect=1\n@JumpScene\n@del time=0\n@del name=nosuch time=0\n@changeface resource=nosuch face=0102\n最後", errors );
		host.Wait( 0.1f );
		Assert.Equal( new[]
		{
			"1行目: [nosuch] そのコマンドはありません。",
			"4行目: [label] nameが指定されていません。",
			"2行目: [jump] nameが指定されていません。",
			"3行目: [jump] 飛び先がありません。nowhere",
			"5行目: [AddScene] nameが指定されていません。",
			"6行目: [JumpScene] nameが指定されていません。",
			"7行目: [del] nameが指定されていません。",
			"8行目: [del] Not Show Image. nosuch",
			"9行目: [changeface]Not Found CharaName:nosuch",
		}, errors );
		host.Wait( 0.5f );
		Assert.Contains( "Message \"最後\"", host.Dump() );
		// The AddScene and JumpScene lines had no name, so no scene change was started.
		Assert.False( SceneManager.instance.IsChange );
	}

	[Fact]
	public void WindowAndSystemButtonsSlideInAndOut()
	{
		var culture = CultureInfo.CurrentCulture;
		// Under de-DE, "0.2" must still be read as 0.2 seconds; otherwise the slides would take
		// the wrong time.
		CultureInfo.CurrentCulture = new CultureInfo( "de-DE" );	// a device whose numbers take a decimal comma
		var errors = new List<string>();
		var host = Play( "@window active=false time=0.2\n@systembutton other=false option=false\n隠れた\n@window active=true time=0.2\n@systembutton other=true option=true time=0.2\n出た", errors );
		var ui = ScenarioManager.instance.UI;
		var window = (RectTransform)ui.textbox.parent;
		var option = (RectTransform)ui.canvas.Find( "option" );
		host.Wait( 1f );
		// The hidden text window rests exactly its own height below its shown position.
		Assert.Equal( new Vector2( 0, -window.sizeDelta.y ), window.anchoredPosition );
		Assert.Equal( new Vector2( 0, 300 ), ( (RectTransform)ui.Other ).anchoredPosition );
		Assert.Equal( new Vector2( -53.5f, 42 ), option.anchoredPosition );
		Assert.Contains( "Message \"隠れた\"", host.Dump() );
		host.Execute( "tap Touch" );
		host.Wait( 0.1f );
		Assert.DoesNotContain( "出た", host.Dump() );
		host.Wait( 0.5f );
		Assert.Equal( Vector2.zero, window.anchoredPosition );
		Assert.Equal( Vector2.zero, ( (RectTransform)ui.Other ).anchoredPosition );
		Assert.Equal( new Vector2( -53.5f, -42 ), option.anchoredPosition );
		Assert.Contains( "Message \"出た\"", host.Dump() );
		Assert.Empty( errors );
		CultureInfo.CurrentCulture = culture;
	}

	[Fact]
	public void FadingCommandsHoldTheScriptUntilTheirTimeHasPassed()
	{
		var errors = new List<string>();
		var host = Play( "@bgmstop fade=0.2\n@clearbg time=0.5\n終わり", errors, ( manager ) =>
		{
			// Setup runs before manager.Play, so music is already playing when @bgmstop is read.
			Core.Base.MonoSingleton<SoundManager>.instance.bgmPlay( BGMID.MENU );
			manager.NOW_BGM_NAME = "bgm_menu";
		} );
		var ui = ScenarioManager.instance.UI;
		// @bgmstop clears the current BGM name at once, within the first frame.
		Assert.Equal( string.Empty, ScenarioManager.instance.NOW_BGM_NAME );
		host.Wait( 0.25f );
		// At 0.25 s into the 0.5 s clear, both backgrounds are near half alpha; the 0.3–0.7 range
		// allows for frame steps.
		Assert.InRange( ui.bg.NowBG.canvasRenderer.GetAlpha(), 0.3f, 0.7f );
		Assert.InRange( ui.bg.NextBG.canvasRenderer.GetAlpha(), 0.3f, 0.7f );
		Assert.DoesNotContain( "終わり", host.Dump() );
		host.Wait( 0.5f );
		Assert.Equal( 0f, ui.bg.NowBG.canvasRenderer.GetAlpha() );
		Assert.Contains( "Message \"終わり\"", host.Dump() );
		Assert.DoesNotContain( "[playing", host.Dump() );
		Assert.Empty( errors );
	}
}
