using Core.Utils;
using UnityEngine;

/// <summary>
/// The make it rain power-up: while it runs every active cannon fires once a second.
/// </summary>
public class MakeItRain : PowerUpEffect
{
	private const float RAIN_INTERVAL = 1f;

	[SerializeField]
	private Gameplay m_gameplay;
	[SerializeField]
	private Cannon[] m_cannons;

	private bool m_active;
	private float m_timer;

	protected override ScriptablePowerUp.Type GetPowerUpType()
	{
		return ScriptablePowerUp.Type.MAKE_IT_RAIN;
	}

	protected override void Activate(bool active)
	{
		m_active = active;
	}

	protected override void Update()
	{
		base.Update();
		if (m_active)
		{
			m_timer += Time.deltaTime;
			if (m_timer >= RAIN_INTERVAL)
			{
				m_timer = 0f;
				for (int i = 0; i < m_cannons.Length; i++)
				{
					if (m_cannons[i].gameObject.activeInHierarchy)
					{
						m_gameplay.SpawnBall(m_cannons[i]);
					}
				}
			}
		}
	}
}
