/*
 * Holds the player's two balances: the kitty, which fills during play, and spendable cash. It
 * keeps their labels animating toward new values. Amounts change through AddToKitty, AddToCash,
 * SpendAmount and collecting. Collecting moves the whole kitty into cash, can be doubled by a
 * rewarded ad, and may show an interstitial first. The collect button unlocks once a millisecond
 * timer passes the server timeout, with particles that grow as more time passes. Both balances
 * load in Start and are saved as longs on pause and on collect; a prestige reset sets them to
 * zero.
 */
using System.Collections;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Core.Audio;
using Evrario.Market;
using Core.Analytics;
using Core.Events;
using System;
using Core.Ads;
using UI.Popups;

public class Kitty : MonoSingleton<Kitty>
{
	/// <summary>
	/// Seconds the purchase-feedback object stays visible.
	/// </summary>
	private const float PURCHASE_FEEDBACK_TIMER = 2f;
	/// <summary>
	/// Delay in seconds before the count animations of a collect begin.
	/// </summary>
	private const float COLLECT_ANIM_DELAY = 0.75f;
	/// <summary>
	/// Seconds for kitty count-downs and cash count-ups; kitty count-ups use a server time instead.
	/// </summary>
	private const float COUNTDOWN_ANIM_DURATION = 0.5f;

	private const float END_PARTICE_SIZE = 2.57f;
	private const float PARTICE_SIZE_RANDOM_SCALAR = 0.1f;

	private const string ANIM_DOUBLEPROFIT = "DoubleProfit";
	private const string ANIM_COLLECTCRAZY = "CollectCrazy";
	private const string ANIM_COINCOLLECT1 = "CoinCollect1";
	private const string ANIM_DEFAULT = "Default";
	private const string ANIM_PURCHASEFEEDBACK = "PurchaseFeedback";

	[SerializeField]
	private Text m_collectUI;
	[SerializeField]
	private Text m_kittyAmountUI;
	[SerializeField]
	private Text m_removeKittyAmountUI;
	[SerializeField]
	private Text m_cashUI;
	[SerializeField]
	private Text m_multiplierAmount;
	[SerializeField]
	private Button m_collectButton;
	[SerializeField]
	private GameObject m_cashMultiplierActive;
	[SerializeField]
	private UIAnimator m_coinCollect;
	[SerializeField]
	private UIAnimator m_animator;
	[SerializeField]
	private UIAnimator m_purchaseFeedback;
	[SerializeField]
	private ParticleSystem m_spendParticles;
	[SerializeField]
	private ParticleSystem m_collectParticles;
	[SerializeField]
	private Button m_secondaryCollect;
	/// <summary>
	/// Upper bounds of each unit tier for GetStringAmount. An amount above a bound uses that tier's
	/// suffix.
	/// </summary>
	const ulong QUINTILLIONS = 999999999999999999;
	const ulong QUADRILLIONS = 999999999999999;
	const ulong TRILLIONS = 999999999999;
	const ulong BILLIONS = 999999999;
	const ulong MILLIONS = 999999;
	const ulong THOUSANDS = 999;

	/// <summary>
	/// The last cash count-up started by AddToCash. SpendAmount stops it so that two animations
	/// never write the cash label at once.
	/// </summary>
	private Coroutine m_coinAnim;
	private bool m_purchasedDubleRevenue;
	private ulong m_kitty;
	private ulong m_cash;
    /// <summary>
    /// Milliseconds since the last collect. It starts at the timeout, so the button is ready on
    /// launch.
    /// </summary>
    private float m_timer;

    protected override void Init()
    {
		GameplayEvents.PrestigeReset += Reset;
		MarketEvents.ProductsFetched += SetMultiplierGraphic;
		GameplayEvents.PrePause += HandlePrePause;
    }

    protected override void Start()
	{
		base.Start();

		FalafelServerObjects.FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
		m_timer = settings.gameplaySettings.collectButtonTimeout;

		m_kitty = (ulong)SaveDataManager.GetLong("kitty_money");
		m_cash = (ulong)SaveDataManager.GetLong("cash");

		m_collectUI.text = Core.Localisation.TextManager.Get("Kitty.Collect");

		SetKittyString(m_kitty);
		SetCashString(m_cash);
		SetMultiplierGraphic();
	}

	public void SetMultiplierGraphic()
	{
		EvrarioObjects.Product dubleRevenueProduct = ProductManager.Instance.GetProductWithClientID(FalafelProducts.GetDoubleRevenueProduct());
        m_purchasedDubleRevenue = InventoryItemManager.Instance.HasPurchasedProduct(dubleRevenueProduct);
        // Owning the double-revenue product gives a factor of 2, which is multiplied by
        // DoubleProfit's multiplier for display; 3 × 2 shows 6.
        SetDoubleProfit(DoubleProfit.GetMutliplier() * DoubleRevenueMultiplier());
	}

	private void SetKittyString(ulong amount)
	{
		string amountString = GetStringAmount(amount);

		m_kittyAmountUI.text = string.Format(Core.Localisation.TextManager.Get("Gameplay.CashString"), amountString);
	}

	private void SetRemoveKittyString(ulong amount)
	{
		string amountString = GetStringAmount(amount);

		m_removeKittyAmountUI.text = string.Format(Core.Localisation.TextManager.Get("Gameplay.CashString"), amountString);
	}

	private void SetCashString(ulong amount)
	{
		m_cashUI.text = GetStringAmount(amount);
	}

	public void SetDoubleProfit(int amount)
	{
		m_multiplierAmount.text = amount.ToString();
		// The multiplier badge shows only when the multiplier is above 1.
		m_cashMultiplierActive.SetActive(amount > 1);
	}

	public void Reset()
	{
		// Animates the cash label from its current value down to zero. The coroutine reads its
		// start value before the fields below are zeroed.
		StartCoroutine(CountUpCoins(m_cash, false, 0, true));
		SetKittyString(0);
		m_kitty = 0;
		m_cash = 0;
	}

	public string GetStringAmount(ulong amount)
	{
        string amountString = string.Empty;

        if (amount > QUINTILLIONS)
        {
            // Each tier cuts the value to one decimal of its unit, and the "," before "." in the
            // format divides by a further thousand.
            amount = (ulong)((int)(amount * 1.0e-17) * 1.0e+17);
			amountString = (amount * 1.0e-15f).ToString("#,##0,.0Q");
        }
        else if (amount > QUADRILLIONS)
        {
            amount = (ulong)((int)(amount * 1.0e-14) * 1.0e+14);
			amountString = (amount * 1.0e-12f).ToString("#,##0,.0q");
        }
        else if (amount > TRILLIONS)
        {
            amount = (ulong)((int)(amount * 1.0e-11) * 1.0e+11);
			amountString = (amount * 1.0e-09f).ToString("#,##0,.0T");
        }
        else if (amount > BILLIONS)
        {
            amount = (ulong)((int)(amount * 1.0e-8) * 1.0e+8);
			amountString = (amount * 1.0e-06f).ToString("#,##0,.0B");
        }
        else if (amount > MILLIONS)
        {
            // Example: 12,345,678 gives (int)123.45678 × 1e5 = 12,300,000, times 1e-3 is 12,300,
            // which formats as "12.3M".
            amount = (ulong)((int)(amount * 1.0e-5) * 1.0e+05);
            amountString = (amount * 1.0e-03f).ToString("#,##0,.0M") ;
        }
        else if (amount > THOUSANDS)
        {
            amount = (ulong)((int)(amount * 1.0e-2) * 1.0e+2);
            // Example: 12,345 cuts to 12,300, and the format divides by 1000, giving "12.3K".
            amountString = amount.ToString("#,##0,.0K");
        }
        else
        {
            // Amounts up to 999 are shown as the plain number.
            amountString = amount.ToString();
        }

		return amountString;
	}

    public ulong GetRoundedAmount(ulong amount, int sigFigs)
    {
        char[] chars = amount.ToString().ToCharArray();
        // Example: 12,345 with 2 significant figures has 5 digits, so it divides by 10^3, rounds
        // 12.345 to 12 through float and returns 12,000.
        double decimalPlaces = Math.Pow(10d, chars.Length-sigFigs);
        double roundPre = amount / decimalPlaces;
        amount = (ulong)Mathf.Round((float)roundPre);
        amount *= (ulong)decimalPlaces;
        return amount;
    }

    protected override void Update() 
    {
        base.Update();
        // Kept in milliseconds to match the server's collectButtonTimeout.
        m_timer += Time.deltaTime * 1000;

		FalafelServerObjects.FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        if (m_timer > settings.gameplaySettings.collectButtonTimeout)
        {
            m_collectButton.interactable = true;
            m_collectParticles.gameObject.SetActive(true);

			float overTimer = m_timer - settings.gameplaySettings.collectButtonTimeout;
			// Particle size grows from 0 to 1 over collectDoubleEffectTime ms past the timeout.
			// With a timeout of 10,000, an effect time of 5,000 and a timer of 12,500, the size is
			// 0.5.
			float sizeMult = Mathf.Min(overTimer / settings.gameplaySettings.collectDoubleEffectTime, 1.0f);

			ParticleSystem.MainModule main = m_collectParticles.main;
			main.startSizeMultiplier = sizeMult;

			ParticleSystem.SizeOverLifetimeModule sizeOverLifetime = m_collectParticles.sizeOverLifetime;
			sizeOverLifetime.sizeMultiplier = sizeMult;

			// At full size, the secondary collect button and the crazy animation start. The
			// current-animation check stops this repeating every frame.
			if(Mathf.Approximately(sizeMult, 1.0f) && m_animator.GetCurrentAnim() != ANIM_COLLECTCRAZY)
			{
				m_secondaryCollect.gameObject.SetActive(true);
				m_animator.PlayAnimation(ANIM_COLLECTCRAZY);
			}
        }   
    }

	public void ShowPurchaseFeedback()
	{
		// Presses while the feedback is showing are ignored, so only one hide coroutine runs at a
		// time.
		if(!m_purchaseFeedback.isActiveAndEnabled)
		{
			m_purchaseFeedback.gameObject.SetActive(true);
			m_purchaseFeedback.PlayAnimation(ANIM_PURCHASEFEEDBACK);
			StartCoroutine(HidePurchaseFeedback());
		}
	}

	private IEnumerator HidePurchaseFeedback()
	{
		yield return new WaitForSeconds(PURCHASE_FEEDBACK_TIMER);
		m_purchaseFeedback.gameObject.SetActive(false);
	}

    private IEnumerator CountDownKitty(ulong amount, float animDelay)
    {
        float timer = 0f;
        // Read before the first yield, so when started from RemoveFromKitty it sees the kitty
        // before the subtraction.
        ulong startCash = GetKittyAmount();
        ulong endCash = startCash-amount;

        yield return new WaitForSeconds(animDelay);

        while (timer < COUNTDOWN_ANIM_DURATION)
        {                        
            timer += Time.deltaTime;
            // In-between values pass through float; the exact end value is written after the loop.
            ulong cash = (ulong)Mathf.Lerp(startCash, endCash, timer / COUNTDOWN_ANIM_DURATION);

            SetRemoveKittyString(cash);
            yield return null;
        }

		SetRemoveKittyString(endCash);
    }


	private IEnumerator CountUpCoins(ulong extraCash, bool isKitty, float animDelay = 0f, bool isDown = false)
	{
		float timer = 0f;
		// StartCoroutine runs this up to the first yield at once, so the start value is the
		// balance before the caller changes the field.
		ulong startCash = isKitty ? GetKittyAmount() : GetCashAmount();
		// isDown counts down instead, as used for spending and reset.
		ulong endCash = isDown ? startCash - extraCash : startCash + extraCash;
		if(animDelay > 0)
		{
			yield return new WaitForSeconds(animDelay);
		}
		FalafelServerObjects.FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
		// Kitty count-ups use the server's cashAnimationTime in milliseconds; cash uses
		// COUNTDOWN_ANIM_DURATION seconds.
		float time = isKitty ? settings.gameplaySettings.cashAnimationTime / 1000.0f : COUNTDOWN_ANIM_DURATION;

		while(timer < time)
		{
			timer += Time.deltaTime;
			ulong cash = (ulong)Mathf.Lerp(startCash, endCash, timer / time);

			SetUIString(cash, isKitty);
			yield return null;
		}

		SetUIString(endCash, isKitty);
	}

	private void SetUIString(ulong cash, bool isKitty)
	{
		if(isKitty)
		{
			SetKittyString(cash);
		}
		else
		{
			SetCashString(cash);	
		}
	}

    public void AddToKitty(ulong amount)
    {
		// The coroutine must start before the field changes, because it takes the old balance as
		// its start.
		StartCoroutine(CountUpCoins(amount, true));
		m_kitty += amount;
    }

	public void RemoveFromKitty(ulong amount, float animDelay)
	{
		StartCoroutine(CountDownKitty(amount, animDelay));
		m_kitty -= amount;
	}

	public void AddToCash(ulong amount, float animDelay = 0f)
	{
		// Kept so that a later SpendAmount can stop this animation.
		m_coinAnim = StartCoroutine(CountUpCoins(amount, false, animDelay));
		m_cash += amount;

		GameplayEvents.SendMoreCashEvent();
	}

	public void SpendAmount(ulong amount)
	{
		// A spend larger than the cash balance is ignored, with no effect and no event.
		if(amount <= m_cash)
		{
			m_spendParticles.Play();

			// Stops a pending or running count-up whose end value would otherwise overwrite the
			// spend animation.
			if(m_coinAnim != null)
			{
				StopCoroutine(m_coinAnim);
				m_coinAnim = null;
			}

			// The count-down starts from m_cash, which already includes any amount the stopped
			// animation was still adding.
			StartCoroutine(CountUpCoins(amount, false, isDown:true));
			m_cash -= amount;

			GameplayEvents.SendCashSpentEvent();
		}
	}

	public ulong GetCashAmount()
	{
		return m_cash;
	}

	public ulong GetKittyAmount()
	{
		return m_kitty;
	}

	public void OnCollectKittyPressed()
	{
		FalafelServerObjects.FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
		// The double offer needs all of these: the timer past collectDoubleCooldown, a random roll
		// under collectDoubleChance, a tutorial step above 2 and an available rewarded ad.
		bool isInDoubleCoolDown = m_timer > settings.gameplaySettings.collectDoubleCooldown;
		bool randomShowDouble = UnityEngine.Random.value < settings.gameplaySettings.collectDoubleChance;
		bool ftueDone = MonoSingleton<FTUE>.Instance.CurrentTutorial() > 2;
		if(isInDoubleCoolDown && randomShowDouble && ftueDone && MonoSingleton<AdsManager>.Instance.CanShowUserRequestedAd("reward_double_kitty"))
		{
			PopupDoubleRevenue popup = PopupBase.ShowPopup<PopupDoubleRevenue>("Prefabs/Popups/PopupDoubleRevenue");
			popup.Configure(GetStringAmount(m_kitty), DoubleKitty, CollectKittyNoDouble);
		}
		else
		{
			CollectKitty();
		}
	}

	private void CollectKittyNoDouble()
	{
		CollectKitty();
		// Declining records the offer as not accepted.
		Dispatcher.SendEvent("collect_double_offered", "accepted", false);
	}

	private void DoubleKitty()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.DOUBLE_MONEY, 1, 1.0f);
		MonoSingleton<AdsManager>.Instance.ShowUserRequestedAd(OnVideoFinished, "reward_double_kitty");
	}
	/// <summary>
	/// Reopens the double offer after the no-connection popup closes, showing the kitty amount at
	/// that moment.
	/// </summary>
	private void OnDoubleKittyNoConnectionClosed(int index)
	{
		PopupDoubleRevenue popup = PopupBase.ShowPopup<PopupDoubleRevenue>("Prefabs/Popups/PopupDoubleRevenue");
		popup.Configure(GetStringAmount(m_kitty), DoubleKitty, CollectKittyNoDouble);

	}

	private void OnVideoFinished(AdsManager.VideoResult result)
	{
		// Results other than Finished and FailedNoInternet do nothing, so the kitty stays
		// uncollected.
		switch(result)
		{
			case AdsManager.VideoResult.Finished:
				CollectVidFinished(true);
				Dispatcher.SendEvent("collect_double_offered", "accepted", true);
				break;
			case AdsManager.VideoResult.FailedNoInternet:
				PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", OnDoubleKittyNoConnectionClosed);
				break;

		}
	}

	private void CollectKitty()
	{
		if(MonoSingleton<FTUE>.Instance.HasCompletedFTUE())
		{
			// After the tutorial, the collect runs in the interstitial's callback.
			MonoSingleton<AdsManager>.Instance.TryToShowInterstitial("interstitial_collect_kitty", () => CollectVidFinished(false));
		}
		else
		{
			CollectVidFinished(false);
		}
	}

	public bool HasPurchasedDoubleRevenue()
	{
		return m_purchasedDubleRevenue;
	}

	public int DoubleRevenueMultiplier()
	{
		return m_purchasedDubleRevenue ? 2 : 1;
	}

	public void CollectVidFinished(bool doubled = false)
	{
		if(doubled)
		{
			m_kitty *= 2;
		}
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.COLLECT_MONEY, 1, 1.0f);
		m_coinCollect.PlayAnimation(ANIM_COINCOLLECT1);
		SetRemoveKittyString(m_kitty);
		SetKittyString(0);
		// AddToCash must come before RemoveFromKitty, because the latter sets m_kitty to zero. For
		// example, a kitty of 500 adds 500 to cash, then the removal label counts from 500 to 0.
		AddToCash(m_kitty, COLLECT_ANIM_DELAY);
		RemoveFromKitty(m_kitty, COLLECT_ANIM_DELAY);
		// Resetting the timer locks the button and hides the effects until the timeout passes
		// again.
		m_timer = 0f;
		m_collectButton.interactable = false;
		m_collectParticles.gameObject.SetActive(false);
		m_secondaryCollect.gameObject.SetActive(false);
		m_animator.PlayAnimation(ANIM_DOUBLEPROFIT);
		// m_kitty is already zero here, so the saved kitty is 0 and the saved cash includes the
		// collected amount.
		SaveDataManager.SetLong("kitty_money", (long)m_kitty);
		SaveDataManager.SetLong("cash", (long)m_cash);
		Dispatcher.SendEvent("collect_kitty");
	}

	private void HandlePrePause(bool pause) 
	{
		if(pause) 
		{
			SaveDataManager.SetLong("kitty_money", (long)m_kitty);
			SaveDataManager.SetLong("cash", (long)m_cash);
		}
	}
}
