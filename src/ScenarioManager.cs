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

	private CommandController m_commandController = new CommandController();

	// 台本（コメントを除いた行）
	private List<string> m_lines = new List<string>();
	// 飛び先の名前と行
	private Dictionary<string, int> m_labels = new Dictionary<string, int>();
	private List<ScenarioLogData> m_log = new List<ScenarioLogData>();

	private string m_scenarioName = string.Empty;
	// 次に読む行（処理中は処理している行の行番号）
	private int m_line;
	private bool m_isPlay;
	private bool m_isWaitTap;
	private ICommand m_waitCommand;

	private Text m_nameText;
	private Text m_messageText;

	// 文字送りの速さ（1秒に出す文字数、ScenarioSaveData.eStorySpeed の順）
	private static readonly float[] CHAR_PER_SEC = { 30f, 15f, 60f };
	private int m_storySpeed;
	// 表示中の行と出し終えた文字数
	private string m_message = string.Empty;
	private float m_shown;

	protected override void OnInitialize()
	{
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
				ScriptErrorCheck( !string.IsNullOrEmpty( name ), "[label] nameが指定されていません。", ( Condition ) => { if ( Condition ) m_labels[ name ] = m_line; } );
				continue;
			}
			ICommand cmd = m_commandController.FindCommand( tag );
			ScriptErrorCheck( cmd != null, "[" + tag + "] そのコマンドはありません。", ( Condition ) => { } );
			if ( cmd is IPreCommand )
			{
				( (IPreCommand)cmd ).PreCommand( command );
			}
		}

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
		if ( m_isWaitTap )
		{
			// 行の文字を保存された速さで出していく
			if ( m_shown < m_message.Length )
			{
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
		while ( m_line < m_lines.Count )
		{
			string line = m_lines[ m_line++ ];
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
			if ( !cmd.IsEnd )
			{
				m_waitCommand = cmd;
				return;
			}
		}

		// 最後まで読んだら結果へ（アルバム・プロローグの終わりも StoryResult が扱う）
		m_isPlay = false;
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
		if ( line[ 0 ] == '[' && close > 0 )
		{
			name = line.Substring( 1, close - 1 ).Trim();
			message = line.Substring( close + 1 ).Trim();
		}
		m_nameText.text = name;
		m_message = message;
		m_shown = 0;
		m_messageText.text = string.Empty;
		m_log.Add( new ScenarioLogData( name, message ) );
	}

	private void OnTouch()
	{
		// 文字を出している途中なら行を出し切る
		if ( m_shown < m_message.Length )
		{
			m_shown = m_message.Length;
			m_messageText.text = m_message;
			return;
		}
		m_isWaitTap = false;
	}

	/// <summary>
	/// 台本の「@label name=…」の次の行へ飛ぶ
	/// </summary>
	public void JumpToTag( string tag )
	{
		int line;
		bool found = m_labels.TryGetValue( tag, out line );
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
		return m_log;
	}
}
