/*
 * Swaps a character's face sprite by name and sets body and face transparency. Awake copies the
 * sprite list from a SpriteContainer on the same object. The body renderer and the child "face"
 * renderer are looked up on first use and cached.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクター
/// </summary>
public class Character : MonoBehaviour {
	// デフォルトのリスト
	private List< Sprite > mSprites;

	private SpriteRenderer mBodySpr;
	private SpriteRenderer mFaceSpr;

	private SpriteRenderer BodySpr {
		get {
			if( mBodySpr == null ){
				mBodySpr = GetComponent< SpriteRenderer >();
			}

			return mBodySpr;
		}
	}

	private SpriteRenderer FaceSpr {
		get {
			if( mFaceSpr == null ){
				// Only a direct child named "face" is searched.
				mFaceSpr = transform.FindChild ( "face" ).GetComponent< SpriteRenderer >();
			}

			return mFaceSpr;
		}
	}

	void Awake()
	{
		// スプライトリストを取得する
		SpriteContainer container = GetComponent< SpriteContainer >();
		mSprites = new List< Sprite >( container.Sprites );
	}

	public void SetAlpha( float alpha )
	{
		SetBodyAlpha( alpha );
		SetFaceAlpha( alpha );
	}
	
	// 顔のみのアルファを変更する
	public void SetFaceAlpha( float alpha )
	{
		FaceSpr.color = new Color( 1.0f, 1.0f, 1.0f, alpha );
	}
	
	public void SetBodyAlpha( float alpha )
	{
		BodySpr.color = new Color( 1.0f, 1.0f, 1.0f, alpha );
	}

	public void ChangeFace( string faceID )
	{
		// 初期化処理が呼ばれていなければ、呼ぶ
		if( mSprites == null )
		{
			// When ChangeFace runs before Awake has filled the list, Awake is called directly so
			// the lookup below has data.
			Awake();
		}
		
		// Sprites are matched by exact name, and the first match wins; for example, faceID "01"
		// looks for a sprite named face_01.
		Sprite sprite = mSprites.Find( ( a ) => a.name == ( "face_" + faceID ) );
		
		// 要素がなければ
		if( sprite == null )
		{
			// If the face is missing, the whole character is hidden before the assert reports it.
			gameObject.SetActive ( false );
			DebugCommon.ASSERT( false, "[顔の変更] その顔は存在しません。\nface_" + faceID );
			return;
		}
		
		FaceSpr.sprite = sprite;
	}
	
}
