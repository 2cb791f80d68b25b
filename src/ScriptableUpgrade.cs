/*
 * Asset naming an upgrade type; Upgrades loops up to NUM_OF to visit every type.
 */
using UnityEngine;

[CreateAssetMenu]
public class ScriptableUpgrade : ScriptableItemBase
{
	public enum Type
	{
		CANNON,
		BALL_POWER,
		CANNON_MOVEMENT,
		AUTO_FIRE,
		NUM_BALLS_SPAWN,
		BUMPER,
		BUMPER_WIDTH,
		BALL_SIZE,
		NUM_OF
	}

	public Type type;
}
