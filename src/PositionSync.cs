using UnityEngine;

public class PositionSync : MonoBehaviour {

	public Transform FromData;

	private Transform thisTransform;

	// Use this for initialization
	void Start () {
		this.thisTransform = this.GetComponent<Transform> ();
	}
	
	// Update is called once per frame
void Update () {
		// Follows only the world position of FromData, not its rotation or scale. FromData has to
		// be assigned.
		this.thisTransform.position = this.FromData.position;
	}
}
