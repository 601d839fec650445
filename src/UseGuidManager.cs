/*
 * Shows each first-use guide once, as a chain of OK popups where closing one page opens the next
 * until the page list runs out. The shown flag is written to CHash under USE_GUID_ plus the enum
 * member's name before the first page opens, so a guide counts as shown even if the user leaves
 * partway through.
 */
using System;
using Core.Base;

/// <summary>
/// 機能を初めて使う時のガイド。ガイドごとに一度だけ表示し、表示済みかどうかを CHash に残す
/// </summary>
public class UseGuidManager : MonoSingleton<UseGuidManager>
{
	/// <summary>
	/// ガイドの種類
	/// </summary>
	public enum eGuidId
	{
		MessageBox,
	}

	const string KEY_TOP = "USE_GUID_";

	/// <summary>
	/// ガイドの各ページ（eGuidId の順）
	/// </summary>
	static readonly string[][] GuidPages =
	{
		new string[]
		{
			"プレゼントBOXには運営からのプレゼントやメッセージが届きます。",
			"受け取ったアイテムは「アイテム」で確認できます。\n受け取り期限を過ぎたプレゼントは消えてしまうのでご注意ください。",
		},
	};

	static readonly string[] GuidTitles =
	{
		"プレゼントBOX",
	};

	/// <summary>
	/// まだ表示していないガイドなら表示して true を返す。表示済みなら何もせず false
	/// </summary>
	/// <param name="id">ガイドの種類</param>
	/// <param name="page">開くページ（-1 なら最初から）</param>
	public bool StartGuid(eGuidId id, int page)
	{
		if (IsOpen(id))
		{
			return false;
		}
		CHash.Add(KEY_TOP + id, 1);
		OpenPage(id, Math.Max(page, 0));
		return true;
	}

	void OpenPage(eGuidId id, int page)
	{
		// GuidPages and GuidTitles are indexed by the enum value, so a new eGuidId needs an entry
		// at the same position in both.
		string[] pages = GuidPages[(int)id];
		if (page >= pages.Length)
		{
			return;
		}
		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, GuidTitles[(int)id], pages[page]);
		popup.OnCloseAction += (object obj) => OpenPage(id, page + 1);
	}

	public bool IsOpen(eGuidId id)
	{
		return CHash.isExistKey(KEY_TOP + id) && CHash.Get<int>(KEY_TOP + id) == 1;
	}

	/// <summary>
	/// すべてのガイドを表示済みにする（引き継ぎ後など）
	/// </summary>
	public void AllOpenFlag()
	{
		foreach (eGuidId id in Enum.GetValues(typeof(eGuidId)))
		{
			CHash.Add(KEY_TOP + id, 1);
		}
	}

	/// <summary>
	/// すべてのガイドの表示済みを消す
	/// </summary>
	public void AllDeleteFlag()
	{
		foreach (eGuidId id in Enum.GetValues(typeof(eGuidId)))
		{
			CHash.Del(KEY_TOP + id);
		}
	}
}
