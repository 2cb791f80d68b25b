using UnityEngine;
using Core.Utils;

namespace UI
{
	/// <summary>
	/// Holds the root canvas that popups are shown under.
	/// </summary>
	public class ScreenManager : MonoSingleton<ScreenManager>
	{
		private Canvas m_rootCanvas;

		public void SetRootCanvas(Canvas canvas)
		{
			m_rootCanvas = canvas;
		}

		public Canvas GetRootCanvas()
		{
			return m_rootCanvas;
		}
	}
}
