using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Base of the components that request data from the server (Upgrades); adds nothing to
	/// BaseBehaviour.
	/// </summary>
	public class RequestBaseBehaviour : BaseBehaviour
	{
	}
}
