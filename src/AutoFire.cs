/*
 * Spawns balls automatically once the auto-fire upgrade has a level above zero. Upgrade events
 * store that level and its upgrade data. Each frame Update adds the elapsed time to a timer, asks
 * Gameplay to spawn a ball once the timer passes the level's delay, resets the timer, and draws
 * the fraction reached on the fill bar.
 */
using UnityEngine;
using Core.Utils;
using FalafelServerObjects;

public class AutoFire : BaseUpgrade
{
    [SerializeField]
    private Gameplay m_gameplay;
    [SerializeField]
    private FillBar m_fillBar;

    private FalafelUpgrade.UpgradeLevel m_currentUpgrade;
    private int m_autoFireLevel;
    private float m_timer;

	protected override void Awake()
	{
		base.Awake();
        // The bar starts hidden; HandleUpgradePurchased shows it only for a level above zero.
        m_fillBar.gameObject.SetActive(false);
    }

	public float GetRate()
    {
        // At level 0 this returns 0 without reading the stored upgrade, which may not be set yet.
        return m_autoFireLevel == 0 ? 0f : m_currentUpgrade.parameters.delay;
    }

    protected override void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        if (type == ScriptableUpgrade.Type.AUTO_FIRE)
        {
            m_fillBar.gameObject.SetActive(level > 0);
            m_autoFireLevel = level;
            m_currentUpgrade = upgrade;
        }
    }

    protected override void Update()
    {
        base.Update();

        // While CurrentTutorial() returns 2 the timer is frozen, not reset, so it resumes from
        // where it stopped.
        if (m_autoFireLevel > 0 && Core.Utils.MonoSingleton<FTUE>.Instance.CurrentTutorial() != 2)
        {
            m_timer += Time.deltaTime;

            float delay = m_currentUpgrade.parameters.delay;
            if (m_timer > delay)
            {
                m_gameplay.SpawnBall();
                m_timer = 0;
            }
            // Example: with a delay of 2 and a timer of 0.5, a quarter of the bar is filled.
            m_fillBar.UpdateFillBar(m_timer / delay);
        }
    }
}
