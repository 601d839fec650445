/*
 * Runs the present box screen with an unread page and a read page. Start and ResetPresentList call
 * PresentUpdate, which destroys the old rows and fetches presents through CPresent. It builds one
 * ListItem per present under the page matching its status and wires each row's button to
 * GetPresent. WaitLoading then shows the current page with ChangeIcon, while PresentLoadUpdate and
 * CheckScroll move m_LoadNumber over the rows as the list scrolls. GetPresent and GetAllPresent
 * claim presents from the server and hold m_PushFlag until their popup is closed; a successful
 * claim reloads the whole list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Core.Base;
/// <summary>
/// メッセージボックス制御の総合的管理
/// プレゼント取得など
/// </summary>
public class MessageBoxManager : MonoBehaviour {

	//リスト要素毎のステータス
	//0:既読 1:未読
	public enum OBJECT{
		/// <summary>
		/// Values double as page indexes into every two-element array here and match the status
		/// carried by each present.
		/// </summary>
		READ = 0,
		NO_READ,
		NUM,
	}

	public Sprite[]			_bg_pattern;				//背景テクスチャ
	public Image            _message_bg;                //背景
    public ListItem			presentListItem;			//プレゼント1個ぶんのアイテム
	public PresentInfo 		_presentInfoPopUp;			//プレゼント情報ポップアップ画面
	public Sprite[]			_button_spr;				//ボタン配列
	public Sprite[]			_panel_spr;					//パネル配列
	public Sprite[]			_tag_text_kidoku_spr;		//タグテキスト配列
	public Sprite[]			_tag_text_midoku_spr;
	public GameObject		_read_page_object;			//既読ページ
	public GameObject		_no_read_page_object;		//未読ページ
	public GameObject[]		_scroll_bar;				//スクロールバー配列	
	public GameObject[]		_scroll_view;				//スクロールビュー配列
	public GameObject[]		_page_object;				//各ページ要素
	public ScrollRect[]		_scroll_rect;				//スクロールレクト配列
	public Button[]			_button;					//ボタン配列
	public Button			_all_get_button;			//一括受け取りボタン
	public Sprite			ActiveButton;				//アクティブボタン
	public Sprite			NoActiveButton;				//非アクティブボタン
	public Image			TagKidokuButton;			//「既読」タグ
	public Image			TagMidokuButton;			//「未読」タグ
	public Text				_item_num_text;				//管理アイテム数テキスト
	public AllGetPopUp		_allGetPop;					//一括受け取りポップアップ
	public AllGetItem		_allGetItem;				//一括受け取りポップアップ内リストアイテム
	public Text				_non_item_message;			//アイテムがありません表記テキスト


	private const float m_check_scroll_min = 30f;		//スクロールチェック用定数
	/// <summary>
	/// Compared with summed Time.deltaTime in CheckScroll, so it counts seconds.
	/// </summary>
	private const float m_wait_frame = 1.5f;			//スクロールチェックの待機フレーム
	private const int	m_max_item_num = 200;			//管理アイテム最大数
	private const int	m_reload_start_num = 2;			//リロード開始行番号
	private const float m_present_element_height = 140f;	//プレゼント1個ぶんのオブジェクト縦幅

	/// <summary>
	/// Per page, the row count at which SetScroll turns on scrolling and the scroll bar.
	/// </summary>
	private readonly int[]    m_barActiveNum        = new int[] { 4 ,4 };

	private int[]			m_ListCount;					//リストアイテム数
	private bool 			m_StartLoad 	= false;		//リスト生成開始フラグ
	private bool 			m_PushFlag 		= false;		//プレゼント受け取り後のウィンドウが開いている状態かのフラグ。
	private OBJECT			m_State 		= OBJECT.READ;			//現在いるページ番号
	private bool			m_ScrollFlag	= false;		//スクロール中チェックフラグ
	private float[]			m_ListTotalHeight;				//リストアイテム合計高さ
	private int				m_EndLoadCount;					//読み込み終了カウント
	private int 			m_LoadNumber;					//参照プレゼントナンバー
	private int				m_MaxPresentCount;				//参照プレゼント総数
	private List<CIUserPresent>	m_Presents;					//プレゼント情報リスト
	private List<int>		m_UIDList;						//受け取り済みプレゼント管理番号リスト
	private List<ListItem>	m_ChangePresentItemList;		//受け取り後書き換えるリストアイテム
	private List<AllGetItem>m_GetPresentList;				//受け取り済みリストアイテムリスト
	private List<ListItem>	m_PresentItemList;				//リストアイテムリスト



	void Start () {

		// The lists and count arrays must exist before PresentUpdate, because ReleaseList reads
		// them at once.
		m_Presents 				= new List<CIUserPresent> ();
		m_ChangePresentItemList = new List<ListItem>();
		m_GetPresentList		= new List<AllGetItem> ();
		m_PresentItemList		= new List<ListItem> ();

		m_ListTotalHeight 		= new float[(int)OBJECT.NUM];
		m_ListCount				= new int[(int)OBJECT.NUM];

		m_UIDList				= new List<int>(); 
		
		// The screen opens on the unread page.
		m_State					= OBJECT.NO_READ;
		m_PushFlag				= false;
		
		PresentUpdate (true);
	}

	//既存のコイン、受け取りアイテム数を取得後、
	//プレゼント情報を取得する
	private void PresentUpdate(bool scene_change) {

		//リストリソース開放
		ReleaseList ();

		// ReleaseList runs before the fetch, so the old rows are gone even when the request fails
		// and nothing is rebuilt.
		CPresent present = new CPresent ();
		present.getNewPresentList (this, (bool result) => {
			if(result){
				//ポップアップを表示
				presentListItem.gameObject.SetActive(true);
				present.getPresentAllList (this,(List<CIUserPresent> r)=> {
					//プレゼントリストを更新
					//プレゼント最大数
					m_Presents = r;
					m_MaxPresentCount = m_Presents.Count;
					//新着情報の位置を変更
					for(int i = m_MaxPresentCount - 1;i >= 0;i--){
						// Walking from the last index down leaves m_PresentItemList in reverse
						// order, so its index i holds m_Presents[count - 1 - i]; each row still
						// names itself after its original index.
						CreatePresentItem(m_Presents[i].status,i);
					}
					m_PresentItemList.ForEach(
						(ListItem item)=>{
							item.SetButtonAction(
								()=>{
									ListItem.PARAMETA param = item.PRESENT_INFO;
									List<int> ids = new List<int>();
									// Each row claims only its own present, as a one-element id
									// list.
									ids.Add(param.info.uid);
									GetPresent(param, ids,item);
								});
						});
					// Starts once the rows exist, so WaitLoading can read the per-page counts.
					StartCoroutine(WaitLoading(scene_change));
				},false);
			}
		},null);
	}
	//ロードアセットバンドル終了待ち
	private IEnumerator WaitLoading(bool scene_change){
		UINetworkPopup UiPop = new UINetworkPopup ();
		UiPop.OnNetworkConnectionStart ();
		UiPop.OnNetworkConnectionEnd ();
		while(LoadAssetBundle.instance.IsLoadingAssetBundle){
			yield return null;
		}
		// Only the first load from Start ends the screen effect and starts PresentLoadUpdate;
		// reloads pass false and start no second copy.
		if(scene_change){
			SceneManager.instance.EndScreenEffect();
			StartCoroutine(PresentLoadUpdate());
		}
		//初期状態を表示
		ChangeIcon(m_State);

		//全てのリスト要素の高さを取得
		for(int i = 0;i < (int)OBJECT.NUM;i++){
			// These heights feed CheckScroll's position math; 5 unread rows of 140 give 700 on the
			// unread page.
			m_ListTotalHeight[i] = m_ListCount[i] * m_present_element_height;
		}

		while(SceneManager.instance.SceneBlack.activeInHierarchy){
			yield return null;
		}
		// PresentLoadUpdate skips every frame until this is set, which happens only after the
		// scene's black cover is gone.
		m_StartLoad = true;
		// Instantiate copies the template's active state, so the template stays active while rows
		// are made and is hidden afterwards.
		presentListItem.gameObject.SetActive(false);
	}


	//リソースの開放
	private void	ReleaseList()
	{
		// Destroys every bulk-claim entry and every row by always removing index 0 until each list
		// is empty, then zeroes the per-page counts so CreatePresentItem can count afresh.
		GameObject delete;
		if(m_GetPresentList.Count > 0){
			while(m_GetPresentList.Count > 0){
				if(m_GetPresentList[0] == null){
					Debug.LogError("m_GetPresentListの中身がありません");
				}
				delete = m_GetPresentList[0].gameObject;
				m_GetPresentList.Remove(m_GetPresentList[0]);
				Destroy(delete);
			}
		}


		if(m_PresentItemList.Count > 0){

			while(m_PresentItemList.Count > 0){
				if(m_PresentItemList[0] == null){
					Debug.LogError("m_PresentItemListの中身がありません");
				}
				delete = m_PresentItemList[0].gameObject;
				m_PresentItemList.Remove(m_PresentItemList[0]);
				Destroy(delete);
			}
		}

		for(int i = 0;i < (int)OBJECT.NUM;i++){
			m_ListCount[i] = 0;
		}
	}


	//プレゼント1個ぶんのアイテムを生成
	public void CreatePresentItem(int status,int number){
		// status indexes m_ListCount and the sprite arrays, so it must be 0 or 1; each row adds
		// one to the count of its page.
		ListItem instance = null;
		//プレゼント1個ぶんのアイテム生成
		instance = Instantiate (presentListItem);

		Transform trans = null;

		Sprite pane_spr	= null;
		Sprite but_spr	= null;
		m_ListCount[status] ++;
		//アイテムの種類によって背景変更
		string date = string.Empty;
		switch((OBJECT)status)
		{
			case OBJECT.READ:
				trans = _read_page_object.transform;
				// Read presents show their update time and unread ones their creation time.
				date  = m_Presents[number].update_time;
				break;
				
			case OBJECT.NO_READ:
				trans = _no_read_page_object.transform;
				date = m_Presents[number].create_time;
				break;
		}

		pane_spr= _panel_spr[status];
		but_spr = _button_spr[status];

		// Sprites are set with the overload that leaves the row's PARAMETA alone, because
		// SetPresentListItem creates it afterwards.
		instance.SetButton(pane_spr,but_spr,m_Presents[number].type);

		instance.transform.SetParent (trans);
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = Vector3.zero;

		instance.SetPresentListItem(m_Presents[number],date,number);

		m_PresentItemList.Add(instance);
	}


	//メッセージボックスのロード状態更新
	IEnumerator PresentLoadUpdate()
	{
		// Ends once m_EndLoadCount reaches the present count, at once when there are no presents.
		// Before m_StartLoad is set, and during a scene change, it only waits.
		while(m_EndLoadCount < m_MaxPresentCount){
			yield return null;
			if(!m_StartLoad || SceneManager.instance.IsChange){
				continue;
			}
			
			//スクロール中だったらスクロールチェックを開始する
			if (_scroll_rect[(int)m_State].velocity.magnitude > m_check_scroll_min && !m_ScrollFlag) {
				// m_ScrollFlag keeps a second CheckScroll from starting while one is running.
				StartCoroutine (CheckScroll ());
			}
			//LoadAssetBundleがロード中ならロードしない
			if(!LoadAssetBundle.instance.IsLoadingAssetBundle){
				//プレゼントのステータスが該当ページにあるものか
				if(m_PresentItemList[m_LoadNumber].STATUS == (int)m_State){
					//中身のロードが完了していればカウント
					if(!m_PresentItemList[m_LoadNumber].LOADING){
						// A row on the current page that is not loading is counted and
						// m_LoadNumber stays; a row of the other page only advances the index,
						// which wraps to 0 past the last row.
						m_EndLoadCount ++;
					}else{
						//プレゼントナンバー加算
						m_LoadNumber ++;
					}
				}else{
					//プレゼントナンバー加算
					m_LoadNumber ++;
				}
			}
			//プレゼント数を超えたらナンバーリセット
			if(m_LoadNumber >= m_MaxPresentCount){
				m_LoadNumber = 0;
			}
		}
	}
	
	//プレゼントのスクロールチェック
	private IEnumerator CheckScroll () {

		//スクロール中のみの処理に入っている判定
		m_ScrollFlag = true;
		
		//ドラッグ&ドロップ中なら何もしない
		while (true) {
			// Waits while the list still moves faster than m_check_scroll_min, until the drag or
			// fling settles.
			Vector2 vel = _scroll_rect[(int)m_State].velocity;
			if(vel.magnitude <= m_check_scroll_min) break;	
			yield return null;
		}
		
		//指を離して地点からm_wait_frameに達するまで待機
		float frame = 0f;
		while (frame < m_wait_frame) {
			yield return null;
			frame += Time.deltaTime;

			//待機中にスクロールされたら、再度最初から処理
			if (_scroll_rect[(int)m_State].velocity.magnitude > m_check_scroll_min) {
				// Clearing the flag lets PresentLoadUpdate start a fresh check on the next fast
				// scroll.
				m_ScrollFlag = false;
				yield break;
			}
		}


		//現在のスクロール位置
		float num = 0;
		//全ての中で現在のスクロール位置
		float now_height = m_ListTotalHeight[(int)m_State] * (1f - _scroll_bar[(int)m_State].GetComponent<Scrollbar>().value);
		now_height -= 280f;

		//配置されているリスト数分ループ
		for(int i = 0;i < m_MaxPresentCount;i++){
			//該当ページならリストを加算
			if(m_PresentItemList[i].STATUS == (int)m_State){
				// Rows of the current page add 140 each; with 420 the third row reaches 420, which
				// is not greater, so the fourth, at 560, becomes m_LoadNumber.
				num += m_present_element_height;
				//現在の位置を超えたリストを見つけた
				if(now_height < num){
					m_LoadNumber = i;
					break;
				}
			}
		}

		m_ScrollFlag = false;
	}
	
	//ページを変更する時にスプライト入れ替え
	private void ChangeIcon(OBJECT id)
	{
		//リスト読み込み再開用番目の更新
		m_LoadNumber = 0;
		
		//スプライト入れ替え処理
		ChangeColor (id);
		//スクロールの有効、無効処理を入れ替え
		SetScroll (id);
		// ChangeColor and SetScroll take the page as an argument, so they run before m_State
		// changes.
		if(id == OBJECT.READ){
			_page_object[(int)OBJECT.NO_READ].gameObject.SetActive(false);
		}else{
			_page_object[(int)OBJECT.READ].gameObject.SetActive(false);
		}
		
		_page_object[(int)id].gameObject.SetActive (true);
		
		// m_State is set before the empty notice below, which reads it.
		m_State = id;
		//アイテム数を更新
		SetItemNumtext(m_ListCount[(int)id]);

		//「アイテムがありません」の表記を追加
		if(_non_item_message.gameObject.activeInHierarchy){
			_non_item_message.gameObject.SetActive(false);
		}
		// An empty page shows its notice at full scale; a filled page leaves it inactive with
		// empty text and zero scale.
		if(m_State == OBJECT.READ){
			if(m_ListCount[(int)m_State] <= 0){
				_non_item_message.text = "既読プレゼントはありません。";
				_non_item_message.transform.localScale = Vector3.one;
				_non_item_message.gameObject.SetActive(true);
			}else{
				_non_item_message.text = string.Empty;
				_non_item_message.transform.localScale = Vector3.zero;
			}
		}else if(m_State == OBJECT.NO_READ){
			if(m_ListCount[(int)m_State] <= 0){
				_non_item_message.text = "未読プレゼントはありません。";
				_non_item_message.transform.localScale = Vector3.one;
				_non_item_message.gameObject.SetActive(true);
			}else{
				_non_item_message.text = string.Empty;
				_non_item_message.transform.localScale = Vector3.zero;
			}
		}
	}

	//プレゼントを受け取る
	public void GetPresent(ListItem.PARAMETA param,List<int>  idList,ListItem elem)
	{
		//受け取り済みの受け取りボタン処理用判定
		if(m_PushFlag) return;
		
		//マルチタップは何もしない
		if(Input.touchCount > 1) return;

		
		//プレゼント情報ポップアップを開く
		_presentInfoPopUp.gameObject.SetActive(true);
		// Set before any request, so further taps on a row or on the bulk button return at once
		// until a popup clears it.
		m_PushFlag = true;

		//プレゼント受け取り済みかどうか
		string result_message = string.Empty;
		// Status 0 means already received, and this line is then shown in the popup body.
		if(param.info.status == 0){
			result_message = "プレゼントは受け取り済みです。";
		}
		
		//プレゼント内容を表示
		PresentInfo popup = _presentInfoPopUp;
		popup.SetPresentItem(param.title,param.contents,param.icon,param.date,
							result_message,
							param.name);
		
		//プレゼント情報を表示するポップアップを出す
		string poptitle = string.Empty;

		// Only status 1 goes to the server, with the single id from the row's button; a null
		// result means the request failed.
		if(param.info.status == 1){
			CPresent present = new CPresent ();
			present.getPresent(this,idList,(List<CIUserPresent> result)=>{
				if(result != null){
					// An empty result, or a present the server did not receive, is treated as a full box.
					if(result.Count > 0 && result[0].status == 0)
					{
		
							//IDを受け取り済みリストに実装
							m_UIDList.Add(param.info.uid);
							//書き換えるリストアイテムを登録
							m_ChangePresentItemList.Add(elem);
							// Rows that kept their icon get the received title, rows changed by
							// ChangeNoIcon the message title.
							if(param.icon){
								poptitle = "プレゼントを受け取りました。";
							}else{
								poptitle = "メッセージ";
							}
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK,poptitle,"",popup,
														()=>{
															_presentInfoPopUp.gameObject.SetActive(false);
															// Closing the popup refreshes the present count and
															// then reloads the list, which also clears
															// m_PushFlag.
															DataCommon.GetPresentCount(true,(int chk)=>{
																								ResetPresentList();
															});
															return true;
														});
					//リスト件数オーバーならエラー
					}else{
						UICommonButton.ButtonAction act_ok = () => {
							ResetUI();
							return true;
						};
	
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK,"プレゼント受け取り","\n※BOXが一杯のため、プレゼントが\n　受け取れませんでした。",null,act_ok);
					}
				}else{
					ShowErrorPopup();
				}
			});
		}else{
			// Any status other than 1 lands here and only closes the popup, with no server call.
			if(param.icon){
				poptitle = "プレゼントは受け取り済みです。";
			}else{
				poptitle = "メッセージは確認済みです。";
			}
			popup.SetPresentItem(param.title,param.contents,param.icon,param.date,
								 result_message,
								 param.name);

			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK,poptitle,"",popup,
										()=>{
											ResetUI();
											return true;
										});
		}
	}

	//通信エラーポップアップを出す
	private void ShowErrorPopup()
	{
		// m_PushFlag is cleared only when the popup's OK is pressed, so taps work again
		// afterwards.
		UICommonButton.ButtonAction act_ok = () => {
			m_PushFlag = false;
			return true;
		};
		
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK,"通信エラー","通信に失敗しました。\nリトライしてください。",null,act_ok);
	}

	//プレゼント受け取り後のUIリセット
	private void ResetUI(){
		m_PushFlag = false;
		_presentInfoPopUp.gameObject.SetActive(false);
	}

	/// <summary>
	/// プレゼントリストのリロード
	/// </summary>
	private void ResetPresentList(){
		
		//リスト生成と情報取得開始フラグをfalseにする
		m_StartLoad = false;
		
		m_LoadNumber = 0;
		// Passing false rebuilds the rows without starting another PresentLoadUpdate. m_PushFlag
		// is cleared right after the call, so taps are accepted before the new list arrives.
		PresentUpdate(false);
		
		m_PushFlag = false;
	}

	//現在のプレゼント情報をけい
	private void SetItemNumtext(int num)
	{
		string text = string.Empty;
		// Shows the page's row count against the limit of 200, e.g. "7/200".
		text = num.ToString() + "/" + m_max_item_num.ToString();
		
		_item_num_text.text = text;
	}
	
	public void ReadButtonTap(){
		//マルチタップはしない
		if(Input.touchCount > 1){
			return;
		}
		// Tapping the page already shown does nothing.
		if(m_State == OBJECT.READ){
			return;
		}
		//既読ページ表示
		ChangeIcon(OBJECT.READ);
	}
	
	public void NoReadButtonTap(){
		//マルチタップはしない
		if(Input.touchCount > 1){
			return;
		}
		if(m_State == OBJECT.NO_READ){
			return;
		}
		
		//未読ページ表示
		ChangeIcon(OBJECT.NO_READ);
	}
	
	//ボタン、タグの色を変更
	private void ChangeColor(OBJECT id)
	{
		Sprite active_sp = new Sprite();
		Sprite no_active_sp = new Sprite();

		switch(id)
		{
		// The read tab gets ActiveButton and the unread tab NoActiveButton; the unread case swaps
		// them. The read page always hides the bulk button, while for the unread page SetScroll
		// decides.
		case OBJECT.READ:
			active_sp = ActiveButton;
			no_active_sp = NoActiveButton;
			
			_read_page_object.SetActive(true);
			_no_read_page_object.SetActive(false);
			
			_all_get_button.gameObject.SetActive(false);
			break;
			
		case OBJECT.NO_READ:
			active_sp = NoActiveButton;
			no_active_sp = ActiveButton;
			
			_read_page_object.SetActive(false);
			_no_read_page_object.SetActive(true);
			break;
		}
		
		// Tag sprites are picked by page index, so each tag array needs one entry per page.
		TagKidokuButton.sprite = _tag_text_kidoku_spr[(int)id];
		TagMidokuButton.sprite = _tag_text_midoku_spr[(int)id];
		_button[(int)OBJECT.NO_READ].GetComponent<Image>().sprite = no_active_sp;
		_button[(int)OBJECT.READ].GetComponent<Image>().sprite = active_sp;
	}
	
	//スクロールバーの設定、スクロールビュー内のコンテンツの設定
	private void SetScroll(OBJECT id)
	{
		// Both flags start false, so an empty page, or one with fewer rows than m_barActiveNum,
		// ends with the bar hidden and the ScrollRect disabled.
		bool active_view = false;
		bool active_bar = false;
		ScrollRect rect = _scroll_view [(int)id].GetComponent<ScrollRect>();
		//0件の時スクロールが出来なくする
		if(m_ListCount[(int)id] <= 0){

			//表示アイテム0件ならボタンを表示しない。
			if(id == OBJECT.NO_READ){
				_all_get_button.gameObject.SetActive(false);
			}
			
			//アクティブページがなければ処理しない
		}else{
			switch(id)
			{
				case OBJECT.NO_READ:
				_all_get_button.gameObject.SetActive(true);
				rect.content = _no_read_page_object.GetComponent<RectTransform>();
				break;
				
				case OBJECT.READ:
				rect.content = _read_page_object.GetComponent<RectTransform>();
				break;
			}
			
			// With the threshold of 4, a page of three rows gets its content assigned but cannot
			// scroll.
			if(m_ListCount[(int)id] >= m_barActiveNum[(int)id]){
				active_bar = true;
				active_view = true;
			}
			
		}
		_scroll_bar[(int)id].gameObject.SetActive(active_bar);
		rect.enabled = active_view;
	}


	public void GetAllPresent(){
		//受け取り済みの受け取りボタン処理用判定
		if(m_PushFlag) return;
		
		//マルチタップは何もしない
		if(Input.touchCount > 1) return;
		
		// With no rows at all nothing is sent and m_PushFlag stays clear.
		if(m_PresentItemList.Count <= 0) return;
		m_PushFlag = true;
		List<int> ids = new List<int> ();
		List<ListItem> item_list = new List<ListItem>();
		int message_count = 0;

		UINetworkPopup Ui_pop = new UINetworkPopup ();
		Ui_pop.OnNetworkConnectionStart ();
		//受け取っていないプレゼントのIDをリストに追加
		for(int i = 0;i < m_PresentItemList.Count;i ++){
			// Only unread rows that are not messages are claimed; unread messages are just
			// counted, so the popup can say they cannot be claimed in bulk. ids and item_list are
			// filled in the same order.
			if(m_PresentItemList[i].STATUS == (int)OBJECT.NO_READ){
				if(m_PresentItemList[i].PRESENT_INFO.info.type != DataCommon.ITEM_TYPE.MESSAGE){
					ids.Add(m_PresentItemList[i].PRESENT_INFO.info.uid);
					item_list.Add(m_PresentItemList[i]);
				}else{
					message_count += 1;
				}
			}
		}
		CPresent present = new CPresent ();

		present.getPresent(this,ids,(result)=>{
			if(result != null){
				// The result goes on together with item_list, and the two are matched by position.
				StartCoroutine(WaitAllGetSprite(result,item_list,message_count));
			}else{
				ShowErrorPopup();
			}
		});

	}


	//新規プレゼントのスプライトがロードされるまで待機
	private IEnumerator WaitAllGetSprite(List<CIUserPresent> result,List<ListItem> item_list,int message_num){

		yield return null;

		_allGetPop.gameObject.SetActive(true);
		_allGetItem.gameObject.SetActive (true);
		int got_num = 0;
		bool all_flag = true;
		string message = "プレゼントを受け取りました。";
		for (int i = 0; i < result.Count; i ++) {
			// result[i] is paired with item_list[i], so the reply must keep the order of the ids
			// sent; status 0 marks a claimed present.
			if (result [i].status == 0) {
				AllGetItem instance = Instantiate(_allGetItem);
				instance.SetIconParam(item_list[i].PRESENT_INFO.title, result[i].type,item_list[i].PRESENT_INFO.name);
				instance.transform.SetParent(_allGetPop.PARENTS_TRANSFORM);
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localScale	 = Vector3.one;

				//IDを受け取り済みリストに実装
				m_UIDList.Add(item_list[i].PRESENT_INFO.info.uid);
				//書き換えるリストアイテムを登録
				m_ChangePresentItemList.Add(item_list[i]);
				//受け取り済みリストアイテムを登録
				m_GetPresentList.Add(instance);
				
				got_num ++;
			}else{
				all_flag = false;
			}
		}

		// Example: 3 presents and 2 messages with 2 claimed give the received line, the
		// partly-full note and the message note. With none claimed out of presents sent, the
		// full-box note replaces the first line.
		if(got_num <= 0){
			if(item_list.Count > 0){
				message = "\n※BOXが一杯のため、プレゼントが\n　受け取れませんでした。";
			}
			if(message_num > 0){
				message += "\n※メッセージは一括で受け取れません。";
			}
		}else{
			if(!all_flag){
				message += "\n※BOXが一杯のため、一部のプレゼントが\n　受け取れませんでした。";
			}
			if(message_num > 0){
				message += "\n※メッセージは一括で受け取れません。";
			}
		}

		_allGetPop.SetPopUpUI(message,got_num);
		//ポップアップにメッセージを表示する
		UIPopupWindow content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK_PINK,"プレゼント受け取り",message,_allGetPop,
															()=>{
																_allGetItem.gameObject.SetActive (false);
																_allGetPop.gameObject.SetActive(false);
																// The list is reloaded only when something was
																// claimed; m_PushFlag is cleared either way.
																if(got_num > 0){
																	DataCommon.GetPresentCount(true,(int chk)=>{
																														ResetPresentList();
																	});
																}
																m_PushFlag = false;
																return true;
															});
	}
}
