using Core.Utils;

namespace UI
{
	/// <summary>
	/// Base of the game's screens.
	/// </summary>
	public class Screen : BaseBehaviour
	{
	}
}
