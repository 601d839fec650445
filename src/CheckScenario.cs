/*
 * Downloads a scenario script, finds the bundles its commands name that are not yet present, and
 * runs up to two download phases behind a long loading bar before calling the end action.
 * CheckAssetBundle starts Chk on owner, and Chk runs CheckLoad to completion before
 * AnalyzeResources, because the analysis copies the ChkStoryText pieces that the download fills.
 * Scripts are held as pieces split on "@", so each piece after the first starts at a command.
 * ResUIClass folds the phases into one progress value, which a UniRx subscription forwards to the
 * loading bar.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UniRx;
using Core.Base;

public class CheckScenario {

	/// <summary>
	/// Parses each '@' command line into key/value pairs during the analysis.
	/// </summary>
	private CommandController m_commandController;
	/// <summary>
	/// MonoBehaviour that runs every coroutine of this class.
	/// </summary>
	private MonoBehaviour owner;

	// シナリオリスト
	private List<string> ChkStoryList = new List<string>();	
	// 取ってきた台本（「@」で分けたもの）
	private List<string> ChkStoryText = new List<string>();

	public CheckScenario( MonoBehaviour owner , CommandController commandCtrl )
	{
		m_commandController = commandCtrl;
		this.owner = owner;
	}

	//指定あるパスのアセットバンドルを調べます
	public void CheckAssetBundle( string abPath ,System.Action EndAction = null) {
		owner.StartCoroutine(Chk(abPath,EndAction));
	}

	IEnumerator Chk(string abPath,System.Action EndAction)
	{
            yield return owner.StartCoroutine(CheckLoad(abPath));

		yield return owner.StartCoroutine( AnalyzeResources(EndAction) );
	}

	//何かに使われているリソースかどうかを調べる
	IEnumerator CheckLoad( string abPath ) {
        yield return null;
        string url = RestAPI.GetScenarioUrl(abPath);

        bool LoadFlg = true;
        //通信をしてtxtデータを取る
        NetworkManager.Instance.GetScenario((txt) => {

            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
            // The split drops each '@'; AnalyzeResources puts it back on every piece except the
            // first.
            string[] commads = txt.Split(new string[] { "@" }, System.StringSplitOptions.None);
            ChkStoryText.AddRange(commads);
            LoadFlg = false;

        }, url);


        // ダウンロードを待ちます
        while (LoadFlg) yield return null;
	}

	//スクリプト内容を解析して、必要なアセットバンドルを確認する
	IEnumerator AnalyzeResources( System.Action dlEnd = null ) {

        // Works on a copy, so ChkStoryText keeps the downloaded pieces unchanged.
        var lstory = new List<string>(ChkStoryText);
        //全てのシナリオファイルを読み込む
        int count = 0;
        // count is raised by each LoadScenario callback, and the wait below holds until every file
        // in ChkStoryList has reported.
        int maxCount = ChkStoryList.Count;
        foreach ( var story in ChkStoryList ) {
        Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadScenario(story, (txt) => {

            var dat = new List<string>(txt.Split(new string[] { "@" }, System.StringSplitOptions.None));
            // Splitting on "@" drops the marker; the pieces get it back below when each line is
            // rebuilt. The text before the first "@" is no command, so it goes on the last piece
            // as plain lines.
            lstory[lstory.Count - 1] += "\n" + dat[0];
            dat.RemoveAt(0);
            lstory.AddRange(dat);

            count++;
            });
        }
        while( count < maxCount ) {
            yield return 0;
        }

        var ChkResource = new List<string>();

        //最低限必要なリソースファイルを確認
        for( int i=0; i<lstory.Count ; i++ ) {
			// The first piece is the text before any '@', so only the later pieces get the marker
			// back: a piece "X" is read as "@X".
			var scriptsLine = ((i == 0 ? string.Empty : "@")	+lstory[i]);
			var reader = new StringReader(scriptsLine);
			var strreal = new StringBuilder();

			var tmp2 = string.Empty;
			while((tmp2 = reader.ReadLine()) != null){
				
				// Everything from "//" on is cut as a comment, and everything from the first ':'
				// on is cut as well, so only the text before both is parsed.
				var comStrIndex = tmp2.IndexOf("//");
				if(comStrIndex != -1){
					tmp2 = tmp2.Substring(0, comStrIndex); 
				}

				var closechkindex = tmp2.IndexOf(":");
				if(closechkindex != -1){
					tmp2 = tmp2.Substring(0, closechkindex); 
				}

				if(string.IsNullOrEmpty(tmp2)) continue;
				if( tmp2[0]=='@'){

					var commads = m_commandController.CommandAnalytics( tmp2 );

                    foreach ( KeyValuePair<string, string> dat in commads ) {
                        // Any key containing "resource" counts, so a line with several such keys
                        // adds a bundle for each.
                        if ( dat.Key.Contains( "resource" ) ) {


                            var ChkTemp = commads [ dat.Key ];
                            try {
                                // Integers from 600000 to 699999 also need a "_lq" bundle:
                                // "612345" adds "612345_lq.unity3d" beside "612345.unity3d". A
                                // value that is not an integer makes Convert.ToInt32 throw, and
                                // the catch leaves only the plain name.
                                var textInt = System.Convert.ToInt32 ( ChkTemp );
                                if ( textInt >= 600000 && textInt < 700000 ) {
                                    var chkstr1 = ChkTemp + "_lq.unity3d";
                                    if ( MonoSingleton<ResourceManager>.instance.CheckResource( chkstr1 ) == false && ChkResource.Exists( (a) => { return a == chkstr1; } ) == false ) {
                                        ChkResource.Add( chkstr1 );
                                    }
                                }

                            } catch ( System.Exception ) {

                            }
                            var chkstr = ChkTemp + ".unity3d";
                            // A bundle is listed only when ResourceManager does not report it and
                            // it is not listed yet, so repeats across lines collapse into one
                            // entry.
                            if ( MonoSingleton<ResourceManager>.instance.CheckResource( chkstr ) == false && ChkResource.Exists( (a) => { return a == chkstr; } ) == false ) {
                                //存在していなかったら
                                ChkResource.Add( chkstr );
                            }
                        }
                    }

				}else{
					strreal.AppendLine( tmp2 );
				}
			}
        }


        // uiCount is the number of loading phases: one for the tutorial scenario state and one for
        // missing bundles. With neither, the end action runs and no bar is shown.
        int uiCount = 0;

        if ( MonoSingleton<TutorialManager>.instance.NowState() == TutorialManager.eTutorialState.SCENARIO ) {
            uiCount++;
        }

        if(ChkResource.Count > 0) {
            uiCount++;
        }

        if ( uiCount == 0 ) {
            if ( dlEnd != null ) {
                dlEnd();
            }
            yield break;   
        }

		var resUI = new ResUIClass();
		resUI.SetMax( uiCount );

		Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowLongLoadingBar();
		Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.SetLongLoadingBarPar( resUI.InitProgress.Value );
        // ObserveEveryValueChanged checks the value every frame and pushes each change to the bar
        // until obj is disposed.
        var obj = resUI.InitProgress.ObserveEveryValueChanged(x => x.Value).ToReactiveProperty().Subscribe(x =>
	        {

				Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.SetLongLoadingBarPar( x );
	        });

        bool isWait = true;
        if(MonoSingleton<TutorialManager>.instance.NowState() == TutorialManager.eTutorialState.SCENARIO) {
            float chkPar = 0;
            // Checks all resources of the current scene; the completion callback fills this
            // phase's slice and releases the wait.
            MonoSingleton<ResourceManager>.instance.CheckAllResource( CachedMonoSingleton<SceneManager>.instance.getNowScene() , true , () => {
                resUI.ChangeProgress( 1f );
                isWait = false;
            }
                , ( now ,max, prog ) => {
                resUI.ChangeProgress( prog );
				// The loading timer is reset only when the progress differs from the last report.
				if ( chkPar != prog ) {
					Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
				}
				chkPar = prog;
            } );
            while ( isWait ) {
                yield return 0;
            }
            // isWait goes back to true so the next phase waits again.
            isWait = true;
            //次へ
            resUI.AddCount();
        }


        //リソースがあるなら
        if ( ChkResource.Count > 0 ) {
            float chkPar = 0;
            MonoSingleton<ResourceManager>.instance.RequestSrvResources(CachedMonoSingleton<ScenarioManager>.instance, ChkResource, ()=> {

                resUI.ChangeProgress( 1f );
                // After the download, one second passes before the bundle list is sent through
                // setUserStoryResource; only a true result clears isWait and advances the count,
                // and until then the coroutine keeps yielding.
                CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(1f, () =>
                {
                    CUser user = new CUser();
                    user.setUserStoryResource( CachedMonoSingleton<ScenarioManager>.instance, ChkResource, ( result ) => {
                        if ( result == true ) {
                            isWait = false;
                            resUI.AddCount();
                        }
                    }, new NetworkTemplate.NonBasePopUp() );
                }));
                
            }, (now , max, par )=> {

                resUI.ChangeProgress( par );
				if ( chkPar != par ) {
					Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
				}
				chkPar = par;

            });


            while ( isWait ) {
                yield return 0;
            }
            isWait = true;
        }

        // The subscription is disposed before the bar is hidden and the end action runs.
        obj.Dispose();
		Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideLongLoadingBar();
		if(dlEnd != null){
			dlEnd();
		}
	}
    /// <summary>
    /// シナリオ再生中の通信を阻害してのせ非同期ロードがあそべるUI
    /// </summary>
    private class ResUIClass : UINetworkPopup
    {
        protected int maxCount;         //全プログレスの数
        protected int nowCount;         //今実行しているプログレスの数

        public UniRx.ReactiveProperty<float> InitProgress = new UniRx.ReactiveProperty<float>( 0 );

        public override void OnNetworkConnectionStart()
        {

        }

        public override void OnNetworkConnectionEnd()
        {

        }

        /// <summary>
        /// Each phase owns an equal slice: with maxCount 2, nowCount 1 and percent 0.5, onep is 0.5
        /// and the value is 0.5 + 0.25 = 0.75.
        /// </summary>
        public override void ChangeProgress(float percent)
        {
            float onep = 1f / maxCount;
            InitProgress.Value = ( onep * nowCount ) + ( onep * percent );
        }

        public void SetMax( int maxCount ) {
            this.maxCount = maxCount;
        }

        //次のステップへ
        public void AddCount() {
            // Finishing a phase moves the bar to the start of the next slice, e.g. 0.5 of 2
            // phases.
            nowCount++;
            ChangeProgress( 0 );
        }

    }
}
