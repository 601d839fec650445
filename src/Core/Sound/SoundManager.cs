/*
 * Plays BGM and sound effects on two AudioSources created as child objects at initialization.
 * bgmPlay resolves a BGMID to a Resources path and skips the switch if a track with the same name
 * is already playing. Otherwise it hands the switch to the BgmChange coroutine, which fades the
 * current track out and then starts the next one; bgmStop takes the same path with no next track.
 * The BGM volume is the track volume times the master volume. The track volume is kept in
 * bgmVolume, so changing the master volume rescales the playing track. Sound effects load their
 * clip on every call and either loop on the shared SE source or play as one-shots.
 */
using System.Collections;
using UnityEngine;
using Core.Base;
using Core.ResourcesCore;

namespace Core.Sound
{
	/// <summary>
	/// BGM・SE・ジングルの再生と音量を管理する
	/// </summary>
	public class SoundManager : MonoSingleton<SoundManager>
	{
		private AudioSource bgmSource;
		private AudioSource seSource;
		private BgmInfo nowBgm;
		private float bgmVolume = 1f;
		private float bgmMasterVolume = 1f;
		private float seMasterVolume = 1f;
		private float jingleMasterVolume = 1f;
		private Coroutine bgmChange;

		protected override void OnInitialize()
		{
			bgmSource = AddSource("BGM");
			seSource = AddSource("SE");
		}

		private AudioSource AddSource(string name)
		{
			GameObject obj = new GameObject(name);
			obj.transform.SetParent(transform, false);
			AudioSource source = obj.AddComponent<AudioSource>();
			source.playOnAwake = false;
			return source;
		}

		/// <summary>
		/// 本体の BGM を再生する
		/// </summary>
		/// <param name="restart">同じ曲が流れていても最初から流し直すか</param>
		/// <param name="fadeTime">流れている曲をフェードアウトする秒数</param>
		public void bgmPlay(BGMID id, float volume = 1f, bool restart = false, float fadeTime = 0f, bool loop = true)
		{
			string path = ResourcesTable.GetResourcesPath(BgmPath(id));
			// The track name is the file name of the resource path. Tracks are compared by this
			// name, not by clip.
			bgmPlay(new BgmInfo(System.IO.Path.GetFileName(path), Resources.Load<AudioClip>(path)), volume, restart, fadeTime, loop);
		}

		public void bgmPlay(BgmInfo info, float volume, bool restart, float fadeTime, bool loop)
		{
			if (info == null || info.clip == null)
			{
				Debug.LogError("SoundManager: no BGM clip");
				return;
			}
			// 同じ曲が流れていれば音量だけ合わせて流し続ける
			if (!restart && nowBgm != null && nowBgm.name == info.name && bgmSource.isPlaying)
			{
				bgmVolume = volume;
				bgmSource.volume = bgmVolume * bgmMasterVolume;
				return;
			}
			// nowBgm changes before the fade starts, so during a fade bgmIsPlayClip and the
			// same-name check already refer to the new track.
			nowBgm = info;
			ChangeBgm(fadeTime, info, volume, loop);
		}

		/// <summary>
		/// BGM をフェードアウトして止める
		/// </summary>
		public void bgmStop(float fadeTime)
		{
			// Clearing nowBgm first makes bgmIsPlayClip return false even while the old track is
			// still fading out.
			nowBgm = null;
			ChangeBgm(fadeTime, null, 0f, false);
		}

		/// <summary>
		/// BGM が流れているか（止める途中の曲は数えない）
		/// </summary>
		public bool bgmIsPlayClip()
		{
			return nowBgm != null && bgmSource.isPlaying;
		}

		private void ChangeBgm(float fadeTime, BgmInfo next, float volume, bool loop)
		{
			// A change stopped partway leaves the volume wherever its fade had reached, and the
			// new coroutine starts its own fade from that level.
			if (bgmChange != null)
			{
				StopCoroutine(bgmChange);
			}
			bgmChange = StartCoroutine(BgmChange(fadeTime, next, volume, loop));
		}

		private IEnumerator BgmChange(float fadeTime, BgmInfo next, float volume, bool loop)
		{
			if (bgmSource.isPlaying)
			{
				float start = bgmSource.volume;
				// With a fadeTime of 0 the loop is skipped and the track stops at once. For
				// example, with a starting volume of 0.8 and a fadeTime of 2, the volume is 0.4
				// after 1 second.
				for (float t = 0f; t < fadeTime; t += Time.deltaTime)
				{
					bgmSource.volume = start * (1f - t / fadeTime);
					yield return null;
				}
				bgmSource.Stop();
			}
			if (next != null)
			{
				bgmVolume = volume;
				bgmSource.clip = next.clip;
				bgmSource.loop = loop;
				bgmSource.volume = bgmVolume * bgmMasterVolume;
				bgmSource.Play();
			}
			bgmChange = null;
		}

		public void sePlay(SEID id)
		{
			sePlay(id, false, 0f, 1f);
		}

		/// <summary>
		/// SE を再生する
		/// </summary>
		/// <param name="delay">鳴らすまでの秒数</param>
		public void sePlay(SEID id, bool loop, float delay, float volume)
		{
			AudioClip clip = Resources.Load<AudioClip>(ResourcesTable.GetResourcesPath(SePath(id)));
			if (delay > 0f)
			{
				// Delayed effects are not tracked, so they cannot be cancelled, and they still
				// play if another effect starts during the wait.
				StartCoroutine(SeDelay(clip, loop, delay, volume));
			}
			else
			{
				SePlayClip(clip, loop, volume);
			}
		}

		private IEnumerator SeDelay(AudioClip clip, bool loop, float delay, float volume)
		{
			yield return new WaitForSeconds(delay);
			SePlayClip(clip, loop, volume);
		}

		private void SePlayClip(AudioClip clip, bool loop, float volume)
		{
			if (loop)
			{
				// A looping effect replaces whatever clip is on the SE source, so only one looping
				// effect can play at a time.
				seSource.clip = clip;
				seSource.loop = true;
				seSource.volume = volume * seMasterVolume;
				seSource.Play();
			}
			else
			{
				// For one-shots, the source volume carries the master level and PlayOneShot's
				// scale carries the per-call volume. The two multiply together.
				seSource.volume = seMasterVolume;
				seSource.PlayOneShot(clip, volume);
			}
		}

		public void bgmSetMasterVolume(float volume)
		{
			bgmMasterVolume = volume;
			bgmSource.volume = bgmVolume * bgmMasterVolume;
		}

		public void seSetMasterVolume(float volume)
		{
			// The new master volume takes effect only for effects started after this call.
			seMasterVolume = volume;
		}

		public void jingleSetMasterVolume(float volume)
		{
			jingleMasterVolume = volume;
		}

		private static ResourcesTable.eResourcePath BgmPath(BGMID id)
		{
			switch (id)
			{
			// Every BGMID, including values not listed in this switch, maps to the menu track.
			default:
			case BGMID.MENU: return ResourcesTable.eResourcePath.Resources_Sound_BGM_bgm_menu;
			}
		}

		private static ResourcesTable.eResourcePath SePath(SEID id)
		{
			switch (id)
			{
			case SEID.BUTTON_CANCEL: return ResourcesTable.eResourcePath.Resources_Sound_SE_se_button_cancel;
			case SEID.BUTTON_CURSOR: return ResourcesTable.eResourcePath.Resources_Sound_SE_se_button_cursol;
			case SEID.touch_move: return ResourcesTable.eResourcePath.Resources_Sound_SE_touch_move;
			// Any SEID not listed falls back to the OK-button sound.
			default:
			case SEID.BUTTON_OK: return ResourcesTable.eResourcePath.Resources_Sound_SE_se_button_ok1;
			}
		}
	}
}
