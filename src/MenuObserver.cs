using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

/// <summary>
/// Keeps the screen the player is on and the last value of each trigger the game fires.
/// </summary>
public class MenuObserver : MonoSingleton<MenuObserver>
{
	public enum Triggers
	{
		COMPLETED_CHALLENGE
	}

	private ScreenID m_currentScreen = ScreenID.NONE;
	private Dictionary<Triggers, int> m_triggers = new Dictionary<Triggers, int>();

	protected override void Init()
	{
	}

	public void SetCurrentScreen(ScreenID screen)
	{
		m_currentScreen = screen;
	}

	public void FireTrigger(Triggers trigger, int value)
	{
		m_triggers[trigger] = value;
	}
}
