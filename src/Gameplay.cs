/*
 * Runs the core board: it fires balls from cannons, lays out pins, moves to a new level when the
 * last pin is gone, and grants earnings for time spent away. Awake subscribes to the static
 * GameplayEvents and settings events, and OnDestroy removes the same handlers. Start then reads
 * the click cooldown, builds the first pin layout, restores the saved balls-per-shot count and
 * checks for away earnings. Pins report back through PinDestroyed, which keeps m_pins as the list
 * of live pins. Pausing stores an epoch timestamp, and resuming turns the time since then into an
 * amount shown in a while-away popup.
 */
using Core.Analytics;
using Core.Audio;
using Core.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gameplay : BaseBehaviour
{
	/// <summary>
	/// A height-to-width ratio below this counts as a tablet screen. For example, 2048/1536 ≈ 1.33
	/// qualifies, while 1920/1080 ≈ 1.78 does not.
	/// </summary>
	private const float MAX_TABLET_RATIO = 1.4f;
	/// <summary>
	/// Extra gap, in the pins container's local units, kept between the edges of any two pins.
	/// </summary>
	private const float PEG_CLOSE_OFFSET = 20;
	/// <summary>
	/// Save key for the purchased balls-per-shot count, so it survives across sessions.
	/// </summary>
	private const string NUM_BALLS_SPAWN_KEY = "NUM_BALLS_SPAWN_KEY";
	private const float CANNON_VOLUME = 0.1f;

	[SerializeField]
	private BallStandard m_ballPrefab;
	[SerializeField]
	private Pin m_pinPrefab;
	[SerializeField]
	private RectTransform m_ballsTransform;
	[SerializeField]
	private RectTransform m_pinsTransform;
	[SerializeField]
	private PowerUps m_powerUps;
	[SerializeField]
	private Upgrades m_upgrades;
	[SerializeField]
	private CannonUpgrade m_cannonUpgrade;
	[SerializeField]
	private BallSize m_ballSize;
	[SerializeField]
	private BallPower m_ballPower;
	/// <summary>
	/// Holds the live pins of the current layout. PinDestroyed shrinks it, and a new level is
	/// requested when it reaches zero.
	/// </summary>
	private List<Pin> m_pins = new List<Pin>();
	private int m_numBallsSpawn = 1;
	/// <summary>
	/// Set once the while-away popup has been shown; later resumes add to that popup instead of
	/// opening another.
	/// </summary>
	private UI.Popups.PopupWhileAway m_popupWhileAway;
	/// <summary>
	/// Away earnings collected while WaitForPopup is still waiting to show the popup. Zero means no
	/// wait is running.
	/// </summary>
	private ulong m_awayWaiting;
	/// <summary>
	/// Seconds left before another manual shot is accepted. It counts down every frame and may go
	/// below zero.
	/// </summary>
	private float m_clickCoolDown;
	/// <summary>
	/// Base cooldown in seconds. It is 0.5 until server settings replace it.
	/// </summary>
	private float m_clickCoolDownValue = 0.5f;
	/// <summary>
	/// Read once in Awake, so later changes to the screen size are not picked up.
	/// </summary>
	private float m_screenRatio;

    protected override void Awake()
    {
		MonoSingleton<Core.Ads.AdsManager>.Instance.LoadInterstitial();
		m_screenRatio = (float)Screen.height / (float)Screen.width;

		GameplayEvents.UpgradePurchased += HandleUpgradePurchased;
		GameplayEvents.PrestigeReset += HandlePrestigeReset;
		GameplayEvents.LevelUp += NewLevel;
		Evrario.Utils.EvrarioEvents.GameSettingsUpdated += SetClickCoolDown;
		GameplayEvents.PrePause += HandlePrePause;
    }

    protected override void Start()
	{
		base.Start();
		SetClickCoolDown();
		// Lays out the first pins. Later layouts come from the LevelUp event and from prestige
		// resets.
		NewLevel();

		// When nothing is saved, the current value of 1 is kept.
		m_numBallsSpawn = SaveDataManager.GetInt(NUM_BALLS_SPAWN_KEY, m_numBallsSpawn);

		CalculateScoreWhileAway();
    }

    public RectTransform GetPinSafeArea()
	{
		return m_pinsTransform;
	}

	private void SetClickCoolDown()
	{
		FalafelServerObjects.FalafelGameSettings cfg = FalafelGameSettingsManager.Instance.GetGameSettings();
		if(cfg != null && cfg.gameplaySettings != null)
		{
			// The server value is in milliseconds; for example, 400 becomes 0.4 seconds. If the
			// settings or their gameplay section are missing, the previous value stays.
			m_clickCoolDownValue = cfg.gameplaySettings.clickCooldown / 1000.0f;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
		GameplayEvents.LevelUp -= NewLevel;
		GameplayEvents.PrestigeReset -= HandlePrestigeReset;
		Evrario.Utils.EvrarioEvents.GameSettingsUpdated -= SetClickCoolDown;
		GameplayEvents.PrePause -= HandlePrePause;
	}

	public BallStandard CreateBall(Vector3 position)
	{
		// Balls are parented under m_ballsTransform and sized by the current ball-size upgrade.
		BallStandard ball = Instantiate(m_ballPrefab, position, Quaternion.identity, m_ballsTransform);
		ball.Configure(m_ballSize.GetBallSizeMultiplier());
		return ball;
	}

	public int GetBallPower()
	{
		return BallPower.GetBallPower();
	} 

	public void SpawnBallPressed()
	{
		Cannon cannon = m_cannonUpgrade.GetRandomCannon();
		SpawnBallCoolDown(cannon);
	}

	public void SpawnBallCoolDown(Cannon cannon)
	{
		if(m_clickCoolDown <= 0)
		{
			// More cannons shorten the wait: a 0.5 s cooldown with 2 active cannons allows a shot
			// every 0.25 s.
			m_clickCoolDown = m_clickCoolDownValue / m_cannonUpgrade.GetNumActiveCannons();
			HapticFeedbackManager.LIGHT_IMPACT_HAPTIC.Trigger(true);
			SpawnBall(cannon);
			// Only the cooldown-gated path reports a shot to the tutorial. Calling SpawnBall
			// directly skips the cooldown, the haptic and this report.
			MonoSingleton<FTUE>.Instance.BallSpawned();
		}
	}

	public void SpawnBall()
	{
		Cannon cannon = m_cannonUpgrade.GetRandomCannon();
		SpawnBall(cannon);
		
	}

	public void SpawnBall(Cannon cannon)
	{
		FalafelServerObjects.FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.CANNON_FIRE, 1, CANNON_VOLUME);
        // Each shot fires m_numBallsSpawn times the DoubleFire multiplier balls (for example 3 × 2
        // = 6), all from the same spout.
        for (int i = 0; i < m_numBallsSpawn * DoubleFire.GetBallMutliplier(); i++)
        {
            BallStandard ball = CreateBall(cannon.GetSpoutPosition());
            Rigidbody2D rigidBody = ball.GetRigidBody();

            // Each ball draws its own force between the server minimum and maximum, so the balls
            // in one shot spread apart.
            float force = Random.Range(settings.gameplaySettings.ballPowerMin, settings.gameplaySettings.ballPowerMax);
            if(m_screenRatio < MAX_TABLET_RATIO)
            {
                force *= settings.gameplaySettings.tabletBallPowerMultiplier;
            }
            rigidBody.AddForce(cannon.GetDirection() * force);
        }
	}

	protected override void Update()
	{
		base.Update();
		m_clickCoolDown -= Time.deltaTime;
	}

	private void HandlePrePause(bool pause) 
	{
		if(pause)
		{
			// Stored as an epoch-milliseconds string; CalculateScoreWhileAway reads it back on
			// resume.
			SaveDataManager.SetString("suspend_timestamp", Date.GetEpochTimeMills().ToString());
			SendGameStateEvent();
		}
		else
		{
			CalculateScoreWhileAway();
		}
	}

	public void CalculateScoreWhileAway()
	{
		// Before the tutorial is complete, there are no away earnings and the stored timestamp is
		// not updated.
		if(!MonoSingleton<FTUE>.Instance.HasCompletedFTUE())
			return;

		long resumeTimestamp = 0;
		FalafelServerObjects.FalafelGameSettings cfg = FalafelGameSettingsManager.Instance.GetGameSettings();
		// With no stored timestamp, the default is the current time, so the difference is about
		// zero and no bonus is paid. A string that fails to parse leaves resumeTimestamp at 0.
		long.TryParse(SaveDataManager.GetString("suspend_timestamp", Date.GetEpochTimeMills().ToString()), out resumeTimestamp);

		long timeDifference = Date.GetEpochTimeMills() - resumeTimestamp;
		// The difference is in milliseconds, and the settings manager turns it into a cash amount.
		ulong value = FalafelGameSettingsManager.Instance.GetValueWhileAway(timeDifference);

		// A bonus needs both a positive value and an absence longer than timeBeforeAFKBonus.
		if(value > 0 && timeDifference > cfg.gameplaySettings.timeBeforeAFKBonus)
		{
			if(m_popupWhileAway == null)
			{
				// A resume while the popup still waits adds to the amount it will show.
				if(m_awayWaiting == 0)
					StartCoroutine(WaitForPopup());
				m_awayWaiting += value;
			}
			else
			{
				m_popupWhileAway.AddAmount(value);
			}
		}

		// Moves the reference point to now, so a later call does not count the same stretch of
		// time again.
		SaveDataManager.SetString("suspend_timestamp", Date.GetEpochTimeMills().ToString());
		
	}

    private IEnumerator WaitForPopup()
	{
		// Skips the current frame before checking for other popups.
		yield return null;

		// Holds the popup back while any other popup or a cross-promotion interstitial is on
		// screen.
		while(PopupBase.IsTherePopupActive() || MonoSingleton<Core.Ads.AdsManager>.Instance.IsCrossPromotionInterstitialActive())
		{
			yield return null;
		}

		m_popupWhileAway = PopupBase.ShowPopup<UI.Popups.PopupWhileAway>("Prefabs/Popups/PopupWhileAway");
		// Shows the total from every resume collected during the wait, then clears it so the next
		// resume starts a fresh wait.
		m_popupWhileAway.Configure(m_awayWaiting);
		m_awayWaiting = 0;
	}

	public void PinDestroyed(Pin pin)
	{
		// Removing a pin that is not in the list has no effect, so a repeated report does not
		// change the count.
		m_pins.Remove(pin);

		if(m_pins.Count == 0)
		{
			// A new level is requested only when the last live pin is gone.
			MonoSingleton<LevelManager>.Instance.NewLevel();
		}
	}

	private void NewLevel()
	{
		CreatePins();
	}

	private void CreatePins(int funcItteration = 0)
	{
		FalafelServerObjects.FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
		// Unity's integer Random.Range excludes the maximum, so min 5 and max 9 give 5 to 8 pins.
		int numPins = Random.Range(settings.gameplaySettings.pinSettings.minNumPins, settings.gameplaySettings.pinSettings.maxNumPins);
		HapticFeedbackManager.MEDIUM_IMPACT_HAPTIC.Trigger(false);

		for(int i = 0; i < numPins; ++i)
		{
			Pin pin = Instantiate(m_pinPrefab, m_pinsTransform, false);
			pin.Configure(this);
			m_pins.Add(pin);

			// The sampling area is the container rect shrunk by the pin radius on each side, so a
			// pin stays fully inside it.
			float halfWidth = (m_pinsTransform.rect.width * 0.5f) - pin.GetRadius();
			float halfHeight = (m_pinsTransform.rect.height * 0.5f) - pin.GetRadius();

			bool positionTaken = true;
			Vector3 position = new Vector3();
			int ittCount = 0;

			// Rejection sampling: draw a random spot and retry while it is too close to another
			// pin.
			while(positionTaken)
			{
				position.x = Random.Range(-halfWidth, halfWidth);
				position.y = Random.Range(-halfHeight, halfHeight);
				positionTaken = false;
				ittCount ++;

				// After 100 failed draws for one pin, the whole layout is destroyed and rebuilt
				// with a new pin count. After more than 10 rebuilds, the current draw is kept even
				// if it overlaps.
				if(ittCount > 100)
				{
					if(funcItteration > 10)
						break;
					for(int j = 0; j < m_pins.Count; j++)
					{
						Destroy(m_pins[j].gameObject);
					}
					m_pins.Clear();

					funcItteration ++;
					CreatePins(funcItteration);
					// The recursive call has already placed every pin, so this call must stop
					// here.
					return;
				}

				for(int j = 0; j < m_pins.Count; j++)
				{
					// Two pins clash when their centres are closer than the sum of their radii
					// plus PEG_CLOSE_OFFSET; radii of 30 and 30 need 80 units. The new pin is
					// skipped because it is already in the list.
					if(m_pins[j] != pin && (position - m_pins[j].transform.localPosition).magnitude < pin.GetRadius() + m_pins[j].GetRadius() + PEG_CLOSE_OFFSET)
					{
						positionTaken = true;
						break;
					}
				}
			}
			pin.transform.localPosition = position;
		}
	}

	private void SendGameStateEvent()
	{
		List<Dispatcher.Param> splitTestParam = new List<Dispatcher.Param>();

		splitTestParam.Add(new Dispatcher.Param("level_number", MonoSingleton<LevelManager>.Instance.GetLevel()));
		splitTestParam.Add(new Dispatcher.Param("prestige_level", MonoSingleton<Prestige>.Instance.GetLevel()));
		splitTestParam.Add(new Dispatcher.Param("power_up_count", m_powerUps.GetNumActive()));
		splitTestParam.Add(new Dispatcher.Param("upgrade_count", m_upgrades.GetTotalLevels()));
		// Cash is sent as its decimal string.
		splitTestParam.Add(new Dispatcher.Param("cash_string", MonoSingleton<Kitty>.Instance.GetCashAmount().ToString()));
		
		Dispatcher.SendEvent("game_state", splitTestParam.ToArray());
	}

	private void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelServerObjects.FalafelUpgrade.UpgradeLevel upgrade, int level)
	{
		switch(type)
		{
			// Only the balls-per-shot upgrade is handled here. Its amount is saved so that Start
			// restores it next session.
			case ScriptableUpgrade.Type.NUM_BALLS_SPAWN:
				SaveDataManager.SetInt(NUM_BALLS_SPAWN_KEY, upgrade.parameters.amount);
				m_numBallsSpawn = upgrade.parameters.amount;
				break;
		}
	}

	private void HandlePrestigeReset()
	{
		// Pins are destroyed and the list is emptied here directly rather than through
		// PinDestroyed, and a fresh layout follows.
		for(int i = 0; i < m_pins.Count; i++)
		{
			Destroy(m_pins[i].gameObject);
		}
		m_pins.Clear();

		NewLevel();
	}
}
