/*
 * Implements Unity's pointer down and up handlers on its object and holds an inspector-assigned
 * ShopTicketMenu; both handler bodies are empty, so neither event is passed on.
 */
using UnityEngine;
using Core.Base;
using UnityEngine.EventSystems;

/// <summary>
/// ストーリーチケット購入ウィンドウへのイベントの受け渡し
/// </summary>
public class ShopJewelTicketPointChecker : MonoBehaviour , IPointerUpHandler, IPointerDownHandler
{
	/// <summary>
	/// ストーリーチケット購入ウィンドウ
	/// </summary>
	public ShopTicketMenu ShopTicketMenu;
	public void OnPointerDown( PointerEventData eventData )
	{
	}
	
	public void OnPointerUp( PointerEventData eventData )
	{
	}
}
