/*
 * Shows one story message row; Awake caches the face image and the name and message texts from
 * fixed child paths, and Set fills them in.
 */
using UnityEngine;
using Core.Base;
using UnityEngine.UI;

public class StoryMessage : MonoBehaviour 
{
	private UnityEngine.UI.Image faceImage;
	private UnityEngine.UI.Text NameText;
	private UnityEngine.UI.Text MessageText;

	// Use this for initialization
	void Awake() 
	{
		faceImage = transform.FindChild("Face/Mask/Image").GetComponent<UnityEngine.UI.Image>();
		NameText = transform.FindChild("Name").GetComponent<UnityEngine.UI.Text >();
		MessageText = transform.FindChild("Message").GetComponent<UnityEngine.UI.Text >();
	}

	public void Set( Sprite face, string name, string message )
	{
		faceImage.sprite = face;
		NameText.text = name;
		MessageText.text = message;
	}
}
