using Core;
using ConnectData;
using LitJson;

using System.Collections.Generic;
using System.IO;

using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Utiles
{

    public enum EnvType
    {
        PRODUCTION = 0,     //本番
        STAGING,            //ステージング
        DEVELOP1,           //開発1
        DEVELOP2,           //開発2
        DEVELOP3,           //開発3
        STAGING2,           //ステージング2
        LOCAL,              //ローカル
        ERROR,              //エラー
    }

    public class EnvInfo
    {
        public int index;
        public string name;
        public EnvType type;
        public string url;
        public string bundleIdentifier;
        public bool isReleaseVersion()
        {
            return (type == EnvType.PRODUCTION);
        }
    }


    public const int StoreType = 2;//std->2 downLoad->4

    public const int iOSPETITION_ENV_ID = 4;

    #region Member
    #region Versions

    public static bool debug = false;

    /// <summary>
    /// 開発中のバージョン表記
    /// </summary>
    public static bool PurchaseTestMode = false;

    /// <summary>
    /// 開発中のバージョン表記
    /// </summary>
    public static bool testMode = false;
    /// <summary>
    /// バグった時の表記
    /// </summary>
    public static bool DemoMode = false;

    /// <summary>
    /// engconv.xls取得のチェック用
    /// </summary>
    public static bool ScriptCheck = false;

    /// <summary>
    /// img.xls取得のチェック用
    /// </summary>
    public static bool StillCheck = false;

    /// <summary>
    /// サイレントインストール用のかくにんようフラグ
    /// </summary>
    public static bool IsInstall = false;

    /// <summary>
    /// master.db更新チェック用のハッシュキー
    /// </summary>
    public static string MASTER_DB_VERSION = "1.0.0";

    /// <summary>
    /// user.db更新チェック用のハッシュキー
    /// </summary>
    public static string USER_DB_VERSION = "1.0.0";

    private const string APP_VAR_APPLE = "1.0.1";

    private const string APP_BRUNCH_APPLE = "a";

    private const string SERVER_VAR_APPLE = "1.0.0";

    private const string RES_VAR_APPLE = "1.0.0";

    private const string APP_VAR_GOOGLE = "1.0.1";

    private const string APP_BRUNCH_GOOGLE = "a";

    private const string SERVER_VAR_GOOGLE = "1.0.0";

    private const string RES_VAR_GOOGLE = "1.0.0";

    private const string APP_VAR_RAKUTEN = "1.0.1";

    private const string APP_BRUNCH_RAKUTEN = "a";

    private const string SERVER_VAR_RAKUTEN = "1.0.0";

    private const string RES_VAR_RAKUTEN = "1.0.0";

    private const string APP_VAR_UNITY = "1.0.1";

    private const string APP_BRUNCH_UNITY = "a";

    private const string SERVER_VAR_UNITY = "1.0.0";

    private const string RES_VAR_UNITY = "1.0.0";

    //GoogleCloudMessage senderID
    private static string GoogleCloudMessageProjectID = "YOUR_GCM_SENDER_ID";

    //Test User GoogleCloudMessage senderID
    private static string TestGoogleCloudMessageProjectID = "YOUR_TEST_GCM_SENDER_ID";

    //DB整合性チェック用のRevisionNo
    public const int Revision = 393;

    #endregion

    #region ChashKey
    public static string USER_ID = "USER_ID";

    public static string USER_FIRST_NAME = "USER_FIRST_NAME";

    public static string USER_LAST_NAME = "USER_LAST_NAME";

    public static string UUID = "UUID";

    public static string RESOURCE_REVISION_NO = "RESOURCE_REVISION_NO";
    
    /// <summary>
    /// Env情報
    /// </summary>
    public static string ENV_ID = "ENV_ID";
    public static int env_id = 0;
    public static List<EnvInfo> env_info = new List<EnvInfo>
    {
        { new EnvInfo() { name= "本番", url="http://prod.example/api", bundleIdentifier = "com.example.app" } },                      //本番環境
        { new EnvInfo() { index = 1, name="ステージング", type = EnvType.STAGING, url="http://stg.example/api", bundleIdentifier = "com.example.AppStaging" } },             //ステージング環境
        { new EnvInfo() { index = 2, name="開発1", type = EnvType.DEVELOP1, url="http://dev-br.example/api", bundleIdentifier = "com.example.Novel1" } },                  //開発1
        { new EnvInfo() { index = 3, name="開発2", type = EnvType.DEVELOP2, url="http://dev01.example/api", bundleIdentifier = "com.example.AppDev" } },              //開発2
        { new EnvInfo() { index = 4, name="開発3", type = EnvType.DEVELOP3, url="http://dev-br.example/api", bundleIdentifier = "com.example.Novel2" } },                  //開発3
        { new EnvInfo() { index = 5, name="ステージング2", type = EnvType.STAGING2, url="http://dev-br.example/api", bundleIdentifier = "com.example.NovelStaging2" } },  //ステージング2
        { new EnvInfo() { index = 6, name="ローカル", type = EnvType.LOCAL, url="http://127.0.0.1", bundleIdentifier = "com.example.Novel3" } },                                //ローカル環境
    };

    /// <summary>
    /// Env Image情報
    /// </summary>
    public static List<EnvInfo> env_img_info = new List<EnvInfo>
    {
        { new EnvInfo() { name= "本番・Production用", url="http://prod.example/resource" } },                      //本番環境
        { new EnvInfo() { name="Staging用", type = EnvType.STAGING, url="http://stg.example/resource" } },             //ステージング環境
        { new EnvInfo() { name="開発用1", type = EnvType.DEVELOP1, url="http://dev-br.example/resource" } },                  //開発1
        { new EnvInfo() { name="開発用2", type = EnvType.DEVELOP2, url="http://dev01.example/resource" } },              //開発2
        { new EnvInfo() { name="開発用3", type = EnvType.DEVELOP3, url="http://dev-br.example/resource" } },                  //開発3
        { new EnvInfo() { name="Staging2用", type = EnvType.STAGING2, url="http://dev-br.example/resource" } },  //ステージング2
        { new EnvInfo() { name="ローカル", type = EnvType.LOCAL, url="http://127.0.0.1/resource" } },                                //ローカル環境
        { new EnvInfo() { name="エラー", type = EnvType.ERROR, url="" } },                                //エラー環境
    };
    public static EnvInfo error_env = new EnvInfo() { name = "設定ミス", type = EnvType.ERROR, url = "" };



    /// <summary>
    /// お知らせ判定
    /// </summary>
    public static string NEW_INFO_FLAG = "NEW_INFO_FLAG";

    //<summary>
    // DLが必要判定  
    //</summary>
    public static string NEW_RESOURCES_FLAG = "NEW_RESOURCES_FLAG";

    /// <summary>
    /// ログインボーナス判定
    /// </summary>
    public static string NEW_LOGIN_FLAG = "NEW_LOGIN_FLAG";

    /// <summary>
    /// プレゼント判定
    /// </summary>
    public static string NEW_PRESENT_FLAG = "NEW_PRESENT_FLAG";

    /// <summary>
    /// プレゼント件数判定
    /// </summary>
    public static string NEW_PRESENT_COUNT = "NEW_PRESENT_COUNT";

    /// <summary>
    /// IAP検証用
    /// </summary>
    public static string IOS_APPLICATION = "IOS_APPLICATION";

    /// <summary>
    /// 閲覧済みニュースのID
    /// </summary>
    public static string NEWS_READ_ID = "NEWS_READ_ID";

    /// <summary>
    /// ホストのAPIコード
    /// </summary>
    public static string API_CODE = "API_CODE";

    /// <summary>
    /// ホストの各APIバージョン
    /// </summary>
    public static string MASTER_DB_VER = "MASTER_DB_VERSION";
    public static string USER_DB_VER = "USER_DB_VERSION";

    #endregion
    /// <summary>
    /// プロローグの開始Id
    /// </summary>
    public static int PROLOGUE_ID_01 = 261000011;

    /// <summary>
    /// システムDBの更新フラグ
    /// </summary>
    public static int INIT_DB_FLAG = 0;

    /// <summary>
    /// 端末情報
    /// </summary>
    private static string	mDeviceModel			= string.Empty;
    private static string	mOSVersion				= string.Empty;
    private static string	mDeviceToken			= string.Empty;

    /// <summary>
    /// 端末固定キー
    /// </summary>
    public static string deviceUniqueIdentifier		= string.Empty;

    #endregion
    #region プロパティ

    /// <summary>
    /// アプリのインストールチェック
    /// </summary>
    public static bool AppliInstall()
    {
        Debug.Log("インストール状態 : " + IsInstall);
        return IsInstall;
    }

    /// <summary>
    /// マスターDBVerをセット
    /// </summary>
    /// <param name="ver">Mdb ver.</param>
    public static void setAppMasterDBVer( string ver )
    {
#if DEBUG_CLIENT
        Debug.Log("Update MASTER_DB_VERSION : " + ver);
#endif
    }

    /// <summary>
    /// ユーザDBverのセット
    /// </summary>
    /// <param name="ver">Udb ver.</param>
    public static void setAppUserDBVer( string ver )
    {
#if DEBUG_CLIENT
        Debug.Log("Update USER_DB_VERSION : " + ver);
#endif
    }

    public static string AppVer {
        get {
            if( getPlatformType() == platform.APPLE ) {
                return APP_VAR_APPLE;
            }
            else if( getPlatformType() == platform.GOOGLE ) {
                return APP_VAR_GOOGLE;
            }
            else if( getPlatformType() == platform.RAKUTEN ) {
                return APP_VAR_RAKUTEN;
            }
            else {
                return APP_VAR_UNITY;
            }
        }
    }
    public static string AppVerBrunch {
        get {
            if( getPlatformType() == platform.APPLE ) {
                return APP_BRUNCH_APPLE;
            }
            else if( getPlatformType() == platform.GOOGLE ) {
                return APP_BRUNCH_GOOGLE;
            }
            else if( getPlatformType() == platform.RAKUTEN ) {
                return APP_BRUNCH_RAKUTEN;
            }
            else {
                return APP_BRUNCH_UNITY;
            }
        }
    }


    public static string ServerVer {
        get {
            if (getPlatformType() == platform.APPLE)
            {
                return SERVER_VAR_APPLE;
            }
            else if (getPlatformType() == platform.GOOGLE)
            {
                return SERVER_VAR_GOOGLE;
            }
            else if (getPlatformType() == platform.RAKUTEN)
            {
                return SERVER_VAR_RAKUTEN;
            }
            else
            {
                return SERVER_VAR_UNITY;
            }
        }
    }
    private static string ResVer {
        get {
            if (getPlatformType() == platform.APPLE)
            {
                return RES_VAR_APPLE;
            }
            else if (getPlatformType() == platform.GOOGLE)
            {
                return RES_VAR_GOOGLE;
            }
            else if (getPlatformType() == platform.RAKUTEN)
            {
                return RES_VAR_RAKUTEN;
            }
            else
            {
                return RES_VAR_UNITY;
            }
        }
    }
    /// <summary>
    /// ENV Index
    /// </summary>
    // ================================================
    public static int getCurrentEnvId()
    {
        return env_id;
    }
    public static EnvInfo findEnv(int _env_id = -1)
    {
        if (_env_id == -1) _env_id = env_id;
        EnvInfo info = env_info.Find(delegate (EnvInfo x) {
            return x.index == _env_id;
        });
        if (info == null)
        {
            UnityEngine.Debug.LogError("env setting error");
            info = error_env;
        }
        return info;
    }
    public static EnvInfo findEnvByType(EnvType type)
    {
        return env_info.Find(delegate (EnvInfo x) {
            return x.type == type;
        });
    }
    public static EnvInfo findImgEnv(EnvType type)
    {
        return env_img_info.Find(delegate (EnvInfo x) { 
            return x.type == type;
        });
    }
    public static string getEnvName(int _env_id = -1)
    {
        return findEnv(_env_id).name;
    }
    public static bool isReleaseVersion(int _env_id = -1)
    {
        if (debug) return false;
        return findEnv(_env_id).isReleaseVersion();
    }
    public static string getHostUrl(int _env_id = -1)
    {
        return findEnv(_env_id).url;
    }
    public static string getProductionHostUrl()
    {
        return findEnvByType(EnvType.PRODUCTION).url;
    }
    public static string getPetitionHostUrl() {
        return findEnvByType(findEnv(iOSPETITION_ENV_ID).type).url;
    }
    public static string getImageHostUrl(int _env_id=-1)
    {
        return findImgEnv(findEnv(_env_id).type).url;
    }
    public static string getProductionImgUrl()
    {
        return findImgEnv(EnvType.PRODUCTION).url;
    }
    public static string getPetitionImgUrl() {
        return findImgEnv(findEnv(iOSPETITION_ENV_ID).type).url;
    }
    public static int Url2EnvId(string url)
    {
        var info = env_info.Find(x => url.IndexOf(x.url) != -1);
        if (info != null) return info.index;
        return -1;
    }

    #endregion

    /// <summary>
    /// 端末情報の取得
    /// </summary>
	public static void Init() {

        deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        mDeviceModel	= SystemInfo.deviceModel;
		mOSVersion		= SystemInfo.operatingSystem;
		UnityEngine.Debug.Log("PurchaseTestMode");
		IsInstall = CustomUrlSchemeAndroid.IsPackageInstalled("");
	}

#region メソッド

    /// <summary>
    /// マスターDBのバージョンを取得
    /// </summary>
    public static string getMasterDBVersion() {
		return CHash.Get<string>( MASTER_DB_VER );
	}

    /// <summary>
    /// マスターDBのバージョンをセット
    /// </summary>
    public static void setMasterDBVersion(string version) {
		CHash.Add(MASTER_DB_VER, version);
	}

    /// <summary>
    /// ユーザーDBのバージョンを取得
    /// </summary>
    public static string getUserDBVersion() {
		return CHash.Get<string>( USER_DB_VER );
	}

    /// <summary>
    /// ユーザーDBのバージョンをセット
    /// </summary>
    public static void setUserDBVersion(string version) {
		CHash.Add(USER_DB_VER, version);
	}

    /// <summary>
    /// APIレスポンスコードを取得
    /// </summary>
    /// <returns>The AP iresponse code.</returns>
    public static API_RESPONSE_CODE getAPIResponseCode() {
		return (API_RESPONSE_CODE)CHash.Get<int>( API_CODE );
	}

    /// <summary>
    /// APIレスポンスコードのセット
    /// </summary>
    /// <param name="code">Code.</param>
    public static void setAPIResponseCode( API_RESPONSE_CODE code ) {
		CHash.Add(API_CODE, (int)code);
	}

    /// <summary>
    /// ユーザーIdの取得
    /// </summary>
    /// <returns>The user ID.</returns>
    public static string getUserID() {
		return CHash.Get<string>( USER_ID );
	}

    /// <summary>
    /// ユーザー名の取得
    /// </summary>
    /// <returns>The user byname.</returns>
    public static string getUserFirstName() {
		return CHash.Get<string>( USER_FIRST_NAME );
	}

    /// <summary>
    /// ユーザー名の性の取得
    /// </summary>
    /// <returns>The user byname.</returns>
    public static string getUserLastName() {
        return CHash.Get<string>( USER_LAST_NAME );
    }

    /// <summary>
    /// ユーザーIdのセット
    /// </summary>
    /// <param name="userId">User identifier.</param>
    public static void setUserID( string userId ) {
		CHash.Add( USER_ID, userId );
	}

    /// <summary>
    /// ユーザー名のセット
    /// </summary>
    /// <param name="userFirstName">User first name.</param>
    /// <param name="userLastName">User last name.</param>
    public static void setUserName( string userFirstName, string userLastName) {
		CHash.Add( USER_FIRST_NAME, userFirstName );
        CHash.Add( USER_LAST_NAME, userLastName );
    }

    /// <summary>
    /// UUIDの取得
    /// </summary>
    /// <returns>The UUID.</returns>
    public static string getUUID() {
		return CHash.Get<string>(UUID);
	}

	public static void setUUID( string uuid ) {
		CHash.Add(UUID, uuid);
	}

    /// <summary>
    /// ログインボーナスフラグの取得
    /// </summary>
    /// <returns>The login bonus flag.</returns>
    public static int getLoginBonusFlag() {
		return ( CHash.isExistKey(NEW_LOGIN_FLAG) ) ? CHash.Get<int>(NEW_LOGIN_FLAG) : 0;
	}

    /// <summary>
    /// ログインボーナスフラグのセット
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public static void setLoginBonusFlag( int flag ) {
		CHash.Add(NEW_LOGIN_FLAG, flag);
	}

    /// <summary>
    /// インフォメーションの新着判定の取得
    /// </summary>
    /// <returns>The new info flag.</returns>
    public static int getNewInfoFlag() {
		return ( CHash.isExistKey(NEW_INFO_FLAG) ) ? CHash.Get<int>(NEW_INFO_FLAG) : 0;
	}

    /// <summary>
    /// インフォメーションの新着判定フラグのセット
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public static void setNewInfoFlag( int flag ) {
		CHash.Add(NEW_INFO_FLAG, flag);
	}

    /// <summary>
    /// 最後に見たニュースのIDの取得
    /// </summary>
    static public int getReadInfoId() {
		return ( CHash.isExistKey(NEWS_READ_ID) ) ? CHash.Get<int>(NEWS_READ_ID) : 0;
	}

    /// <summary>
    /// 最後に見たニュースのIDのセット
    /// </summary>
    static public void setReadInfoId(int id) {
		CHash.Add(NEWS_READ_ID, id);
	}

    /// <summary>
    /// プレゼント判定フラグの取得
    /// </summary>
    /// <returns>The present flag.</returns>
    public static int getNewPresentFlag(){
		return ( CHash.isExistKey(NEW_PRESENT_FLAG) ) ? CHash.GetAsInt(NEW_PRESENT_FLAG) : 0;
	}

    /// <summary>
    /// プレゼント判定フラグのセット
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public static void setNewPresentFlag( int flag ) {
		CHash.Add( NEW_PRESENT_FLAG, flag );
	}

    /// <summary>
    /// プレゼント判定件数を取得
    /// </summary>
    /// <returns>The new present count.</returns>
    public static int getNewPresentCount() {
		return (CHash.isExistKey (NEW_PRESENT_COUNT)) ? CHash.Get<int> (NEW_PRESENT_COUNT) : 0;
    }

    /// <summary>
    /// プレゼント判定件数をセット
    /// </summary>
    /// <param name="count">Count.</param>
    public static void setNewPresentCount(int count) {
		CHash.Add(NEW_PRESENT_COUNT, count);
	}

    /// <summary>
    /// 新着リソース（DLが必要）判定フラグの取得
    /// </summary>
    /// <returns>The new resources flag.</returns>
    public static int getNewResourcesFlag() {
		return ( CHash.isExistKey(NEW_RESOURCES_FLAG) ) ? CHash.Get<int>(NEW_RESOURCES_FLAG) : 0;
	}

    /// <summary>
    /// 新着リソース（DLが必要）判定フラグのセット
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public static void setNewResourcesFlag( int flag ) {
		CHash.Add(NEW_RESOURCES_FLAG, flag);
	}

    /// <summary>
    /// IOSのIAP検証用フラグのセット
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public static void setIOSApplicationFlag( int flag ) {
        CHash.Add(IOS_APPLICATION, flag);
    }

    /// <summary>
    /// IOSのIAP検証用フラグの取得
    /// </summary>
    /// <returns>The IO sapplication flag.</returns>
	public static int getIOSApplicationFlag() {
		return (CHash.isExistKey (IOS_APPLICATION)) ? CHash.GetAsInt (IOS_APPLICATION) : 0;
	}

    /// <summary>
    /// リソースクライアントバージョンの取得
    /// </summary>
    /// <returns>The res ver.</returns>
    public static string getResVer()
    {
        return ResVer;
    }

    /// <summary>
    /// リソースのリビジョンNoの取得
    /// </summary>
    /// <returns>The resource revision no.</returns>
    public static string getResourceRevisionNo() {
		int revisionNo = 1;
		if (CHash.isExistKey (RESOURCE_REVISION_NO)) {
                revisionNo = CHash.Get<int>(RESOURCE_REVISION_NO);
                if (revisionNo < 1) revisionNo = 1;
		}
		return revisionNo.ToString();
	}

    /// <summary>
    /// リソースのリビジョンNoのセット
    /// </summary>
    /// <param name="revisionNo">Revision no.</param>
    public static void setResourceRevisionNo(int revisionNo) {
		CHash.Add(RESOURCE_REVISION_NO, revisionNo);
	}

    /// <summary>
    /// 端末のモデル名のゲッター
    /// </summary>
    public static string getDeviceModel() {
		return mDeviceModel;
	}

    /// <summary>
    /// プラットホームの取得
    /// </summary>
    /// <returns>The platform type.</returns>
    public static platform getPlatformType()
    {
        return platform.GOOGLE;
    }

    /// <summary>
    /// 端末のOSゲッター
    /// </summary>
    public static string getOSVersion() {
		return mOSVersion;
	}

    /// <summary>
    /// クライアントのバージョン取得
    /// </summary>
    /// <returns>The app ver.</returns>
    public static string getAppVer() {
		return AppVer;
	}

    /// <summary>
    /// クライアントのバージョンのブランチ取得
    /// </summary>
    /// <returns>The app ver brunch.</returns>
    public static string getAppVerBrunch() {
		return AppVerBrunch;
	}

	/// <summary>
	/// デバイス固定キーの取得
	/// </summary>
	/// <returns>The device uniq I.</returns>
	public static string getDeviceUniqID() {
		return deviceUniqueIdentifier;
	}

    #region データリソースクリアー

    /// <summary>
    /// データリソースのクリアー
    /// </summary>
    public static void dataResourceClear() {
        //, in user.db
        updateDataBase();

        //, in Download document data.
        string[] paths = Directory.GetFiles( StartCore.main.dataPath, "*" );
		foreach( string path in paths ) {
            string ext = Path.GetExtension(path);
            if( ext == ".db" ) continue;
            if( ScriptCheck && ext == ".txt" ) continue;
            if( ext != ".unity3d" ) continue;
            File.Delete( path );
		}
        CHash.Add( chash_key.DL_TDB_FLAG, 0 );
        CHash.Add( chash_key.DL_MDB_FLAG, 0 );
        //revision No.
        setResourceRevisionNo(1);
    
        //, in NovelCache
        dataCacheClear();
        Caching.CleanCache();

        //Storage.
        DataStorage.instance.Clear();
    }

    /// <summary>
    /// Updates the data base.
    /// </summary>
    public static void updateDataBase()
    {
        SqlDBInstance.Finalize();

        //, in Download document data.
        string[] paths = Directory.GetFiles( StartCore.main.dataPath, "*.db" );
        foreach( string path in paths ) {
            string f = Path.GetFileName(path);
            if( f == "system.db" ) continue;
            File.Delete( path );
        }
        CHash.Add( chash_key.DL_TDB_FLAG, 0 );
        CHash.Add( chash_key.DL_MDB_FLAG, 0 );

        //Storage.
        Caching.CleanCache();
        DataStorage.instance.Clear();
    }

    public static void updateMasterDataBase()
    {
        SqlDBInstance.closeMasterDB();
        string dbPath = StartCore.main.dataPath + "master.db";
        if (System.IO.File.Exists(dbPath))
        {
            System.IO.File.Delete(dbPath);
        }
        CHash.Add(chash_key.DL_MDB_FLAG, 0);
        Caching.CleanCache();
        DataStorage.instance.Clear();
    }

    public static void updateUserDataBase()
    {
        SqlDBInstance.closeUserDB();
        string dbPath = StartCore.main.dataPath + "user.db";
        if (System.IO.File.Exists(dbPath))
        {
            System.IO.File.Delete(dbPath);
        }
        CHash.Add(chash_key.DL_TDB_FLAG, 0);
        Caching.CleanCache();
        DataStorage.instance.Clear();
    }

    /// <summary>
    /// システムDBを残して一連のデータを消去する
    /// </summary>
    public static void dataAllClear()
    {
        SqlDBInstance.Finalize();

        //, in Download document data.
        string[] paths = Directory.GetFiles(StartCore.main.dataPath, "*");
        foreach (string path in paths)
        {
            if (Path.GetFileName(path) == "system.db") continue;
            File.Delete(path);
        }
        paths = Directory.GetFiles(StartCore.main.externalPath, "*");
        foreach (string path in paths)
        {
            File.Delete(path);
        }

        //, in NovelCache
        dataCacheClear();
        Caching.CleanCache();

        //Storage.
        DataStorage.instance.Clear();
    }
    public static void dataCacheClear() {
        string[] paths = Directory.GetFiles( StartCore.main.cachePath, "*.png" );
        foreach( string path in paths ) {
            File.Delete(path);
        }
    }
#endregion

    /// <summary>
    /// プラットフォームごとにデータを制御できるようパスを変更する
    /// </summary>
    public static string ConvertToAssetBundleName(string name)
    {
		string dir = string.Empty;
		dir = "android";
        return string.Format("{0}_{1}", dir, name);
    }

    static public string GetApiTarget() {
        return (testMode) ? "/test" : "/api";
    }

    #region 店舗（アプリストアへ移動）

    /// <summary>
    /// プラットフォームごとにストアの遷移する処理です。
    /// ！必ずMaster.db がある状態で呼んでください！
    /// </summary>
    public static void OpenPlatformStore() {
        List<CIMstConfig> configs = DataControllerBase.GetMasterConfig(null, null);
        if (configs == null)
        {
            UnityEngine.Debug.Log("CONFIGリストがありません");
            return;
        }

        CIMstConfig config = null;
        string key = string.Empty;
        string storeUrl = string.Empty;
        switch (getPlatformType()) {
            case platform.RAKUTEN:
                key = CONFIG.STORE_URL_RAKUTEN.ToString();
                break;
            case platform.APPLE:
                key = CONFIG.STORE_URL_APPLE.ToString();
                break;
            case platform.GOOGLE:
                key = CONFIG.STORE_URL_GOOGLE.ToString();
                break;
        }

        if (key == string.Empty)
        {
            UnityEngine.Debug.Log("サーバーにデータがありません");
        }

        configs = configs.FindAll(a => (a.key == key));
        if (configs.Count <= 0)
        {
            UnityEngine.Debug.Log("リストがありません");
            return;
        }

        config = configs[0];
        storeUrl = config.value;
        storeUrl = decode(storeUrl);
        if (string.IsNullOrEmpty(storeUrl) == false) // ストアに遷移
        {
            Application.OpenURL(storeUrl);
        }
    }

    /// <summary>
    /// URLエスケープ（encode）
    /// </summary>
    /// <param name="url">URL.</param>
    public static string escape( string url ) {
        Encoding enc = Encoding.GetEncoding("utf-8");
        return WWW.EscapeURL(url, enc).Replace("+", "%20");
    }

    /// <summary>
    /// URLアンエスケープ（decode）
    /// </summary>
    /// <param name="url">URL.</param>
    public static string decode( string url ) {
        return WWW.UnEscapeURL( url );
    }

    #endregion
#endregion
}
