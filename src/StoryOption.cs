/*
 * Start loads save slot -1 and fills the slider and toggles from it. The chosen speed is kept in
 * memory. On close the slider value is written back, the data is saved, and it is passed to
 * ScenarioManager.ApplyOption.
 */
using UnityEngine.UI;
using Core.Base;

/// <summary>
/// ストーリーメニューの各種設定（文字送りの速さ、字幕背景の濃さ）。
/// 開くと保存された値を出し、閉じると保存して再生中のストーリーに反映する
/// </summary>
public class StoryOption : PopupContentBase
{
	// 速さの選択（ScenarioSaveData.eStorySpeed の順）
	public Toggle[] SpeedToggles;
	public Slider BgAlphaSlider;

	private ScenarioSaveData m_SaveData = new ScenarioSaveData();

	private void Start()
	{
		m_SaveData.Load( -1 );
		BgAlphaSlider.value = m_SaveData.BgAlpha;
		for ( int i = 0; i < SpeedToggles.Length; i++ )
		{
			// The index is copied so each toggle's listener keeps its own speed.
			int speed = i;
			SpeedToggles[ i ].isOn = speed == m_SaveData.StorySpeed;
			// Only a toggle turning on changes the speed; turning-off events are ignored.
			SpeedToggles[ i ].onValueChanged.AddListener( on => { if ( on ) SetSpeed( speed ); } );
		}
	}

	// 選んだ速さだけをオンにする
	private void SetSpeed( int speed )
	{
		m_SaveData.StorySpeed = speed;
		for ( int i = 0; i < SpeedToggles.Length; i++ )
		{
			// Turning the other toggles off fires their listeners with false, and the check in
			// Start ignores those.
			SpeedToggles[ i ].isOn = i == speed;
		}
	}

	public override object OnClose()
	{
		m_SaveData.BgAlpha = BgAlphaSlider.value;
		m_SaveData.Save( -1 );
		CachedMonoSingleton<ScenarioManager>.instance.ApplyOption( m_SaveData );
		return null;
	}
}
