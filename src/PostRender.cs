/*
 * Runs ReadPixEvent after this camera's next render, then clears it, so each assigned action fires
 * only once.
 */
using UnityEngine;

public class PostRender : MonoBehaviour {

	public System.Action ReadPixEvent = ()=>
	{

	};

	void OnPostRender()
	{
		if(this.ReadPixEvent != null)
		{
			this.ReadPixEvent();
		}

		this.ReadPixEvent = null;
	}
}
