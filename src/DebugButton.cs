/*
 * Places a draggable debug button at a position read from CHash, or at a default, and saves its
 * world x and y back as strings when a drag ends. A click outside a drag instantiates PanelPrefab
 * under the app's system UI layer and hides the button. The isDrag flag is set in OnDrag and
 * cleared in OnEndDrag, and the click listener reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DebugButton : MonoBehaviour, IEventSystemHandler, IDragHandler, IEndDragHandler
{
	public GameObject  PanelPrefab;
	RectTransform m_DraggingPlane ;
	
	private RectTransform nowRect;
	private bool isDrag;

	private const string DEBUG_POS_X = "DEBUG_POS_X";
	private const string DEBUG_POS_Y = "DEBUG_POS_Y";

	void Start ()
	{
		var canvas = GetComponentInParent<Canvas> ();
		m_DraggingPlane = canvas.transform as RectTransform;
		
		nowRect = GetComponent<RectTransform> ();
		float posx = -2.6f;
		float posy = 3.847209f;
		// Both keys must exist, and their stored strings are converted back with Convert.ToSingle.
		if(CHash.isExistKey(DEBUG_POS_X) && CHash.isExistKey(DEBUG_POS_Y))
		{
			posx = System.Convert.ToSingle(CHash.Get<string>(DEBUG_POS_X));
			posy = System.Convert.ToSingle(CHash.Get<string>(DEBUG_POS_Y));
		}		
		nowRect.position = new Vector3 (posx, posy, 0);			
		
		Button button = GetComponent<Button> ();
		if (button != null)
		{
			// Clicks are ignored while isDrag is set.
			button.onClick.AddListener (delegate ()
			{
				// ドラッグ中は処理を行わない
				if (isDrag)
				{
					return;
				}
				
				GameObject panel = Instantiate (PanelPrefab);
				panel.transform.SetParent (AppManager.instance.UI.System, false);	
				gameObject.SetActive (false);
			}
			); 
		}
	}
	
	public void OnDrag (PointerEventData eventData)
	{
		isDrag = true;
		// Applies the pointer's delta first, then replaces it with the pointer's exact point on
		// the canvas plane when that projection succeeds.
		nowRect.position += new Vector3 (eventData.delta.x, eventData.delta.y, 0);
		
		Vector3 globalMousePos;
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle (m_DraggingPlane, eventData.position, eventData.pressEventCamera, out globalMousePos))
		{
			nowRect.position = globalMousePos;
		}
	}
	
	public void OnEndDrag (PointerEventData eventData)
	{
		// Saved as strings so that Start can parse them back the next time the button loads.
		CHash.Add(DEBUG_POS_X, nowRect.position.x.ToString());
		CHash.Add(DEBUG_POS_Y, nowRect.position.y.ToString());
		
		isDrag = false;
	}
}
