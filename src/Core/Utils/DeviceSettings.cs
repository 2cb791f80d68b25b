using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// The device's locale settings. The country code is reported through RecievedCountryCode a
	/// frame after it is asked for, as the native call answers asynchronously.
	/// </summary>
	public class DeviceSettings
	{
		public static event Action<string> RecievedCountryCode;

		private MonoBehaviour m_owner;

		public DeviceSettings(MonoBehaviour owner)
		{
			m_owner = owner;
		}

		internal void RequestCountryCode()
		{
			m_owner.StartCoroutine(SendCountryCode());
		}

		/// <summary>
		/// The store locale of a product is the device's region here.
		/// </summary>
		public void RequestProductLocale(string productCode)
		{
			RequestCountryCode();
		}

		private IEnumerator SendCountryCode()
		{
			yield return null;

			string countryCode = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			if (RecievedCountryCode != null)
				RecievedCountryCode(countryCode);
		}
	}
}
