/*
 * Bobs an object up and down with iTween when its type is JUMP: Start begins the motion unless the
 * type is NONE, and StopAnimation halts it. ANIM reports whether it was last started or stopped.
 */
using UnityEngine;

public class ObjectAnimation : MonoBehaviour {

	private bool m_Animation = false;
	public bool ANIM{get{return m_Animation;}}

	public enum ANIMATON_TYPE
	{
		JUMP = 0,
		NONE,
		NUM,
	}

	//SET
	public float _anim_frame = 0.0f;	//	 連番の数
	public ANIMATON_TYPE _anim_type = ANIMATON_TYPE.JUMP;

	//JUMPAnimation
	public float JumpRange = 40.0f;
	public float JumpTime = 10.0f;
	public float JumpSpeed = 30;
	public float jump_height = 0;

	// Use this for initialization
	void Start () {
		this.m_Animation = false;
		if(_anim_type != ANIMATON_TYPE.NONE)
		{
			this.StartAnimation();
		}
	}

	public void StartAnimation()
	{
		this.m_Animation = true;
		switch(this._anim_type)
		{
		case ANIMATON_TYPE.JUMP:
			this.JumpRise();
			break;
		}
	}
	public void StopAnimation()
	{
		// Ends the iTween loop started in JumpRise where the object stands.
		this.m_Animation = false;
		iTween.Stop(this.gameObject);
	}

	private void JumpRise()
	{
		// Adds JumpRange to y and back in an endless ping-pong loop with sine easing; both time
		// and speed are passed to iTween.
		iTween.MoveAdd(this.gameObject,
			iTween.Hash("y", JumpRange,
				"time", JumpTime,
				"speed", JumpSpeed,
				"looptype", iTween.LoopType.pingPong,
				"easetype", iTween.EaseType.easeInOutSine) );
	}
}
