/*
 * Wraps the Button, Image and child Text on this object, each looked up once on first use. Setters
 * change the caption, size, sprite and sound. SetOnClickLisner installs a single handler that
 * plays the optional sound effect and then runs the given action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Atlas;
using Core.Sound;

/// <summary>
/// 共通ボタン。ルートの Button と、子 "Text" のボタン名を持つ
/// </summary>
public class UICommonButton : CachedMonoBehaviour
{
	/// <summary>
	/// ボタンを押した時の処理。ポップアップのボタンでは true を返すとポップアップが閉じる
	/// </summary>
	public delegate bool ButtonAction();

	/// <summary>
	/// ポップアップのボタンを並べる行
	/// </summary>
	public static class ButtonType
	{
		/// <summary>
		/// 完了（閉じる・OK）ボタンの行
		/// </summary>
		public const int DONE = 0;
	}

	private Button m_Button;
	private Text m_Text;
	private Image m_Image;
	/// <summary>
	/// Records whether SetSE was called, so no sound plays until a sound has been chosen.
	/// </summary>
	private bool m_HasSE;
	private SEID m_SE;

	private Button button
	{
		get
		{
			if (m_Button == null)
			{
				m_Button = GetComponent<Button>();
			}
			return m_Button;
		}
	}

	private Text text
	{
		get
		{
			if (m_Text == null)
			{
				m_Text = cachedTransform.FindChild("Text").GetComponent<Text>();
			}
			return m_Text;
		}
	}

	private Image image
	{
		get
		{
			if (m_Image == null)
			{
				m_Image = GetComponent<Image>();
			}
			return m_Image;
		}
	}

	/// <summary>
	/// ボタン名を設定する。オブジェクト名もボタン名にする
	/// </summary>
	public void SetButtonText(string caption)
	{
		text.text = caption;
		// The object takes the caption as its name, which makes buttons easy to find by caption in
		// the hierarchy.
		gameObject.name = caption;
	}

	/// <summary>
	/// ボタン名の表示・非表示（文字入りの画像を使う時は消す）
	/// </summary>
	public void SetButtonVisible(bool visible)
	{
		text.gameObject.SetActive(visible);
	}

	public void SetButtunSprite(Sprite sprite)
	{
		image.sprite = sprite;
	}

	/// <summary>
	/// 共通 UI アトラスの画像を設定する
	/// </summary>
	public void SetButtunSprite(AtlasTable._Common.eui_common sprite)
	{
		string spriteName = AtlasTable._Common.GetAtlasTableName_ui_common(sprite);
		// The whole atlas is loaded and searched by sprite name; with no match the button's sprite
		// is set to null.
		SetButtunSprite(new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)).Find(x => x.name == spriteName));
	}

	public void SetFontSize(int size)
	{
		text.fontSize = size;
	}

	public void SetWidth(float width)
	{
		// Only the width changes; the current height is kept.
		cachedRectTransform.sizeDelta = new Vector2(width, cachedRectTransform.sizeDelta.y);
	}

	public void SetHeight(float height)
	{
		cachedRectTransform.sizeDelta = new Vector2(cachedRectTransform.sizeDelta.x, height);
	}

	/// <summary>
	/// 押した時に鳴らす効果音
	/// </summary>
	public void SetSE(SEID se)
	{
		m_SE = se;
		m_HasSE = true;
	}

	/// <summary>
	/// 押した時の処理を設定する（前の処理は外す）。効果音があれば先に鳴らす
	/// </summary>
	public void SetOnClickLisner(System.Action action)
	{
		// Listeners added in code are replaced, so repeated calls never stack handlers.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() =>
		{
			// The flag is read at click time, so SetSE called after this method still takes
			// effect.
			if (m_HasSE)
			{
				MonoSingleton<SoundManager>.instance.sePlay(m_SE);
			}
			action();
		});
	}
}
