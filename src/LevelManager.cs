/*
 * Stores the player's level in save data under "player_level", reading 1 when unset, shows it in
 * two text fields tinted from a colour list, and runs the level-up effects. NewLevel raises the
 * stored level by one. SetLevel and ResetLevel write a value and then call it, so the level ends
 * one above what they wrote.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Core.Audio;

public class LevelManager : MonoSingleton<LevelManager>
{
	[SerializeField] private Text m_lvlUI;
	[SerializeField] private Text m_numberUI;
	[SerializeField] private List<Color> m_levelColours = new List<Color>();
	[SerializeField] private LevelUp m_levelUpPrefab;
	[SerializeField] private RectTransform m_levelUpContainer;

	private LevelUp m_levelUp;

	protected override void Init()
	{
	}

	protected override void Start()
	{
		base.Start();
		UpdateLevelUI();
		// The banner is created only here, so NewLevel must not run before Start.
		m_levelUp = Instantiate(m_levelUpPrefab, m_levelUpContainer, false);
		m_levelUp.gameObject.SetActive(false);
	}

	public void SetLevel(int level)
	{
		SaveDataManager.SetInt ("player_level", level);
		NewLevel();
	}

	public int GetLevel()
	{
		return SaveDataManager.GetInt ("player_level", 1);
	}

	public void NewLevel()
	{
		int level = GetLevel() + 1;
		SaveDataManager.SetInt ("player_level", level);
		UpdateLevelUI();

		// After ResetLevel the new level is 1, so a prestige skips the sound, banner and trigger.
		if(level > 1)
		{
			MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.LEVEL_UP, 1);
			m_levelUp.gameObject.SetActive(true);
			MonoSingleton<MenuObserver>.Instance.FireTrigger(MenuObserver.Triggers.COMPLETED_CHALLENGE, level);
			GameplayEvents.SendLevelUpEventEvent();
		}

		FalafelServerObjects.FalafelGameSettings gameSettings = FalafelGameSettingsManager.Instance.GetGameSettings();
		// With levelsBetweenSpecialOffer at 5, levels 5, 10, 15 and so on try the home-screen
		// offer.
		if(level % gameSettings.levelsBetweenSpecialOffer == 0)
		{
			MonoSingleton<Evrario.Market.SpecialOfferManager>.Instance.TryShowSpecialOfferAtLocation("location_home_screen", false);
		}
	}

	public void ResetLevel()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot (AudioClips.PRESTIGE, 1);
		SaveDataManager.SetInt ("player_level", 0);
		NewLevel();
		GameplayEvents.SendPrestigeResetEvent();
	}

	private void UpdateLevelUI()
	{
		int level = GetLevel();
		m_numberUI.text = level.ToString();
		// Colours cycle with the level: with four colours, level 6 uses index 2.
		int colourIndex = level % m_levelColours.Count;
		m_lvlUI.color = m_numberUI.color = m_levelColours[colourIndex];
	}
}
