using Core.Utils;
using UnityEngine;

/// <summary>
/// A ball fired from a cannon; it shakes each pin it touches.
/// </summary>
public class BallStandard : BaseBehaviour
{
	private Rigidbody2D m_rigidBody;
	// The bounce multiplier already in the ball's speed, so a hit applies only its change.
	private float m_bounce = 1f;

	protected override void Awake()
	{
		base.Awake();
		m_rigidBody = GetComponent<Rigidbody2D>();
	}

	public void Configure(float sizeMultiplier)
	{
		transform.localScale = Vector3.one * (sizeMultiplier * BiggerBalls.GetSizeMultiplier());
	}

	public Rigidbody2D GetRigidBody()
	{
		return m_rigidBody;
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		Pin pin = coll.gameObject.GetComponent<Pin>();
		if (pin != null)
		{
			pin.PlayHitAnimation();
		}
		float bounce = BouncyBalls.GetBounceMultiplier();
		m_rigidBody.velocity *= bounce / m_bounce;
		m_bounce = bounce;
	}
}
