/*
 * A circular target with a random colour and, once Configure has run, a level-scaled power and a
 * random radius. Each ball leaving contact removes power and pays the removed amount into the
 * Kitty. At zero the pin reports itself to Gameplay and is destroyed. Configure sets m_gameplay,
 * which collisions need. One second after Start, a configured pin lying partly outside the
 * gameplay safe area is removed the same way. PlayHitAnimation starts a timed scale and colour
 * flash that Update runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Core.Utils;

public class Pin : BaseBehaviour
{
	#region VibrationSettings
	[System.Serializable]
	private class VibrationSettings
	{
		public float duration = 0.0f;
		public float frequency = 0.0f;
		public AnimationCurve scale = null;
		public Color[] colours = new Color[0];
	}
	#endregion
	[SerializeField] private Text m_powerUI;
	[SerializeField] private CircleCollider2D m_collider;
	[SerializeField] private VibrationSettings m_vibrationSettings;
	[SerializeField] private Color[] m_colours;

	private Image m_image;
    private int m_power;
	private float m_radius;
	private Gameplay m_gameplay;
	private bool m_isVibrating;
	private float m_vibrationTimer;

	public float GetRadius()
	{
		return m_radius;
	}

	protected override void Awake()
	{
		base.Awake();
		Color colour = m_colours[Random.Range(0, m_colours.Length)];
		m_image = GetComponent<Image>();
		m_image.color = colour;
		m_powerUI.color = colour;

		// Slot 0 of the vibration colours is the resting colour, so it takes this pin's random
		// colour, and the flash cycles through the other slots.
		m_vibrationSettings.colours[0] = colour;
	}

	protected override void Start()
	{
		base.Start();
		StartCoroutine(CheckInSafeArea());
	}

	IEnumerator CheckInSafeArea()
	{
		yield return new WaitForSeconds(1f);
		if(m_gameplay != null)
		{
			RectTransform safeArea = m_gameplay.GetPinSafeArea();
			// The local position is treated as relative to the safe area's centre, and the whole
			// circle must fit inside half the width and half the height.
			if(transform.localPosition.x + m_radius > safeArea.rect.width * 0.5f
				|| transform.localPosition.x - m_radius < -safeArea.rect.width * 0.5f)
			{
				m_gameplay.PinDestroyed(this);
				Destroy(gameObject);
			}
			if(transform.localPosition.y + m_radius > safeArea.rect.height * 0.5f
				|| transform.localPosition.y - m_radius < -safeArea.rect.height * 0.5f)
			{
				m_gameplay.PinDestroyed(this);
				Destroy(gameObject);
			}
		}
	}

	public void Configure(Gameplay gameplay)
	{
		m_gameplay = gameplay;
		int level = LevelManager.Instance.GetLevel();
		FalafelServerObjects.FalafelGameSettings gameSettings = FalafelGameSettingsManager.Instance.GetGameSettings();
		FalafelServerObjects.FalafelGameSettings.GameplaySettings.PinSettings pinSettings = gameSettings.gameplaySettings.pinSettings;

		// Get the pin power by using the pins settings, then adding on extra power for the current level.
		float pinPowerScalar = Mathf.Pow(pinSettings.pinStrengthScalar, (float)level);
		// Example: a random base of 10 at level 3 with a strength scalar of 1.1 gives 10 × 3 ×
		// 1.331 = 39.93, truncated to 39.
		m_power = (int)(Random.Range(pinSettings.pinMinPower, pinSettings.pinMaxPower) * level * pinPowerScalar);
        m_powerUI.text = Kitty.Instance.GetStringAmount((ulong)m_power);

		m_radius = Random.Range(pinSettings.pinMinRadius, pinSettings.pinMaxRadius);
		((RectTransform)transform).sizeDelta = new Vector2(m_radius * 2, m_radius * 2);
		m_collider.radius = m_radius;
    }

	private void OnCollisionExit2D(Collision2D coll)
    {
        int damage = m_gameplay.GetBallPower();
		damage *= DoubleDamage.GetDamageMutliplier();

        BallPrestige pinPres = coll.gameObject.GetComponent<BallPrestige>();
        if(pinPres != null)
            damage = pinPres.GetPower ();
        // Capping at the remaining power keeps m_power at zero or above and pays only for power
        // actually removed: with 5 left, 8 damage pays 5.
        damage = Mathf.Min(m_power, damage);
		m_power -= damage;
		m_powerUI.text = Kitty.Instance.GetStringAmount((ulong)m_power);
		Kitty.Instance.AddToKitty ((ulong)(damage * DoubleProfit.GetMutliplier() * Kitty.Instance.DoubleRevenueMultiplier()));
        if(m_power <= 0)
        {
            m_gameplay.PinDestroyed(this);
            Destroy(gameObject);
        }
    }

	public void PlayHitAnimation()
	{
		m_isVibrating = true;
		m_vibrationTimer = 0.0f;
	} 

	protected override void Update()
	{
		base.Update();
		CheckVibrate();
	}

	private void CheckVibrate()
	{
		if(m_isVibrating)
		{
			m_vibrationTimer += Time.deltaTime;
			float t = m_vibrationTimer / m_vibrationSettings.duration;

			transform.localScale = Vector3.one * m_vibrationSettings.scale.Evaluate(t);
			
			// Index 0 is skipped while flashing: with frequency 6 and three colours, t = 0.5 gives
			// (1 + 3) % 3 = 1.
			int colourIndex = (1 + (int)(m_vibrationSettings.frequency * t)) % m_vibrationSettings.colours.Length;

			m_powerUI.color = m_vibrationSettings.colours[colourIndex];
			m_image.color = m_vibrationSettings.colours[colourIndex];

			// The flash ends once the timer reaches the duration, after which the else branch
			// restores colour 0 every frame.
			m_isVibrating = m_vibrationTimer < m_vibrationSettings.duration;
		}
		else
		{
			m_powerUI.color = m_vibrationSettings.colours[0];
			m_image.color = m_vibrationSettings.colours[0];
		}
	}
}
