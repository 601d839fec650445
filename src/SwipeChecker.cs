using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// スワイプを検知して、操作するスクリプト
/// </summary>
public class SwipeChecker : MonoBehaviour, IEventSystemHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Moves of this many pixels or more in one drag event count as a flick rather than a drag.
    /// </summary>
    private const float m_frick_len = 30.0f;        // ドラッグしたときの距離
    private const float m_dec_speed = 0.75f;        // 減速の値
    public RectTransform _canvas_rect;  // キャンバスの幅取得
    public CharacterSelectManager _manager;

    private bool IsDrag;        // ドラッグしているかどうか
    private bool IsRight;       // 右側にドラッグしているか
    private bool IsLeft;        // 左側にドラッグしているか
    private Vector2 m_Offset;   // キャンバスからのオフセット

    private Vector3 m_PrevPos;  // 前回の指の位置
    private Vector3 m_Len;      // スワイプしていた時の指の距離

    private float m_Move;       // 移動距離
    private bool m_Frick;

    public float MOVE
    {
        get { return m_Move; }
        set { m_Move = value; }
    }

    void Awake()
    {
        // フラグ初期化
        IsDrag = false;
        IsLeft = false;
        IsRight = false;
        m_Frick = false;

        // スクリーンサイズ、キャンバスサイズから比率を計算
        m_Offset = new Vector2(Screen.width / 640.0f, Screen.height / 1136.0f);
    }

    /// <summary>
    /// ドラッグの最初のタイミング
    /// </summary>
    /// <param name="pointerEventData">Pointer event data.</param>
    public void OnBeginDrag(PointerEventData pointerEventData)
    {
        // アニメーション中、またはフリック中は更新なし
        if (_manager.ADJUST || _manager.MOVE_ANIM || m_Frick) { return; }

        // ドラッグ開始
        IsDrag = true;

        // 移動に必要なデータ
        m_PrevPos = pointerEventData.position;
    }

    /// <summary>
    /// ドラッグ中
    /// </summary>
    /// <param name="pointerEventData">Pointer event data.</param>
    public void OnDrag(PointerEventData pointerEventData)
    {

        // アニメーション中、またはフリック中は更新なし
        if (_manager.ADJUST || _manager.MOVE_ANIM || m_Frick) { return; }

        // A zero previous position means it was cleared after a flick or coast stop, so this event
        // starts a new base.
        if (m_PrevPos.magnitude <= 0.0f && !m_Frick)
        {
            m_PrevPos = new Vector3(pointerEventData.position.x, pointerEventData.position.y, 0);
        }

        m_Len = new Vector3(pointerEventData.position.x, pointerEventData.position.y, 0) - m_PrevPos;

        // A flick is only taken while the manager is not in swipe mode, and only across.
        if (Mathf.Abs(m_Len.x) >= m_frick_len && !_manager.SWIPE)
        {
            CheckFrick(m_Len);
        }
        else
        {
            // 指の移動量計算
            m_Move = m_Len.x / (_canvas_rect.sizeDelta.x * m_Offset.x);
            m_PrevPos = pointerEventData.position;

            // 誤差、調整
            if (Mathf.Abs(m_Move) <= 0.0f) { IsDrag = false; }

            CheckIsDrag();
        }
    }

    void Update()
    {
        if (m_Frick) { return; }

        // 急速に段々値を減らす処理(左に移動中)
        if (!IsDrag && IsRight)
        {
            // 指定値ずつ減らす
            m_Len *= m_dec_speed;

            // 指定の値を下回った場合
            if (Mathf.Abs(m_Len.x) < 0.1f)
            {
                // 計算処理を0クリア
                m_Len = Vector3.zero;
                m_PrevPos = Vector3.zero;
                IsRight = false;
            }

            // 指の移動量計算
            m_Move = m_Len.x / (_canvas_rect.sizeDelta.x * m_Offset.x);
        }
        // 急速に段々値を減らす処理(右に移動中)
        else if (!IsDrag && IsLeft)
        {
            // 指定値ずつ減らす
            m_Len *= m_dec_speed;

            // 指定の値を下回った場合
            if (Mathf.Abs(m_Len.x) < 0.1f)
            {
                // 計算処理を0クリア
                m_Len = Vector3.zero;
                m_PrevPos = Vector3.zero;
                IsLeft = false;
            }

            // 指の移動量計算
            m_Move = m_Len.x / (_canvas_rect.sizeDelta.x * m_Offset.x);
        }
    }

    /// <summary>
    /// ドラッグの終わり
    /// </summary>
    /// <param name="pointerEventData">Pointer event data.</param>
    public void OnEndDrag(PointerEventData pointerEventData)
    {
        // 指を離したとき、ドラッグを解除
        IsDrag = false;
    }

    /// <summary>
    /// ドラッグ中
    /// </summary>
    /// <value><c>true</c> if this instance is drag; otherwise, <c>false</c>.</value>
    public bool DRAG
    {
        get { return IsDrag; }
        set { IsDrag = value; }
    }

    /// <summary>
    /// 右にドラッグ中
    /// </summary>
    /// <value><c>true</c> if this instance is right; otherwise, <c>false</c>.</value>
    public bool RIGHT
    {
        get { return IsRight; }
        set { IsRight = value; }
    }

    /// <summary>
    /// 左にドラッグ中
    /// </summary>
    /// <value><c>true</c> if this instance is left; otherwise, <c>false</c>.</value>
    public bool LEFT
    {
        get { return IsLeft; }
        set { IsLeft = value; }
    }

    /// <summary>
    /// フリック中
    /// </summary>
    /// <value><c>true</c> if this instance is flicking; otherwise, <c>false</c>.</value>
    public bool FRICK
    {
        get { return m_Frick; }
        set { m_Frick = value; }
    }

    /// <summary>
    /// 右に移動してるか左に移動しているかチェックし、それをフラグに反映する
    /// </summary>
    private void CheckIsDrag()
    {
        if (m_Len.x < 0)
        {
            IsLeft = false;
            IsRight = true;
        }
        else if (m_Len.x > 0)
        {
            IsRight = false;
            IsLeft = true;
        }
    }

    /// <summary>
    /// フリックしたかどうかの判定
    /// </summary>
    /// <param name="pos">Position.</param>
    private void CheckFrick(Vector3 pos)
    {
        // Repeats the caller's threshold check so a short move never triggers a selection.
        if (Mathf.Abs(m_Len.x) < m_frick_len) { return; }

        // フリックしたらドラッグ解除
        this.IsDrag = false;

        // Stays set until cleared through FRICK; drag and coasting are ignored meanwhile.
        m_Frick = true;

        // 計算処理を0クリア
        m_Len = Vector3.zero;
        m_PrevPos = Vector3.zero;

        // 右にフリックした場合
        if (pos.x > 0)
        {
            _manager.SelectRight();
            Debug.Log("SelectRight");
        }
        // 左にフリックした場合
        else
        {
            _manager.SelectLeft();
            Debug.Log("SelectLeft");
        }
    }
}
