/*
 * Writes a title and a number into two labels: the title is skipped when there is no label, and
 * the number is skipped when it is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class TicketDatilList : MonoBehaviour {
	public Text _title;
	public Text _num;

	public void SetUIText(string title,string num)
	{
		if( _title != null)
		{
			_title.text = title;
		}
		if( num != null )
		{
			_num.text = num;
		}
	}
}
