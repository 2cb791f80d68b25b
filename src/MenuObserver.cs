using UnityEngine;
using Core.Utils;

/// <summary>
/// Told the screen the player is on and each trigger the game fires; nothing reads them, so it
/// keeps neither.
/// </summary>
public class MenuObserver : MonoSingleton<MenuObserver>
{
	public enum Triggers
	{
		COMPLETED_CHALLENGE
	}

	public void SetCurrentScreen(ScreenID screen)
	{
	}

	public void FireTrigger(Triggers trigger, int value)
	{
	}
}
