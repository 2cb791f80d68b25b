/*
 * Confirmation popup for prestige: yes runs the caller's callback, logs the event and resets the
 * level to 1, while no only closes.
 */
using UnityEngine;
using Core.Utils;
using Core.Analytics;
using Core.Audio;

namespace UI.Popups
{
	public class PopupPrestige : PopupBase
	{
		public new const string PREFAB_NAME = "Prefabs/Popups/PopupPrestige";
		private System.Action m_yes;

		public void Configure(System.Action yes)
		{
			m_yes = yes;
		}

		public void OnYes()
		{
			m_yes();
			MonoSingleton<AudioManager>.Instance.PlayOneShot (AudioClips.BUTTON_POSITIVE, 1);
			// This is logged before ResetLevel so the event carries the level reached before the
			// prestige.
			Dispatcher.SendEvent ("prestige_accepted", "level_number", MonoSingleton<LevelManager>.Instance.GetLevel());
			MonoSingleton<LevelManager>.Instance.ResetLevel();

			Close();
		}

		public void OnNo()
		{
			MonoSingleton<AudioManager>.Instance.PlayOneShot (AudioClips.BUTTON_BACK, 1);

			Close();
		}
	}
}
