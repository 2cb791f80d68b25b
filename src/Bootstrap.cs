/*
 * Boots the game from a scene singleton. Awake brings up the server, settings, Facebook, save
 * data, analytics, text, ads, screens, products and cross-promotion in a fixed order, then hands
 * the serialized canvas to the screen manager. Start queues the boot promotion, and Update
 * forwards the Escape key as a system back event. OnApplicationPause times each foreground
 * session, reporting it and flushing analytics on pause, and restarts the clock, locks the ad
 * screen and re-activates Facebook on resume. A memory warning clears the server cache and forces
 * a garbage collection.
 */
using Core;
using Core.Ads;
using Core.Localisation;
using Core.Utils;
using UI;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evrario.Market;
using Core.Sponsorpay;

using lib.IOSTrackingXC;
using Core.XP;
using UnityEngine.Assertions;
using Core.Analytics;
using SharedSystems;
using FalafelServerObjects;
using Facebook.Unity;

public class Bootstrap : Core.Utils.MonoSingleton<Bootstrap>
{
    private const float RATE_US_POP_UP_INPUT_DELAY = 1f;
    [SerializeField]
    private Canvas m_canvas;
    private List<string> m_fbPermissions;
    private long m_sessionLaunchedTime;
    //For determining certain things to avoid on slow devices
    private bool m_slowDevice = false;

    static Core.Ads.AdsManager.CanShowIntersitialAtLocation dl;

    public Bootstrap()
    {
        // The permission list is built once per instance and handed out by GetFacebookPermissions.
        List<string> perms = new List<string>() { "user_friends" };
        m_fbPermissions = perms;

    }

    protected override void Init()
    {
        // The field starts at 0, so adding the epoch milliseconds leaves it equal to the launch
        // time in milliseconds.
        m_sessionLaunchedTime += Date.GetEpochTimeMills();
        AppDelegateLoudspeaker.ReceivedMemoryWarning += MemWarning;
    }

    private void MemWarning()
    {
        FalafelServer.Instance.ClearCache();
        GC.Collect();
    }

    protected override void Awake()
    {
        base.Awake();
        //Only run for IOS right now
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            Application.targetFrameRate = 60;

        Core.Debugging.Debugger.Init(typeof(SharedSystems.Systems), null);

        #region Init UpgradeServer
        // Type.GetType returns null when no type of this name is found, and then the step is
        // skipped; a created instance is not kept, so only its constructor's effects matter.
        string className = "UnversionedClass";
        Type unityType = Type.GetType(className);
        if (unityType != null)
        {
            Activator.CreateInstance(unityType);
        }
        #endregion

        FalafelServer.Instance.Touch();
        FalafelGameSettingsManager.Instance.GetGameSettings();

        // Init is only called once; a later Awake with the SDK already initialized just reports an
        // app activation.
        if (!FB.IsInitialized) 
        {
            // Initialize the Facebook SDK
            FB.Init(this.FBInitCallback, this.FBOnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }

        FalafelSaveManager.Instance.Touch();

        // A null or empty player id is passed on as null rather than as an empty string.
        if (string.IsNullOrEmpty(FalafelServer.Instance.AuthDetails.authPlayerId))
        {
            Handler.Initialize(null);
        }
        else
        {
            Handler.Initialize(FalafelServer.Instance.AuthDetails.authPlayerId);
        }
        AssignEventsToAnalyticsHandler();

        TextManager.Initialize();

        PlayerHandler.Instance.Touch();
        HapticFeedbackManager.Instance.Touch();
        LocalPushNotification.CancelAllLocalNotifications();

        AdsManager.Instance.SetBannerPosition(IronSourceBannerPosition.BOTTOM);

        ScreenManager.Instance.Touch();

        MenuObserver.Instance.SetCurrentScreen(ScreenID.START_SCREEN);
        ProductManager.Instance.RegisterProducts(new FalafelProducts());

        DeviceSettingsManager.Instance.Touch();
        InventoryItemManager.Instance.Touch();
        XPManager.Instance.Touch();
        AppsFlyerSetup.Instance.Touch();

        RateAppManager.Instance.SetPopupScreen(ScreenID.START_SCREEN);
        // Interstitials are gated by the game settings manager's location check from here on.
        AdsManager.Instance.SetCanShowIntersitialAtLocationDelegate(FalafelGameSettingsManager.CanShowInterstitialAtLocation);

        Evrario.CrossPromotionManager.Instance.Touch();

        CrossPromotionInterstitialPopup.ConfigureCrossPromotionAds(CrossPromotionLocations.INTERSTITIAL,CrossPromotionLocations.BOOT_INTERS);
        CrossPromotionBanner.ConfigureCrossPromotionBannerAds(CrossPromotionLocations.BANNER);

        ScreenManager.Instance.SetRootCanvas(m_canvas);
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(TryShowBootPromo());
    }

    IEnumerator TryShowBootPromo()
    {
        // Waits one frame, so the boot promotion is tried on the frame after Start.
        yield return null;

        CrossPromotionInterstitialPopup.TryShowBootPromotionInterstitial();
    }

    private void AssignEventsToAnalyticsHandler()
    {
    }

    protected override void Update()
    {
        base.Update();

        // On Android the system back button arrives as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Core.Events.GeneralEvents.SendSystemBackPressedEvent();
        }
    }

    public bool slowDevice{
        get{ return m_slowDevice; }
        set{ m_slowDevice = value; }
    }

    public List<string> GetFacebookPermissions()
    {
        // Returns the stored list itself, so changes made by a caller affect later calls.
        return m_fbPermissions;
    }

    public void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            long timestamp = Date.GetEpochTimeMills();
            long sessionLength = timestamp - m_sessionLaunchedTime;

            // Sessions of one second or less are not reported; for example, launch at 5000 ms and
            // pause at 8500 ms gives 3500 ms, which is sent.
            if (sessionLength > 1000)
            {
                List<Dispatcher.Param> parameters = new List<Dispatcher.Param>();
                parameters.Add(new Dispatcher.Param("start_time", m_sessionLaunchedTime));
                parameters.Add(new Dispatcher.Param("end_time", timestamp));
                parameters.Add(new Dispatcher.Param("session_length", sessionLength));
                Dispatcher.SendEvent("session_length", parameters.ToArray());
            }
            // Analytics are flushed on every pause, whether or not the session was reported.
            Handler.FlushSession();
            AnalyticUAEvents.EndYTimeSpentInXHours();
        }
        else 
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            // Restarting the clock on resume makes the next session length cover only time since
            // this resume.
            m_sessionLaunchedTime = Date.GetEpochTimeMills();
            AdsManager.Instance.LockScreen();
            AnalyticUAEvents.TryToSendEventYSessionsInXHours();
            AnalyticUAEvents.BeginYTimeSpentInXHours();
        }

    }

	#region FaceBook integration

	private void FBInitCallback()
	{
        // Init can finish without initializing the SDK, so the state is checked again before
        // activating.
        if (FB.IsInitialized)
		{
			// Signal an app activation App Event
			FB.ActivateApp();
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void FBOnHideUnity(bool isGameShown)
	{
		// Setting the time scale to 0 stops Time-scaled updates while the Facebook overlay covers
		// the game; it is set back to exactly 1 when shown.
		if (!isGameShown)
		{
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}
	#endregion

    public Canvas GetCanvas()
    {
        return m_canvas;
    }
}
