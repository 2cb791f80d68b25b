/// <summary>
/// Shop cell for one power-up; a press (its prefab's button) asks PowerUps for it.
/// </summary>
public class PowerUpCell : BaseItemCell
{
	private ScriptablePowerUp m_powerUp;
	private PowerUps m_powerUps;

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
