/*
 * Asset for a prestige ball and the prefab it spawns. Sorting compares the order field of each
 * item's settings, taken from GetSettings.
 */
using UnityEngine;
using FalafelServerObjects;

[CreateAssetMenu]
public class ScriptablePrestigeBall : ScriptableItemBase, System.IComparable<ScriptablePrestigeBall>
{
	public enum Type
	{
		FIRE,
		ENERGY,
		DISCO,
		RAINBOW,
		EYEBALL,
		/// <summary>
		/// NUM_OF follows the real types and gives their count.
		/// </summary>
		NUM_OF
	}

	public Type type;
	public BallPrestige prefab;

	public int CompareTo(ScriptablePrestigeBall other)
	{
		FalafelGameSettings.PrestigeBallSettings.PrestigeBall thisItemSetting = this.GetSettings();
		FalafelGameSettings.PrestigeBallSettings.PrestigeBall otherItemSetting = other.GetSettings();
		return thisItemSetting.order.CompareTo(otherItemSetting.order);
	}
}
