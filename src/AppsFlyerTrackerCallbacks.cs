using System.Collections;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using Core.Analytics;
using static EvrarioObjects.Player;

#if UNITY_ANDROID || UNITY_EDITOR
#endif

// Docs: https://support.appsflyer.com/hc/en-us/articles/207032126-AppsFlyer-SDK-Integration-Unity
public class AppsFlyerTrackerCallbacks : Core.Utils.MonoSingleton<AppsFlyerTrackerCallbacks> {

	
	protected override void Init ()
	{
		
	}

	protected override void Update ()
	{

	}

	private static string CONVERSION_KEY_STATUS = "af_status";
	private static string CONVERSION_KEY_CAMPAIGN = "campaign";
	private static string CONVERSION_KEY_SOURCE = "media_source";

	public static string CONVERSION_STATUS_ORGANIC = "Organic";
	public static string CONVERSION_STATUS_NONORGANIC = "Non-organic";

	//Mandatory - String callback names must match the game object name and method names the ones provided below
	public void didReceiveConversionData(string conversionData)
	{
        if( !string.IsNullOrEmpty(conversionData) )
        {
            //  Data Looks Like :
            // {"media_source":"adwords","install_time":"2014-09-27 22:59:39.000","click_time":"2014-09-15 11:25:04.000","is_first_launch":"true","iscache":"true"} 
			var conversion = JSON.JsonDecode(conversionData) as Hashtable;
			string campaign = null;
			string source = null;
			string status = conversion[CONVERSION_KEY_STATUS] as string;

			if (!string.IsNullOrEmpty(status)) 
            {
				if (status == CONVERSION_STATUS_ORGANIC) 
                {
					
				} 
                else if (status == CONVERSION_STATUS_NONORGANIC) 
                {
					source = conversion[CONVERSION_KEY_SOURCE] as string;
					campaign = conversion[CONVERSION_KEY_CAMPAIGN] as string;

				} else {
					// shouldn't hit as there are only two possible status values
				}
			}

			Acquisition acquisition = new Acquisition ();
			acquisition.status = status;
			acquisition.campaign = campaign;
			acquisition.source = source;
			Core.Utils.MonoSingleton<PlayerHandler>.Instance.HandleConversionData (acquisition);
		}
	}
	
	public void didReceiveConversionDataWithError(string error)
	{
	}
	
	public void didFinishValidateReceipt(string validateResult)
	{
	}
	
	public void didFinishValidateReceiptWithError(string error)
	{
	}
	
	public void onAppOpenAttribution(string validateResult)
	{
	}
	
	public void onAppOpenAttributionFailure(string error)
	{
	}
	
	// The following callbacks are Android only:
	
	public void onInAppBillingSuccess()
	{
	}
	
	public void onInAppBillingFailure(string error)
	{
	}
}
