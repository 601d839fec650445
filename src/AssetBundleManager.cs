/*
 * Loads named assets from asset bundles under LoadAssetBundle's root path and passes them to
 * callbacks. It also builds thumbnail asset names and display names for icon resource types. Each
 * public Load method forms "<root><name>.unity3d" and hands LoadAssetBundle a coroutine factory.
 * The matching Async method loads an asset of the expected type from that bundle, instantiates it
 * if it is a prefab, and calls the callback. Stills are parented under this object and found again
 * by name, so PreloadStill and LoadStill must build the same name. LoadPrefab keeps the last
 * prefab bundle in abBack and releases it when another prefab load replaces it.
 */
using UnityEngine;
using System.Collections;
using Core.Base;
using System.Collections.Generic;

public class AssetBundleManager : CachedMonoSingleton<AssetBundleManager>
{
	private const string ConsThumb = "thumb_";
	private const string ConsItem = "item_";
	private const string ConsStar = "star";
	private const string ConsJewel = "jewel";
	private const string ConsStoryTicket = "storyticket";
	private const string ConsVoice = "thumb_voice_";
	private const string ConsEpisode = "thumb_story_";
	private const string ConsCharaFace = "img_chara_{0}0101";
	/// <summary>
	/// Bundle of the last prefab loaded through LoadPrefab. It is unloaded with false, which keeps
	/// objects already instantiated from it, when a later prefab load starts or finishes.
	/// </summary>
	public AssetBundle	   abBack;

	/// <summary>
	///     キャラクターの読み込み
	/// </summary>
	/// <param name="name"></param>
	/// <param name="action"></param>
	/// <param name="isActive"></param>
	public void LoadCharacter(string name, System.Action<Character> action, bool isActive = true)
	{
		// The asset inside the bundle has the same name as the bundle file, so one name selects
		// both the file and the asset.
		LoadAssetBundle.instance.AsyncLoadAssetBundle(string.Format("{0}{1}.unity3d", LoadAssetBundle.GetRootPath(), name),
			(ab)=> { return AsyncLoadCharacter(name, ab, action, isActive); });
	}

	private IEnumerator AsyncLoadCharacter(string name, AssetBundle ab, System.Action<Character> action, bool isActive)
	{
		var abr = ab.LoadAsync(name, typeof(GameObject));
		yield return abr;
		var obj = abr.asset;
		DebugCommon.ASSERT(obj != null);
		GameObject abChara = (GameObject)GameObject.Instantiate(obj);
		// The instance stays inactive when isActive is false. The Character component is added to
		// the new instance, and the callback receives that component rather than the GameObject.
		abChara.SetActive(isActive);
		var chara = abChara.AddComponent<Character>();
		action(chara);
		yield return 0;
	}

	/// <summary>
	///		背景の読み込み
	/// </summary>
	/// <param name="name"></param>
	/// <param name="action"></param>
	public void LoadSprite(string name,System.Action<Sprite> action)
	{
		LoadAssetBundle.instance.AsyncLoadAssetBundle(string.Format("{0}{1}.unity3d", LoadAssetBundle.GetRootPath(), name),
			(ab)=> { return AsyncLoadBGImage(name, ab, action); });
	}

	private IEnumerator AsyncLoadBGImage(string name, AssetBundle ab,System.Action<Sprite> action)
	{
		var abr = ab.LoadAsync(name, typeof(Sprite));
		yield return abr;
		var obj = abr.asset as Sprite;
		DebugCommon.ASSERT(obj != null);
		// Unlike the character, scenario and still loaders, this loader allows a null callback.
		if(action != null)
		{
			action(obj);
		}
		yield return 0;
	}

	/// <summary>
	///		スチルの読み込み
	/// </summary>
	/// <param name="name"></param>
	/// <param name="action"></param>
	/// UserOption CheckOn
	public void LoadStill(string name, System.Action<GameObject> action)
	{
		CUser user = new CUser();

		user.GetUserOption(this, (result)=>{
			//スチル読み込み処理開始
			string resName = name;
			// The low-quality setting selects a separate bundle and asset with "_lq" appended. For
			// example, "st01" becomes "st01_lq".
			if (!result.still_high_quality) resName = resName + "_lq";
			
			LoadAssetBundle.instance.ClearCache(true) ;

			LoadAssetBundle.instance.AsyncLoadAssetBundle(
				string.Format("{0}{1}.unity3d", LoadAssetBundle.GetRootPath(), resName),
				(ab) => { return AsyncLoadStill(resName, ab, action); }
			);
		});
	}

	private IEnumerator AsyncLoadStill(string name, AssetBundle ab, System.Action<GameObject> action)
	{
		// A still preloaded by PreloadStill already sits under this object with the same name, so
		// finding it here skips loading the asset again.
		Transform stillObj = this.transform.FindChild(name);

		if(stillObj != null)
		{
			// spl プリフェッチ挟んで一度戻ってくるとAnimationがおかしくなるので、アニメーターを有効化してあげる
			Animator[] anims = stillObj.GetComponentsInChildren<Animator>();
			// PreloadStill leaves these animators disabled, so a preloaded still does not animate
			// until this loop runs.
			foreach( Animator anim in anims )
			{
				anim.enabled = true;
			}
			action(stillObj.gameObject);
			yield break;
		}

		var abr = ab.LoadAsync(name, typeof(GameObject));
		yield return abr;
		var obj = abr.asset;
		DebugCommon.ASSERT(obj != null);

		// The name is set so that later FindChild lookups, from this method or from
		// AsyncPreLoadStill, find this instance.
		GameObject still = GameObject.Instantiate(obj) as GameObject;
		//名前の設定
		still.name = name;

		// 作ったスチルはProjectのStillフォルダに入っているので実際に使われるobjectツリーの中に入れてあげるにする
		still.transform.SetParent(this.transform, false);

		// レイヤーチェック（作りこんだスチルでレイヤーがスチル用じゃ無い場合他のスチルとレイヤーの値が被ってしまうため）
		if(still.layer != (int)P3LayerDefine.Still)
		{
			// When the layer is wrong, the callback is never called and the still stays parented
			// here. Closing the popup resets the application.
			var pop = UIPopupWindow.OpenTemplate(
				UIPopupWindow.Type.OK,
				"スチルエラー",
				"エラーが発生しました。下記の確認を行って下さい。\n" +
				"・IDと同じPrefab名になっていない\n" +
				"・Layerの値がスチル以外になっている");
			pop.OnCloseAction += (object clsAction) =>
			{
				AppManager.instance.ResetApplication();
			};
			yield break;
		}

		action(still);
		yield return 0;
	}

	/// <summary>
	/// Instantiates a still in advance with its animators disabled and parents it here, so that a
	/// later LoadStill with the same name reuses it.
	/// </summary>
	public void PreloadStill(string name)
	{
		CUser user = new CUser();

		user.GetUserOption(this, (result)=>{
			// The same bundle and name as LoadStill's, so that it finds the preloaded still.
			if (!result.still_high_quality) name = name + "_lq";
			LoadAssetBundle.instance.AsyncLoadAssetBundle(
				string.Format("{0}{1}.unity3d", LoadAssetBundle.GetRootPath(), name),
				(ab)=> { return AsyncPreLoadStill(name, ab); }
			);
		});
	}

	private IEnumerator AsyncPreLoadStill(string name, AssetBundle ab)
	{
		Transform stillObj = this.transform.FindChild(name);
		// The still is already loaded or preloaded, so nothing more is needed.
		if(stillObj != null)
		{
			yield break;
		}

		var abr = ab.LoadAsync(name, typeof(GameObject));
		yield return abr;
		var obj = abr.asset;
		DebugCommon.ASSERT(obj != null);

		GameObject still = GameObject.Instantiate(obj) as GameObject;
		// スチルのアニメーションを止める
		Animator[] anims = still.GetComponentsInChildren<Animator>();
		foreach( Animator anim in anims )
		{
			anim.enabled = false;
		}

		//名前の設定
		still.name = name;

		// 作ったスチルはProjectのStillフォルダに入っているので実際に使われるobjectツリーの中に入れてあげるにする
		still.transform.SetParent(this.transform, false);

		// レイヤーチェック（作りこんだスチルでレイヤーがスチル用じゃ無い場合他のスチルとレイヤーの値が被ってしまうため）
		if(still.layer != (int)P3LayerDefine.Still)
		{
			// Same layer check as in AsyncLoadStill, so a preload with a wrong layer also ends in
			// an application reset.
			var pop = UIPopupWindow.OpenTemplate(
				UIPopupWindow.Type.OK,
				"スチルエラー",
				"エラーが発生しました。下記の確認を行って下さい。\n" +
				"・IDと同じPrefab名になっていない\n" +
				"・Layerの値がスチル以外になっている");
			pop.OnCloseAction += (object clsAction) =>
			{
				AppManager.instance.ResetApplication();
			};
			yield break;
		}

		yield return 0;
	}

	/// <summary>
	///		シナリオを読み込む
	/// </summary>
	/// <param name="name"></param>
	public void LoadScenario(string name, System.Action<string> action)
	{
		// The scenario arrives at the callback as the text of a TextAsset with the same name as
		// the bundle.
		LoadAssetBundle.instance.AsyncLoadAssetBundle(string.Format("{0}{1}.unity3d",LoadAssetBundle.GetRootPath(), name),
			(ab) => { return AsyncLoadScenario(name, ab, action); });

	}
	private IEnumerator AsyncLoadScenario(string name, AssetBundle ab,System.Action<string> action)
	{
		var abr = ab.LoadAsync(name, typeof(TextAsset));
		yield return abr;
		var txa = abr.asset as TextAsset;
		DebugCommon.ASSERT(txa != null);

		action(txa.text);
		yield return 0;
	}

	public void LoadAvatarBase(string name, System.Action<GameObject> action)
	{
		LoadAssetBundle.instance.AsyncLoadAssetBundle(string.Format("{0}{1}.unity3d", LoadAssetBundle.GetRootPath(), name),
			(ab) => { return AsyncLoadAvatarBase(name, ab, action); });

	}
	private IEnumerator AsyncLoadAvatarBase(string name, AssetBundle ab, System.Action<GameObject> action)
	{
		var abr = ab.LoadAsync(name, typeof(GameObject));
		yield return abr;
		var obj = abr.asset;
		DebugCommon.ASSERT(obj != null);

		// The avatar base is instantiated but not parented, so the caller owns the new object.
		GameObject avatar = GameObject.Instantiate(obj) as GameObject;

		action(avatar);
		yield return 0;
	}

	public void LoadAvatarData(string name, System.Action<AvatarItemSpriteContainer> action)
	{
		LoadAssetBundle.instance.AsyncLoadAssetBundle(string.Format("{0}{1}.unity3d", LoadAssetBundle.GetRootPath(), name),
			(ab) => { return AsyncLoadAvatarData(name, ab, action); });

	}
	private IEnumerator AsyncLoadAvatarData(string name, AssetBundle ab, System.Action<AvatarItemSpriteContainer> action)
	{
		var abr_obj = ab.LoadAsync(name, typeof(GameObject));
		yield return abr_obj;

		var txa = abr_obj.asset as TextAsset;
		DebugCommon.ASSERT(txa == null);

		// The container is read from the prefab asset in the bundle itself. Nothing is
		// instantiated, so the callback gets the component on the loaded asset.
		AvatarItemSpriteContainer spriteContainer = ((GameObject)abr_obj.asset).GetComponent<AvatarItemSpriteContainer>();

		action(spriteContainer);
		yield return 0;
	}

	/// <summary>
	///		プレハブの読み込み
	/// </summary>
	/// <param name="name"></param>
	/// <param name="action"></param>
	public void LoadPrefab(string name,string prefabName, System.Action<GameObject> action)
	{
		//一つ前のアセットを解放する
		if(abBack != null)
		{
			// The previous prefab bundle is released before the new request. The forced GC and
			// UnloadUnusedAssets then free anything no longer referenced.
			LoadAssetBundle.instance.UnloadAssetBundle(abBack, false);
			abBack = null;
		}
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		LoadAssetBundle.instance.AsyncLoadAssetBundle(
			string.Format("{0}{1}.unity3d", LoadAssetBundle.GetRootPath(), name),
			(ab) => { return AsyncLoadPrefab(name,prefabName, ab, action); }
		);
	}
	private IEnumerator AsyncLoadPrefab(string name,string prefabName, AssetBundle ab, System.Action<GameObject> action)
	{
		// Here the two names differ: name picks the bundle file and prefabName picks the asset
		// inside it.
		var abr = ab.LoadAsync(prefabName, typeof(GameObject));
		yield return abr;
		var obj = abr.asset as GameObject;
		DebugCommon.ASSERT(obj != null);
		var createdObj = Object.Instantiate(obj);
		action(createdObj);
		//後開放でいい（先に終わった読み込みのバンドルはここで解放する）
		if(abBack != null && abBack != ab)
		{
			// abBack can be set again by this point if another prefab load finished after this
			// request began. That bundle is released unless it is this same bundle.
			LoadAssetBundle.instance.UnloadAssetBundle(abBack, false);
		}
		// This bundle stays loaded as abBack until the next prefab load releases it.
		abBack = ab;
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		yield return 0;
	}

	//サムネイルファイル名生成
	public string MakeThumbUrl(int Id = 0, int Type = 0, int Count = 0)
	{
		string ret = string.Empty;
		string idStr = string.Empty;
		string cntStr = string.Empty;

		// Types not listed below, such as STILL, leave ret empty, so an empty string is returned.
		switch (Type)
		{
			case (int)IconResourceType.CLOSET:
			case (int)IconResourceType.COSTUME:
			case (int)IconResourceType.MYROOM_CLOSET:
				// Id is not padded here. For example, Id 25 gives "thumb_25".
				ret = ConsThumb + Id;
				break;
			case (int)IconResourceType.TEXTURE:
				ret = ConsThumb + Id;
				break;
			case (int)IconResourceType.VOICE:
				// Voice and story icons are chosen by the character of the master record, not by
				// Id. For example, character_id 2 gives "thumb_voice_0002". A missing record gives
				// an empty string.
				var voiceMaster = DataControllerBase.GetMasterVoice(this , "id =" + Id.ToString());
				if (voiceMaster == null || voiceMaster.Count == 0) return string.Empty;
				idStr = string.Format("{0:D4}", voiceMaster[0].character_id);
				ret = ConsVoice + idStr;
				break;
			case (int)IconResourceType.STORY:
			case (int)IconResourceType.MYROOM_BG:
			case (int)IconResourceType.MYROOM_SOUND:
				var episodeMaster = DataControllerBase.GetMasterEpisode("id =" + Id.ToString());
				if (episodeMaster == null || episodeMaster.Count == 0) return string.Empty;
				idStr = string.Format("{0:D4}", episodeMaster[0].character_id);
				ret = ConsEpisode + idStr;
				break;
			case (int)IconResourceType.EPISODE_OP:
				ret = ConsThumb + Id;
				break;
			case (int)IconResourceType.ITEM:
				// Both parts are padded to four digits. For example, Id 12 and Count 3 give
				// "thumb_item_0012_0003".
				idStr = string.Format("{0:D4}", Id) + "_";
				cntStr = string.Format("{0:D4}", Count);
				ret = ConsThumb + ConsItem + idStr + cntStr;
				break;
			case (int)IconResourceType.STARJEWEL:
				ret = ConsThumb + ConsStar;
				break;
			case (int)IconResourceType.JEWEL_M:
				ret = ConsThumb + ConsJewel;
				break;
			case (int)IconResourceType.JEWEL:
				ret = ConsThumb + ConsJewel;
				break;
			case (int)IconResourceType.STORYTICKET_M:
				ret = ConsThumb + ConsStoryTicket;
				break;
			case (int)IconResourceType.STORYTICKET:
				ret = ConsThumb + ConsStoryTicket;
				break;
			case (int)IconResourceType.HEROINEICON:
				// Id is inserted before the fixed suffix. For example, Id 3 gives
				// "img_chara_30101".
				ret = string.Format(ConsCharaFace, Id);
				break;
		}

		return ret;
	}

	public string GetItemName(int Id = 0, int Type = 0)
	{
		string ret = string.Empty;

		// When a master lookup finds no row, the method logs an error and returns an empty string.
		// Unlisted types also return an empty string.
		switch (Type)
		{
			case (int)IconResourceType.CLOSET:
			case (int)IconResourceType.COSTUME: //着せ替えアイテム）
				var retCloth = DataControllerBase.GetMasterClothing(this, "id = " + Id);
				if(retCloth.Count <= 0) { Debug.LogError("該当するクローゼットがありません"); }
				else { ret = retCloth[0].name; }
				break;
			case (int)IconResourceType.TEXTURE:
				var retTexture = DataControllerBase.GetMasterFurniture(this, "id = " + Id);
				if(retTexture.Count <= 0) { Debug.LogError("該当するアバターがありません"); }
				else { ret = retTexture[0].name; }
				break;
			case (int)IconResourceType.VOICE:
				var retVoice = DataControllerBase.GetMasterVoice(this, "id =" + Id);
				if(retVoice.Count <= 0) { Debug.LogError("該当するボイスがありません"); }
				else { ret = GetCharacterName(retVoice[0].character_id) + "ボイス"; }
				break;
			case (int)IconResourceType.STORY:
			case (int)IconResourceType.MYROOM_BG: //マイルーム用初期背景）
			case (int)IconResourceType.MYROOM_SOUND: //マイルーム用初期BGM）
				var retEpisode = DataControllerBase.GetMasterEpisode("id =" + Id);
				if(retEpisode.Count <= 0) { Debug.LogError("該当するエピソードがありません"); }
				else { ret = GetCharacterName(retEpisode[0].character_id) + "ストーリー"; }
				break;
			case (int)IconResourceType.STILL:
				ModMasterStill stillMaster = new ModMasterStill();
				MstStill retStill = stillMaster.FindByPK(Id);
				// Still names store line breaks as "<br>", and these become newlines for display.
				ret = retStill.name.Replace("<br>", "\n");
				break;
			case (int)IconResourceType.ITEM: //育成素材
				var retItem = DataControllerBase.GetMasterItem(this, "id = " + Id);
				if (retItem.Count <= 0) { Debug.LogError("該当するアイテムがありません。ただし、イベントアイテムであれば意図的に落としている可能性もあります。"); }
				else { ret = retItem[0].name; }
				break;
			case (int)IconResourceType.STARJEWEL:
				ret = "スター";
				break;
			case (int)IconResourceType.JEWEL:
			case (int)IconResourceType.JEWEL_M:
				ret = "ジュエル";
				break;
			case (int)IconResourceType.STORYTICKET:
			case (int)IconResourceType.STORYTICKET_M:
				ret = "ストーリーチケット";
				break;
		}

		return ret;
	}

	public string GetCharacterName(int character_id)
	{
		// Only character ids 1 to 5 are accepted. Any other id logs an error and returns an empty
		// string.
		if (character_id <= 0 || character_id > 5)
		{
			Debug.LogError("該当するキャラクター番号がありません");
			return string.Empty;
		}

		string ret = string.Empty;
		var charaMaster = DataControllerBase.GetMasterCharacter(this, null);
		// The character master list is indexed by id minus one, so id 3 reads entry 2. The result
		// is the last name followed directly by the first name, with no separator.
		int index = character_id - 1;
		ret = charaMaster[index].last_name + charaMaster[index].first_name;

		return ret;
	}

	public string GetItemEffectName(int effect_type)
	{
		// JB, REFLESHSTR and any unlisted value all return null, not an empty string.
		string ret = null;

		switch (effect_type)
		{
			case (int)(CommonDefine.TypeSub.AP_RECOVERY):
				ret = "ラブ度";
				break;
			case (int)(CommonDefine.TypeSub.FP_RECOVERY):
				ret = "親密度";
				break;
			case (int)(CommonDefine.TypeSub.JB):
				break;
			case (int)(CommonDefine.TypeSub.REFLESHSTR):
				break;
		}

		return ret;
	}
};
