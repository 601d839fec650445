using UnityEngine;

public class AppUI {

	public AppUI()
	{
	}
	
	public RectTransform System { get; set; }
	public RectTransform App { get; set; }
	public RectTransform Scene { get; set; }
}
