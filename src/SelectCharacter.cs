/*
 * Places one character image on a circle of radius 250 in the x-z plane and derives its gray
 * level, scale, height, offset and sibling order from its current angle. Create stores the angle
 * and starts loading the sprite, and Update does nothing until that sprite arrives. After that,
 * Update maps m_Angle to a 0 to 1 ratio every frame. Rotation is driven from outside by
 * SetPosition, AdjustUpdate or MoveTo, whose iTween callbacks write obj's rotation back into
 * m_Angle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
///
/// キャラクターを選択しているクラス
/// 
/// </summary>


public class SelectCharacter : MonoBehaviour
{
    private const string m_chara_img_name = "img_chara_{0}0101";

    /// <summary>
    /// Radius in the x-z plane: GetAngleToPos puts angle 0 at z = 250 and angle 90 at x = 250.
    /// </summary>
    private const float m_radius = 250;         // 半径
    private const float m_front_posY = -600.0f; // 最前面の高さ

    /// <summary>
    /// Per-character offset indexed by CIMstCharacter.id - 1, so only ids 1 to 3 are valid; it is
    /// scaled by the same angle ratio as the height.
    /// </summary>
    private readonly Vector3[] m_offset_pos = new Vector3[]
    {
        new Vector3(-20.0f, 0.0f, 0.0f),
        new Vector3(75.0f, 0.0f, 0.0f),
        new Vector3(8.0f, 0.0f, 0.0f),
    };

    private readonly Vector3 m_no_decide_scale = new Vector3(0.4f, 0.4f, 1.0f); // (非選択)キャラクターの大きさ
    private readonly Color m_no_decide_color = new Color(0.4f, 0.4f, 0.4f, 1.0f); // (非選択)キャラクターの色

    /// <summary>
    /// Its y rotation drives the angle while tweening; SetAnglePosition and SetMoveAnglePosition
    /// copy it back into m_Angle.
    /// </summary>
    public GameObject obj;               // iTween用のオブジェクト
    private CIMstCharacter m_CharaInfo;  // キャラクター情報
    private bool m_Loading;              // キャラクター読み込みフラグ
    private bool m_Anim;                 // キャラクターアニメーション
    private Image m_CharaImage;         // キャラクター画像
    private float m_Angle;               // キャラクター現在の角度
    private int m_SelectNumber;          // キャラ選択番号

    /// <summary>
    /// キャラクターの読み込み
    /// </summary>
    /// <returns><c>true</c>, if loading, <c>false</c> otherwise.</returns>
    public bool LOADING
    {
        get { return m_Loading; }
    }

    /// <summary>
    /// 指定キャラの人格情報
    /// </summary>
    /// <returns>The card info.</returns>
    public CIMstCharacter CHARA_INFO
    {
        get { return m_CharaInfo; }
    }

    /// <summary>
    /// 現時点の角度
    /// </summary>
    /// <returns>The angle.</returns>
    public float ANGLE
    {
        get { return m_Angle; }
    }

    /// <summary>
    /// 選択しているナンバー
    /// </summary>
    /// <value>The number.</value>
    public int NUMBER
    {
        get { return m_SelectNumber; }
        set
        {
            m_SelectNumber = value;
        }
    }

    /// <summary>
    /// 指定キャラ人格情報から画像作成
    /// </summary>
    /// <param name="info">Info.</param>
    public void Create(CIMstCharacter info, float angle, Vector3 scale, int number, float rgb)
    {
        // A null info only logs and clears the loading flag; nothing else is set, so the other
        // fields keep their previous values.
        if (info != null)
        {
            m_Loading = true;
            m_Anim = false;
            m_CharaInfo = info;
            m_Angle = angle;
            obj.transform.eulerAngles = new Vector3(0, m_Angle, 0);  // 角度変更
            // m_CharaInfo must be assigned before this call, because GetAngleToPos indexes
            // m_offset_pos by its id.
            gameObject.transform.localPosition = this.GetAngleToPos(m_Angle);  // 角度から座標計算

            m_SelectNumber = number;

            // & 全体幅を小さくする
            this.transform.localScale = scale;

            this.name = "Character" + number;

            string img_name = string.Format(m_chara_img_name, (number + 1));
            // Loading ends only inside this callback and only when a sprite arrives; if it is
            // null, m_Loading stays true and Update keeps returning early.
            Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadSprite(img_name, (spr) =>
            {
                if (spr != null)
                {
                    m_CharaImage = this.GetComponent<Image>();
                    m_CharaImage.sprite = spr;
                    m_CharaImage.SetNativeSize();
                    m_CharaImage.color = new Color(rgb, rgb, rgb, 1.0f);                    m_Loading = false;
                }
            });
        }
        else
        {
            m_Loading = false;
            Debug.LogError("キャラクター情報がありません");
        }
    }

    /// <summary>
    /// 角度調整アニメーション
    /// </summary>
    /// <param name="angle">Angle.</param>
    /// <param name="frame">Frame.</param>
    public IEnumerator AdjustUpdate(float angle, float frame, System.Action<bool> flag)
    {
        // Reaching 360 or more snaps to 0 instead of wrapping: 350 plus 20 gives 0, not 10.
        float after_angle = m_Angle + angle;
        if (after_angle >= 360) { after_angle = 0.0f; }  // 誤差対策

        // 回転アニメーション開始
        iTween.RotateTo(obj, iTween.Hash("y", after_angle, "time", frame, 
            "islocal", true, "onupdate", "SetAnglePosition", "onupdatetarget", this.gameObject)); 
        // SetAnglePosition keeps m_Angle in step with obj while Update derives the position; once
        // the tween time has passed, flag receives false.
        yield return new WaitForSeconds(frame);
        flag(false);
    }

    /// <summary>
    /// 移動前と移動後の値から座標、大きさ、色を設定
    /// </summary>
    /// <param name="next">移動後の選択番号</param>
    /// <param name="prev">移動前の選択番号</param>
    /// <param name="n">移動の割合</param>
    public void SetPosition(int next, int prev, float n, Vector3 pos, Vector3 scale, float rgb, Vector3 prev_pos, Vector3 prev_scale, float prev_rgb)
    {
        Vector3 next_pos = pos;
        Vector3 before_pos = prev_pos;
        Vector3 offset = m_offset_pos[m_CharaInfo.id - 1];

        // The two sets of values are added, so callers pass each already weighted; the offset is
        // blended in on the side whose selection number is 0 or less, e.g. n = 0.25 with next = 0
        // adds a quarter of it to pos.
        if (next <= 0)
        {
            next_pos += new Vector3(offset.x, offset.y, 0) * n;
        }
        else if (prev <= 0)
        {
            before_pos += new Vector3(offset.x, offset.y, 0) * (1.0f - n);
        }

        this.transform.localPosition = next_pos + before_pos;
        this.transform.localScale = scale + prev_scale;
        m_CharaImage.color = new Color(rgb, rgb, rgb, 1.0f) + new Color(prev_rgb, prev_rgb, prev_rgb, 1.0f);

        // Moves it to the sibling index given by the root's child count, toward the end of the
        // list, where uGUI draws it over earlier siblings.
        if (next <= 0)
            transform.SetSiblingIndex(transform.root.gameObject.transform.childCount);
    }

    /// <summary>
    /// 座標設定
    /// </summary>
    /// <param name="move">Move.</param>
    /// <param name="right">If set to <c>true</c> right.</param>
    /// <param name="left">If set to <c>true</c> left.</param>
    public void SetPosition(float move, bool right, bool left)
    {
        // Wraps once: -10 becomes 350 and 370 becomes 10. Only obj's rotation is set here; Update
        // recomputes the position from m_Angle.
        m_Angle += move;
        // 増えすぎ対策
        if (m_Angle > 360) { m_Angle -= 360; }
        // 減りすぎ対策
        else if (m_Angle < 0) { m_Angle = 360 + m_Angle; }

        Vector3 temp = obj.transform.eulerAngles;
        temp.y = m_Angle;
        obj.transform.eulerAngles = temp;
    }

    /// <summary>
    /// Adjusts the color and scale.
    /// </summary>
    /// <param name="a">The alpha value.</param>
    private void SetColorAndScale(float a)
    {
        Color rgb = Color.white;
        Vector3 scale = Vector3.one;

        // Linear blend: a = 0 gives the gray non-selected color, a = 1 gives white, and a = 0.5
        // gives 0.7 per channel; scale below blends the same way.
        rgb = (rgb - m_no_decide_color) * a;
        rgb += m_no_decide_color;
        rgb.a = 1;
        this.m_CharaImage.color = rgb;

        scale = (scale - m_no_decide_scale) * a;
        scale += m_no_decide_scale;
        this.transform.localScale = scale;
    }

    /// <summary>
    /// 指定角度に移動
    /// </summary>
    /// <param name="angle">Angle.</param>
    public void MoveTo(float angle, Vector3 scale, float rgb, float frame, int prev)
    {
        // Set before the coroutine starts, so Update stops overriding color, scale and position
        // while Move runs.
        m_Anim = true;
        StartCoroutine(Move(angle, scale, rgb, frame, prev));
    }

    /// <summary>
    /// 移動用アニメーション
    /// </summary>
    /// <returns>The animation.</returns>
    /// <param name="angle">Angle.</param>
    /// 
    IEnumerator Move(float angle, Vector3 scale, float rgb, float frame, int prev)
    {
        // Waits one frame before the tweens start; during the move SetMoveAnglePosition positions
        // the image, and ValueTo sends each value by name to the private SetRGB.
        yield return null;

        // 回転アニメーション開始
        iTween.RotateTo(obj, iTween.Hash("y", angle, "time", frame, 
            "islocal", true, "onupdate", "SetMoveAnglePosition", "onupdatetarget", this.gameObject));
        // スケールアニメ
        iTween.ScaleTo(this.gameObject, iTween.Hash("x", scale.x,
            "y", scale.y, "z", scale.z, "time", frame)); 
        // RGBアニメ
        iTween.ValueTo(this.gameObject, iTween.Hash("from", m_CharaImage.color.r,
            "to", rgb, "time", frame, "onupdate", "SetRGB")); 

        // A character whose selection number is 0 or less is moved toward the end of the sibling
        // list, drawn on top, as the tweens start.
        if (m_SelectNumber <= 0)
            transform.SetSiblingIndex(transform.root.gameObject.transform.childCount);

        yield return new WaitForSeconds(frame);
        m_Anim = false;
    }

    public void SetAnglePosition()
    {
        m_Angle = obj.transform.eulerAngles.y;
    }

    public void SetMoveAnglePosition()
    {
        m_Angle = obj.transform.eulerAngles.y;
        // Also sets the position, since Update is paused while m_Anim is set.
        gameObject.transform.localPosition = GetAngleToPos(m_Angle);
    }

    private IEnumerator ChangeIndex(float frame)
    {
        yield return new WaitForSeconds(frame * 0.2f);

        if (m_SelectNumber <= 0)
            transform.SetSiblingIndex(transform.root.gameObject.transform.childCount);
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // キャラクター読み込み中は終了
        if (m_Loading) { return; }

        // 移動アニメーション中は更新しない
        if (m_Anim) { return; }        

        float alpha = 0.0f;

        // 角度から0.0から1.0の割合を求める
        alpha = GetAngleValue();

        // 色と大きさを変更
        SetColorAndScale(alpha);

        // Between 80 and 280 degrees the character moves to sibling index 0, drawn beneath the
        // others; this needs at least two children under the root.
        if (m_Angle >= 80 && m_Angle <= 280 &&
            transform.root.gameObject.transform.childCount >= 2)
        {
            transform.SetSiblingIndex(0);
        }

        gameObject.transform.localPosition = this.GetAngleToPos(m_Angle);
    }

    /// <summary>
    /// 角度から座標を作る
    /// </summary>
    /// <returns>The position.</returns>
    /// <param name="angle">Angle.</param>
    private Vector3 GetAngleToPos(float angle)
    {
        // 角度をチェック
        float check = CheckAngle(angle);

        Vector3 tpos = Vector3.zero;
        Vector3 pivot = new Vector3(m_radius, m_front_posY, 0);
        // Rotates the radius about the y axis; pivot.z is 0, so z = 250·cos and x = 250·sin, e.g.
        // 30 degrees gives x = 125 and z ≈ 216.5.
        tpos.z = pivot.x * Mathf.Cos(angle * Mathf.Deg2Rad) - pivot.z * Mathf.Sin(angle * Mathf.Deg2Rad);
        tpos.x = pivot.x * Mathf.Sin(angle * Mathf.Deg2Rad) + pivot.z * Mathf.Cos(angle * Mathf.Deg2Rad);

        float alpha = 0;
        float add_y = 0;

        alpha = GetAngleValue();

        // Height is -600 times the ratio: 0 from 120 to 240 degrees, -600 at the front, -300 at 60
        // degrees.
        add_y += m_front_posY;
        // アルファの値で割合を切り替える
        add_y *= alpha;

        tpos.y = add_y;

        // The ratio is read from m_Angle, which every caller passes as angle.
        tpos += m_offset_pos[m_CharaInfo.id - 1] * alpha;

        return tpos;
    }

    private float CheckAngle(float angle)
    {
        float temp = angle;

        // 増えすぎ対策
        if (temp > 360) { temp -= 360; }
        // 減りすぎ対策
        else if (temp < 0) { temp = 360 + temp; }

        return temp;
    }

    private void SetRGB(float rgb)
    {
        m_CharaImage.color = new Color(rgb, rgb, rgb, 1.0f);
    }

    private void SetHeight(float height)
    {
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, height, gameObject.transform.localPosition.z);
    }

    /// <summary>
    /// アニメーションに使う、角度の割合
    /// </summary>
    /// <returns>The angle value.</returns>
    private float GetAngleValue()
    {
        float alpha = 0.0f;

        // Ratio is 1 at 0 and 360 degrees, falls linearly to 0 at 120 and 240, and stays 0
        // between; 60 or 300 gives 0.5.
        if (m_Angle >= 240)
        {
            alpha = m_Angle - 240;
        }
        else if (m_Angle <= 120)
        {
            alpha = 120 - m_Angle;
        }

        alpha /= 120;

        return alpha;
    }
}
