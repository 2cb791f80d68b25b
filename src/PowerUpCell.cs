using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop cell for one power-up; a press asks PowerUps for it.
/// </summary>
public class PowerUpCell : BaseItemCell
{
	[SerializeField]
	private Button m_button;

	private ScriptablePowerUp m_powerUp;
	private PowerUps m_powerUps;

	protected override void Awake()
	{
		base.Awake();
		m_button.onClick.AddListener(OnPressed);
	}

	public void Configure(ScriptablePowerUp powerUp, PowerUps powerUps)
	{
		Configure(powerUp);
		m_powerUp = powerUp;
		m_powerUps = powerUps;
	}

	public ScriptablePowerUp.Type GetPowerUpType()
	{
		return m_powerUp.type;
	}

	public void OnPressed()
	{
		m_powerUps.PowerUpPressed(m_powerUp);
	}
}
