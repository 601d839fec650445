/*
 * Finds which resource files under StartCore.main.dataPath are missing and downloads them from the
 * image host through DownloadManager. Each check builds a name list from album entries, master
 * resource rows or a server diff. It skips names whose local file exists with nonzero length,
 * drops duplicates, and passes the rest to DownloadResource, which runs one tracked
 * DownloadManager and then calls EndAction. The larger checks run through Thread Ninja's
 * StartCoroutineAsync and switch to the Unity thread before they start coroutines. m_MstResource
 * caches the master rows, and zipGetFlg lets a missing .zip count as already obtained.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Scene;
using CielaSpike;
using System.IO;

public class ResourceManager : Core.Base.MonoSingleton<ResourceManager>
{
    //MASTERリソース
    List<CIMstResource> m_MstResource;
    
    /// <summary>
    /// When true, a .zip whose local file is missing is not queued for download. unZip sets it to
    /// false when an archive fails to extract.
    /// </summary>
    public bool zipGetFlg = false;

	protected override void OnInitialize(){
	}

	//ユーザーのリソース取得
	public bool CheckResource(string name){

		// GetMstData builds a placeholder row for unknown names, so unknown names still reach the
		// file test below.
		CIMstResource mstdata = GetMstData (name);
		if (mstdata == null) {
			return false;
		}
        // dataPath and name are joined without a separator, and backslashes become forward
        // slashes. A file that exists with zero bytes counts as absent.
        var URL = StartCore.main.dataPath + name;
		URL = URL.Replace ("\\", "/");

        if (File.Exists(URL))
        {
			FileInfo info = new FileInfo(URL);
			if (info.Length != 0) {
					return true;
			} 
		}

		return false;
	}

    /// <summary>
    /// Managers started by DownloadResource, kept so DownloadCancel can reach them. Each one
    /// removes itself when it completes.
    /// </summary>
    List<DownloadManager> dlmList = new	List<DownloadManager>();

    //サーバーから取得
    public void RequestSrvResource(string name, System.Action GetEndAction = null)
	{
		// A name with no file-name part, such as one ending in a slash, also completes at once and
		// invokes the callback without a request.
		if (CheckResource (name) || string.IsNullOrEmpty (Path.GetFileName (name))) {
			if (GetEndAction != null) {
				GetEndAction ();
			} 
			return;
		}

		DownloadManager dlm = new DownloadManager ();

		string filename = Path.GetFileName (name);

		string serurl = string.Empty;
		// The petition host is used only when the iOS flag is 1 and env_id is 0. Otherwise the
		// image host for env_id is used.
		if (Utiles.getIOSApplicationFlag () == 1 && Utiles.env_id == 0) {
			serurl = Utiles.getPetitionImgUrl () + "/";
		} else {
			serurl = Utiles.getImageHostUrl (Utiles.env_id) + "/";
		}
		// Bundle and zip names are mapped through ConvertToAssetBundleName for the server path,
		// but the local file keeps the plain file name taken above.
		if (Path.GetExtension (name) == ".unity3d" || Path.GetExtension (name) == ".zip") {
			serurl += Utiles.ConvertToAssetBundleName (name);
		} else {
			serurl += name;	
		}
		dlm.Add (new DownloadManager.DownloadData (filename, serurl));

		// ダウンロード進捗反映用コールバックを設定
		float last = 0f;
		// Any change in progress resets the scene loading timer so the loading screen keeps
		// waiting during the transfer.
		dlm.OnProgressHandle += (all, now) => {
			if (last != now){
				ChangeSceneManager.instance.ResetLoadingTimer();
			}
			last = now;
		};

		// ダウンロード開始
		dlm.Start (() => {
			if (GetEndAction != null) {
				GetEndAction ();
			} 
		});
	}

	public IEnumerator CoroutineRequestSrvResource(string name){
		yield return 0;

		bool Loop = true;
		// Loop is cleared only inside the completion callback, so the coroutine waits one frame at
		// a time until the download ends or is skipped.
		RequestSrvResource(name, ()=>{
			Loop = false;
		});
		while(Loop){
			yield return 0;
		}
		yield return 0;
	}

	public void RequestSrvResources(MonoBehaviour mono, string name, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null){
		Debug.Log ("RequestSrvResources");

		List<string> names = new List<string>();
		names.Add (name);

		mono.StartCoroutine(ieRequestSrvResources(mono, names, EndAction, OnProgress) );

	}
	public void RequestSrvResources(MonoBehaviour mono, List<string> names, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null){
		Debug.Log ("RequestSrvResources");
		mono.StartCoroutine(ieRequestSrvResources(mono, names, EndAction, OnProgress) );
	}
	IEnumerator ieRequestSrvResources(MonoBehaviour mono, List<string> names, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null){
		yield return 0;

		// Every name is resolved under this one directory prefix, the same way CheckResource
		// resolves it.
		var URL = StartCore.main.dataPath;

		List<string> dataList = new List<string>();

		//マスターを更新する
		UpdateMasterResourceList();

        foreach (var data in names)
        {
			if (string.IsNullOrEmpty (data)) {
				continue;
			}
			var url = URL + data;
			url = url.Replace ("\\", "/");

			var dlflag = true;

			if (File.Exists(url)) {
				FileInfo info = new FileInfo (url);
				if (info.Length != 0) {
						dlflag = false;
				}
			} else {
				// A missing zip counts as obtained only while zipGetFlg is true, because unZip
				// deletes archives after extracting them.
				if (zipGetFlg) {
					if (Path.GetExtension (data) == ".zip") {
						dlflag = false;
					}
				}
			}
				

			//モデルデータならそれが存在するか
			CIMstResource mstdata = GetMstData (data);
			//取得する必要があるデータかチェックしなければならない。
			//本体に入っているデータは取得する必要ない
			if (dlflag == true && mstdata != null) {
				var name = data;
				// The Find keeps a name from being queued twice when the caller's list repeats it.
				var find = dataList.Find (a => a == name);
				if (find != null) {
					continue;
				}
				dataList.Add (name);
			}
		}

		yield return Ninja.JumpToUnity;

		if (dataList.Count > 0) {
			mono.StartCoroutine(DownloadResource(dataList, EndAction, OnProgress));
		} else {
			if (EndAction != null) {
				EndAction ();
			} 
		}
		yield return Ninja.JumpBack;
	}

	void UpdateMasterResourceList(){
		// Replaces the cache on every call, so each batch check works from fresh master rows.
		m_MstResource = DataControllerBase.GetMasterResource (this, "type = 2");
	}

	CIMstResource GetMstData(string name){
		if (m_MstResource == null || m_MstResource.Count == 0) {
			UpdateMasterResourceList ();
		}
		// Matches on the exact file_name. For an unknown name such as "a.png", the result is a new
		// row whose only field set is file_name "a.png".
		var mstdata = m_MstResource.Find (a => a.file_name == name);
		if (mstdata == null) {
			mstdata = new CIMstResource ();
			mstdata.file_name = name;
		}

		return mstdata;
	}
	List<CIMstResource> GetZipMstDatas(){
		if (m_MstResource == null || m_MstResource.Count == 0) {
			UpdateMasterResourceList ();
		}
		// Selects only rows whose file_name ends in ".zip". unZip extracts exactly these rows.
		var mstdata = m_MstResource.FindAll (a => Path.GetExtension(a.file_name) == ".zip");

		return mstdata;
	}

	//全リソースチェック
	public void CheckAllResource(MonoBehaviour mono, bool Download2, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null){
		Debug.Log ("CheckAllResource");

		mono.StartCoroutineAsync (ieCheckAllResource (mono, Download2, EndAction, OnProgress));
	}
	IEnumerator ieCheckAllResource(MonoBehaviour mono, bool Download2, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null){

		yield return 0;

		List<string> dataList = new List<string>();

		var URL = StartCore.main.dataPath;

		List<string> userList = new List<string>();
		bool loop = true;
		CAlbum album = new CAlbum ();
		// userList is filled inside the callback, and loop stays true until it runs. The polling
		// loop below keeps the album results from being read before they arrive.
		album.getAllAlbums (this, (List<CIUserAlbum> result) => {
			if(result == null){
				result = new List<CIUserAlbum>();
			}
			foreach (CIUserAlbum d in result) {
                try
                {
                    int db_id = d.id;
                    // Album ids from 600000 to 699999 also get a low-quality bundle. For example,
                    // id 612345 adds "612345_lq.unity3d" before "612345.unity3d".
                    if (db_id >= 600000 && db_id < 700000)
                    {
                        string ch_lq = db_id.ToString() + "_lq.unity3d";
                        userList.Add(ch_lq);
                    }
                }
                catch (System.Exception)
                {

                }
                userList.Add(d.id + ".unity3d");
			}
			loop = false;
		});
		while (loop) {
			yield return 0;
		}


		//マスターを更新する
		UpdateMasterResourceList();

		// User登録分
		foreach (var data in userList)
		{
			if (string.IsNullOrEmpty (data)) {
				continue;
			}
			var url = URL + data;
			url = url.Replace ("\\", "/");

			var dlflag = true;

			if (File.Exists(url)) {
				FileInfo info = new FileInfo (url);
				if (info.Length != 0) {
					dlflag = false;
				}
			} else {
				if (zipGetFlg) {
					if (Path.GetExtension (data) == ".zip") {
						dlflag = false;
					}
				}
			}
			//User登録分は必ずtrue
			if(m_MstResource.Exists(a => a.file_name == data)){
				dlflag = true;	
			}
				

			//取得する必要があるデータかチェックしなければならない。
			//本体に入っているデータは取得する必要ない
			if (dlflag == true) {

				var name = data;
				var find = dataList.Find (a => a == name);
				if (find != null) {
					continue;
				}
				dataList.Add (name);
			}
		}

		//マスタ登録分
		List<CIMstResource> mstList = DataControllerBase.GetMasterResource (this).FindAll (a => a.load_flag != 0 && a.type == 2);

		if (Download2 == false) {
			// Without Download2, rows with load_flag 2 are dropped before the loop.
			mstList.RemoveAll(a => a.load_flag == 2);
		}
        yield return Ninja.JumpToUnity;

		foreach (var data2 in mstList)
		{
			if (string.IsNullOrEmpty (data2.file_name)) {
				continue;
			}
			var url = URL + data2.file_name;
			url = url.Replace ("\\", "/");

			var dlflag = true;

			if (File.Exists(url)) {
				FileInfo info = new FileInfo (url);
				if (info.Length != 0) {
					dlflag = false;
				}
			} else if(data2.load_flag == 2 &&  Download2 == true){
				if (zipGetFlg) {
					if (Path.GetExtension (data2.file_name) == ".zip") {
						dlflag = false;
					}
				}
			}else {
				if (Path.GetExtension (data2.file_name) == ".zip") {
					dlflag = false;
				}
			}

			//取得する必要があるデータかチェックしなければならない。
			//本体に入っているデータは取得する必要ない
			if (dlflag == true) {
				
				var name = data2.file_name;
				var find = dataList.Find (a => a == name);
				if (find != null) {
					continue;
				}
				dataList.Add (name);
			}
		}

		//ダウンロード
		yield return Ninja.JumpToUnity;
		// When nothing needs fetching, EndAction runs directly, so callers always receive exactly
		// one completion either way.
		if (dataList.Count > 0) {
			mono.StartCoroutine(DownloadResource(dataList, EndAction, OnProgress));
		} else {
			if (EndAction != null) {
				EndAction ();
			} 
		}

		yield return Ninja.JumpBack;
	}

    //リソース更新
    public void UpdateAllResource(MonoBehaviour mono, List<CIUserResource> diffList, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null)
    {
        Debug.Log("UpdateAllResource");

		// The tutorial state is read here, before the async coroutine starts, and passed in as an
		// int.
		int scenarioState = (int)TutorialManager.instance.NowState ();

		mono.StartCoroutineAsync(IeUpdateAllResource(mono, scenarioState, diffList, EndAction, OnProgress));
	}

	IEnumerator IeUpdateAllResource(MonoBehaviour mono, int scenarioState, List<CIUserResource> diffList, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null){

		yield return 0;

		//モデル取得分
		List<string> dataList = new List<string>();


		var unityDir = StartCore.main.dataPath;

		foreach (var data in diffList)
		{
			if (string.IsNullOrEmpty (data.file_name)) {
				continue;
			}
			//ローカル必須
			if (data.load_flag == 0) {
				continue;
			} else if (data.load_flag == 2) {
				//シナリオ中ならスキップ
				if (scenarioState <= (int)TutorialManager.eTutorialState.CHARACTER_SELECT) {
					continue;
				}
			}
			dataList.Add (data.file_name);
		}

		//ユーザー登録分
		List<string> userList = new List<string>();
		bool loop = true;
		CAlbum album = new CAlbum ();
		album.getAllAlbums (this, (List<CIUserAlbum> result) => {
			if(result == null){
				result = new List<CIUserAlbum>();
			}
			foreach (CIUserAlbum d in result) {
				// Unlike ieCheckAllResource, this adds only "<id>.unity3d" and no low-quality
				// bundle.
				userList.Add (d.id + ".unity3d");
			}
			loop = false;
		});
		while (loop) {
			yield return 0;
		}


		foreach (var data in userList)
		{
			if (string.IsNullOrEmpty (data)) {
				continue;
			}
			var URL = unityDir + data;
			URL = URL.Replace ("\\", "/");

			var dlflag = true;

			if (File.Exists(URL)) {
				FileInfo info = new FileInfo (URL);
				if (info.Length != 0) {
					dlflag = false;
				}
			} else {
				if (zipGetFlg) {
					if (Path.GetExtension (data) == ".zip") {
						dlflag = false;
					}
				}
			}
			// A file named in the diff is forced into the queue. The duplicate check below then
			// keeps it only once.
			if (diffList.Exists (a => a.file_name == data)) {
				dlflag = true;
			}

			//取得する必要があるデータかチェックしなければならない。
			//本体に入っているデータは取得する必要ない
			if (dlflag == true) {

				var name = data;
				var find = dataList.Find (a => a == name);
				if (find != null) {
					continue;
				}
				dataList.Add (name);
			}
		}
		yield return Ninja.JumpToUnity;
		//ダウンロード
		if (dataList.Count > 0) {
			mono.StartCoroutine(DownloadResource(dataList, EndAction, OnProgress));
		} else {
			if (EndAction != null) {
				EndAction ();
			} 
		}

		yield return Ninja.JumpBack;
	}

	public void DownloadCancel(){
		// Cancels every tracked manager and empties the list. Managers cancelled this way are not
		// removed by their own completion callbacks.
		dlmList.ForEach(a => a.Cancel());
		dlmList.Clear ();
	}
   
	//最新だけど、ダウンロードファイル作成に作り直し
    IEnumerator DownloadResource(List<string> names, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null)
	{
		yield return Ninja.JumpToUnity;

		if (names.Count > 0) {

			DownloadManager dlm = new DownloadManager();

			foreach (var data in names) {
				string servName = string.Empty;
				if (Path.GetExtension (data) == ".unity3d" || Path.GetExtension (data) == ".zip") {
					servName = Utiles.ConvertToAssetBundleName(data);
				} else {
					servName = data;	
				}
				var url = string.Empty;
				if (Utiles.getIOSApplicationFlag () == 1 && Utiles.env_id == 0) {
					url = Utiles.getPetitionImgUrl () + "/" + servName;
				} else {
					// The image host here is requested without env_id, unlike in
					// RequestSrvResource.
					url = Utiles.getImageHostUrl () + "/" + servName;
				}
				dlm.Add (new DownloadManager.DownloadData (data, url));
			}

			// ダウンロード進捗反映用コールバックを設定
			dlm.OnProgressHandle += (allProg, nowprog) => {
				if (OnProgress != null) {
					// Reports the index of the current file, the total file count and the overall
					// progress value from DownloadManager.
					OnProgress (dlm.index, names.Count, allProg);
				}
			};

			dlmList.Add (dlm);

			// ダウンロード開始
			dlm.Start (() => {
				// The manager drops itself from dlmList before EndAction runs, so the list holds
				// only downloads still running.
				dlmList.Remove(dlm);
				if (EndAction != null) {
					EndAction ();
				} 
			});
		} else {
			if (EndAction != null) {
				EndAction ();
			} 
		}

		yield return Ninja.JumpBack;
	}
		

	//すでにダウンロード済みのzipを復元する
	public void unZip()
    {

        // Extracts every master zip into dataPath and then deletes the archive, which is why
        // zipGetFlg lets missing zips pass; an archive that fails to extract clears the flag, so
        // the next check fetches it again.
        var zipMstData = GetZipMstDatas();

        foreach(var data in zipMstData)
        {
            Debug.Log("URL = " + StartCore.main.dataPath + data.file_name);
			int errorcode = 0;
			// decompress_File returns 1 on success and reports a failure code through errorcode.
			int ret = lzip.decompress_File (StartCore.main.dataPath + data.file_name, StartCore.main.dataPath, ref errorcode);
			// The flag is cleared only when extraction fails while the archive is still on disk. A
			// zip that is already gone leaves the flag unchanged.
			if (ret != 1 && File.Exists(StartCore.main.dataPath + data.file_name)) {
				zipGetFlg = false;
			}
			File.Delete(StartCore.main.dataPath + data.file_name);
        }
    }
}
