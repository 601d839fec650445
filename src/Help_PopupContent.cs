/*
 * Popup content that reports the public Height field as its height and returns null on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class Help_PopupContent : PopupContentBase {
	public float Height = 0;
	public override float ContentHeight { get { return Height; } }
	public int ButtonSize = 66;
	public int Space = 20;

	public override object OnClose()
	{
		return null;
	}
}
