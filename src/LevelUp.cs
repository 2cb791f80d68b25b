/*
 * Banner that, each time it is enabled, shows the current level from LevelManager, plays its
 * level-up animation and deactivates itself when that animation completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;
using Core.Utils;

public class LevelUp : BaseBehaviour
{
	private const string ANIM_LEVELUP = "LevelUp";
	private const string ANIM_DEFAULT = "Default";

	[SerializeField] private Text m_levelUI = null;
	[SerializeField] private UIAnimator m_animator = null;

	protected override void OnEnable()
	{
		base.OnEnable();
		int level = MonoSingleton<LevelManager>.Instance.GetLevel();
		m_levelUI.text = level.ToString();
		m_animator.PlayAnimation(ANIM_LEVELUP, () => { gameObject.SetActive(false); });
	}
}
