/*
 * Serialized avatar item data: a list of entries, each holding a layer name, position, sprite and
 * active flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarItemSpriteContainer : MonoBehaviour
{	
	[SerializeField]
	public AvatarItemData Sprites;
	
	[System.Serializable]
	public class AvatarItemData
	{
		[System.Serializable]
		public class ItemData
		{
			public string name;
			public Vector2 Pos;
			public Sprite Sprite;
            public bool Active;
        }
		
		public List<ItemData> itemData = new List<ItemData> ();
	}
}
