/*
 * Moves a walking character between local positions with iTween and keeps the Animator's IsWalk
 * flag in step. A Timer counts down between moves, and when it ends Update calls NextMove, which
 * is empty here and can be overridden to pick a target and call SetNextPos. SetNextPos turns the
 * sprite toward the target and starts a linear tween that calls MoveEnd on arrival. MoveEnd stops
 * walking, restarts the timer and fires the registered one-shot actions.
 */
using System;
using UnityEngine;

public class MovePlayer : MonoBehaviour {

	public const float _BOTTOM_MAX_AREA_  =  -48.0f;
    public readonly Vector2 _TOP_AREA_    =     new Vector2( 0.0f, -6.0f );
	public readonly Vector2 _LEFT_AREA_   =     new Vector2( -35.0f, -28.0f );
	public readonly Vector2 _RIGHT_AREA_  =     new Vector2( 35.0f, -28.0f );
	public const float _MIN_MOVE_POWER_   =     10.0f;
	public const float _MOVE_SPEED_       =     2.0f;
    public const float _MOVE_WAIT_TIME_MIN_ =   3.0f;
    public const float _MOVE_WAIT_TIME_MAX_ =   10.0f;

    public bool isWalk;


    private Skeleton mSkeleton;
    private Animator mAnimator;
    //デートモード用値

    public float SetZet;
    public bool IsDateMode;
   
    /// <summary>
    /// Starts at the minimum wait; NextMove is reached only while this timer is not paused.
    /// </summary>
    public Timer time  = new Timer( _MOVE_WAIT_TIME_MIN_ );

    private event System.Action MoveEndAction = delegate { };

    public Skeleton skeleton
    {
        get
        {
            if( mSkeleton == null )
                mSkeleton = animator.transform.GetComponent < Skeleton >();

            return mSkeleton;
        }
    }

    public Animator animator
    {
        get
        {
            if( mAnimator == null )
                mAnimator = GetComponent < Animator >();

            return mAnimator;
        }
    }

    private void Update()
    {
        if ( animator != null )
        {
            // The flag is pushed every frame, so isWalk alone drives the walk animation.
            animator.SetBool( "IsWalk", isWalk );
        }

        // これより下Update文
        if ( time.IsPause )
            return;

        time.Update( Time.deltaTime );

        if ( time.IsEnd() )
            NextMove();
    }

    //--------------------------------------------------

    protected float RateOfChange( Vector2 area_a, Vector2 area_b )
    {
        // Slope between two points; for example, _LEFT_AREA_ to _TOP_AREA_ gives (-6 - -28) / (0 -
        // -35) = 22/35, about 0.63. The assert guards against equal x values.
        float y = area_b.y - area_a.y;
        float x = area_b.x - area_a.x;

        DebugCommon.ASSERT( x != 0, "Divide by Zero." );

        return  y / x;
    }

    public void MoveEnd()
    {
        SetAnimation_Walk( false );

        time.Reset();
        time.TimerResume();
        MoveEndAction();
    }

    protected void SetAnimation_Walk( bool value )
    {
        isWalk = value;
    }

    /// <summary>
    /// キャラクターに次の動きを入れる
    /// </summary>
    public void SetNextPos( float x, float y )
    {
        SetReversible( x );

        //次へ移動
        iTween.MoveTo( gameObject, iTween.Hash(
            "x",  x,
            "y",        y,
            "islocal",  true,    // ある位置から移動できる
            "speed",    _MOVE_SPEED_,
            "EaseType", iTween.EaseType.linear,
            "oncompletetarget", gameObject,
            "oncomplete", "MoveEnd"
        ) );

        // 歩行アニメーションに入れる
        SetAnimation_Walk( true );
    }

    /// <summary>
    /// 最初の判定
    /// </summary>
    public bool ReversibleCheck( float x )
    {
        float scaleX, facing;

        Vector3 nLocalScale = transform.localScale;

        scaleX = nLocalScale.x;
        facing = 0.0f;

        // 右に移動中
        if ( transform.localPosition.x < x )
        {
            facing = -1.0f;
        }
        // 左に移動中
        else
        {
            facing = 1.0f;
        }

        // Returns true when the current x scale does not already face the target: moving right
        // wants -1, otherwise 1. For example, at x 0 heading to 10 with scale 1, it returns true.
        return scaleX != facing;
    }

    /// <summary>
    /// 画像反転
    /// </summary>
    public void SetReversible( float x )
    {
        // 目的地より左にいるなら
		if ( transform.localPosition.x < x )
		{
			// A negative x scale mirrors the sprite. Equal x counts as left and keeps scale 1. y
			// and z are always reset to 1.
			transform.localScale = new Vector3( -1.0f, 1.0f, 1.0f );
		}
		// 目的地より右にいるなら
		else
		{
			transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		}
    }

    //--------------------------------------------------

    public virtual void NextMove()
    {
	}

    public void AddMoveEndAction( Action action )
    {
        Action addAction = null;
        // The wrapper removes itself from MoveEndAction after its first call, so each added action
        // runs once, on the next MoveEnd only.
        addAction += delegate {

            action();
            MoveEndAction -= addAction;
        };

        MoveEndAction += addAction;
    }
}
