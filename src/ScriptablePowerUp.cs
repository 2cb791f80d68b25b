/*
 * Asset describing a power-up type. Sorting compares the values GetOrder returns for the two
 * items.
 */
using UnityEngine;

[CreateAssetMenu]
public class ScriptablePowerUp : ScriptableItemBase, System.IComparable<ScriptablePowerUp>
{
	public string rewardPlacement;

	public enum Type
	{
		IAP_DOUBLE_REVENUE,
		MAKE_IT_RAIN,
		BOUNCY_BALLS,
		DOUBLE_FIRE,
		DOUBLE_PROFIT,
		DOUBLE_DAMAGE,
		BIGGER_BALLS,
		/// <summary>
		/// NUM_OF follows the real types and gives their count.
		/// </summary>
		NUM_OF
	}

	public Type type;
	public Sprite border;

	public int CompareTo(ScriptablePowerUp otherLevel)
	{
		return this.GetOrder().CompareTo(otherLevel.GetOrder());
	}
}
