using Core.Utils;

namespace Core.XP
{
	/// <summary>
	/// Experience manager; the game only touches it at boot.
	/// </summary>
	public class XPManager : MonoSingleton<XPManager>
	{
	}
}
