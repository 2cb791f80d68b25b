using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

namespace Core.Audio
{
	/// <summary>
	/// Plays the game's sound effects on one AudioSource while audio is enabled. Audio on or off is
	/// saved in PlayerPrefs.
	/// </summary>
	public class AudioManager : MonoSingleton<AudioManager>
	{
		public enum Channel
		{
			MUSIC
		}

		private const string AUDIO_ENABLED_KEY = "audio_enabled";
		private const string CLIPS_PATH = "Audio/";

		private AudioSource m_source;
		private Dictionary<AudioClips, AudioClip> m_clips = new Dictionary<AudioClips, AudioClip>();
		private bool m_audioEnabled;

		public bool AudioEnabled
		{
			get { return m_audioEnabled; }
		}

		protected override void Init()
		{
			m_source = gameObject.AddComponent<AudioSource>();
			m_audioEnabled = PlayerPrefs.GetInt(AUDIO_ENABLED_KEY, 1) == 1;
		}

		/// <summary>
		/// The ads pass save false, so muting for an ad never changes the player's saved choice; the
		/// third flag (a fade) has nothing to fade here.
		/// </summary>
		public void SetAudioEnable(bool enable, bool save = true, bool fade = false)
		{
			m_audioEnabled = enable;
			if (save)
				PlayerPrefs.SetInt(AUDIO_ENABLED_KEY, enable ? 1 : 0);
		}

		/// <summary>
		/// No music plays and no channel is ever paused, so there is nothing to resume.
		/// </summary>
		public void UnpauseChannel(Channel channel, float time)
		{
		}

		/// <summary>
		/// priority is what callers pass (always 1); one AudioSource plays everything, so it is not
		/// used.
		/// </summary>
		public void PlayOneShot(AudioClips clip, int priority = 1, float volume = 1f)
		{
			if (!m_audioEnabled)
			{
				return;
			}
			m_source.PlayOneShot(GetClip(clip), volume);
		}

		private AudioClip GetClip(AudioClips clip)
		{
			AudioClip audioClip;
			if (!m_clips.TryGetValue(clip, out audioClip))
			{
				audioClip = Resources.Load<AudioClip>(CLIPS_PATH + clip);
				m_clips[clip] = audioClip;
			}
			return audioClip;
		}
	}
}
