namespace SharedSystems
{
	/// <summary>
	/// The framework's systems, for Core.Debugging.Debugger, which takes only the type; no value
	/// is named.
	/// </summary>
	public enum Systems
	{
	}
}
