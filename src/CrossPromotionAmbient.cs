using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Evrario;

/// <summary>
/// A cross-promotion slot inside a screen (the settings popup): shows the campaign for its
/// location, or hides itself when there is none.
/// </summary>
public class CrossPromotionAmbient : BaseBehaviour
{
	[SerializeField] private Text m_appName;
	private CrossPromotionCampaign m_campaign;

	/// <summary>
	/// name becomes the slot object's name.
	/// </summary>
	public void Init(string location, string name)
	{
		gameObject.name = name;
		m_campaign = CrossPromotionManager.Instance.GetCampaign(location);
		if (m_campaign != null)
		{
			m_appName.text = m_campaign.appName;
		}
		gameObject.SetActive(m_campaign != null);
	}
}
