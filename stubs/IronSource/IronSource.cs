// Stand-in for the ad network SDK's entry point: the static Agent the game calls.
// The agent itself is AdNetworkAgent (this folder).

public class IronSource
{
	private static AdNetworkAgent s_agent = new AdNetworkAgent();

	public static AdNetworkAgent Agent
	{
		get { return s_agent; }
	}

	/// <summary>
	/// A fresh agent: work scheduled by the old one is dropped.
	/// </summary>
	internal static void ResetAgent()
	{
		s_agent = new AdNetworkAgent();
	}
}
