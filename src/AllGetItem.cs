/*
 * Shows an item's name and its present name in two text labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllGetItem : MonoBehaviour {
	public Text _name;
	public Text _present_name;

	public void SetIconParam(string name,int type = -1, string present_name = "") {
		_name.text = name;
		_present_name.text = present_name;
	}
}
