using UnityEngine;
using Core.Utils;

/// <summary>
/// Told the screen on which the rate-app prompt is to be shown; nothing shows the prompt, so it
/// keeps nothing.
/// </summary>
public class RateAppManager : MonoSingleton<RateAppManager>
{
	public void SetPopupScreen(ScreenID screen)
	{
	}
}
