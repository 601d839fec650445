/*
 * One label and value row in the use-item popup: SetDetail fills it and destroys its border when
 * it is not to be shown, and UpdateText changes only the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseItemDetailObject : MonoBehaviour {
	
	public Text _title;
	public Text _num;
	public Image _border;
	
	public void SetDetail(string title ,string num ,bool border_show = true)
	{
		_title.text = title;
		_num.text   = num;
		if(!border_show)
		{
			Destroy(_border.gameObject);
		}
	}

	public void UpdateText(string num)
	{
		_num.text  = num;
	}
}
