using System.Collections.Generic;
using System.Globalization;
using Core.Utils;

/// <summary>
/// Starts the attribution SDK, which answers the install's attribution to
/// AppsFlyerTrackerCallbacks, and reports purchases to it.
/// </summary>
public class AppsFlyerSetup : MonoSingleton<AppsFlyerSetup>
{
	private const string DEV_KEY = "dev_key";

	protected override void Init()
	{
		AppsFlyerTrackerCallbacks callbacks = AppsFlyerTrackerCallbacks.Instance;
		AppsFlyer.init(DEV_KEY, callbacks.gameObject.name);
	}

	public void ProductPurchased(decimal price, string currencyCode, string name)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		values["af_revenue"] = price.ToString(CultureInfo.InvariantCulture);
		values["af_currency"] = currencyCode;
		values["af_content_id"] = name;
		AppsFlyer.trackRichEvent("af_purchase", values);
	}
}
