using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

/// <summary>
/// Builds a prestige cell per prestige ball asset, in the settings' order, and spawns again the
/// balls saved as owned.
/// </summary>
public class PrestigeBalls : BaseBehaviour
{
	[SerializeField]
	private PrestigeCell m_cellPrefab;
	[SerializeField]
	private RectTransform m_cellContainer;
	[SerializeField]
	private RectTransform m_ballContainer;

	protected override void Start()
	{
		base.Start();
		List<ScriptablePrestigeBall> balls = new List<ScriptablePrestigeBall>(Resources.LoadAll<ScriptablePrestigeBall>("PrestigeBalls"));
		balls.Sort();

		for (int i = 0; i < balls.Count; i++)
		{
			PrestigeCell cell = Instantiate(m_cellPrefab, m_cellContainer, false);
			cell.Configure(balls[i], m_ballContainer);

			if (SaveDataManager.GetBool(BucketGameplay.PRESTIGE_BALL_ACTIVE, balls[i].type.ToString(), false))
			{
				cell.ActivatePrestige();
			}
		}
	}
}
