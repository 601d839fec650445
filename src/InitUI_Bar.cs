using UnityEngine;
using Core.Base;

public class InitUI_Bar : MonoBehaviour {
    const float Max = -400f;

	// Use this for initialization
	void Start () {
        m_rectPos = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 buf = m_rectPos.anchoredPosition;
		// InitPar runs 0–1, moving the bar from x 0 to -400; 0.5 gives -200.
		buf.x = CachedMonoSingleton<DataStorage>.instance.InitPar * Max;
		m_rectPos.anchoredPosition = buf;
    }

	RectTransform m_rectPos;
}
