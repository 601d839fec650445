/*
 * Slides a message panel between a closed spot at x 533 and an open spot at x -25, both at y 300,
 * and fills its DialRect with StoryMessage rows. Add appends rows. Show resets the DialRect to
 * vertical id 0, slides the panel open and runs its callback after the 0.5 second move. Next, on
 * the last vertical item, slides the panel closed, destroys every row, then calls back.
 */
using UnityEngine;
using Core.Base;

public class StoryMessageManager : MonoBehaviour 
{
	const float LINE_OPEN_POS_X = -25;
	const float LINE_OPEN_POS_Y = 300;

	const float LINE_CLOSE_POS_X = 533;
	const float LINE_CLOSE_POS_Y = 300;

	const float LINE_MOVE_TIME = 0.5f;

	private DialRect mDialRect;

	public StoryMessage PrefabStoryMessage;

	private bool m_isShow = false;

	// Use this for initialization
	void Awake()
	{
		mDialRect = GetComponent<DialRect>();
	}

	void Start()
	{ 
		// Starts hidden by moving to the closed spot over 0.1 seconds.
		iTweenCommon.MoveTo( GetComponent<RectTransform>() ,new Vector2( LINE_CLOSE_POS_X, LINE_CLOSE_POS_Y ), 0.1f, iTween.EaseType.easeInOutSine );
	}

	
	public void Add( Sprite face, string name, string message )
	{
		StoryMessage obj = Instantiate( PrefabStoryMessage );
		obj.Set( face, name, message );

		obj.transform.SetParent( mDialRect.content );
		obj.transform.localScale = Vector3.one;
	}

	public void Show( System.Action act = null )
	{
		mDialRect.SetVerticalId(0, true);
		
		iTweenCommon.MoveTo( GetComponent<RectTransform>() ,new Vector2( LINE_OPEN_POS_X, LINE_OPEN_POS_Y ), LINE_MOVE_TIME, iTween.EaseType.easeInOutSine );

		m_isShow = true;

		StartCoroutine(YieldFunction.WaitYieldFunction(LINE_MOVE_TIME, ()=> 
		{
			if( act != null )
			{
				act();
			}   
		}));
	}

	public void Next( System.Action act = null )
	{
		if( mDialRect.IsLastVertical() )
		{
			iTweenCommon.MoveTo( GetComponent<RectTransform>() ,new Vector2( LINE_CLOSE_POS_X, LINE_CLOSE_POS_Y ), LINE_MOVE_TIME, iTween.EaseType.easeInOutSine );
		
			StartCoroutine(YieldFunction.WaitYieldFunction(LINE_MOVE_TIME, ()=> 
			{ 
				// isShow stays true through the closing slide and turns false only after it ends.
				m_isShow = false;

                for( int i = mDialRect.content.childCount - 1; i >= 0; i-- )
				{
					Destroy( mDialRect.content.GetChild(i).gameObject );
				}

				if( act != null )
				{
					act();
				}   
			}));
		}
		else
		{
			// Shifts the DialRect vertical id by -1 and calls back at once, with no delay.
			mDialRect.AddVerticalId(-1);

			if( act != null )
			{
				act();
			}   
		}
		
	}

	public bool isShow()
	{
		return m_isShow;
	}
}
