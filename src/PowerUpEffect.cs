using Core.Utils;

/// <summary>
/// A power-up's effect in the scene: on while GameplayEvents.PowerUpActivated says its power-up runs.
/// </summary>
public abstract class PowerUpEffect : BaseBehaviour
{
	protected abstract ScriptablePowerUp.Type GetPowerUpType();

	protected abstract void Activate(bool active);

	protected override void Awake()
	{
		base.Awake();
		GameplayEvents.PowerUpActivated += HandlePowerUpActivated;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameplayEvents.PowerUpActivated -= HandlePowerUpActivated;
	}

	private void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
	{
		if (type == GetPowerUpType())
		{
			Activate(active);
		}
	}
}
