/// <summary>
/// Holds the app's fixed Japanese UI text as compile-time string constants, grouped into regions by
/// screen: buttons, story and missions, network errors, shop, presents, news, character select,
/// album, invitations, login bonus, items, support and name entry, and the tutorial. Many values
/// are composite format strings whose {0}, {1} placeholders are filled in index order by
/// String.Format-style calls. Some also embed &lt;color&gt; rich-text tags, \n breaks or full-width
/// spaces, so the component that shows them must handle those. Because every member is const, C#
/// copies each value into the calling code at compile time, so an edited string only takes effect
/// in assemblies rebuilt against this class. The class is static and has no state, so the order of
/// access never matters.
/// </summary>
public static class CommonText
{
    #region Button
    /// <summary>
    /// Button captions with no placeholders, so they can be assigned straight to a label without
    /// formatting.
    /// </summary>
    public const string COMMON_BUTTON_OK = "OK";
    public const string COMMON_BUTTON_DECIDE = "決定";
    public const string COMMON_BUTTON_CANCEL = "キャンセル";
    public const string COMMON_BUTTON_YES = "はい";
    public const string COMMON_BUTTON_NO = "いいえ";
    public const string COMMON_BUTTON_CLOSE = "閉じる";
    public const string COMMON_BUTTON_BACKTITLE = "タイトルに戻る";
    public const string COMMON_BUTTON_RETRY = "リトライ";
    public const string COMMON_BUTTON_UPDATE = "更新する";
    /// <summary>
    /// The two legal-notice captions here are single-line. SUPPORT_BUTTON_PAYMENT and
    /// SUPPORT_BUTTON_COMMERCIAL further down carry the same wording split by \n for narrower
    /// buttons.
    /// </summary>
    public const string COMMON_BUTTON_SHOUTORIHIKI = "特定商取引法に基づく表記";
    public const string COMMON_BUTTON_SIKINKESSAI = "資金決済法に基づく表示";
    public const string COMMON_BUTTON_BACK = "戻る";

    #endregion

    #region Send To

    /// <summary>
    /// A bare recipient address rather than a mailto: URI, so a caller that builds a mail link must
    /// add the scheme itself.
    /// </summary>
    public const string COMMON_SENDMAIL_TO = "support@mail.example";

    #endregion

    #region Common

    /// <summary>
    /// One numeric argument with a lowercase suffix: 150 gives "150pt". COMMON_POINT_TEXT_CAPITA
    /// differs only in the capital P and gives "150Pt".
    /// </summary>
    public const string COMMON_POINT_TEXT = "{0}pt";
    public const string COMMON_POINT_TEXT_CAPITA = "{0}Pt";
    /// <summary>
    /// Counter suffixes. COMMON_TTEXT_PRICE_CHANGE turns 3 into "3個", and COMMON_TTEXT_PRICE_YEN
    /// turns 480 into "480円".
    /// </summary>
    public const string COMMON_TTEXT_PRICE_CHANGE = "{0}個";
    public const string COMMON_TTEXT_PRICE_YEN = "{0}円";
    /// <summary>
    /// The % here is a literal character. The argument is not scaled, so 25 gives "25%", unlike the
    /// "P" numeric format specifier, which would multiply by 100.
    /// </summary>
    public const string COMMON_TTEXT_PERCENT = "{0}%";
    public const string COMMON_VIBRATION_TEXT = "バイブレーション";
    public const string COMMON_TEXT_PRICE = "価格";
    public const string COMMON_TEXT_STORY_TICKET = "ストーリーチケット";
    public const string COMMON_TEXT_SUPPORT = "サポート";
    public const string COMMON_TEXT_CONTACT = "お問い合わせ";
    public const string COMMON_TEXT_RIGHT_NOTATION = "権利表記";
    public const string COMMON_TEXT_TERMS_OF_USE_MSG = "利用規約に同意して下さい。";
    public const string COMMON_TEXT_PRIVACY_POLICY = "プライバシーポリシー";
    public const string COMMON_TEXT_HELP = "ヘルプ";
    public const string COMMON_TEXT_TERMS_OF_USE = "利用規約";
    public const string COMMON_TEXT_SERIAL_CODE = "シリアルコード";
    public const string COMMON_TEXT_USER_ID = "ユーザーID";
    public const string COMMON_TEXT_TAKEOVER_CODE = "引き継ぎコード";
    public const string COMMON_TEXT_HEROINE = "ヒロイン名";

    /// <summary>
    /// Name of the star currency. The next two constants put "held" and "required" in front of it
    /// for balance rows.
    /// </summary>
    public const string COMMON_TEXT_MONEY = "スター";
    public const string COMMON_TEXT_HAVE_MONEY = "所持スター";
    public const string COMMON_TEXT_NEED_MONEY = "必要スター";

    /// <summary>
    /// Jewel labels follow the same name, held and required pattern as the star labels above.
    /// </summary>
    public const string COMMON_TEXT_JEWEL = "ジュエル";
    public const string COMMON_TEXT_HAVE_JEWEL = "所持ジュエル";
    public const string COMMON_TEXT_NEED_JEWEL = "必要ジュエル";

    public const string COMMON_TEXT_OPTION = "設定";
    public const string COMMON_TEXT_BGM = "BGM";
    public const string COMMON_TEXT_SE = "SE";
    public const string COMMON_TEXT_VOICE = "VOICE";
    public const string COMMON_TEXT_MY_PAGE_MENU = "マイページメニュー";
    public const string COMMON_TEXT_PUSH_NOTIFICATION = "PUSH通知";
    public const string COMMON_TEXT_RIGHT = "右";
    public const string COMMON_TEXT_LEFT = "左";
    public const string COMMON_TEXT_REGISTRATION_INFOMATION = "登録情報";
    public const string COMMON_TEXT_LAST_NAME = "苗字";
    public const string COMMON_TEXT_FIRST_NAME = "名前";
    public const string COMMON_TEXT_PRESENT = "プレゼント";
    public const string COMMON_TEXT_BUY = "購入";
    public const string COMMON_TEXT_USE = "使用";
    public const string COMMON_TEXT_LOVEGAGE = "ラブ度";
    public const string COMMON_TEXT_CLOSENESS = "親密度";
    /// <summary>
    /// {0} is an item name, so "Ring" gives "Ringを購入". The _Q variants end with a full stop, so
    /// COMMON_TEXT_QUESTION can follow them as a second sentence.
    /// </summary>
    public const string COMMON_TEXT_BUY_ITEM = "{0}を購入";
    public const string COMMON_TEXT_USE_ITEM = "{0}を使用";
    public const string COMMON_TEXT_BUY_ITEM_Q = "{0}を購入します。";
    public const string COMMON_TEXT_USE_ITEM_Q = "{0}を使用します。";
    public const string COMMON_TEXT_QUESTION = "よろしいですか？";
    /// <summary>
    /// Shortage messages for each currency. COMMON_BUY_JEWEL_GO_SHOP and COMMON_BUY_STAR_GO_SHOP
    /// below extend them with a question on a second line.
    /// </summary>
    public const string COMMON_TEXT_LACK_MONEY = "スターが足りません。";
    public const string COMMON_TEXT_LACK_JEWEL = "ジュエルが足りません。";
    public const string COMMON_TEXT_BUY_QUESTION = "購入しますか？";
    #endregion


    #region COMMON_TEXT


    /// <summary>
    /// Two arguments: {0} is today's login reward and {1} is tomorrow's, each wrapped in yellow
    /// color tags and quote brackets. With "Jewel×10" and "Star×500", the first line break comes
    /// after the greeting, and the reward names then appear in yellow on the next two lines.
    /// UILOGIN_MESSAGE1 and UILOGIN_MESSAGE2 hold similar text, split in two and without color.
    /// </summary>
    public const string COMMON_001 = "今日のログインボーナスは\n<color=yellow>「{0}」</color>だよ。\n明日は<color=yellow>「{1}」</color>がもらえるよ。\n明日も遊びに来てね！";
    public const string COMMON_002 = "データ引き継ぎ確認";  //サポート/引き継ぎシーン/データ引き継ぎ確認 
    public const string COMMON_003 = "下記プレイデータをこの端末に引き継ぎ（上書き）します。間違いありませんか？"; //サポート/引き継ぎシーン/データ引き継ぎ確認
    public const string COMMON_004 = "※引き継ぎを行うと現在、この端末にあるプレイデータは利用できなくなります。\n※引き継ぎが完了すると、引き継ぎコードを発行した端末側のプレイデータは利用できなくなります。"; //サポート/引き継ぎシーン/データ引き継ぎ確認
    public const string COMMON_005 = "本当に引き継ぎを行ってよろしいですか？"; //サポート/引き継ぎシーン/データ引き継ぎ確認
    /// <summary>
    /// The trailing comments on this group name the scene where each text appears.
    /// </summary>
    public const string COMMON_006 = "この端末に引き継ぎしたいプレイデータのユーザーIDと引き継ぎコードを入力して下さい。";//サポート/引き継ぎシーン
    public const string COMMON_007 = "プレイデータを他の端末に移行するための引き継ぎコードを発行します。\n<color=red>引き継ぎ前に必ず下記内容をご確認下さい。</color>";//サポート/引き継ぎシーン
    public const string COMMON_008 = "データ引き継ぎには「ユーザーID」と「引き継ぎコード」が必要になります。\n引き継ぎコードの発行を行うと、必要な情報が画面に表示されます。表示された内容をメモやスクリーンショット等で控えてから移行先の端末にて操作を行って下さい。\n\n<color=yellow>※引き継ぎコードは第三者へ教えたり、公開したりはしないで下さい。\n※引き継ぎコードは再度発行すると、最新の物のみが有効になります。</color>";//サポート/引き継ぎシーン
    public const string COMMON_009 = "引き継ぎコードを発行しますか？"; //サポート/引き継ぎシーン
    /// <summary>
    /// Caption for the button that fills in a heroine name automatically.
    /// PLAYER_INPUT_RANDOM_BUTTON holds the same string.
    /// </summary>
    public const string COMMON_010 = "ヒロイン名おまかせ"; //ユーザー情報設定/ユーザー情報設定シーン
    /// <summary>
    /// The whole notice sits inside one yellow color tag, so all three ※ lines render yellow.
    /// Moving a \n outside the tag pair would leave part of the text uncolored.
    /// </summary>
    public const string COMMON_011 = "<color=yellow>※ヒロイン名は他のプレイヤーに公開され、彼から呼ばれる名前になります。\n※いつでも変更可能です。\n※本名、メールアドレス、電話番号など個人情報や個人の特定に繋がる情報は入力しないで下さい。</color>"; //ユーザー情報設定/ユーザー情報設定シーン
    public const string COMMON_012 = "ヒロイン名を変更しますか？"; //ユーザー情報設定/ユーザー情報設定シーン
    public const string COMMON_013 = "シリアルコード確認";  //UIキャンペーン
    public const string COMMON_014 = "シリアルコードを確認しました。\nプレゼントBOXを確認してください。";   //UIキャンペーン
    /// <summary>
    /// Prompt and error title for serial-code entry. COMMON_013 and COMMON_014 cover the success
    /// case.
    /// </summary>
    public const string COMMON_015 = "シリアルコードを入力してください。";
    public const string COMMON_SERIAL_ERROR = "シリアルコード入力エラー";
    /// <summary>
    /// Wraps one argument in a hex color tag, so "10" becomes
    /// "&lt;color=#ffff00&gt;10&lt;/color&gt;". Formatting through this keeps the opening and
    /// closing tags paired. RED_TEXT works the same way with red.
    /// </summary>
    public const string YELLOW_TEXT = "<color=#ffff00>{0}</color>";
    public const string RED_TEXT = "<color=#ff0000>{0}</color>";
    public const string COMMON_RECOVERY_TITLE = "リソース修復";
    /// <summary>
    /// Counter for flat objects such as tickets, so 5 gives "5枚".
    /// </summary>
    public const string COMMON_TIKET_COUNT_TEXT = "{0}枚";
    /// <summary>
    /// The same line break in two forms: a &lt;br&gt; token and a newline character. Text that
    /// arrives with the first can be shown in UI text by replacing it with the second.
    /// </summary>
    public const string COMMON_LINE_CODE_SERVER = "<br>";
    public const string COMMON_LINE_CODE_UI = "\n";
    public const string COMMON_TUTORIAL_POPUP_TITLE = "チュートリアルクリア報酬";
    /// <summary>
    /// These two captions contain \n so the button text wraps onto two lines at a fixed point.
    /// </summary>
    public const string COMMON_BUY_JEWEL = "ジュエルを\n購入する";
    public const string COMMON_COLLECT_TO_STAR = "スターを\nあつめる";
    #endregion
    /// <summary>"/"
    /// 
    /// </summary>
    public const string COMMON_DIAGONAL = "/";
    #region Confirmation

    /// <summary>
    /// The star variant sends the player to the game rather than the shop, so it ends with a
    /// question about going to Game.
    /// </summary>
    public const string COMMON_BUY_JEWEL_GO_SHOP = "ジュエルが不足しています。\nショップでジュエルを購入しますか？";
    public const string COMMON_BUY_STAR_GO_SHOP = "スターが足りません。\nGameへ行きますか？";
    public const string COMMON_BACK_MY_PAGE = "マイページに戻る";

    #endregion

    #region 共通

    /// <summary>
    /// A full-width middle dot, usable as a bullet or separator in Japanese lists.
    /// </summary>
    public const string COMMON_DOT = "・";
    public const string COMMON_TEXT_NEW = "新着";
    public const string COMMON_REGISTER = "登録";
    public const string COMMON_TEXT_NOITEM = "表示アイテムがありません。";

    /// <summary>
    /// Title that goes with COMMON_SCENELOAD_ERROR_POP_TEXT below, whose body tells the player to
    /// try the repair function from the title screen.
    /// </summary>
    public const string COMMON_SCENELOAD_ERROR_POP_TITLE = "エラー";
    /// <summary>
    /// [タイトルに戻る]ボタン
    /// </summary>
    public const string COMMON_SCENELOAD_ERROR_POP_TEXT = "エラーが発生しました。\nタイトルに戻ります。\n\n何度も発生してしまう場合はタイトル画面から修復をお試しください。";

    /// <summary>
    /// English labels used as they are. STORY_CLEAR_HE_TITLE and STORY_CLEAR_NE_TITLE further down
    /// put a name in front of the same words.
    /// </summary>
    public const string COMMON_NORMAL_END = "Normal End";
    public const string COMMON_HAPPY_END = "Happy End";
    public const string COMMON_CHAPTER = "Chapter";

    #endregion

    #region ポップアップ共通

    /// <summary>
    /// Generic confirmation title for popups that have no title of their own.
    /// </summary>
    public const string COMMON_POPUP_CHECK_TITLE = "確認";

    #endregion

    #region トグルボタン共通ワード

    /// <summary>
    /// These hold the same strings as COMMON_TOGGLE_ON_TEXT and COMMON_TOGGLE_OFF_TEXT in the
    /// option region.
    /// </summary>
    public const string COMMON_TOGGLE_ON = "ON";
    public const string COMMON_TOGGLE_OFF = "OFF";

    #endregion

    #region 石化解除

    /// <summary>
    /// Status shown for something the player already owns.
    /// </summary>
    public const string COMMON_PURCHASED_TEXT = "購入済み";

    /// <summary>
    /// Puts "あと" in front of a remaining amount, so 3 gives "あと3".
    /// </summary>
    public const string COMMON_REST_TEXT = "あと{0}";

    /// <summary>
    /// {0} is the name of the stat that is already at its maximum, and the sentence says an item
    /// cannot be used for that reason.
    /// </summary>
    public const string COMMON_VITAL_MAX = "{0}は最大のため、アイテムの使用はできません。";

    public const string COMMON_PURCHASED_CHECK = "{0}を購入しますか？";

    #endregion

    #region ストーリー再生終了時ループ用

    /// <summary>
    /// A single ASCII hyphen.
    /// </summary>
    public const string COMMON_HYPHEN = "-";

    #endregion

    #region 購入数
    /// <summary>
    /// Label for a quantity field.
    /// </summary>
    public const string COMMON_ITEM_COUNT = "個数";
    #endregion

    #region オプション

    /// <summary>
    /// Labels for the option screen. Several repeat strings from the Common region under _TEXT
    /// names.
    /// </summary>
    public const string COMMON_OPTION_VIBRATION_TEXT = "バイブレーション";

    public const string COMMON_MY_PAGE_MENU_TEXT = "マイページメニュー";

    public const string COMMON_STILL_QUALITY_TEXT = "スチルクオリティー";

    public const string COMMON_PUSH_NOTIFICATION_TEXT = "PUSH通知";

    public const string COMMON_TOGGLE_ON_TEXT = "ON";

    public const string COMMON_TOGGLE_OFF_TEXT = "OFF";

    /// <summary>
    /// Low and high choices for still image quality, beside the left and right hand choices below.
    /// </summary>
    public const string COMMON_TOGGLE_LOW_TEXT = "低";

    public const string COMMON_TOGGLE_HIGH_TEXT = "高";

    public const string COMMON_TOGGLE_RIGHT_TEXT = "右";

    public const string COMMON_TOGGLE_LEFT_TEXT = "左";

    #endregion
    #region Myページ / Gameレジュームポップアップ
    /// <summary>
    /// Short labels for the My Page and Game resume popup. COMMON_BACK_GAME_TOP is a full question.
    /// </summary>
    public const string COMMON_RECOVERY = "回復";
    public const string COMMON_UP = "UP";
    public const string COMMON_MYPAGE_BACK = "マイページ";
    public const string COMMON_GO_CHARACTER_CHANGE = "キャラ変更";
    public const string COMMON_BACK_GAME_TOP = "Game Topへ戻りますか？";
    #endregion


    #region ストーリー

    #region LoadResource

    /// <summary>
    /// English headings for the kinds of story reward and resource.
    /// </summary>
    public const string STORY_AVATAR_MISSION = "Avatar Mission";

    public const string STORY_SPECIAL_DRESSING = "Special Dressing";

    public const string STORY_NORMAL_DRESSING = "Normal Dressing";

    public const string STORY_SPECIAL_ITEM = "Special Item";

    /// <summary>
    /// Japanese title for the story screen.
    /// </summary>
    public const string STORY_TITLE = "ストーリー";

    #endregion

    #region StoryMission

    /// <summary>
    /// {0} is the target cumulative score. 10000 produces a two-line goal that ends in
    /// "10000pt以上にしよう".
    /// </summary>
    public const string MISSION_MINIGAME_TEXT = "Gameで累計Scoreを\n{0}pt以上にしよう";

    /// <summary>
    /// {現在の所持ポイント名}
    /// </summary>
    public const string MISSION_NOW_POINT = "現在の{0}";

    /// <summary>
    /// {Mission達成に必要なポイント名}
    /// </summary>
    public const string MISSION_POINT = "Missionに必要な{0}";

    /// <summary>
    /// {残っているポイント名}
    /// </summary>
    public const string MISSION_BUY_AFTER_POINT = "使用後の{0}";



    /// <summary>
    /// {①1つ購入するとポイントが上がります。 ②Mission中にしか購入できません。 }
    /// </summary>
    public const string MISSION_BUY_NOTE = "<color=yellow>1つ購入すると{0}pt増えます。\n{1}はMission中のみ\n購入可能です。</color>";

    /// <summary>
    /// The same question as COMMON_TEXT_BUY_QUESTION, kept under a mission name.
    /// </summary>
    public const string MISSION_BUY_INFO = "購入しますか？"; 
    /// <summary>
    /// Two arguments: {0} is a character name and {1} is the target closeness. A name and 50 ask
    /// the player to raise that character's closeness to 50 or more through Talk, with the break
    /// after "親密度".
    /// </summary>
    public const string MISSION_TALK_TEXT = "Talkで{0}の親密度を\n{1}以上にしよう";

    /// <summary>
    /// Titles and entries for the in-story menu.
    /// </summary>
    public const string STORY_MENU_INFO = "各種設定";
    public const string STORY_MENU_SHOW_LOG = "履歴";
    public const string STORY_MENU_BACK_MYPAGE = "マイペに戻る";
    public const string STORY_MENU_TEXT = "ストーリーメニュー";
    public const string STORY_MENU_OPTION = "ストーリー設定";

    /// <summary>
    /// Story option labels. The three speed words are slow, normal and fast, in that order.
    /// </summary>
    public const string STORY_OPTION_BG = "字幕背景";
    public const string STORY_OPTION_TEXT_SPEED = "オートテキスト速度";
    public const string STORY_OPTION_TEXT_SPEED_SLOW = "遅い";
    public const string STORY_OPTION_TEXT_SPEED_NORMAL = "普通";
    public const string STORY_OPTION_TEXT_SPEED_HIGH = "早い";
    public const string STORY_OPTION_TEXT_LOG = "テキストログ";

    /// <summary>
    /// {0} and {1} sit next to each other with no separator before "の親密度", so any spacing must be
    /// part of the arguments. MISSION_DETAIL_MINIGAME is the Game-score counterpart and takes no
    /// argument.
    /// </summary>
    public const string MISSION_DETAIL_CLOSENESS = "{0}{1}の親密度が上昇します。";
    public const string MISSION_DETAIL_MINIGAME = "GameのScoreが上昇します。";

    /// <summary>
    /// The apostrophe in "Men’s" here and in later constants is the typographic right single quote,
    /// not ASCII. Code that searches for this text with a plain ' will not match it.
    /// </summary>
    public const string STORY_MENS_TITLE = "Special Men’s Story";
    public const string STORY_MENS_MESSAGE = "クリア特典のSpecial Men’s Storyが購入できます。";

    /// <summary>
    /// Title and message for buying the talk-completion bonus story. STORY_TALK_ERROR explains why
    /// the purchase is refused.
    /// </summary>
    public const string STORY_TALK_TITLE = "会話コンプ";
    public const string STORY_TALK_MESSAGE = "会話コンプ特典のスペシャルカレ目線ストーリーが購入できます。";
    public const string STORY_TALK_ERROR = "Talkで発生する会話を全て見ていないので会話コンプ特典は購入できません。";
    
    /// <summary>
    /// Five alternative failure lines, told apart only by the numeric suffix _01 to _05, so a
    /// caller can pick one by building or indexing that number.
    /// </summary>
    public const string STORY_TALK_ERROR_MES_01 = "俺の気持ち、お前には全て知って欲しかった次、コンプして今より深く知り合あおうな！";
    public const string STORY_TALK_ERROR_MES_02 = "あれ？オレの想いを、コンプできなかった？次は、もっとオレの事知って欲しいよ～！";
    public const string STORY_TALK_ERROR_MES_03 = "本当の俺の気持ち……まだまだ全部、お前に伝わってないみたいや次は、コンプしてな！";
    public const string STORY_TALK_ERROR_MES_04 = "コンプできなかった？君に対する気持ちを、知って欲しかったな。次、がんばってね！";
    public const string STORY_TALK_ERROR_MES_05 = "オレの気持ちの一部がお前に伝わってない？次、コンプしろよ！　気持ち、伝えたいんだ";
    

    /// <summary>
    /// The prompt is enclosed in full-width angle brackets.
    /// </summary>
    public const string STORY_SELECT_MESSAGE = "＜選択してください＞";

    /// <summary>
    /// Captions for buying and reading a Men's Story. STORY_HAVE_MESSAGE is shown when the item is
    /// already owned.
    /// </summary>
    public const string MISSION_MENS_BUTTON = "Men’s Story詳細";
    public const string STORY_START_BUTTON = "ストーリーを読む";
    public const string STORY_HAVE_MESSAGE = "購入済みです";

    public const string SIDE_STORY_SCENE_TITLE = "カレ目線ストーリー";

    /// <summary>
    /// Title and confirmation for moving on without buying the harem episode.
    /// </summary>
    public const string HARLEM_POPUP_TITLE = "ハーレムエピソード";
    public const string HARLEM_NEXT_STORY_MESSAGE = "本当にハーレムエピソードを購入せずに次のエピソードに進んでいいですか？";

    /// <summary>
    /// Result-screen buttons. The harem caption breaks after "ハーレム" so it fits the button.
    /// </summary>
    public const string STORY_RESULT_HARLEM_BUTTON = "ハーレム\nエピソード";
    public const string STORY_RESULT_MISSION_BUTTON = "ミッションに挑戦";
    public const string STORY_RESULT_NEXT_BUTTON = "次に進む";
    public const string STORY_RESULT_TO_TALK = "Talkへ";
    public const string STORY_RESULT_CAUTION = "読まずにストーリーに進む";
    public const string STORY_MISSION_NEXTSTORY = "本編の次のストーリーを読む";

    /// <summary>
    /// {残りラブ度}
    /// </summary>
    public const string STORY_MISSION_HAPPY_NEXT = "Happy Endまでラブ度あと{0}";
    /// <summary>
    /// {0} is a story title, so "Chapter 2" gives "Chapter 2を読む".
    /// </summary>
    public const string STORY_MISSION_STORY_READ = "{0}を読む";
    /// <summary>
    /// The \n breaks divide the warning into four short lines for a narrow popup.
    /// </summary>
    public const string STORY_MISSION_NORMAL_POPUP_MESSAGE = "現在のラブ度では\nNormal Endになります。\nこのままNormal Endに\n進んでよろしいですか？";

    /// <summary>
    /// {①カレの名前 ②アイテム名}がラブ度が上昇します。
    /// </summary>
    public const string STORY_MISSION_UP_LOVEGAGE = "{0}{1}のラブ度が上昇します。";
    /// <summary>
    /// Label for the love gauge needed to reach Happy End. The next constant notes that Normal End
    /// does not award a Men's Story.
    /// </summary>
    public const string STORY_MISSION_HAPPY_USE_ITEM = "Happy Endに必要なラブ度";
    public const string STORY_MISSION_NORMAL_MISSION_NOTE = "Men’s Story は獲得できません。";
    /// <summary>
    /// Button captions with a built-in \n. MENS1 is for a first read and MENS2 for a re-read, and
    /// each puts the title {0} on its own line.
    /// </summary>
    public const string STORY_MISSION_AVATAR_NEXT_BUTTON = "エピソードの\n続きを読む";

    public const string STORY_MISSION_AVATAR_SPECIAL_BUTTON = "Men’s Storyを\n読む";
    public const string STORY_MISSION_AVATAR_SPECIAL_BUTTON_NEXT = "本編の次の\nストーリーを読む";
    public const string STORY_MISSION_AVATAR_SPECIAL_BUTTON_MENS1 = "{0}\nを読む";
    public const string STORY_MISSION_AVATAR_SPECIAL_BUTTON_MENS2 = "{0}\nをもう一度読む";
    /// <summary>
    /// "{カレ名} は、アルバムから何度も読むことができます！"
    /// </summary>
    public const string STORY_MISSION_AVATAR_SPECIAL_BOTTOM = "{0} は、アルバムから\n何度も読むことができます！";

    #region サイドストーリー終了時ポップアップ
    /// <summary>
    /// Title and body of the warning shown when moving on would forfeit an unearned side story.
    /// </summary>
    public const string STORY_SIDESTORY_LOST_POPUP_TITLE = "カレ目線ストーリー確認";
    public const string STORY_SIDESTORY_LOST_POPUP_MSG = "ストーリーを進めると獲得できなくなってしまう未獲得のカレ目線ストーリーがあります。\n本当にストーリーを進めてよろしいですか？";
    #endregion
    /// <summary>
    /// Back, skip and My Page confirmations for the story menu.
    /// </summary>
    public const string STORY_MENU_BACK = "戻る";
    public const string STORY_MENU_BACK_POP_MSG = "戻りますか？";
    public const string STORY_MENU_SKIP_POP_MSG = "スキップしますか？";
    public const string STORY_MENU_MYPAGE_POP_MSG = "マイページに戻りますか？";

    /// <summary>
    /// Label for the message speed preview.
    /// </summary>
    public const string STORY_OPTION_SPEED_TEST_TEXT = "メッセージの表示速度";
    public const string STORY_BUY_HAREM_EPISODE_TITLE = "Harem Episode";

    /// <summary>
    /// Repeats the first line of MISSION_BUY_NOTE alone, so 5 yields the yellow sentence saying 5pt
    /// is added.
    /// </summary>
    public const string STORY_MISSION_BUY_ITEM_POINT = "<color=yellow>1つ購入すると{0}pt増えます。</color>";


    /// <summary>
    /// Popup title for avatar missions. In the two prompts that follow, {0} is the avatar item
    /// name.
    /// </summary>
    public const string STORY_MISSION_POPUP_TITLE_AVATAR = "アバターミッション";
    public const string STORY_MISSION_AVATAR_GETPRESENTBOX_MSG = "{0}をプレゼントボックスから受け取りますか？";
    public const string STORY_MISSION_AVATAR_SETCLOSET_MSG = "{0}を着用しますか？";


    /// <summary>
    /// TYPE_1 takes four arguments: {0}{1} joined with no separator, then the stat {2} and the gain
    /// {3}. TYPE_2 takes a stat and a gain, so (STORY_MISSION_GAME_POINT_NAME, 20) gives
    /// "ゲームポイントが20増えました".
    /// </summary>
    public const string STORY_MISSION_USE_RESULT_TYPE_1 = "{0}{1}の{2}が{3}増えました";
    public const string STORY_MISSION_USE_RESULT_TYPE_2 = "{0}が{1}増えました";
    public const string STORY_MISSION_GAME_POINT_NAME = "ゲームポイント";

    /// <summary>
    /// Short error and navigation texts for the mission popup.
    /// </summary>
    public const string STORY_MISSION_BUY_ERROR = "現在購入できません。";

    public const string STORY_MISSION_GO_SHOP = "ショップへ行きますか？";

    public const string STORY_MISSION_ERROR = "エラーが発生しました。";

    public const string STORY_MISSION_TITLE = "ミッション";
    public const string STORY_MISSION_BUY_AVATAR = "アバターを購入しますか？";
    /// <summary>
    /// "{アバター名}を購入しました"
    /// </summary>
    public const string STORY_MISSION_BUY_AVATAR_ENDMSG = "{0}を購入しました。";

    /// <summary>
    /// Button captions that send the player to the shop or the mini game.
    /// </summary>
    public const string STORY_MISSION_GO_SHOP_BUTTON = "ショップに行く";

    public const string STORY_MISSION_GO_GAME_BUTTON = "ミニゲームへ行く";

    /// <summary>
    /// {0} is the episode name with "クリア" appended. The trailing comment shows the intended
    /// reading.
    /// </summary>
    public const string STORY_RESULT_CLEAR_POP_TITLE = "{0}クリア";     //エピソードクリア！

    public const string STORY_RESULT_BACK_MYPAGE_BTN = "マイページに戻る";

    /// <summary>
    ///"{Before} → {after}"
    /// </summary>
    public const string STORY_RESULT_POP_BEF_AFT = "{0}→{1}"; 

    /// <summary>
    /// {カレ名}との{項目名}が{増えた値}増えました
    /// </summary>
    public const string STORY_RESULT_POP_UP_TEXT = "{0}との{1}が{2}増えました\n"; 

    /// <summary>
    /// {項目名}が{増えた値}増えました
    /// </summary>
    public const string STORY_RESULT_POP_UP_TEXT2 = "{0}が{1}増えました\n";

    /// <summary>
    /// Before → after 枚
    /// </summary>
    public const string STORY_RESULT_POP_STORY_TICKET_BEF_AFT = "{0}→{1}枚";
    /// <summary>
    /// {アイテム名}を枚消費しました
    /// </summary>
    public const string STORY_RESULT_POP_STORY_TICKET_USETEXT = "{0}を{1}枚消費しました。";    

    /// <summary>
    /// Short skip and log labels, alongside STORY_MENU_SHOW_LOG above.
    /// </summary>
    public const string STORY_MENU_SKIP = "スキップ";
    public const string STORY_MENU_LOG = "ログ";

    /// <summary>
    /// Labels for the current closeness, current total score and remaining amount on the mission
    /// screen.
    /// </summary>
    public const string STORY_MISSION_TOTAL_TALKPOINT_TEXT = "現在の親密度";
    public const string STORY_MISSION_TOTAL_SCORE_TEXT = "現在の累計Score";
    public const string STORY_MISSION_CLEAR_SCORE_TEXT = "Mission達成まで";

    /// <summary>
    /// Caption for the change-clothes button.
    /// </summary>
    public const string STORY_MISSION_AVATAR_CHANGE_BUTTON_TEXT = "着替える";

    /// <summary>
    /// {0} is the points gained per item: 10 gives "※1個につき10Pt", followed by a break.
    /// </summary>
    public const string STORY_MISSION_TALK_ITEM_DETAIL_TEXT = "※1個につき{0}Pt\n上昇します";
    /// <summary>
    /// {0} is a story title placed before the English ending name and a space, so "Ep1" gives "Ep1
    /// Happy End".
    /// </summary>
    public const string STORY_CLEAR_HE_TITLE = "{0} Happy End";
    public const string STORY_CLEAR_NE_TITLE = "{0} Normal End";
    /// <summary>
    /// Happy End mentions both the story and the still being saved to the album. Normal End
    /// mentions the story only.
    /// </summary>
    public const string STORY_CLEAR_HE_MESSAGE = "ストーリーとスチルは\nアルバムに保存されました";
    public const string STORY_CLEAR_NE_MESSAGE = "ストーリーは\nアルバムに保存されました";
    /// <summary>
    /// Title and question for replaying the prologue.
    /// </summary>
    public const string PROLOGUE_TITLE = "プロローグ";
    public const string PROLOGUE_PLAY_MESSAGE = "プロローグを再生しますか？";

    /// <summary>
    /// Popup shown when changing character is not yet allowed.
    /// </summary>
    public const string TUTORIAL_TITLE = "キャラチェン不可";
    public const string TUTORIAL_MESSAGE = "Chapter１読了後に変更可能となります。";
    /// <summary>
    /// Two arguments: chapter number and episode position. The total of 5 is fixed in the text, so
    /// (1, 3) gives "(Chapter1 3/5 ) ", with the space before ")" and the trailing space.
    /// </summary>
    public const string STATUS_NOW_PROGRESS = "(Chapter{0} {1}/5 ) ";//(Chapter1-1/5)
    #endregion

    #endregion

    #region ネットワーク
    /// <summary>
    /// Network errors come as TITLE and TEXT pairs, and several titles share the same wording. A
    /// pair is chosen by the recovery path its name describes.
    /// </summary>
    public const string NETWORK_ERROR_RETRY_TITLE = "通信エラー";
    public const string NETWORK_ERROR_RETRY_TEXT = "通信に失敗しました。\nリトライしてください。";

    public const string NETWORK_ERROR_GOTITLE_TITLE = "通信エラー";
    public const string NETWORK_ERROR_GOTITLE_TEXT = "通信エラーが発生しました。\nタイトルに戻ります。";

    public const string NETWORK_ERROR_RETURN_TITLE = "通信エラー";
    public const string NETWORK_ERROR_RETURN_TEXT = "通信に失敗しました。\nリトライしてください。";

    /// <summary>
    /// {0} ends the data-clear message and is appended on its own line after the notice to contact
    /// support.
    /// </summary>
    public const string NETWORK_ERROR_DATACLEAR_TITLE = "引き継ぎ完了";
    public const string NETWORK_ERROR_DATACLEAR_TEXT = "引き継ぎが正常終了に完了しました。\nこの端末のデータは初期化されます。引き継ぎに覚えがない場合は問い合わせをお願いします。\n{0}";

    /// <summary>
    /// {0} carries extra detail placed on the line after the generic error.
    /// </summary>
    public const string NETWORK_ERROR_NEEDPROC_TITLE = "通信エラー";
    public const string NETWORK_ERROR_NEEDPROC_TEXT = "通信エラーが発生しました。\n{0}";

    /// <summary>
    /// Title and text that tell the player to update from the store.
    /// </summary>
    public const string NETWORK_ERROR_GOPLATFORMSHOP_TITLE = "新しいバージョンがあります";
    public const string NETWORK_ERROR_GOPLATFORMSHOP_TEXT = "新しいバージョンがあります。\nストアから更新して下さい。";

    /// <summary>
    /// Download notice recommending Wi-Fi. The INFOMATION constants label news, updates and login
    /// bonus alerts.
    /// </summary>
    public const string NETWORK_NOTE_MESSAGE = "通信環境によっては完了までに時間がかかる場合があります。\nWi-Fi環境でのダウンロードをオススメします。";
    public const string NETWORK_INFOMATION_TITLE = "お知らせ";
    public const string NETWORK_INFOMATION_NEW_NEWS = "新しいお知らせがあります。";
    public const string NETWORK_INFOMATION_NEW_UPDATE = "更新があります。";
    public const string NETWORK_INFOMATION_NEW_LOGIN = "ログインボーナスがあります。";
    public const string NETWORK_MAINTENANCE_TITLE = "只今メンテナンス中です";

    /// <summary>
    /// A full message body despite the _TITLE suffix. {0} is appended after "ErrorCode:", so 503
    /// ends the text with "ErrorCode:503".
    /// </summary>
    public const string NETWORK_ERROR_SERVER_TITLE = "サーバーエラーが発生しました。\nタイトルに戻ります。\n\nErrorCode:{0}";
    /// <summary>
    /// {0} follows a blank line, so error detail appears apart from the retry request.
    /// </summary>
    public const string NETWORK_ERROR_APIERROR_TEXT = "通信に失敗しました。\nリトライしてください。\n\n{0}";

    #endregion


    #region ショップ
    /// <summary>
    /// English shop headings.
    /// </summary>
    public const string SHOP_TITLE = "Shop";
    public const string SHOP_STORYTICKET_TITLE = "Story Ticket Shop";
    public const string SHOP_JEWEL_TITLE = "Jewel Shop";
    public const string SHOP_ITEM_SHOP = "Item Shop";
    /// <summary>
    /// The product categories are separated by ideographic spaces rather than ASCII spaces.
    /// </summary>
    public const string SHOP_FOOTER = "ストーリーチケット　ジュエル　インテリア　アバター　アイテムの購入ができます。購入は各ページにて行って下さい。";
    public const string SHOP_STORYTICKET_FOOTER = "購入するストーリーチケットの枚数を選択してください。";
    public const string SHOP_JEWEL_FOOTER = "購入するジュエルの個数を選択してください。";
    public const string SHOP_TEXT_PRICE = "価格";
    public const string SHOP_TEXT_HAVE_COUNT = "所持数";
    public const string SHOP_TEXT_SENSE = "センス";
    public const string SHOP_TEXT_ITEM = "商品";
    public const string SHOP_TEXT_BUY = "購入する";
    public const string SHOP_TEXT_JEWEL = "ジュエル";
    public const string SHOP_TEXT_STAR = "スター";
    public const string SHOP_TEXT_NEED = "必要";
    public const string SHOP_TEXT_CONTINUE_BUY = "続けて購入する";
    public const string SHOP_TEXT_ITEM_LOVE = "ラブ度Up";
    public const string SHOP_TEXT_ITEM_FRIENDLY = "親密度Up";

    /// <summary>
    /// {0} is a pack size, so 10 gives "10個セット". The trailing comment marks a two-digit slot.
    /// </summary>
    public const string SHOP_TEXT_ITEM_SETITEM = "{0}個セット";//00個セット
    public const string SHOP_TEXT_ITEM_COUNT = "{0}個";
    public const string SHOP_TEXT_RESULT = "購入完了";
    /// <summary>
    /// BUYMESS1 to BUYMESS5 are fragments that make one message when joined in numeric order: item
    /// and count, "すると、" and a break, a stat and amount, "します。" and a blank line, then the purchase
    /// question.
    /// </summary>
    public const string SHOP_TEXT_ITEM_BUYMESS1 = "{0}を{1}個";
    public const string SHOP_TEXT_ITEM_BUYMESS2 = "すると、\n";
    public const string SHOP_TEXT_ITEM_BUYMESS3 = "{0}が{1}";
    public const string SHOP_TEXT_ITEM_BUYMESS4 = "します。\n\n";
    public const string SHOP_TEXT_ITEM_BUYMESS5 = "{0}{1}を購入しますか？";
    /// <summary>
    /// A prefix that is completed by a per-item amount.
    /// </summary>
    public const string SHOP_TEXT_ITEM_ABOUTITEM_MESS = "※1個につき";
    public const string SHOP_TEXT_ITEM_USE = "さっそく\n使用する";
    /// <summary>
    /// Labels for the capacity that an extension purchase raises. SHOP_MESS_EXTEND_OK reports that
    /// the extension is done.
    /// </summary>
    public const string SHOP_TEXT_ITEM_CLOSET_EXTEND = "クローゼットの上限";
    public const string SHOP_TEXT_ITEM_INTERIOR_EXTEND = "インテリアBOXの上限";
    /// <summary>
    /// {0} and {1} sit together with no separator, and the "よろしいですか？" question goes on the next
    /// line.
    /// </summary>
    public const string SHOP_TEXT_ITEM_BUY_CHECK =  "{0}{1}を購入します。\nよろしいですか？";
    public const string SHOP_MESS_QUES_BUY = "これらの{0}を購入しますか？";
    public const string SHOP_MESS_QUES_BUY_ONE = "上記{0}を購入しますか？";
    /// <summary>
    /// Both completion messages begin with the particle の, so they are suffixes: "Ring" followed by
    /// SHOP_MESS_BUY_OK reads "Ringの購入が完了いたしました。"
    /// </summary>
    public const string SHOP_MESS_BUY_OK = "の購入が完了いたしました。";
    public const string SHOP_MESS_EXTEND_OK = "の拡張が完了いたしました。";
    public const string SHOP_MESS_CONFIRMATION = "いくつ購入しますか？";
    /// <summary>
    /// Base amount plus bonus: (10, 2) gives "(10個＋おまけ2個)" with a full-width plus. The ticket
    /// version uses 枚.
    /// </summary>
    public const string SHOP_MESS_BONUS_JEWEL = "({0}個＋おまけ{1}個)";
    public const string SHOP_MESS_BONUS_TICKET = "({0}枚＋おまけ{1}枚)";
    public const string SHOP_MESS_BUY_COMPLETE = "購入完了";
    public const string SHOP_MESS_USER_YM = "生年月登録";
    /// <summary>
    /// Age-check title and message. {0} is the product name, and the text asks for parental
    /// consent, telling the player to tap OK or Cancel.
    /// </summary>
    public const string SHOP_MESS_CHECK_AGE_TITLE = "未成年者様ご確認";
    public const string SHOP_MESS_CHECK_AGE =  "{0}を購入します。\n購入する際は、必ず保護者の方の同意を得てご購入下さい。\nこの画面は、お客様がご登録頂いた生年月で20歳をお迎えになる誕生月まで、ご購入の歳に毎回表示されます。\n保護者の同意を得て購入に進む場合は「ＯＫ」ボタンを、そうでない場合は「キャンセル」ボタンをタップして下さい。";
    /// <summary>
    /// Explains why the birth year and month are requested.
    /// </summary>
    public const string SHOP_MESS_SET_AGE = "未成年者保護法のため、生年月が未登録のユーザー様に対し、「君と初めてのお泊まり」では生年月の確認させて頂いております。\n登録された情報は運営チーム以外に通知されることは有りませんので、正確な情報の登録をお願い致します。";
    /// <summary>
    /// Title, body and button for a jewel shortage.
    /// </summary>
    public const string SHOP_MESS_NOT_MONEY_TITLE = "ジュエル不足";

    public const string SHOP_MESS_NOT_MONEY = "ジュエルが不足しています。\nショップでジュエルを購入しますか？";
    public const string SHOP_MESS_NOT_MONEY_BUTTON = "ジュエル購入";
    /// <summary>
    /// Title used when an item cannot be bought.
    /// </summary>
    public const string SHOP_MESS_BUY_LIMIT_TITLE = "アイテム購入不可";

    public const string SHOP_MESS_BUY_NOITEM = "購入するアイテムがありません。";
    public const string SHOP_MESS_BUY_SELECT_AVATAR = "選択したアバターを購入しますか？";

    public const string SHOP_MESS_BUY_JEWEL = "ジュエルを購入しますか？";
    public const string SHOP_MESS_NOT_MONEY_JEWEL = "ジュエル・スターが足りません。";
    public const string SHOP_MESS_NOT_MONEY_JEWEL_DO = "ジュエルを購入する。もしくはスターをためて下さい。";
    /// <summary>
    /// {0} names the resource that is short, followed by "が不足しています".
    /// </summary>
    public const string SHOP_MESS_NO_SOMETHING = "{0}が不足しています";


    /// <summary>
    /// The same caption with and without a line break.
    /// </summary>
    public const string SHOP_BUTTON_BACKTO_SHOP = "Shopに\n戻る";
    public const string SHOP_BUTTON_BACKTO_SHOP2 = "Shopに戻る";

    /// <summary>
    /// Notice that a purchase went to the present box because the closet was full.
    /// </summary>
    public const string SHOP_MESS_BOXFULL = "クローゼットがいっぱいのため、\nプレゼントボックスに収納しました。";

    public const string SHOP_MESS_BUY_AFTER = "購入後";
    public const string SHOP_BUY_ERROR = "購入エラー";
    public const string SHOP_BUY_ERROR_MESSAGE = "購入エラーが発生しました。";
    public const string SHOP_BUY_CANCEL = "購入キャンセル";
    public const string SHOP_BUY_CANCEL_MESSAGE = "購入をキャンセルしました。";
    /// <summary>
    /// Rejection message for a birth year and month in the future.
    /// </summary>
    public const string SHOP_MESS_ERROR_SETAGE = "未来の生年月は登録することが出来ません。\n再度ご入力をよろしくお願いいたします。";
    public const string SHOP_MESSAGE = "ストーリーが１話読めます";
    /// <summary>
    /// Yen sign, a space, then {0} unformatted, so 480 gives "¥ 480". Thousands separators must
    /// come from the argument or a format item such as {0:N0}.
    /// </summary>
    public const string SHOP_PRICE_TEXT = "¥ {0}";

    #endregion

    #region プレゼント

    /// <summary>
    /// Labels and notes for the present list and its buttons.
    /// </summary>
    public const string PRESENT_TEXT_DATE_TITLE = "受取日時";
    public const string PRESENT_TEXT_ITEM_TAKE_NOTE = "プレゼントは受け取り済みです。";
    public const string PRESENT_TEXT_TAKE_ALL_NOTE = "プレゼントを受け取りました。";
    public const string PRESENT_TEXT_NO_ICON_TAKE_NOTE = "メッセージは確認済みです。"; //受け取った場合の文章
    public const string PRESENT_TEXT_BTN_GET_ALL = "一括受け取り";
    public const string PRESENT_TEXT_BTN_NO_READ = "未読";
    public const string PRESENT_TEXT_BTN_READ = "既読";
    public const string PRESENT_TITLE = "Present";
    /// <summary>
    /// 未受け取り状態の受け取るボタン
    /// </summary>
    public const string PRESENT_BTN_RECEIVED_ELEMENT = "受け取り済";
    /// <summary>
    /// 受け取り済状態の受け取るボタン
    /// </summary>
    public const string PRESENT_BTN_GET_ELEMENT = "受け取る";
    /// <summary>
    /// メッセージ確認ボタン
    /// </summary>
    public const string PRESENT_BTN_GET_MESSAGE = "確認する";
    /// <summary>
    /// Shown when the present list is empty.
    /// </summary>
    public const string PRESENT_TEXT_EMPTY_MESSAGE = "プレゼントはありません。";
    public const string PRESENT_TEXT_INFOMATION = "プレゼントシーンの説明テキストが入ります。";

    public const string PRESENT_TEXT_GET_TITLE = "プレゼント受け取り";
    public const string PRESENT_TEXT_GET_ERROR  = "\n※BOXが一杯のため、一部のプレゼントが\n\u3000受け取れませんでした。";
    public const string PRESENT_TEXT_ALL_GET_ERROR = "\n※BOXが一杯のため、プレゼントが\n\u3000受け取れませんでした。";
    /// <summary>
    /// Also begins with \n for appending. It states that messages cannot be received in bulk.
    /// </summary>
    public const string PRESENT_TEXT_MESSAGE_GET_ERROR = "\n※メッセージは一括で受け取れません。";

    #endregion

    #region お知らせ
    /// <summary>
    /// Captions and empty-state texts for the news screen.
    /// </summary>
    public const string NEWS_TEXT_MESSAGE = "お知らせ";
    public const string NEWS_TEXT_NO_INFOMATION = "お知らせはありません";
    public const string NEWS_TEXT_NO_EVENT = "開催中のイベントはありません";
    public const string NEWS_TEXT_OUTOF_EVENT = "このイベントは終了しました。";
    /// <summary>
    /// Display names for the news categories.
    /// </summary>
    public const string NEWSTYPE_STRING_MESSAGE = "メッセージ";
    public const string NEWSTYPE_STRING_NEWS = "お知らせ";
    public const string NEWSTYPE_STRING_IMPORTANT = "重要";
    public const string NEWSTYPE_STRING_MAINTENANCE = "メンテナンス";
    public const string NEWSTYPE_STRING_GACHA = "ガチャ";
    public const string NEWSTYPE_STRING_EVENT = "イベント";
    public const string NEWSTYPE_STRING_UPDATE = "アップデート";
    public const string NEWSTYPE_STRING_CAMPAIGN = "キャンペーン";
    #endregion


    #region キャラクター選択

    /// <summary>
    /// {0} is a sample number placed after a line break, so 2 gives "サンプル", then "ボイス2".
    /// </summary>
    public const string SELECT_CHARA_TEXT_VOICE_BTN = "サンプル\nボイス{0}";
    public const string SELECT_CHARA_TEXT_SWITCH_BTN = "他の彼と恋をする";
    /// <summary>
    /// Headings for the character profile fields, filled from the CHARACTER_DETAIL constants below.
    /// </summary>
    public const string SELECT_CHARA_TEXT_AGE_TITLE = "年齢";
    public const string SELECT_CHARA_TEXT_HEIGHT_TITLE = "身長";
    public const string SELECT_CHARA_TEXT_DATE_OF_BIRTTH_TITLE = "誕生日";
    public const string SELECT_CHARA_TEXT_BLOOD_GROUP_TITLE = "血液型";
    public const string SELECT_CHARA_TEXT_EMPLOYMENT_TITLE = "職業";
    /// <summary>
    /// {カレ名}と恋をする
    /// </summary>
    public const string SELECT_CHARA_TEXT_SELECT_BTN = "{0}と恋をする";
    /// <summary>
    /// {カレ名}と恋をしている
    /// </summary>
    public const string SELECT_CHARA_TEXT_NOW_SELECT_BTN = "{0}と恋をしている";
    /// <summary>
    /// Caption for the character info button.
    /// </summary>
    public const string SELECT_CHATA_BTN_INFO = "キャラ情報";

    /// <summary>
    /// Profile values grouped by numeric suffix. The five constants ending in the same number hold
    /// one character's age, height, birthday, blood type and occupation, and stay together.
    /// </summary>
    public const string CHARACTER_DETAIL_AGE_1 = "29歳";
    public const string CHARACTER_DETAIL_HEIGHT_1 = "178cm";
    public const string CHARACTER_DETAIL_BIRTHDAY_1 = "11月18日";
    public const string CHARACTER_DETAIL_BLOODTYPE_1 = "A型";
    public const string CHARACTER_DETAIL_BUSINESS_1 = "設計事務所CEO";

    public const string CHARACTER_DETAIL_AGE_2 = "30歳";
    public const string CHARACTER_DETAIL_HEIGHT_2 = "183cm";
    public const string CHARACTER_DETAIL_BIRTHDAY_2 = "10月23日";
    public const string CHARACTER_DETAIL_BLOODTYPE_2 = "B型";
    public const string CHARACTER_DETAIL_BUSINESS_2 = "建築デザイナー";

    public const string CHARACTER_DETAIL_AGE_3 = "28歳";
    public const string CHARACTER_DETAIL_HEIGHT_3 = "180cm";
    public const string CHARACTER_DETAIL_BIRTHDAY_3 = "3月23日";
    public const string CHARACTER_DETAIL_BLOODTYPE_3 = "O型";
    public const string CHARACTER_DETAIL_BUSINESS_3 = "建築フォトグラファー";

    public const string CHARACTER_DETAIL_AGE_4 = "32歳";
    public const string CHARACTER_DETAIL_HEIGHT_4 = "185cm";
    public const string CHARACTER_DETAIL_BIRTHDAY_4 = "7月17日";
    public const string CHARACTER_DETAIL_BLOODTYPE_4 = "AB型";
    public const string CHARACTER_DETAIL_BUSINESS_4 = "謎のバーテンダー";

    public const string CHARACTER_DETAIL_AGE_5 = "29歳";
    public const string CHARACTER_DETAIL_HEIGHT_5 = "178cm";
    public const string CHARACTER_DETAIL_BIRTHDAY_5 = "6月20日";
    public const string CHARACTER_DETAIL_BLOODTYPE_5 = "O型";
    public const string CHARACTER_DETAIL_BUSINESS_5 = "設計事務所次期CEO";

    /// <summary>
    /// Popup texts for changing the character.
    /// </summary>
    public const string SELECT_CHARA_CHANGE_POP_TITLE = "名前変更について";
    public const string SELECT_CHARA_CHANGE_POP_BUTTON = "さっそく恋をする";
    public const string RESET_CHARA_POPUP_TITLE = "キャラクター変更";
    public const string RESET_CHARA_POPUP_MESSAGE = "キャラクターを変更しますか？";

    #endregion


    #region Album

    /// <summary>
    /// Title and footer for the album screen.
    /// </summary>
    public const string ALBUM_TITLE = "Album";

    public const string ALBUM_FOOTER = "過去に獲得したスチル・ストーリーを見ることができます。";

    /// <summary>
    /// Tab labels for the album.
    /// </summary>
    public const string ALBUM_TEXT_STILL = "スチル";

    public const string ALBUM_TEXT_STORY = "ストーリー";

    public const string ALBUM_TEXT_VOICE = "ボイス";

    public const string ALBUM_TEXT_OTHER = "Other";

    /// <summary>
    /// Texts for setting a still as the My Page image.
    /// </summary>
    public const string ALBUM_TEXT_SET_OK = "設定完了";
    
    public const string ALBUM_TEXT_SET_MYPAGE = "マイページに設定する。";

    public const string ALBUM_MESS_SET = "スチルをマイページに設定しました。";

    public const string ALBUM_TITLE_NOTGET_STILL = "未入手のスチル";
    
    /// <summary>
    /// {0} appears after a blank line below the not-yet-acquired note.
    /// </summary>
    public const string ALBUM_MESS_NOTGET_STILL = "まだ未入手のスチルです。\n\n{0}";
    
    public const string ALBUM_TEXT_MAIN = "本編";
    
    public const string ALBUM_TEXT_EVENT = "イベント";
    
    public const string ALBUM_TEXT_VOICE_BAR = "VOICE";

    /// <summary>
    /// The message says the app will restart after the album fails to load.
    /// </summary>
    public const string ALBUM_ERROR = "アルバム参照エラー";

    public const string ALBUM_ERROR_MESSAGE = "アルバムの参照に失敗しました。\nアプリを再起動します。";

    #endregion


    #region ユーザー招待

    /// <summary>
    /// Texts for entering and copying invite codes.
    /// </summary>
    public const string UIINVITE_COPY = "招待コードをコピーしました。";

    public const string UIINVITE_TITLE_INPUT = "招待コードを入力";

    public const string UIINVITE_TITLE_INPUTOK = "招待コード入力成功";

    public const string UIINVITE_TITLE_INPUTERROR = "招待コード入力失敗";

    /// <summary>
    /// Success and failure messages for invite code entry. The success text says the reward went to
    /// the present box.
    /// </summary>
    public const string UIINVITE_MESS_INPUTOK = "招待コードを受け付けました。\n招待特典はプレゼントBOXに送られました。";
    public const string UIINVITE_MESS_INPUTERROR = "招待コードの入力に失敗しました。\n申し訳ありませんが招待コードを再度ご確認の上、入力をよろしくお願い申し上げます。";

    /// <summary>
    /// {0} is the player's invite code, placed inside 【】. The message continues with store pages
    /// for Android and iOS on separate lines.
    /// </summary>
    public const string UIINVITE_MESS_LINE = "「運命の恋をしたオトナたち」で恋愛ゲームを楽しもう！\n置鮎龍太郎さん、赤羽根健治さんなど豪華声優陣の甘いボイスが聞ける！\n招待コード入力でジュエルがもらえるよ！→【{0}】\nAndroid：https://play.google.com/store/apps/details?id=jp.example.DatingSimulation\niOS：https://itunes.apple.com/jp/app/yun-mingno-lianwoshitaotonatachi/id1026408494?l=ja&ls=1&mt=8\n";

    /// <summary>
    /// The shorter Twitter share text, with the same 【{0}】 code slot.
    /// </summary>
    public const string UIINVITE_MESS_TWITTER = "「運命の恋をしたオトナたち」で恋愛してね。招待コード入力でジュエルがもらえるよ！→【{0}】\nAndroid：https://play.google.com/store/apps/details?id=jp.example.DatingSimulation\niOS：https://itunes.apple.com/jp/app/yun-mingno-lianwoshitaotonatachi/id1026408494?l=ja&ls=1&mt=8";

    public const string UIINVITE_MESS_FB = "";

    /// <summary>
    /// Subject and body of the invitation mail. The body takes the invite code as {0}.
    /// </summary>
    public const string UIINVITE_SUBJECT_MAIL = "ゲーム★「運命の恋をしたオトナたち」を紹介します。";

    public const string UIINVITE_MESS_MAIL = "「運命の恋をしたオトナたち」の招待です。\n\n『運命の恋をしたオトナたち』は、過去に偶然出会ったことのある二人が、\nあることがきっかけで再会した時、導かれるように運命の恋に落ちる。\n誰もが一度は憧れる“オトナの恋”が経験できる女性向け恋愛シミュレーションゲームです。\n\nそんな恋愛してみませんか？\n\n招待コードはこちら【{0}】\n\nアプリダウンロードはこちらから\nAndroid：https://play.google.com/store/apps/details?id=jp.example.DatingSimulation\niOS：https://itunes.apple.com/jp/app/yun-mingno-lianwoshitaotonatachi/id1026408494?l=ja&ls=1&mt=8\n";

    /// <summary>
    /// Share endpoints that end in "?" or "text=", so the caller appends the message. Because the
    /// message has line breaks and non-ASCII text, it must be URL-encoded first.
    /// </summary>
    public const string UIINVITE_URL_LINE = "http://line.me/R/msg/text/?";

    public const string UIINVITE_URL_TWITTER = "http://twitter.com/intent/tweet?text=";
    /// <summary>
    /// The share target parameter in both Facebook URLs is already percent-encoded, so encoding it
    /// again would corrupt it.
    /// </summary>
    public const string UIINVITE_URL_FB_ANDROID = "http://www.facebook.com/sharer/sharer.php?u=https%3a%2f%2fplay%2egoogle%2ecom%2fstore%2fapps%2fdetails%3fid%3djp%2eexample%2eDatingSimulation";
    public const string UIINVITE_URL_FB_IOS = "http://www.facebook.com/sharer/sharer.php?u=https%3a%2f%2fitunes%2eapple%2ecom%2fjp%2fapp%2fyun%2dmingno%2dlianwoshitaotonatachi%2fid1026408494%3fl%3dja%26ls%3d1%26mt%3d8";

    /// <summary>
    /// Store review pages for iOS, Android and a third store.
    /// </summary>
    public const string UIINVITE_URL_REVUE_IOS = "https://itunes.apple.com/jp/app/yun-mingno-lianwoshitaotonatachi/id1026408494?l=ja&ls=1&mt=8";
    public const string UIINVITE_URL_REVUE_ANDROID = "https://play.google.com/store/apps/details?id=jp.example.DatingSimulation";
    public const string UIINVITE_URL_REVUE_RAKUTEN = "https://apps.rakuten.co.jp/detail/?appId=170";
    #endregion

    #region ログインページ

    /// <summary>
    /// Has a trailing space, so appending the day number gives "Day 3".
    /// </summary>
    public const string UILOGIN_DAY = "Day ";

    public const string UILOGIN_MESSAGE1 = "今日のログインボーナスは\n「{0}」だよ。";

    public const string UILOGIN_MESSAGE2 = "\n明日は「{0}」がもらえるよ。\n明日も遊びに来てネ！";

    /// <summary>
    /// Item and quantity joined by a multiplication sign: ("Jewel", 10) gives "Jewel×10".
    /// </summary>
    public const string UILOGIN_ITEM = "{0}×{1}";

    /// <summary>
    /// Error shown when login bonus data could not be read.
    /// </summary>
    public const string UILOGIN_ERROR = "ログインボーナス情報が正しく取得できませんでした。";

    #endregion

    #region アイテム

    /// <summary>
    /// Name and description of the story ticket item.
    /// </summary>
    public const string ITEM_STORYTICKET = "ストーリーチケット";

    public const string ITEM_DESC_STORYTICKET = "ストーリーチケット1枚につき、\n本編ストーリー1Ep読み進めることができます。";
    /// <summary>
    /// Current values shown on the item-use screen.
    /// </summary>
    public const string ITEM_STATUS_TICKET = "現在のストーリーチケット数";
    public const string ITEM_STATUS_LOVE = "現在のラブ度";
    public const string ITEM_STATUS_FRIENDLY = "現在の親密度";
    /// <summary>
    /// ITEM_RESULT_FRIENDLY begins with "との", so a character name must go in front of it, unlike
    /// the two results above it.
    /// </summary>
    public const string ITEM_RESULT_TICKET = "ストーリーチケットを回復しました";
    public const string ITEM_RESULT_LOVE = "カレとのラブ度が上昇しました";
    public const string ITEM_RESULT_FRIENDLY = "との親密度が上昇しました";
    /// <summary>
    /// Titles, buttons and messages for confirming and reporting item use.
    /// </summary>
    public const string ITEM_TITLE_USE = "アイテム使用確認";
    public const string ITEM_BTN_USE = "使用する";
    public const string ITEM_MESS_CANT_USE = "このアイテムを使用することはできません";
    public const string ITEM_MESS_USE_TICKET = "ストーリーチケットを\n使用しますか？";
    public const string ITEM_TITLE_RESULT = "アイテム使用結果";
    public const string ITEM_BTN_TO_STORY = "さっそく続きを読む";
    public const string ITEM_BTN_OK = "OK";
    public const string ITEM_BTN_CLOSE = "閉じる";
    /// <summary>
    /// Title and message shown when a love item is used after an ending.
    /// </summary>
    public const string ITEM_TITLE_CANTUSE_LOVE = "ラブ度Upアイテム";
    public const string ITEM_MESS_CANTUSE_LOVE = "ラブ度Upアイテムはエンディング後に使用することは出来ません。";
    public const string ITEM_MESS_QUES_USE = "アイテムを使用しますか？";
    public const string ITEM_MESS_NO_ITEM = "所持している\nアイテムはありません。";
    /// <summary>
    /// Caption for an item-use error. The note below says some items were not used because stamina
    /// was at its limit.
    /// </summary>
    public const string ITEM_CAPTION_VITALMAX = "アイテム使用エラー";
    public const string ITEM_MESSAGE_NOT_USE = "※体力の上限を超えたため、\n一部アイテムは使用されませんでした。";
    /// <summary>
    /// Shown when a ticket is used during the unlimited-reading plan.
    /// </summary>
    public const string ITEM_MONTHLY_NOT_USE = "読み放題コース加入中は、ストーリーチケットは使用できません。";
    #endregion


    #region プレイ状況

    /// <summary>
    /// Labels for the play status screen.
    /// </summary>
    public const string PLAY_STATUS_TITLE = "プレイ状況";

    public const string PLAY_STATUS_GAME_TITLE = "GAME累計スコア";

    /// <summary>
    /// Uses the same hex yellow as YELLOW_TEXT inline, so 30 shows the remaining love gauge 30 in
    /// yellow.
    /// </summary>
    public const string PLAY_STATUS_HAPPY_END_NEXT = "Happy Endまでラブ度あと<color=#ffff00>{0}</color>";

    public const string PLAY_STATUS_HAPPY_END_OK = "Happy End条件達成済み！";

    /// <summary>
    /// Two arguments with a space after "Chapter": (2, 10) gives "Chapter 2/10", unlike
    /// STATUS_NOW_PROGRESS, which has no space and a fixed total.
    /// </summary>
    public const string PLAY_STATUS_CHAPTER_NOW = "Chapter {0}/{1}";


    #endregion

    #region サポート・衛生面


    #region 引き継ぎ

    /// <summary>
    /// Texts for data transfer.
    /// </summary>
    public const string DATAMOVE_LABEL = "引き継ぎ";
    
    public const string DATAMOVE_SUCCESS = "引き継ぎが完了しました。\n再起動します。";
    
    public const string DATAMOVE_FAILURE = "引き継ぎに失敗しました。";

    /// <summary>
    /// Error text for a wrong user ID or transfer code.
    /// </summary>
    public const string DATAMOVE_ERROR = "エラーが発生しました。\nユーザーID、または引き継ぎコードが間違っています。";
    
    public const string DATAMOVE_ACTION = "引き継ぎコード発行";

    #endregion


    #region お問い合わせ

    /// <summary>
    /// SUPPORT_BUTTON_* are button captions, some with a \n break. SUPPORT_CAPTION_* hold the same
    /// words on one line for titles.
    /// </summary>
    public const string SUPPORT_BUTTON_INQUIRY = "お問い合わせ";

    public const string SUPPORT_BUTTON_HELP = "ヘルプ";

    public const string SUPPORT_BUTTON_LICENSE = "権利表記";

    public const string SUPPORT_BUTTON_PROTOCOL = "利用規約";

    public const string SUPPORT_BUTTON_PRIVACY = "プライバシー\nポリシー";

    public const string SUPPORT_BUTTON_PAYMENT = "資金決済法に\n基づく表示";

    public const string SUPPORT_BUTTON_COMMERCIAL = "特定商取引法に\n基づく表示";

    public const string SUPPORT_CAPTION_INQUIRY = "お問い合わせ";

    public const string SUPPORT_CAPTION_HELP = "ヘルプ";

    public const string SUPPORT_CAPTION_LICENSE = "権利表記";

    public const string SUPPORT_CAPTION_PROTOCOL = "利用規約";

    public const string SUPPORT_CAPTION_PRIVACY = "プライバシーポリシー";

    public const string SUPPORT_CAPTION_PAYMENT = "資金決済法に基づく表示";

    public const string SUPPORT_CAPTION_COMMERCIAL = "特定商取引法に基づく表示";

    /// <summary>
    /// Relative resource paths for the support documents, one for each caption except help.
    /// </summary>
    public const string SUPPORT_PATH_INQUIRY = "text/inquiry";

    public const string SUPPORT_PATH_LICENSE = "text/license";

    public const string SUPPORT_PATH_PROTOCOL = "text/protocol";

    public const string SUPPORT_PATH_PRIVACY = "text/privacy";

    public const string SUPPORT_PATH_PAYMENT = "text/payment";

    public const string SUPPORT_PATH_COMMERCIAL = "text/commercial";

    #endregion


    #region レビュー

    /// <summary>
    /// Request for a five-star review.
    /// </summary>
    public const string SUPPORT_REVIEW_EXPLAIN = "お願いしたいことがあるんだ。\n★５レビューを書いて欲しい。\nずっとお前と恋愛ができるように……\nこれからももっと、期待していて欲しいな。";

    /// <summary>
    /// Button captions for writing a review and for hiding the prompt in future.
    /// </summary>
    public const string SUPPORT_REVIEW_WRITTE = "レビューを書く";

    /// <summary>
    /// Store pages opened when the player chooses to write a review.
    /// </summary>
    public const string SUPPORT_REVIEW_GOOGL_PLAY_URL = "https://play.google.com/store/apps/details?id=jp.example.DatingSimulation";

    public const string SUPPORT_REVIEW_APPLE_URL = "https://itunes.apple.com/us/app/yun-mingno-lianwoshitaotonatachi/id1026408494?l=ja&ls=1&mt=8";

    public const string SUPPORT_NEVER_SHOW = "今後は表示しない";

    #endregion

    #region 友達招待

    /// <summary>
    /// Title for the friend invite screen.
    /// </summary>
    public const string SUPPORT_FRIEND_TITLE = "友達招待";

    #endregion

    #region 衛生面定義

    public const string HYGIENIC_INPUT_FIRST_NAME = "苗字";

    public const string HYGIENIC_INPUT_LAST_NAME = "名前";

    /// <summary>
    /// Label for the name definition screen.
    /// </summary>
    public const string HYGIENIC_LABEL = "衛生面定義";

    #endregion

    #endregion

    #region プレイヤー情報入力

    /// <summary>
    /// Labels for the name entry scene. The trailing comments name the scene.
    /// </summary>
    public const string PLAYER_INPUT_LAST_NAME = "苗字";              //サポート・衛生面/プレイヤー衛生定義シーン
    
    public const string PLAYER_INPUT_FIRST_NAME = "名前";             //サポート・衛生面/プレイヤー衛生定義シーン

    /// <summary>
    /// Four notes separated by \n, each starting with ※.
    /// </summary>
    public const string PLAYER_INPUT_TEXT_1 = "※彼から呼ばれたい名前を登録してください。\n※苗字や名前はストーリー中、彼から呼ばれることがあります。\n※苗字や名前は登録後もいつでも変更可能です。\n※本名、メアド、電話番号など個人情報や個人の特定につながる情報は入力しないでください";            //サポート・衛生面/プレイヤー衛生定義シーン
    
    /// <summary>
    /// Question, random-name button and popup title for the name entry screen.
    /// </summary>
    public const string PLAYER_INPUT_TEXT_2 = "登録情報を変更しますか？";       //サポート・衛生面/プレイヤー衛生定義シーン
    
    public const string PLAYER_INPUT_RANDOM_BUTTON = "ヒロイン名おまかせ";   //サポート・衛生面/プレイヤー衛生定義シーン

    public const string PLAYER_INPUT_POPUP_TITLE = "登録情報";    //サポート・衛生面/プレイヤー衛生定義シーン

    /// <summary>
    /// Error title and message for a name that is empty or contains spaces. The BIRTHDAY pair
    /// covers an invalid birthday.
    /// </summary>
    public const string PLAYER_INPUT_ERROR_POPUP_TITLE = "名前登録エラー";         //サポート・衛生面/プレイヤー衛生定義シーン

    public const string PLAYER_INPUT_ERROR_POPUP_MES = "入力された名前は登録出来ません。入力されていない、もしくは空白が含まれている可能性がございます。\n申し訳ありませんがお名前をご確認の上、再度ご入力下さい。";        //サポート・衛生面/プレイヤー衛生定義シーン

    public const string PLAYER_INPUT_ERROR_POPUP_TITLE_BIRTHDAY = "誕生日登録エラー";    //サポート・衛生面/プレイヤー衛生定義シーン

    public const string PLAYER_INPUT_ERROR_POPUP_MES_BIRTHDAY = "正しい誕生日が登録されていません。申し訳ありませんが誕生日をご確認の上、再度ご入力ください。";    //サポート・衛生面/プレイヤー衛生定義シーン


    #endregion

    #region マイページチュートリアル

    /// <summary>
    /// Tutorial lines numbered in display order. The second set refers back to reading a story,
    /// which the first set ends by suggesting.
    /// </summary>
    public const string MYPAGE_TUTORIAL1_TEXT_01 = "遊び方の説明をするね。\n毎日ストーリーを読む、\nたったこれだけだよ。";

    public const string MYPAGE_TUTORIAL1_TEXT_02 = "チケットは毎朝5時に回復するよ。\nただし、５枚以上は増えないから、\n毎日全部使い切った方がいいよ。";
    public const string MYPAGE_TUTORIAL1_TEXT_03 = "早速、ストーリーを読んでみようか。";

    /// <summary>
    /// The quoted words "shop", "Status", "Menu" and "Album" in this set name on-screen labels, so
    /// renaming those screens would leave these lines out of step.
    /// </summary>
    public const string  MYPAGE_TUTORIAL2_TEXT_01 = "ストーリーの読み方、分かったか？\n一気に読みたい場合は、\n「shop」でチケットを買うといい。";

    public const string MYPAGE_TUTORIAL2_TEXT_02 = "そういえば「選択肢」が出ただろ？\nエンディングに大きく関わるから、\n慎重に選ぶことだな。";

    public const string  MYPAGE_TUTORIAL2_TEXT_03 = "あと、自分の攻略情報は\n「Status」で確認することだな。";

    public const string MYPAGE_TUTORIAL2_TEXT_04 = "キャラクターと迎えたエンディング、\n現在どの話を進めているか\nここで確認しろよ。";

    public const string MYPAGE_TUTORIAL2_TEXT_05 ="あと、説明していないのは…\n獲得したイラストだな。";

    public const string MYPAGE_TUTORIAL2_TEXT_06 = "この「Menu」の中に\n「Album」ってのがあるから\nそれを確認しろよ。";

    public const string MYPAGE_TUTORIAL2_TEXT_07 = "説明は以上だ。\n分からないことがあったら\n「Menu」の「サポート」を見ればいい。";

    public const string MYPAGE_TUTORIAL2_TEXT_08 = "じゃあ、頑張れよ。\nお前の初めての経験\nどんなやつなんだろうな、なんてな。";


    #endregion
}
