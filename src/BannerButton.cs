/*
 * Points the button's target graphic at the banner content for the dial's current horizontal
 * index, and forwards presses to the banner along with that index.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent (typeof(Button))]
public class BannerButton : MonoBehaviour
{
	public DialRect Dial;
	public MyPageBanner mypageBanner;
	private Button button;
	private System.IDisposable update;
	
	void Start ()
	{
		button = GetComponent<Button>();
		
		// Buffer(2, 1) pairs each frame's index with the previous frame's, so SetButton runs only
		// when the index changes; for example, 0, 0, 1 fires once, with 1.
		update = Observable.EveryUpdate ()
			.Select (_ => Dial.HorizontalId)
			.Buffer(2, 1)
			.Where (a => a[0] != a[1])
			.Select (a => a[1])
			.Subscribe (a =>
			{
				SetButton (a);
			}
			);
		
		// No change has been seen yet at startup, so index 0 is applied here.
		SetButton (0);
	}

	void OnDestroy ()
	{
		if (update != null)
		{
			update.Dispose ();
		}
	}

	void SetButton (int id)
	{
		GameObject contentGo = mypageBanner.GetContentObject (id);
		if (contentGo != null)
		{
			button.targetGraphic = contentGo.GetComponent<Image> ();
		}
	}

	public void PushAction ()
	{
		mypageBanner.PushAction (Dial.HorizontalId);
	}
}
