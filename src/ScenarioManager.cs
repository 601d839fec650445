/*
 * Plays a text script. Play strips comments, records label lines and calls PreCommand for
 * commands, then Update drives Step. Step shows message lines and waits for a tap, or runs command
 * lines and waits while IsEnd is false. Stage commands load assets from bundles and finish through
 * an end callback. LoadScenario supplies the script after preparing its bundles. Reaching the end
 * changes to the result scene, or to the script-check scene when Utiles.ScriptCheck is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

/// <summary>
/// シナリオ再生（04_Story のルートにある）
/// 台本のメッセージ行はテキストボックスに出してタップで次へ、コマンド行はタグのコマンドを実行して
/// IsEnd になるまで待つ。「@label name=…」の行は jump の飛び先
/// </summary>
public class ScenarioManager : CachedMonoSingleton<ScenarioManager>
{
	/// <summary>
	/// ゲーム側のオブジェクト
	/// </summary>
	public class GameObjects
	{
		// キャラクターの親（子の名前がリソース名）
		public Transform Chara;
	}

	/// <summary>
	/// 背景
	/// </summary>
	public class BGObjects
	{
		public Image NowBG;
		public Image NextBG;
	}

	/// <summary>
	/// UI 側のオブジェクト
	/// </summary>
	public class UIObjects
	{
		public Transform canvas;
		public BGObjects bg;
		// 表示中の画像の親（子の名前が画像名）
		public Transform obj;
		// 名前とメッセージ（親がメッセージウィンドウ）
		public Transform textbox;
		// システムボタンのパネル
		public Transform Other;
	}

	/// <summary>
	/// 飛び先の行のタグ
	/// </summary>
	public const string LABEL_TAG = "label";

	public GameObjects Game { get; private set; }
	public UIObjects UI { get; private set; }

	/// <summary>
	/// 再生中の BGM 名
	/// </summary>
	public string NOW_BGM_NAME = string.Empty;

	/// <summary>
	/// ストーリーメニュー（オプションボタンで開く）
	/// </summary>
	public StoryMenu storyMenuPop;

	/// <summary>
	/// Holds every tag registered in OnInitialize. Play and Step look commands up here by tag.
	/// </summary>
	private CommandController m_commandController = new CommandController();

	// 台本（コメントを除いた行）
	private List<string> m_lines = new List<string>();
	// 飛び先の名前と行
	private Dictionary<string, int> m_labels = new Dictionary<string, int>();
	/// <summary>
	/// Every message shown since the last Play, in order.
	/// </summary>
	private List<ScenarioLogData> m_log = new List<ScenarioLogData>();

	private string m_scenarioName = string.Empty;
	// 次に読む行（処理中は処理している行の行番号）
	private int m_line;
	/// <summary>
	/// False until Play finishes scanning, and again once the last line is passed.
	/// </summary>
	private bool m_isPlay;
	/// <summary>
	/// True while a shown message waits for a tap; Update then only reveals its characters.
	/// </summary>
	private bool m_isWaitTap;
	/// <summary>
	/// A command left unfinished by Step. Update waits for its IsEnd before stepping again.
	/// </summary>
	private ICommand m_waitCommand;

	private Text m_nameText;
	private Text m_messageText;

	// 文字送りの速さ（1秒に出す文字数、ScenarioSaveData.eStorySpeed の順）
	private static readonly float[] CHAR_PER_SEC = { 30f, 15f, 60f };
	/// <summary>
	/// Index into CHAR_PER_SEC from the saved StorySpeed, so it must be 0, 1 or 2.
	/// </summary>
	private int m_storySpeed;
	// 表示中の行と出し終えた文字数
	private string m_message = string.Empty;
	/// <summary>
	/// A float so fractional progress accumulates across frames; it is truncated when cutting the
	/// text.
	/// </summary>
	private float m_shown;

	protected override void OnInitialize()
	{
		// Children are found by fixed paths, so the prefab must keep these names.
		Transform canvas = transform.Find( "UI/Canvas" );
		Game = new GameObjects { Chara = transform.Find( "Game/Chara" ) };
		UI = new UIObjects
		{
			canvas = canvas,
			bg = new BGObjects
			{
				NowBG = canvas.Find( "BG/NowBG" ).GetComponent<Image>(),
				NextBG = canvas.Find( "BG/NextBG" ).GetComponent<Image>(),
			},
			obj = canvas.Find( "Obj" ),
			textbox = canvas.Find( "Window/TextBox" ),
			Other = canvas.Find( "Other" ),
		};
		m_nameText = UI.textbox.Find( "Name" ).GetComponent<Text>();
		m_messageText = UI.textbox.Find( "Message" ).GetComponent<Text>();

		// 画面のタップで次へ
		canvas.Find( "Touch" ).GetComponent<Button>().onClick.AddListener( OnTouch );
		// オプションボタンでストーリーメニュー
		canvas.Find( "option" ).GetComponent<Button>().onClick.AddListener( OpenStoryMenu );

		m_commandController.AddCommand( new AddScene() );
		m_commandController.AddCommand( new JumpScene() );
		m_commandController.AddCommand( new JumpScenario() );
		m_commandController.AddCommand( new ChangeFace() );
		m_commandController.AddCommand( new BgmStop() );
		m_commandController.AddCommand( new ClearBG() );
		m_commandController.AddCommand( new DelImg() );
		m_commandController.AddCommand( new MessageWindow() );
		m_commandController.AddCommand( new SystemButton() );
		// 舞台に出すもの（resource のバンドルから）と選択肢。出し終えるか選ぶまで次へ進まない
		m_commandController.AddCommand( new StageCommand( "chara", ShowChara ) );
		m_commandController.AddCommand( new StageCommand( "img", ShowImage ) );
		m_commandController.AddCommand( new StageCommand( "bg", ShowBG ) );
		m_commandController.AddCommand( new StageCommand( "bgm", PlayBgm ) );
		m_commandController.AddCommand( new StageCommand( "select", ShowSelect ) );
	}

	/// <summary>
	/// 処理（終わったら end を呼ぶ）をタグで登録するコマンド
	/// </summary>
	private class StageCommand : ICommand
	{
		private System.Action<Dictionary<string, string>, System.Action> m_command;

		public StageCommand( string tag, System.Action<Dictionary<string, string>, System.Action> command )
		{
			Tag = tag;
			m_command = command;
			// Starts finished, so a stage command that never ran cannot hold up Update.
			IsEnd = true;
		}

		public string Tag { get; private set; }

		public bool IsEnd { get; private set; }

		public void Command( Dictionary<string, string> command )
		{
			// Set before the call, so an end callback that runs synchronously still leaves IsEnd
			// true.
			IsEnd = false;
			m_command( command, () => IsEnd = true );
		}
	}

	/// <summary>
	/// 「@chara resource=…」キャラクターを Game.Chara の下にリソース名で出す
	/// </summary>
	private void ShowChara( Dictionary<string, string> command, System.Action end )
	{
		string resource = CommandController.GetCommand( "resource", command, string.Empty );
		CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter( resource, ( chara ) =>
		{
			chara.name = resource;
			chara.transform.SetParent( Game.Chara, false );
			end();
		} );
	}

	/// <summary>
	/// 「@img name=… resource=…」画像を UI.obj の下に名前で出す（del で消す）
	/// </summary>
	private void ShowImage( Dictionary<string, string> command, System.Action end )
	{
		CachedMonoSingleton<AssetBundleManager>.instance.LoadSprite( CommandController.GetCommand( "resource", command, string.Empty ), ( sprite ) =>
		{
			Image image = new GameObject( CommandController.GetCommand( "name", command, string.Empty ) ).AddComponent<Image>();
			image.sprite = sprite;
			image.transform.SetParent( UI.obj, false );
			end();
		} );
	}

	/// <summary>
	/// 「@bg resource=…」背景を出す（clearbg で消す）
	/// </summary>
	private void ShowBG( Dictionary<string, string> command, System.Action end )
	{
		CachedMonoSingleton<AssetBundleManager>.instance.LoadSprite( CommandController.GetCommand( "resource", command, string.Empty ), ( sprite ) =>
		{
			UI.bg.NowBG.sprite = sprite;
			// Duration 0 makes NowBG fully opaque at once in case it was faded out.
			UI.bg.NowBG.CrossFadeAlpha( 1, 0, false );
			end();
		} );
	}

	/// <summary>
	/// 「@bgm resource=…」BGM を流す（bgmstop で止める）
	/// </summary>
	private void PlayBgm( Dictionary<string, string> command, System.Action end )
	{
		string resource = CommandController.GetCommand( "resource", command, string.Empty );
		CachedMonoSingleton<LoadAssetBundle>.instance.LoadBGMInfo( resource, ( bgm ) =>
		{
			MonoSingleton<Core.Sound.SoundManager>.instance.bgmPlay( bgm, 1f, false, 0.8f, true );
			NOW_BGM_NAME = resource;
			end();
		} );
	}

	/// <summary>
	/// 「@select left=… leftjump=… right=… rightjump=…」二つの選択肢をボタンで出し、選んだ方（scenario_info_type）を
	/// 保存データの SelectType と AnswerList に書いて、その飛び先へ
	/// </summary>
	private void ShowSelect( Dictionary<string, string> command, System.Action end )
	{
		Transform select = UI.canvas.Find( "Select" );
		select.gameObject.SetActive( true );
		m_nameText.text = string.Empty;
		m_messageText.text = CommonText.STORY_SELECT_MESSAGE;
		// One loop sets up both buttons. The left or right key supplies the label text and, with a
		// jump suffix, the label to go to.
		foreach ( scenario_info_type option in new[] { scenario_info_type.OPTION_LEFT, scenario_info_type.OPTION_RIGHT } )
		{
			string key = option == scenario_info_type.OPTION_LEFT ? "left" : "right";
			Transform button = select.Find( key );
			button.Find( "Text" ).GetComponent<Text>().text = CommandController.GetCommand( key, command, string.Empty );
			// The same buttons are reused by every select command, so older listeners are removed
			// first.
			button.GetComponent<Button>().onClick.RemoveAllListeners();
			button.GetComponent<Button>().onClick.AddListener( () =>
			{
				select.gameObject.SetActive( false );
				var saveData = new ScenarioSaveData();
				saveData.Load( Core.Save.eSaveUnitType.System );
				saveData.SelectType = (int)option;
				// Builds a comma-separated history: an empty list becomes the chosen value alone,
				// otherwise a comma and the value are appended.
				saveData.AnswerList += ( string.IsNullOrEmpty( saveData.AnswerList ) ? string.Empty : "," ) + (int)option;
				saveData.Save( Core.Save.eSaveUnitType.System );
				// Jumps before end so the next Step starts after the chosen label.
				JumpToTag( CommandController.GetCommand( key + "jump", command, string.Empty ) );
				end();
			} );
		}
	}

	/// <summary>
	/// EpisodeManager が保存データに書いたエピソードの台本を、使うアセットを落としてから読み込み、loaded に渡す
	/// （バンドルから。スクリプトチェックではサーバーの台本を直接）
	/// </summary>
	public IEnumerator LoadScenario( System.Action<string> loaded )
	{
		var saveData = new ScenarioSaveData();
		saveData.Load( -1 );
		m_scenarioName = saveData.ScenarioName;
		ApplyOption( saveData );

		// 台本の使うアセットバンドルを先に落とす
		bool checkEnd = false;
		// CheckScenario calls back when the bundles are ready, and the coroutine polls the flag
		// each frame.
		new CheckScenario( this, m_commandController ).CheckAssetBundle( Utiles.ConvertToAssetBundleName( m_scenarioName ), () => checkEnd = true );
		while ( !checkEnd )
		{
			yield return null;
		}

		string script = null;
		if ( Utiles.ScriptCheck )
		{
			NetworkManager.Instance.GetScenario( ( text ) => script = text, RestAPI.GetScenarioUrl( Utiles.ConvertToAssetBundleName( m_scenarioName ) ) );
		}
		else
		{
			CachedMonoSingleton<AssetBundleManager>.instance.LoadScenario( m_scenarioName, ( text ) => script = text );
		}
		// Waits until a callback sets script. GetScenario's empty string on failure also ends the
		// wait.
		while ( script == null )
		{
			yield return null;
		}
		loaded( script );
	}

	/// <summary>
	/// 台本を再生する
	/// 再生前に飛び先を集め、各コマンド行の PreCommand を呼ぶ
	/// </summary>
	public void Play( string script )
	{
		m_lines.Clear();
		m_labels.Clear();
		m_log.Clear();
		// Blank lines are kept too, so list index plus one equals the script's line number.
		foreach ( string line in script.Split( '\n' ) )
		{
			m_lines.Add( CommandController.CutComment( line ) );
		}

		for ( m_line = 1; m_line <= m_lines.Count; m_line++ )
		{
			string line = m_lines[ m_line - 1 ];
			if ( !CommandController.IsCommand( line ) )
			{
				continue;
			}
			var command = m_commandController.CommandAnalytics( line );
			string tag = CommandController.GetCommand( CommandController.TAG_KEY, command, string.Empty );
			if ( tag == LABEL_TAG )
			{
				string name = CommandController.GetCommand( "name", command, string.Empty );
				// A repeated name keeps the line of its last label.
				ScriptErrorCheck( !string.IsNullOrEmpty( name ), "[label] nameが指定されていません。", ( Condition ) => { if ( Condition ) m_labels[ name ] = m_line; } );
				continue;
			}
			ICommand cmd = m_commandController.FindCommand( tag );
			// Unknown tags are only logged here; Step skips them during play.
			ScriptErrorCheck( cmd != null, "[" + tag + "] そのコマンドはありません。", ( Condition ) => { } );
			if ( cmd is IPreCommand )
			{
				( (IPreCommand)cmd ).PreCommand( command );
			}
		}

		// Back to index 0 so playback starts at the first line.
		m_line = 0;
		m_isWaitTap = false;
		m_waitCommand = null;
		m_isPlay = true;
	}

	void Update()
	{
		if ( !m_isPlay )
		{
			return;
		}
		// 実行中のコマンドが終わるまで待つ
		if ( m_waitCommand != null )
		{
			if ( !m_waitCommand.IsEnd )
			{
				return;
			}
			m_waitCommand = null;
		}
		// Step is not called while waiting, so the script only advances after OnTouch clears the
		// flag.
		if ( m_isWaitTap )
		{
			// 行の文字を保存された速さで出していく
			if ( m_shown < m_message.Length )
			{
				// At speed index 0 (30 per second), a 60-character line takes 2 seconds to appear.
				m_shown = Mathf.Min( m_message.Length, m_shown + Time.deltaTime * CHAR_PER_SEC[ m_storySpeed ] );
				m_messageText.text = m_message.Substring( 0, (int)m_shown );
			}
			return;
		}
		Step();
	}

	/// <summary>
	/// メッセージ行か終わらないコマンドまで進める
	/// </summary>
	private void Step()
	{
		// m_line advances before a line is handled, so during a command it already points at the
		// next line, and JumpToTag can replace it.
		while ( m_line < m_lines.Count )
		{
			string line = m_lines[ m_line++ ];
			// Empty lines are skipped without stopping.
			if ( line.Length == 0 )
			{
				continue;
			}
			if ( !CommandController.IsCommand( line ) )
			{
				ShowMessage( line );
				m_isWaitTap = true;
				return;
			}

			var command = m_commandController.CommandAnalytics( line );
			ICommand cmd = m_commandController.FindCommand( CommandController.GetCommand( CommandController.TAG_KEY, command, string.Empty ) );
			// 飛び先の行と未定義のコマンド（再生前に報告済み）は読み飛ばす
			if ( cmd == null )
			{
				continue;
			}
			cmd.Command( command );
			// A command that finishes synchronously lets the loop continue to the next line in the
			// same frame.
			if ( !cmd.IsEnd )
			{
				m_waitCommand = cmd;
				return;
			}
		}

		// 最後まで読んだら結果へ（アルバム・プロローグの終わりも StoryResult が扱う）
		m_isPlay = false;
		// m_isPlay was cleared just above, so Update does not call Step again during the scene
		// change.
		CachedMonoSingleton<SceneManager>.instance.ChangeScene( Utiles.ScriptCheck ? SceneList.eScene._ScriptCheck : SceneList.eScene._StoryResult, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true );
	}

	/// <summary>
	/// 「[名前]メッセージ」の名前は名前欄に、メッセージはテキストボックスとログに
	/// </summary>
	private void ShowMessage( string line )
	{
		string name = string.Empty;
		string message = line;
		int close = line.IndexOf( ']' );
		// Splits only when the line starts with '[' and has a ']', so "[Guide] Hello" gives the
		// name Guide and the message Hello.
		if ( line[ 0 ] == '[' && close > 0 )
		{
			name = line.Substring( 1, close - 1 ).Trim();
			message = line.Substring( close + 1 ).Trim();
		}
		m_nameText.text = name;
		m_message = message;
		// Resets the reveal; Update shows the message from zero characters.
		m_shown = 0;
		m_messageText.text = string.Empty;
		m_log.Add( new ScenarioLogData( name, message ) );
	}

	private void OnTouch()
	{
		// 文字を出している途中なら行を出し切る
		if ( m_shown < m_message.Length )
		{
			// The first tap completes the line, and the next tap advances.
			m_shown = m_message.Length;
			m_messageText.text = m_message;
			return;
		}
		// Only clears the wait; the next Update calls Step.
		m_isWaitTap = false;
	}

	/// <summary>
	/// 台本の「@label name=…」の次の行へ飛ぶ
	/// </summary>
	public void JumpToTag( string tag )
	{
		int line;
		bool found = m_labels.TryGetValue( tag, out line );
		// A missing label only logs and leaves m_line unchanged, so playback continues after the
		// current line.
		ScriptErrorCheck( found, "[jump] 飛び先がありません。" + tag, ( Condition ) => { if ( Condition ) m_line = line; } );
	}

	/// <summary>
	/// 台本の誤りの確認
	/// 条件が false なら行番号つきでエラーを出す。結果は callback に渡す
	/// </summary>
	public void ScriptErrorCheck( bool condition, string message, System.Action<bool> callback )
	{
		if ( !condition )
		{
			// During playback m_line has already been incremented, so it equals the current line's
			// 1-based number, matching the numbers used in Play.
			Debug.LogError( string.Format( "[Scenario] {0} {1}行目: {2}", m_scenarioName, m_line, message ) );
		}
		if ( callback != null )
		{
			callback( condition );
		}
	}

	/// <summary>
	/// 各種設定（字幕背景の濃さ、文字送りの速さ）を反映する（読み込み時と各種設定を閉じた時）
	/// </summary>
	public void ApplyOption( ScenarioSaveData saveData )
	{
		// Sets only the renderer alpha of the text box's parent Image, the window background.
		UI.textbox.parent.GetComponent<Image>().canvasRenderer.SetAlpha( saveData.BgAlpha );
		m_storySpeed = saveData.StorySpeed;
	}

	/// <summary>
	/// ストーリーメニューを開く（閉じるボタンで物語に戻る）
	/// </summary>
	public void OpenStoryMenu()
	{
		UIPopupWindow.Open( CommonText.STORY_MENU_TEXT, storyMenuPop, null, true );
	}

	/// <summary>
	/// ここまでに読んだメッセージ
	/// </summary>
	public List<ScenarioLogData> GetScenarioLog()
	{
		// Returns the live list, which keeps growing during playback and is cleared by the next
		// Play.
		return m_log;
	}
}
