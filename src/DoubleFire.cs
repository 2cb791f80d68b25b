/// <summary>
/// The double fire power-up: twice the balls a shot while it runs.
/// </summary>
public class DoubleFire : PowerUpEffect
{
	private static bool s_active;

	public static int GetBallMutliplier()
	{
		return s_active ? 2 : 1;
	}

	protected override ScriptablePowerUp.Type GetPowerUpType()
	{
		return ScriptablePowerUp.Type.DOUBLE_FIRE;
	}

	protected override void Activate(bool active)
	{
		s_active = active;
	}
}
