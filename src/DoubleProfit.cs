using Core.Utils;

/// <summary>
/// The double profit power-up: hits pay twice while it runs, and the kitty's multiplier shows it.
/// </summary>
public class DoubleProfit : PowerUpEffect
{
	private static bool s_active;

	public static int GetMutliplier()
	{
		return s_active ? 2 : 1;
	}

	protected override ScriptablePowerUp.Type GetPowerUpType()
	{
		return ScriptablePowerUp.Type.DOUBLE_PROFIT;
	}

	protected override void Activate(bool active)
	{
		s_active = active;
		MonoSingleton<Kitty>.Instance.SetMultiplierGraphic();
	}
}
