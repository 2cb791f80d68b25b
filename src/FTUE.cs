/*
 * Runs the first-time tutorial as a numbered step counter, m_activeTutorial, that gameplay events,
 * UI button callbacks and the per-frame Update advance one step at a time, showing the matching
 * m_tuts overlay and pointing the animated hand at a target. While the tutorial is not marked done
 * and fewer upgrades have been bought than the configured threshold, a passive mode also nudges
 * the player after an idle delay to buy the cheapest upgrade, collect kitties or tap the screen.
 * The step and the upgrade count persist in PlayerPrefs. Init restores them, Start calls Configure
 * to reset the UI and subscribe to events, and a change to the full-tutorial setting runs
 * Configure again. Completion is reported as a tutorial_played analytics event.
 */
using Core.Analytics;
using Core.Utils;
using FalafelServerObjects;
using Evrario.Utils;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class FTUE : MonoSingleton<FTUE>
{
    /// <summary>
    /// Step number of the step where collected kitty money opens the upgrades panel and points at
    /// an affordable upgrade.
    /// </summary>
    public const int COLLECT_KITTY_TUTORIAL = 2;
    /// <summary>
    /// Step number of the step that waits for a power-up activation; StartTutorial also matches
    /// POWER_UP_TUTORIAL - 1, which is 5.
    /// </summary>
    public const int POWER_UP_TUTORIAL = 6;

    public const string TUTORIAL_UPGRADES_BOUGHT = "upgrades_bought";
    public const string TUTORIAL_DONE_KEY = "tutorial_done";
    private const string TUTORIAL_LEVEL_KEY = "tutorial_level";
    private const string TUTORIAL_START_KEY = "tutorial_start_time";
    private const string TUTORIAL_POWER_UP_USED = "power_up_used";

    private const string ANIM_HANDTAP = "HandTap";
    private const string ANIM_COLLECTKITTY = "CollectKitty";
    private const string ANIM_TAPPOWERUPS = "TapPowerUps";
    private const string ANIM_TAPDOUBLEREVENUE = "TapDoubleRevenue";
    private const string ANIM_TAPUPGRADES = "TapUpgrades";
    private const string ANIM_TAPANIM = "TapAnim";
    private const string ANIM_HANDTAPCENTERED = "HandTapCentered";
    private const string ANIM_HANDTAPTOPRIGHT = "HandTapTopRight";
    private const string ANIM_HANDTAPCENTEREDROTATED = "HandTapCenteredRotated";

    /// <summary>
    /// Overlays by prompt: 0 stays until a ball spawns, 1 collect the kitty, 2 buy an upgrade, 3
    /// open power-ups, 4 use a power-up, 5 back to upgrades.
    /// </summary>
    [SerializeField]
    private GameObject[] m_tuts;
    [SerializeField]
    private UIAnimator m_hand;
    [SerializeField]
    private RectTransform m_handTransform;
    [SerializeField]
    private Upgrades m_upgrades;
    [SerializeField]
    private PowerUps m_powerUps;
    [SerializeField]
    private UnityEngine.UI.Button m_powerUpsButton;
    [SerializeField]
    private UnityEngine.UI.Button m_prestigeButton;
    [SerializeField]
    private UnityEngine.UI.Button m_upgradesButton;
    [SerializeField]
    private ScrollRect m_upgradesScrollView;
    [SerializeField]
    private ScrollRect m_powerUpScrollView;

    /// <summary>
    /// Level-1 cost and type index of the cheapest upgrade, set by HandleUpdatedUpgrades; Update
    /// compares cash and kitty amounts with this cost.
    /// </summary>
    private ulong m_cheapestUpgradeCost;
    private int m_cheapestUpgradeId;
    /// <summary>
    /// Count of purchases that reach a level above 1, persisted under TUTORIAL_UPGRADES_BOUGHT;
    /// passive prompts run while it is below passiveOffUpgrades.
    /// </summary>
    private int m_upgradesBought;
    /// <summary>
    /// Full-tutorial step: -1 not started, 0 to 7 waiting on that step's trigger, 8 finished.
    /// </summary>
    private int m_activeTutorial = -1;

    private bool m_fullTutorial;
    /// <summary>
    /// Set while a passive prompt is waiting or its hand is showing, so Update starts at most one
    /// at a time.
    /// </summary>
    private bool m_passiveTutorialActive;

    protected override void Init()
    {
        m_upgradesBought = PlayerPrefs.GetInt(TUTORIAL_UPGRADES_BOUGHT, 0);
        // StartTutorial later decides where to resume from this saved step.
        m_activeTutorial = PlayerPrefs.GetInt(TUTORIAL_LEVEL_KEY, -1);
    }

    protected override void Start()
    {
        base.Start();

        Configure();
    }

    protected override void Awake()
    {
        base.Awake();

        EvrarioEvents.GameSettingsUpdated += HandleGameSettingsUpdated;
    }

    public bool HasCompletedFTUE()
    {
        // If we are not doing the new tutorial then we have completed it.
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        // Step 4 is reached after the first counted upgrade purchase, so any step from 4 counts as
        // done, e.g. a saved 5 with the full tutorial on returns true.
        return (!settings.gameplaySettings.tutorialSettings.fullTutorial || m_activeTutorial >= 4);
    }

    private void Configure()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        for (int i = 0; i < m_tuts.Length; i++)
        {
            m_tuts[i].SetActive(false);
        }
        // Unlocks the tabs and scrolling that a step locked; the shown panel's own tab stays locked.
        bool upgradesShown = m_upgradesScrollView.content.gameObject.activeInHierarchy;
        bool powerUpsShown = m_powerUpScrollView.content.gameObject.activeInHierarchy;
        // |= only turns a button on, e.g. with upgrades shown the upgrades tab keeps its state
        // while power-ups and prestige are enabled.
        m_upgradesButton.interactable |= !upgradesShown;
        m_powerUpsButton.interactable |= !powerUpsShown;
        m_prestigeButton.interactable |= upgradesShown || powerUpsShown;
        m_upgradesScrollView.horizontal = true;
        m_powerUpScrollView.horizontal = true;
        // Cancels pending passive prompts and delayed hand moves left from an earlier
        // configuration.
        StopAllCoroutines();
        m_passiveTutorialActive = false;
        m_hand.gameObject.SetActive(false);
        // Cheapest upgrade is computed before Update next compares cash against it.
        HandleUpdatedUpgrades();
        m_fullTutorial = settings.gameplaySettings.tutorialSettings.fullTutorial;

        if (PlayerPrefs.GetInt(TUTORIAL_DONE_KEY, 0) == 0)
        {
            // An earlier session's start is kept; the full tutorial sets its own when step 0 starts.
            PlayerPrefs.SetString(TUTORIAL_START_KEY, PlayerPrefs.GetString(TUTORIAL_START_KEY, Date.GetEpochTimeMills().ToString()));
            if (m_fullTutorial)
            {
                // StartTutorial runs before the full-tutorial handlers are added, so events
                // arriving later see the resumed step.
                StartTutorial();
                GameplayEvents.PowerUpActivated += HandlePowerUpActivated;
                GameplayEvents.LevelUp += HandleLevelUp;
                GameplayEvents.UpdatedUpgrades += HandleUpdatedUpgrades;
            }

            // These two handlers also serve the passive mode, so they are added whatever the
            // full-tutorial flag.
            GameplayEvents.UpgradePurchased += HandleUpgradePurchased;
            GameplayEvents.MoreCash += HandleMoreCash;
            m_handTransform.position = Vector3.zero;
        }
        else
        {
            // With the tutorial marked done the whole object is disabled, which also stops Update
            // and its passive prompts.
            gameObject.SetActive(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EvrarioEvents.GameSettingsUpdated -= HandleGameSettingsUpdated;
        // Removing a handler that was never added, as in passive-only or done runs, leaves a C#
        // event unchanged.
        GameplayEvents.PowerUpActivated -= HandlePowerUpActivated;
        GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
        GameplayEvents.LevelUp -= HandleLevelUp;
        GameplayEvents.MoreCash -= HandleMoreCash;
        GameplayEvents.UpdatedUpgrades -= HandleUpdatedUpgrades;
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // The step is saved only here and on quit, so a session that ends otherwise resumes
            // from the last saved step.
            PlayerPrefs.SetInt(TUTORIAL_LEVEL_KEY, m_activeTutorial);
        }
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt(TUTORIAL_LEVEL_KEY, m_activeTutorial);
    }

    private void HandleGameSettingsUpdated()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        // Only a change to the full-tutorial flag matters; all subscriptions are dropped first
        // because Configure, or the line after it, adds them again.
        if (m_fullTutorial != settings.gameplaySettings.tutorialSettings.fullTutorial)
        {
            EvrarioEvents.GameSettingsUpdated -= HandleGameSettingsUpdated;
            GameplayEvents.PowerUpActivated -= HandlePowerUpActivated;
            GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
            GameplayEvents.LevelUp -= HandleLevelUp;
            GameplayEvents.MoreCash -= HandleMoreCash;
            GameplayEvents.UpdatedUpgrades -= HandleUpdatedUpgrades;

            // m_fullTutorial still holds the old flag here: turning the full tutorial on restarts
            // it from -1, while turning it off keeps the step, which HasCompletedFTUE then
            // ignores.
            if (!m_fullTutorial)
            {
                m_activeTutorial = -1;
            }

            Configure();
            EvrarioEvents.GameSettingsUpdated += HandleGameSettingsUpdated;
        }
    }

    private void StartTutorial()
    {
        // Resuming: 2 falls back to 1, and 5 or 6 fall back to 4, so the step that shows their
        // overlay runs again after Configure hid all overlays; any other saved value is kept.
        switch (m_activeTutorial)
        {
            case -1:
                // Stamps the start time that the analytics duration is measured from, then
                // recurses once into case 0.
                PlayerPrefs.SetString(TUTORIAL_START_KEY, Date.GetEpochTimeMills().ToString());
                m_activeTutorial = 0;
                StartTutorial();
                break;
            case 0:
                {

                    m_hand.gameObject.SetActive(true);
                    m_tuts[m_activeTutorial].SetActive(true);
                }
                break;
            case COLLECT_KITTY_TUTORIAL:
                {
                    m_activeTutorial = 1;
                }
                break;
            case POWER_UP_TUTORIAL - 1:
            case POWER_UP_TUTORIAL:
                {
                    m_activeTutorial = 4;
                }
                break;
        }
    }

    public int CurrentTutorial()
    {
        return m_activeTutorial;
    }

    /// <summary>
    /// Besides advancing step 0, every call cancels any pending or showing passive prompt.
    /// </summary>
    public void BallSpawned()
    {
        m_passiveTutorialActive = false;
        StopAllCoroutines();

        if (m_fullTutorial)
        {
            switch(m_activeTutorial)
            {
                case 0:
                {
                    m_tuts[0].SetActive(false);
                    m_hand.gameObject.SetActive(false);
                    m_activeTutorial++;
                }
                    break;
            }
        }
    }

    /// <summary>
    /// Only step 6 advances here, moving the hand to the upgrades tab for step 7.
    /// </summary>
    private void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
    {
        switch(m_activeTutorial)
        {
            case POWER_UP_TUTORIAL:
                {
                    m_upgradesButton.interactable = true;
                    m_handTransform.position = m_upgradesButton.transform.position;
                    m_powerUpScrollView.horizontal = true;
                    m_tuts[4].SetActive(false);
                    m_hand.PlayAnimation(ANIM_HANDTAPCENTERED);
                    m_tuts[5].SetActive(true);
                    m_activeTutorial++;
                }
                break;
        }

        // Recorded on every call, whatever the step or the active flag; HandleLevelUp and
        // PowerUpsPressed skip the power-up prompt once it is set.
        PlayerPrefs.SetInt(TUTORIAL_POWER_UP_USED, 1);
    }

    private void HandleMoreCash()
    {
        // Runs before the step logic, so its StopAllCoroutines does not cancel the hand coroutine
        // started below.
        if (m_passiveTutorialActive)
        {
            m_hand.gameObject.SetActive(false);
            m_passiveTutorialActive = false;
            StopAllCoroutines();
        }

        if (m_fullTutorial)
        {
            switch (m_activeTutorial)
            {
                case COLLECT_KITTY_TUTORIAL:
                    {
                        // Fires the upgrades tab's click listeners as if tapped, then locks the
                        // other tabs and fixes the upgrade list at its leftmost position.
                        m_upgradesButton.onClick.Invoke();
                        m_powerUpsButton.interactable = false;
                        m_prestigeButton.interactable = false;
                        m_upgradesScrollView.horizontal = false;
                        m_upgradesScrollView.horizontalNormalizedPosition = 0;
                        // Takes the first index from 0 to 7 whose level-1 cost the cash covers,
                        // e.g. costs 100, 30, 20 with cash 40 pick index 1, not the cheaper index
                        // 2; if none fits, the step stays at 2 and the next MoreCash event tries
                        // again.
                        for (int i = 0; i < 8; i++)
                        {
                            ulong cost = m_upgrades.GetCost((ScriptableUpgrade.Type)i, 1);
                            if (cost <= MonoSingleton<Kitty>.Instance.GetCashAmount())
                            {
                                StartCoroutine(OneFrameDelayedUgradeHand(i));
                                m_tuts[1].SetActive(false);
                                m_tuts[2].SetActive(true);
                                m_activeTutorial++;
                                // This break leaves the for loop, not the switch.
                                break;
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Waits one frame after the tab click in HandleMoreCash before reading the upgrade cell's
    /// position.
    /// </summary>
    IEnumerator OneFrameDelayedUgradeHand(int index)
    {
        yield return null;

        m_hand.gameObject.SetActive(true);
        m_handTransform.position = m_upgrades.GetPosition((ScriptableUpgrade.Type)index);
        m_hand.PlayAnimation(ANIM_HANDTAPCENTEREDROTATED);
    }

    private void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        StopAllCoroutines();
        m_passiveTutorialActive = false;
        m_hand.gameObject.SetActive(false);

        // Only purchases reaching a level above 1 are counted, and each is persisted at once.
        if (level > 1)
        {
            m_upgradesBought++;
            PlayerPrefs.SetInt(TUTORIAL_UPGRADES_BOUGHT, m_upgradesBought);
            FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
            FalafelGameSettings.GameplaySettings.TutorialSettings tutSettings = settings.gameplaySettings.tutorialSettings;
            // Ends the passive-only tutorial, e.g. with passiveOffUpgrades 3 the third counted
            // purchase marks it done; the done-key check keeps this to one report.
            if (m_upgradesBought >= tutSettings.passiveOffUpgrades && !tutSettings.fullTutorial && PlayerPrefs.GetInt(TUTORIAL_DONE_KEY, 0) == 0)
            {
                PlayerPrefs.SetInt(TUTORIAL_DONE_KEY, 1);
                SendTutorialPlayedAnalytic();
            }
        }

        if (m_fullTutorial)
        {
            switch (m_activeTutorial)
            {
                // Hand tap upgrade
                case 3:
                    {
                        // Step 3 needs a purchase above level 1, then unlocks what HandleMoreCash
                        // locked.
                        if (level > 1)
                        {
                            m_powerUpsButton.interactable = true;
                            m_prestigeButton.interactable = true;
                            m_upgradesScrollView.horizontal = true;
                            m_hand.gameObject.SetActive(false);
                            m_tuts[2].SetActive(false);
                            m_activeTutorial++;
                        }
                    }
                    break;
            }
        }
    }

    private void HandleLevelUp()
    {
        switch(m_activeTutorial)
        {
            case 4:
                {
                    FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

                    // Step 4 stays put until a level-up reaches powerUpTutorialLevel.
                    if (MonoSingleton<LevelManager>.Instance.GetLevel() >= settings.gameplaySettings.tutorialSettings.powerUpTutorialLevel)
                    {
                        if (PlayerPrefs.GetInt(TUTORIAL_POWER_UP_USED, 0) == 0)
                        {
                            // With the power-up panel already open, step 5's prompt is skipped by
                            // advancing and calling PowerUpsPressed directly, which moves on to 6.
                            if (m_powerUpScrollView.content.gameObject.activeInHierarchy)
                            {
                                m_activeTutorial++;
                                PowerUpsPressed();
                            }
                            else
                            {
                                m_handTransform.position = m_powerUpsButton.transform.position;
                                m_upgradesButton.interactable = false;
                                m_prestigeButton.interactable = false;
                                m_hand.gameObject.SetActive(true);
                                m_hand.PlayAnimation(ANIM_HANDTAPCENTERED);
                                m_tuts[3].SetActive(true);
                                m_activeTutorial++;
                            }
                        }
                        else
                        {
                            // A power-up used earlier skips steps 5 and 6 and goes straight to 7.
                            m_activeTutorial = 7;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Acts only at step 5; HandleLevelUp also calls it when the power-up panel is already open.
    /// </summary>
    public void PowerUpsPressed()
    {
        switch(m_activeTutorial)
        {
            case 5:
                {
                    if (PlayerPrefs.GetInt(TUTORIAL_POWER_UP_USED, 0) == 0)
                    {
                        m_prestigeButton.interactable = false;
                        m_upgradesButton.interactable = false;
                        m_powerUpScrollView.horizontalNormalizedPosition = 0;
                        m_powerUpScrollView.horizontal = false;
                        m_hand.gameObject.SetActive(false);
                        m_tuts[3].SetActive(false);
                        m_activeTutorial++;
                        m_tuts[4].SetActive(true);
                        // The hand targets MAKE_IT_RAIN, which GetOrder moves to order -1 during
                        // step 6.
                        StartCoroutine(OneFrameDelayedPowerUpHand(ScriptablePowerUp.Type.MAKE_IT_RAIN));
                    }
                }
                break;
        }
    }

    IEnumerator OneFrameDelayedPowerUpHand(ScriptablePowerUp.Type index)
    {
        yield return null;

        // Re-locks the other tabs after the frame.
        m_prestigeButton.interactable = false;
        m_upgradesButton.interactable = false;
        m_hand.gameObject.SetActive(true);
        m_handTransform.position = m_powerUps.GetPosition(index);
        m_hand.PlayAnimation(ANIM_HANDTAPCENTEREDROTATED);
    }

    public void OnFTUEBlockerPressed()
    {
        m_upgradesButton.onClick.Invoke();
    }

    public void UpgradesPressed()
    {
        switch(m_activeTutorial)
        {
            // Step 7 is the last: moving to 8 unlocks prestige and reports completion.
            case 7:
                {
                    m_prestigeButton.interactable = true;

                    m_hand.gameObject.SetActive(false);
                    m_tuts[5].SetActive(false);
                    m_activeTutorial++;
                    SendTutorialPlayedAnalytic();
                }
                break;
        }
    }

    private void SendTutorialPlayedAnalytic()
    {
        // Duration in milliseconds since the stored start; a missing key parses as 0, so the
        // result is the whole epoch time.
        string startTimeStr = PlayerPrefs.GetString(TUTORIAL_START_KEY, "0");
        long startTime = long.Parse(startTimeStr);
        long currentTime = Date.GetEpochTimeMills();
        long timeDiff = currentTime - startTime;

        List<Dispatcher.Param> paramObject = new List<Dispatcher.Param>();
        paramObject.Add(new Dispatcher.Param("time_spent", timeDiff));
        paramObject.Add(new Dispatcher.Param("full_tutorial", m_fullTutorial));
        Dispatcher.SendEvent("tutorial_played", paramObject.ToArray());
    }

    /// <summary>
    /// Each passive prompt waits the configured idle time, then shows the hand only if no hand is
    /// visible; otherwise it clears the passive flag so Update can choose a prompt again.
    /// </summary>
    IEnumerator TapTheScreen()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        yield return new WaitForSeconds(settings.gameplaySettings.tutorialSettings.idleTime / 1000);

        // Once the hand is shown the flag stays set, so no new prompt starts until BallSpawned,
        // MoreCash, a purchase or Configure clears it.
        if (!m_hand.isActiveAndEnabled)
        {
            m_hand.transform.position = Vector3.zero;
            m_hand.gameObject.SetActive(true);
            m_handTransform.position = Vector3.zero;
            m_hand.PlayAnimation(ANIM_HANDTAP);
        }
        else
        {
            m_passiveTutorialActive = false;
        }
    }

    IEnumerator TapTheKitty()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        yield return new WaitForSeconds(settings.gameplaySettings.tutorialSettings.idleTime / 1000);

        if (!m_hand.isActiveAndEnabled)
        {
            m_hand.gameObject.SetActive(true);
            m_handTransform.position = MonoSingleton<Kitty>.Instance.transform.position;
            m_hand.PlayAnimation(ANIM_HANDTAPCENTERED);
        }
        else
        {
            m_passiveTutorialActive = false;
        }
    }

    IEnumerator TapUpgrade()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        yield return new WaitForSeconds(settings.gameplaySettings.tutorialSettings.idleTime / 1000);

        // Also needs the upgrades panel open; otherwise the flag clears and Update retries.
        if (!m_hand.isActiveAndEnabled && m_upgradesScrollView.content.gameObject.activeInHierarchy)
        {
            m_handTransform.position = m_upgrades.GetPosition((ScriptableUpgrade.Type)m_cheapestUpgradeId);
			m_hand.gameObject.SetActive(true);
			m_hand.PlayAnimation(ANIM_HANDTAPCENTEREDROTATED);
        }
        else
        {
            m_passiveTutorialActive = false;
        }
    }

    protected override void Update()
    {
        base.Update();

        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        // If the player has not bought the number of upgrades we need to let them do the tutorial and we are not doing one at the moment
        if (m_upgradesBought < settings.gameplaySettings.tutorialSettings.passiveOffUpgrades && !m_passiveTutorialActive)
        {
            // If player has enough money to buy nudge them towards upgrades
            if (MonoSingleton<Kitty>.Instance.GetCashAmount() >= m_cheapestUpgradeCost)
            {
                // E.g. with a cheapest cost of 50: cash 60 picks the upgrade prompt, cash 10 and
                // kitty 70 the kitty, cash 10 and kitty 20 the screen tap, whose test always holds
                // once the first branch failed.
                StartCoroutine(TapUpgrade());
                m_passiveTutorialActive = true;
            }
            // If not then check if they can collect any kitties and nudge to that
            else if (MonoSingleton<Kitty>.Instance.GetKittyAmount() >= m_cheapestUpgradeCost)
            {
                StartCoroutine(TapTheKitty());
                m_passiveTutorialActive = true;
            }
            // If can't collect kitties or use money nudge them to tap to add money
            else if (MonoSingleton<Kitty>.Instance.GetCashAmount() < m_cheapestUpgradeCost)
            {
                StartCoroutine(TapTheScreen());
                m_passiveTutorialActive = true;
            }
        }

        if (m_fullTutorial)
        {
            switch(m_activeTutorial)
            {
                case 1:
                {
                    // Step 1 moves on when a power-up is available, passing straight into step 2's
                    // cash logic; otherwise it shows the kitty prompt once the kitty amount covers
                    // the cheapest upgrade.
                    if(UpgradeCell.IsPowerupAvailable())
                    {
                        m_activeTutorial++;
                        HandleMoreCash();
                    }
                    else if(m_cheapestUpgradeCost <= MonoSingleton<Kitty>.Instance.GetKittyAmount())
                    {
                        m_hand.gameObject.SetActive(true);
                        m_handTransform.position = MonoSingleton<Kitty>.Instance.transform.position;
                        m_hand.PlayAnimation(ANIM_HANDTAPCENTERED);
						m_tuts[1].SetActive(true);
                        m_activeTutorial++;
                        return;
                    }
                }
                    break;
            }
        }
    }

    private void HandleUpdatedUpgrades()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        // We only need to update the cheapest upgrade while the tutorial for our passive tutorial is enabled
        if (m_upgradesBought <= settings.gameplaySettings.tutorialSettings.passiveOffUpgrades)
        {
            // Uses <=, one purchase past Update's < test, so the cost still refreshes when the
            // count equals the threshold.
            m_cheapestUpgradeId = (int)ScriptableUpgrade.Type.CANNON;
            m_cheapestUpgradeCost = m_upgrades.GetCost(ScriptableUpgrade.Type.CANNON, 1);
            // Only a strictly lower cost replaces the current best, so ties keep the lower index,
            // e.g. two upgrades at 20 pick the first one scanned.
            for (int i = (int)ScriptableUpgrade.Type.CANNON + 1; i < 8; i++)
            {
                ulong cost = m_upgrades.GetCost((ScriptableUpgrade.Type)i, 1);
                if (cost < m_cheapestUpgradeCost)
                {
                    m_cheapestUpgradeId = i;
                    m_cheapestUpgradeCost = cost;
                }
            }
        }
    }
}
