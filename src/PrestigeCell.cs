/*
 * Drives one prestige-ball shop cell. CheckLevel runs on enable, on configure and on each level-up
 * event, and unlocks the button once the player's level reaches the ball's available level and the
 * ball is not owned. Pressing the button plays the purchase animation and then opens a
 * confirmation popup. The popup's callback is ActivatePrestige, which spawns the ball prefab into
 * the given container, marks the cell owned and saves a flag for that ball type.
 */
using Core.Localisation;
using Core.Utils;
using FalafelServerObjects;
using UI;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;

public class PrestigeCell : BaseItemCell
{
	[SerializeField]
	private Text m_buttonText;
	[SerializeField]
	private Button m_button;
	[SerializeField]
	private UIAnimator m_animator;

	private BallPrestige m_ball;
	private ScriptablePrestigeBall m_scriptablePrestigeBall;
	private RectTransform m_ballContainer;
	private bool m_owned;

	private const string ANIM_UPGRADE = "Upgrade";
	private const string ANIM_LOCKED = "Locked";
	private const string ANIM_PURCHASE = "Purchase";

	protected override void Awake()
	{
		base.Awake();
		GameplayEvents.LevelUp += CheckLevel;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameplayEvents.LevelUp -= CheckLevel;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		CheckLevel();
	}

	private void CheckLevel()
	{
		// Until Configure supplies an item this is null, so an early call from OnEnable does
		// nothing.
		if (m_scriptablePrestigeBall != null)
		{
			FalafelGameSettings.PrestigeBallSettings.PrestigeBall settings = m_scriptablePrestigeBall.GetSettings();
			int level = Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevel();
			// An owned ball stays disabled even above the required level, and it plays the locked
			// animation.
			m_button.interactable = level >= settings.availableLevel && !m_owned;
			if (m_button.interactable)
				m_animator.PlayAnimation(ANIM_UPGRADE);
			else
				m_animator.PlayAnimation(ANIM_LOCKED);

			// Once the ball is owned, the label written by ActivatePrestige is kept.
			if (!m_owned)
				m_buttonText.text = string.Format(TextManager.Get("PrestigeBall.Button"), settings.availableLevel);
		}
	}

	public ScriptablePrestigeBall.Type GetBallType()
	{
		return m_scriptablePrestigeBall.type;
	}

	public void Configure(ScriptablePrestigeBall item, RectTransform ballContianer)
	{
		Configure(item);
		m_image.color = Color.white;
		m_scriptablePrestigeBall = item;
		m_ballContainer = ballContianer;
		CheckLevel();
	}

	public void OnPressed()
	{
		// The popup opens only when the purchase animation calls back, not at the moment of the
		// press.
		m_animator.PlayAnimation(ANIM_PURCHASE, ShowPopUp);
		Core.Analytics.Dispatcher.SendEvent("prestige_pressed", "level_number", Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevel());
	}

	private void ShowPopUp()
	{
		PopupPrestige popup = PopupBase.ShowPopup<PopupPrestige>("Prefabs/Popups/PopupPrestige");
		popup.Configure(ActivatePrestige);
	}

	public void ActivatePrestige()
	{
		// Passing false places the prefab by its local layout inside the container rather than
		// keeping its world position.
		m_ball = Instantiate(m_scriptablePrestigeBall.prefab, m_ballContainer, false);
		var settings = m_scriptablePrestigeBall.GetSettings();
		m_ball.Configure(settings.power);
		m_buttonText.text = TextManager.Get("PrestigeBall.Owned");
		m_button.interactable = false;
		m_owned = true;
		SaveDataManager.SetBool("prestige_ball_active_", m_scriptablePrestigeBall.type.ToString(), true);
	}

}
