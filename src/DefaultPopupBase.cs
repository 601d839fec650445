using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 汎用ポップアップ（AppManager.OpenTemplateWindow で開くもの）の基底。
/// 開閉ボタンを持ち、閉じる処理は開いた側が PopupCloseAction に入れる
/// </summary>
public class DefaultPopupBase : PopupContentBase
{
	/// <summary>
	/// 開いたボタン。押すと閉じる
	/// </summary>
	public Button _open_button;

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public List<Button> _close_button = new List<Button>();

	/// <summary>
	/// 中身から自分を閉じる処理。開いた側が設定する
	/// </summary>
	public System.Action PopupCloseAction = delegate {};

	/// <summary>
	/// PopupCloseAction で閉じ終わった時に呼ばれる
	/// </summary>
	public virtual void OnCloseAction()
	{
	}
}
