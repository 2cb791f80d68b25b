/*
 * Settings popup with a sound toggle driven by a two-state animator, purchase restore, and buttons
 * that open social pages or a prefilled feedback email. Each external link first checks internet
 * reachability and, when offline, shows the no-connection popup and stops. Otherwise it plays the
 * positive button sound, opens the address and sends an analytics event. A cross-promotion item is
 * built into its container each time the popup is enabled.
 */
using UI;
using UI.Popups;
using UnityEngine;
using Core.Utils;
using Core.Analytics;
using Core.Localisation;
using Core.Audio;
using Evrario.Market;

public class PopupSettings : PopupBase
{
	/// <summary>
	/// Animator state names: the two transitions play on a toggle, and the two still states set the
	/// display on enable.
	/// </summary>
	private const string ANIM_ONTOOFF = "OntoOff";
	private const string ANIM_OFFTOON = "OfftoOn";
	private const string ANIM_ON = "On";
	private const string ANIM_OFF = "Off";
	#region Constants
	public new const string PREFAB_NAME = "Prefabs/Popups/PopupSettings";
	private const string ELLAVIO_FACEBOOK = "https://facebook.example/TapTapPinball";
	private const string ELLAVIO_TWITTER = "https://twitter.example/TapTapPinball";
	#endregion
	[SerializeField]
	private GameObject m_crossPromotionContainer;
	[SerializeField]
	private GameObject m_crossPromotionModel;
	[SerializeField] private GameObject m_restorePurchasesButtonObject = null;
	[SerializeField] private UIAnimator m_toggleAnimator = null;

	private bool m_mute;

	protected override void OnEnable()
	{
		GenerateCrossPromotion();
        // Shows the current audio state without a transition.
        m_toggleAnimator.PlayAnimation(MonoSingleton<AudioManager>.Instance.AudioEnabled ? ANIM_ON : ANIM_OFF);
	}

	public void OnSoundToggle()
	{
		MonoSingleton<AudioManager>.Instance.SetAudioEnable(!MonoSingleton<AudioManager>.Instance.AudioEnabled);
        // The setting is flipped first, so the new value picks the matching transition: turning
        // sound on plays OfftoOn.
        m_toggleAnimator.PlayAnimation(MonoSingleton<AudioManager>.Instance.AudioEnabled ? ANIM_OFFTOON : ANIM_ONTOOFF);
    }

	public void RestorePurchasesPressed()
	{
		//RESTORE IAPs
		MonoSingleton<ProductManager>.Instance.RestorePurchases(PurchasesRestored);
	}

	private void PurchasesRestored(EvrarioObjects.Product product, Evrario.Market.ProductManager.PurchaseResult result)
	{
		// Only a successful restore hides the button, and only then is ownership of the no-ads
		// product passed to the ads manager.
		if (result == ProductManager.PurchaseResult.SUCCESS)
		{
			m_restorePurchasesButtonObject.gameObject.SetActive(false);

			if (MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds())
			{
				MonoSingleton<Core.Ads.AdsManager>.Instance.OnPurchasedNoAds ();
			}
		}
	}

	public void OnClosePressed()
	{
		Close();
	}

	public void OpenEllavioTwitter()
	{
		bool connected = Application.internetReachability != NetworkReachability.NotReachable;
		if(!connected)
		{
			ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
			return;
		}
		MonoSingleton<AudioManager>.Instance.PlayOneShot (AudioClips.BUTTON_POSITIVE, 1);
		Application.OpenURL(ELLAVIO_TWITTER);
		Dispatcher.SendEvent ("twitter_clicked");
	}

	public void CreateFeedbackEmail()
	{
		bool connected = Application.internetReachability != NetworkReachability.NotReachable;
		if(!connected)
		{
			ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
			return;
		}
		MonoSingleton<AudioManager>.Instance.PlayOneShot (AudioClips.BUTTON_POSITIVE, 1);
		string playerId = MonoSingleton<PlayerHandler>.Instance.GetPlayerID();
		string gameName = TextManager.Get("Generic.GameName");
		// The recipient and subject templates take the localised game name, and the body takes the
		// player ID.
		string recipient = string.Format(TextManager.Get("Feedback.EmailRecipient"), gameName);
		string subject = MyEscapeURL(string.Format(TextManager.Get("Feedback.EmailSubject"), gameName));
		string body = MyEscapeURL(string.Format(TextManager.Get("Feedback.EmailBody"), playerId));
		string url = "mailto:" + recipient + "?subject=" + subject + "&body=" + body;
		Application.OpenURL(url);
		Dispatcher.SendEvent("email_feedback_clicked");
	}

	string MyEscapeURL (string url)
	{
		// EscapeURL encodes spaces as '+', which a mailto link does not turn back into spaces, so
		// they become %20. Real plus signs were already escaped as %2B.
		return WWW.EscapeURL(url).Replace("+","%20");
	}

	public void OpenEllavioFacebook()
	{
		bool connected = Application.internetReachability != NetworkReachability.NotReachable;
		if(!connected)
		{
			ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
			return;
		}
		MonoSingleton<AudioManager>.Instance.PlayOneShot (AudioClips.BUTTON_POSITIVE, 1);
		Application.OpenURL(ELLAVIO_FACEBOOK);
		Dispatcher.SendEvent ("facebook_clicked");
	}

	private void GenerateCrossPromotion()
	{
		// With no model prefab set, no promotion is built and the container is not touched.
		if(m_crossPromotionModel != null)
		{
			GameObject newPromotion = GameObject.Instantiate<GameObject>(m_crossPromotionModel, m_crossPromotionContainer.transform);
			newPromotion.GetComponent<CrossPromotionAmbient>().Init(CrossPromotionLocations.SETTINGS, "settings");
		}
	}
}
