/*
 * Button handler that plays the positive click sound and then opens the settings popup from its
 * prefab path.
 */
using UnityEngine;
using Core.Utils;
using Core.Audio;

public class SettingsButton : MonoBehaviour
{
	public void ShowSettings()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE);
		PopupBase.ShowPopup<PopupSettings>("Prefabs/Popups/PopupSettings");
	}
}
