/*
 * Shows a badge with the number of unreceived presents. The badge stays hidden until the
 * asynchronous count arrives, and stays hidden when the count is zero or less.
 */
using UnityEngine;
using Core.Base;
using UnityEngine.UI;

public class PresentBoxCount : MonoBehaviour {
	public GameObject precentCount;
	public Text text;

	private bool isActive;

	public void Init () {
		precentCount.SetActive (false);
		isActive = true;

		//未受取りのプレゼント数だけ取得する
		DataCommon.GetPresentCount( false, (int result)=>{
			// OnDestroy clears isActive so that a late callback does not touch a destroyed object.
			if (isActive) {
				int count = result;
				// A count of 100 or more shows an ellipsis instead of a number; 120 becomes 99, so
				// the badge still shows.
				if( count >= 100 )
				{
					count = 99;
					text.text = "…";
				}
				else
				{
					text.text = count.ToString ();
				}
				if (count <= 0) {
					precentCount.SetActive (false);
				} else {
					precentCount.SetActive (true);
				}
			}
		});
	}

	void OnDestroy()
	{
		isActive = false;
	}
}
