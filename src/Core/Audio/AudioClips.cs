namespace Core.Audio
{
	/// <summary>
	/// The game's sound effects; AudioManager loads each from Resources/Audio/ by this name.
	/// </summary>
	public enum AudioClips
	{
		BUTTON_BACK,
		BUTTON_POSITIVE,
		CANNON_FIRE,
		COLLECT_MONEY,
		DOUBLE_MONEY,
		LEVEL_UP,
		PRESTIGE,
		SWITCH_TAB
	}
}
