/*
 * Fills the sliders and toggles once CUser.GetUserOption delivers the saved option, and applies
 * volume changes live through SoundManager. On close, screen values are copied into the option and
 * sent only when IsSaveFlag is set. In both cases the volumes are then re-applied from the option
 * object, which restores the opened values when nothing was saved.
 */
using UnityEngine.UI;
using Core.Base;
using Core.Sound;

/// <summary>
/// オプション画面（BGM・SE・ボイスの音量、バイブ、スチル高画質）。
/// 開くと保存されたオプションを出し、音量はつまみを動かすとすぐ鳴り方に反映する。
/// IsSaveFlag を立てて閉じるとオプションを保存し、立てずに閉じると音量を開いた時に戻す
/// </summary>
public class GrobalOptionWindow : PopupContentBase
{
	public Slider BgmSlider;
	public Slider SeSlider;
	public Slider VoiceSlider;
	public Toggle VibrationToggle;
	public Toggle StillQualityToggle;

	/// <summary>
	/// 閉じる時に保存するか（OK で立てる）
	/// </summary>
	public bool IsSaveFlag;

	private CIUserOption m_Option;

	private void Start()
	{
		new CUser().GetUserOption(this, (CIUserOption option) =>
		{
			m_Option = option;
			BgmSlider.value = option.bgm_volume;
			SeSlider.value = option.se_volume;
			VoiceSlider.value = option.voice_volume;
			VibrationToggle.isOn = option.vibration;
			StillQualityToggle.isOn = option.still_high_quality;

			// Listeners are added after the initial values are set, so loading does not call
			// ApplyVolume; each handler reads all three sliders, not only its own.
			BgmSlider.onValueChanged.AddListener(value => ApplyVolume(BgmSlider.value, SeSlider.value, VoiceSlider.value));
			SeSlider.onValueChanged.AddListener(value => ApplyVolume(BgmSlider.value, SeSlider.value, VoiceSlider.value));
			VoiceSlider.onValueChanged.AddListener(value => ApplyVolume(BgmSlider.value, SeSlider.value, VoiceSlider.value));
		});
	}

	/// <summary>
	/// 保存する時は画面の値でオプションを保存して鳴り方に反映し、しない時は開いた時の音量に戻す
	/// </summary>
	public override object OnClose()
	{
		// Before the option arrives, no listener exists and no volume has changed, so there is
		// nothing to save or restore.
		if (m_Option == null)
		{
			return null;
		}
		if (IsSaveFlag)
		{
			m_Option.bgm_volume = BgmSlider.value;
			m_Option.se_volume = SeSlider.value;
			m_Option.voice_volume = VoiceSlider.value;
			m_Option.vibration = VibrationToggle.isOn;
			m_Option.still_high_quality = StillQualityToggle.isOn;
			// 窓はすぐ消えるので、通信はアプリ側で続ける
			new CUser().SetUserOption(CachedMonoSingleton<AppManager>.instance, m_Option, null);
		}
		// After saving this applies the new values; without saving it restores the values loaded
		// at open.
		ApplyVolume(m_Option.bgm_volume, m_Option.se_volume, m_Option.voice_volume);
		return null;
	}

	/// <summary>
	/// オプションの音量にゲーム内の音量を掛けて鳴り方に反映する
	/// </summary>
	private static void ApplyVolume(float bgm, float se, float voice)
	{
		SoundManager sound = MonoSingleton<SoundManager>.instance;
		// Example: a slider at 0.5 with a game volume of 0.8 gives a master volume of 0.4; the
		// voice slider drives the jingle channel.
		sound.bgmSetMasterVolume(bgm * AppManager._BGM_GAME_VOLUME);
		sound.seSetMasterVolume(se * AppManager._SE_GAME_VOLUME);
		sound.jingleSetMasterVolume(voice * AppManager._JINGLE_GAME_VOLUME);
	}
}
