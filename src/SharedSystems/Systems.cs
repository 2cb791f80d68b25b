namespace SharedSystems
{
	/// <summary>
	/// The framework's systems, for Core.Debugging.Debugger; the game's own systems
	/// (FalafelSystems.Systems) start at 32, after these.
	/// </summary>
	public enum Systems
	{
		GENERAL = 0,
		SERVER,
		ANALYTICS,
		ADS,
		MARKET,
		SAVE_DATA,
		AUDIO,
		UI
	}
}
