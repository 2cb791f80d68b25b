using System;
using Core.Utils;
using FalafelServerObjects;
using UnityEngine;

/// <summary>
/// Fires balls from its spout along its direction. With a movement upgrade the direction sweeps
/// from side to side by the upgrade's amount in degrees.
/// </summary>
public class Cannon : BaseBehaviour
{
	private const float SWEEP_PERIOD = 2f;

	[SerializeField]
	private RectTransform m_spout;
	[SerializeField]
	private Vector2 m_direction = new Vector2(0f, 1f);

	private FalafelUpgrade.UpgradeLevel m_upgrade;
	private float m_timer;

	public void SetUpgrade(FalafelUpgrade.UpgradeLevel upgrade)
	{
		m_upgrade = upgrade;
	}

	public Vector3 GetSpoutPosition()
	{
		return m_spout.position;
	}

	public Vector2 GetDirection()
	{
		if (m_upgrade == null)
		{
			return m_direction;
		}

		// One full side-to-side sweep every SWEEP_PERIOD seconds.
		float angle = MathF.Sin(m_timer / SWEEP_PERIOD * 2f * Mathf.PI) * m_upgrade.parameters.amount * Mathf.PI / 180f;
		float cos = MathF.Cos(angle);
		float sin = MathF.Sin(angle);
		return new Vector2(m_direction.x * cos - m_direction.y * sin, m_direction.x * sin + m_direction.y * cos);
	}

	protected override void Update()
	{
		base.Update();
		m_timer += Time.deltaTime;
	}
}
