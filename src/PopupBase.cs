using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using Core.Events;

/// <summary>
/// Base of the popups. ShowPopup loads a popup prefab from Resources and puts a copy under the
/// root canvas; the popups shown are kept in order, and the system back key goes to the top one.
/// </summary>
public class PopupBase : BaseBehaviour
{
	/// <summary>
	/// Each popup hides this with its prefab's Resources path.
	/// </summary>
	public const string PREFAB_NAME = "";

	private static List<PopupBase> s_popups = new List<PopupBase>();

	private Action<int> m_onClosed;
	private bool m_closed;

	static PopupBase()
	{
		GeneralEvents.SystemBackPressed += HandleSystemBackPressed;
	}

	public static T ShowPopup<T>(string prefabPath, Action<int> onClosed = null) where T : PopupBase
	{
		GameObject prefab = Resources.Load<GameObject>(prefabPath);
		Canvas canvas = UI.ScreenManager.Instance.GetRootCanvas();
		GameObject popupObject = canvas != null ? Instantiate(prefab, canvas.transform) : Instantiate(prefab);
		T popup = popupObject.GetComponent<T>();
		popup.m_onClosed = onClosed;
		s_popups.Add(popup);
		return popup;
	}

	public static bool IsTherePopupActive()
	{
		return GetTopPopup() != null;
	}

	private static PopupBase GetTopPopup()
	{
		s_popups.RemoveAll(popup => popup == null);
		return s_popups.Count > 0 ? s_popups[s_popups.Count - 1] : null;
	}

	private static void HandleSystemBackPressed()
	{
		PopupBase top = GetTopPopup();
		if (top != null)
		{
			top.OnBackPressed();
		}
	}

	/// <summary>
	/// Removes the popup, then calls the close callback given to ShowPopup (with 0: no popup here
	/// has more than one way to close).
	/// </summary>
	protected void Close()
	{
		if (m_closed)
		{
			return;
		}
		m_closed = true;
		s_popups.Remove(this);
		Destroy(gameObject);
		if (m_onClosed != null)
		{
			m_onClosed(0);
		}
	}

	protected virtual void OnBackPressed()
	{
		Close();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		s_popups.Remove(this);
	}
}
