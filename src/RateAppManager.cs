using UnityEngine;
using Core.Utils;

/// <summary>
/// Keeps the screen on which the rate-app prompt is to be shown.
/// </summary>
public class RateAppManager : MonoSingleton<RateAppManager>
{
	private ScreenID m_popupScreen = ScreenID.NONE;

	protected override void Init()
	{
	}

	public void SetPopupScreen(ScreenID screen)
	{
		m_popupScreen = screen;
	}
}
