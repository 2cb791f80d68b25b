/*
 * Yes/no popup showing a dollar amount. Configure must run first to set both callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;

namespace UI.Popups
{
	public class PopupDoubleRevenue : PopupBase
	{
		public new const string PREFAB_NAME = "Prefabs/Popups/PopupDoubleRevenue";

		[SerializeField] private Text m_amount;
		
		private System.Action m_yes;
		private System.Action m_no;

		public void Configure(string amount, System.Action yes, System.Action no)
		{
			m_amount.text = "$" + amount;
			m_yes = yes;
			m_no = no;
		}

		public void OnYes()
		{
			// Either button closes the popup and then runs its callback.
			Close();
			m_yes();
		}

		public void OnNo()
		{
			Close();
			m_no();
		}
	}
}
