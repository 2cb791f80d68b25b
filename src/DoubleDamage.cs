/// <summary>
/// The double damage power-up: hits deal twice the damage while it runs.
/// </summary>
public class DoubleDamage : PowerUpEffect
{
	private static bool s_active;

	public static int GetDamageMutliplier()
	{
		return s_active ? 2 : 1;
	}

	protected override ScriptablePowerUp.Type GetPowerUpType()
	{
		return ScriptablePowerUp.Type.DOUBLE_DAMAGE;
	}

	protected override void Activate(bool active)
	{
		s_active = active;
	}
}
