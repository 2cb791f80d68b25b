/*
 * Countdown bar for one active power-up. Configure starts it at the power-up's duration, and
 * Update counts down and shrinks the fill. At zero the bar announces the power-up as ended,
 * removes itself from its PowerUps owner and is destroyed. The countdown pauses while any ad or
 * cross-promotion ad is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Core.Localisation;
using Core.Events;

public class PowerUpBar : BaseBehaviour
{
	[SerializeField] private Text m_time;
	[SerializeField] private Image m_fill;
	[SerializeField] private RawImage m_icon;

	private ScriptablePowerUp.Type m_type;
	private PowerUps m_powerUps;
	private float m_timer;
	private float m_startTime;
	private bool m_pauseTimer;

	protected override void Start ()
	{
		base.Start ();
		AdEvents.AdStartedShow += HandleAdStarted;
		AdEvents.AdShown += HandleAdShown;
		AdEvents.CrossPromotionAdStartedShow += HandleAdStarted;
		AdEvents.CrossPromotionAdShown += HandleAdShown;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The ad events are static, so handlers are removed here to stop them reaching a destroyed
		// bar.
		AdEvents.AdStartedShow -= HandleAdStarted;
		AdEvents.AdShown -= HandleAdShown;
		AdEvents.CrossPromotionAdStartedShow -= HandleAdStarted;
		AdEvents.CrossPromotionAdShown -= HandleAdShown;
	}

	private void HandleAdStarted()
	{
		m_pauseTimer = true;
	}

	private void HandleAdShown()
	{
		m_pauseTimer = false;
	}

	public void Configure(ScriptablePowerUp powerUp, PowerUps powerUps)
	{
		m_time.text = string.Format(TextManager.Get ("PowerUpBar.CountDown"), powerUp.GetDuration());
		m_type = powerUp.type;
		m_startTime = m_timer = powerUp.GetDuration();
		m_powerUps = powerUps;
		m_icon.texture = powerUp.image;
	}

	protected override void Update()
	{
		base.Update();
		if(!m_pauseTimer)
		{
			m_timer -= Time.deltaTime;
			if(m_timer <= 0)
			{
				GameplayEvents.SendPowerUpActivated (m_type, false);
				m_powerUps.RemoveBar(this);
				Destroy(gameObject);
			}
			else
			{
				m_time.text = ScriptablePowerUpExtensions.GetRemainingTimeAsString((int)m_timer);
				// Fill is remaining time over start time: 15 of 60 seconds left shows a
				// quarter-full bar.
				m_fill.fillAmount = m_timer / m_startTime;
			}
		}
	}

	public void SetTime(float time, float startTime)
	{
		m_timer = time;
		m_startTime = startTime;
	}

	public void AddTime(float time)
	{
		m_timer += time;
		// Extending resets the start time to the new total, so the bar refills: 10 left plus 30
		// gives 40 of 40.
		m_startTime = m_timer;
	}

	public ScriptablePowerUp.Type GetPowerUpType()
	{
		return m_type;
	}

	public int GetRemainingTime()
	{
		return (int)m_timer;
	}

	public int GetStartTime()
	{
		return (int)m_startTime;
	}
}
