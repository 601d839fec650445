/*
 * Moves a UI element back and forth between its starting local position and that position plus
 * _move_focus, one eased tween every _move_frame seconds, for as long as the animation flag stays
 * set. Afterwards it hides the image's object. StartAnimation sets the flag and starts the loop,
 * and Start calls it once the RectTransform is cached.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CursorAnimation : MonoBehaviour
{
    public Vector2 _move_focus = new Vector2(2f, 6f);	//移動値
    public float _move_frame = 1f;						//移動速度

    private bool m_AnimFlag = false;
    private RectTransform m_Rect;

    public bool ANIM { get { return m_AnimFlag; } }

    void Start()
    {
        m_Rect = GetComponent<RectTransform>();
        StartAnimation();
    }

    //アニメーション開始
    public void StartAnimation()
    {
        m_AnimFlag = true;
        // The object is activated first, because a coroutine cannot start on an inactive object.
        GetComponent<Image>().gameObject.SetActive(true);
        StartCoroutine(FocusUpdate());
    }

    private IEnumerator FocusUpdate()
    {
        // The start point is captured once, so every return trip goes back to where the element
        // was when the coroutine began.
        Vector2 start = (Vector2)m_Rect.localPosition;
        Vector2 end = start + _move_focus;
        Image img = GetComponent<Image>();
        bool move = true;

        while (m_AnimFlag)
        {
            // Recomputed on each cycle, so a change to _move_focus takes effect on the next
            // outward move.
            end = start + _move_focus;

            if (move == true)
            {
                iTweenCommon.MoveTo(m_Rect, end, _move_frame, iTween.EaseType.easeOutQuad, true);
            }
            else
            {
                iTweenCommon.MoveTo(m_Rect, start, _move_frame, iTween.EaseType.easeOutQuad, true);
            }

            // Waiting for the tween's duration lets each move finish before the direction flips.
            yield return new WaitForSeconds(_move_frame);

            if (move == true)
            {
                move = false;
            }
            else
            {
                move = true;
            }
        }

        // Reached only after the flag is cleared, and then the cursor is hidden.
        img.gameObject.SetActive(false);
    }
}
