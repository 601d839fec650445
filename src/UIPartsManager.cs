/*
 * Keeps one live instance per UI part, loading its prefab from Resources once and caching it, and
 * parents each instance under the app UI layer unless a parent is given. LoadUIParts points a
 * popup's close action and a UIPartsBase's Parts back at DestroyUIParts, so closing either
 * destroys the object here and clears its entry. DestroyUIParts also drops the cached prefab, so
 * the next load reads Resources again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Base;

/// <summary>
/// UI パーツ（UIPartsList のプレハブ）を読み込んで1つずつ置き、破棄する。ポップアップの背景画像も渡す
/// </summary>
public class UIPartsManager : CachedMonoSingleton<UIPartsManager>
{
	/// <summary>
	/// パーツを置く場所
	/// </summary>
	public enum GrobalType
	{
		/// <summary>
		/// アプリ共通の UI 層（AppManager の UI/App）
		/// </summary>
		Normal,
	}

	/// <summary>
	/// 読み込んだプレハブ
	/// </summary>
	private readonly Dictionary<UIPartsList.eUIParts, GameObject> m_Prefabs = new Dictionary<UIPartsList.eUIParts, GameObject>();

	/// <summary>
	/// 置いているパーツ（プレハブのルートのコンポーネント）
	/// </summary>
	private readonly Dictionary<UIPartsList.eUIParts, MonoBehaviour> m_Parts = new Dictionary<UIPartsList.eUIParts, MonoBehaviour>();

	/// <summary>
	/// パーツを置いて返す。置いてあればそれを返す。parent を指定しなければ type の場所に置く
	/// </summary>
	public MonoBehaviour LoadUIParts(UIPartsList.eUIParts parts, GrobalType type = GrobalType.Normal, Transform parent = null)
	{
		if (IsLoadUIParts(parts))
		{
			return m_Parts[parts];
		}

		GameObject prefab;
		// A cached prefab that Unity has since destroyed compares equal to null, so it is reloaded
		// as well.
		if (!m_Prefabs.TryGetValue(parts, out prefab) || prefab == null)
		{
			prefab = Resources.Load<GameObject>(UIPartsList.GetUIPartsPath(parts));
			if (prefab == null)
			{
				Debug.LogError("UIパーツがありません : " + UIPartsList.GetUIPartsPath(parts));
				return null;
			}
			m_Prefabs[parts] = prefab;
		}

		GameObject obj = Instantiate(prefab);
		// Passing false keeps the prefab's local layout under the new parent instead of preserving
		// its world position.
		obj.transform.SetParent(parent != null ? parent : CachedMonoSingleton<AppManager>.instance.UI.App, false);
		MonoBehaviour part = obj.GetComponent<MonoBehaviour>();

		// ポップアップのパーツは自分を閉じるとパーツごと破棄する
		DefaultPopupBase popup = part as DefaultPopupBase;
		if (popup != null)
		{
			popup.PopupCloseAction = () =>
			{
				DestroyUIParts(parts, true);
			};
		}

		// UI パーツは閉じるボタンで自分を破棄する
		UIPartsBase uiParts = part as UIPartsBase;
		if (uiParts != null)
		{
			uiParts.Parts = parts;
		}

		m_Parts[parts] = part;
		return part;
	}

	/// <summary>
	/// 読み込んだプレハブを解放する。destroyObject なら置いているパーツも破棄する（置いていなければ開いているポップアップを閉じる）
	/// </summary>
	public void DestroyUIParts(UIPartsList.eUIParts parts, bool destroyObject)
	{
		m_Prefabs.Remove(parts);
		if (!destroyObject)
		{
			return;
		}

		MonoBehaviour part;
		if (m_Parts.TryGetValue(parts, out part))
		{
			m_Parts.Remove(parts);
			if (part != null)
			{
				Destroy(part.gameObject);
			}
		}
		else
		{
			// AppManager.OpenTemplateWindow で UI/System に開いたもの（マイページのメニューボタン）は、その閉じる処理で閉じる
			foreach (DefaultPopupBase popup in CachedMonoSingleton<AppManager>.instance.UI.System.GetComponentsInChildren<DefaultPopupBase>())
			{
				// Popups opened elsewhere are matched by comparing their class name with the enum
				// member's name, so the two must be spelled alike.
				if (popup.GetType().Name == parts.ToString())
				{
					popup.PopupCloseAction();
				}
			}
		}
	}

	/// <summary>
	/// パーツを置いているか
	/// </summary>
	public bool IsLoadUIParts(UIPartsList.eUIParts parts)
	{
		MonoBehaviour part;
		return m_Parts.TryGetValue(parts, out part) && part != null;
	}

	/// <summary>
	/// イベントのポップアップ背景（ポップアップのプレハブに登録されたもの）を渡す。イベント中でない（0）か登録がなければ null
	/// </summary>
	public void GetPopupImage(int eventId, Action<Sprite> callback)
	{
		Sprite sprite = null;
		if (eventId != 0)
		{
			UIPopupWindow window = UIManager.instance.prefab.PopupWindow;
			// _popup_bg_id and _popup_bg are read as parallel lists: the position of eventId in
			// the first picks the sprite in the second.
			int index = window._popup_bg_id.FindIndex(id => id == eventId);
			if (index != -1)
			{
				sprite = window._popup_bg[index];
			}
		}
		callback(sprite);
	}
}
