// Stand-in for the Unity engine: StandIn.Reset's part that empties the other stand-ins' records
// (the server, the app store, the ad network and the attribution SDK) between tests.
namespace UnityEngine
{
	public static partial class StandIn
	{
		static partial void ResetStandIns()
		{
			GameServer.Backend.ResetStandIn();
			UnityEngine.Purchasing.StoreStandIn.ResetStandIn();
			IronSourceStandIn.ResetStandIn();
			AppsFlyer.ResetStandIn();
		}
	}
}
