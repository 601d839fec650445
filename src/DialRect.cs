using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 1マスずつ止まるスクロール（ダイヤル）。横は content を左へ送ると番号が進み（マス k は x = -k * HOEIZONTAL_SIZE）、
/// 縦は上へ送ると進む（マス k は y = k * VERTICAL_SIZE）。マスは content の子。
/// movementType が Unrestricted の時は端がなく、番号はどこまでも進む
/// </summary>
public class DialRect : ScrollRect
{
	/// <summary>
	/// 横1マスの幅
	/// </summary>
	public float HOEIZONTAL_SIZE = 100f;

	/// <summary>
	/// 縦1マスの高さ
	/// </summary>
	public float VERTICAL_SIZE = 100f;

	/// <summary>
	/// 止まる位置へ寄る速さ（1秒あたりに詰める割合）
	/// </summary>
	public float SnapSpeed = 10f;

	/// <summary>
	/// 横の番号が変わった時
	/// </summary>
	public event System.Action OnHorizontalChange = delegate {};

	private int m_HorizontalId;
	private int m_VerticalId;
	private bool m_Dragging;

	/// <summary>
	/// 横の今のマス
	/// </summary>
	public int HorizontalId
	{
		get { return m_HorizontalId; }
	}

	protected override void Awake()
	{
		// シーンで content が指定されていなければ子の "Content"
		if (content == null)
		{
			content = transform.FindChild("Content") as RectTransform;
		}
	}

	/// <summary>
	/// 横を1マス進める。端を越える時は loopId のマスへ戻る（負なら端で止まる）
	/// </summary>
	public void AddHorizontalId(int loopId)
	{
		SetHorizontalId(Next(m_HorizontalId, loopId));
	}

	/// <summary>
	/// 縦を1マス進める。端を越える時は loopId のマスへ戻る（負なら端で止まる）
	/// </summary>
	public void AddVerticalId(int loopId)
	{
		SetVerticalId(Next(m_VerticalId, loopId), false);
	}

	/// <summary>
	/// 縦のマスを指定する。immediate なら寄らずにすぐその位置にする
	/// </summary>
	public void SetVerticalId(int id, bool immediate)
	{
		m_VerticalId = Clamp(id);
		if (immediate)
		{
			content.anchoredPosition = TargetPosition();
		}
	}

	/// <summary>
	/// 縦が最後のマスか
	/// </summary>
	public bool IsLastVertical()
	{
		return m_VerticalId >= content.childCount - 1;
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		m_Dragging = true;
	}

	public override void OnDrag(PointerEventData eventData)
	{
		base.OnDrag(eventData);
		// 指に近いマスを今のマスにする
		Vector2 pos = content.anchoredPosition;
		if (horizontal)
		{
			SetHorizontalId(Mathf.RoundToInt(-pos.x / HOEIZONTAL_SIZE));
		}
		if (vertical)
		{
			m_VerticalId = Clamp(Mathf.RoundToInt(pos.y / VERTICAL_SIZE));
		}
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		m_Dragging = false;
	}

	private void Update()
	{
		if (m_Dragging || content == null)
		{
			return;
		}
		Vector2 target = TargetPosition();
		Vector2 pos = Vector2.Lerp(content.anchoredPosition, target, Mathf.Clamp01(SnapSpeed * Time.deltaTime));
		if ((target - pos).sqrMagnitude < 0.25f)
		{
			pos = target;
		}
		content.anchoredPosition = pos;
	}

	private void SetHorizontalId(int id)
	{
		id = Clamp(id);
		if (id == m_HorizontalId)
		{
			return;
		}
		m_HorizontalId = id;
		OnHorizontalChange();
	}

	/// <summary>
	/// 今のマスの位置（動かさない向きは今の位置のまま）
	/// </summary>
	private Vector2 TargetPosition()
	{
		Vector2 pos = content.anchoredPosition;
		if (horizontal)
		{
			pos.x = -m_HorizontalId * HOEIZONTAL_SIZE;
		}
		if (vertical)
		{
			pos.y = m_VerticalId * VERTICAL_SIZE;
		}
		return pos;
	}

	private int Next(int id, int loopId)
	{
		if (movementType != MovementType.Unrestricted && id + 1 > content.childCount - 1)
		{
			return loopId >= 0 ? loopId : id;
		}
		return id + 1;
	}

	/// <summary>
	/// 端のあるダイヤルではマスの範囲に収める
	/// </summary>
	private int Clamp(int id)
	{
		if (movementType == MovementType.Unrestricted)
		{
			return id;
		}
		return Mathf.Clamp(id, 0, Mathf.Max(0, content.childCount - 1));
	}
}
