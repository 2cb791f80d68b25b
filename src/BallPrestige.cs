using Core.Utils;
using UnityEngine;

/// <summary>
/// A prestige ball: it hits pins with its own power and shakes each pin it touches.
/// </summary>
public class BallPrestige : BaseBehaviour
{
	private int m_power;

	public void Configure(int power)
	{
		m_power = power;
	}

	public int GetPower()
	{
		return m_power;
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		Pin pin = coll.gameObject.GetComponent<Pin>();
		if (pin != null)
		{
			pin.PlayHitAnimation();
		}
	}
}
