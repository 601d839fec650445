using UnityEngine;

public class PositionSync : MonoBehaviour {

	public Transform FromData;

	private Transform thisRect;

	// Use this for initialization
	void Start () {
		this.thisRect = this.GetComponent<Transform> ();
	}
	
	// Update is called once per frame
void Update () {
		// Follows only the world position of FromData, not its rotation or scale. FromData has to
		// be assigned.
		this.thisRect.position = this.FromData.position;
	}
}
