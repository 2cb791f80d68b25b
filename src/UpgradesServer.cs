using FalafelServerObjects;
using EvrarioServer;

/// <summary>
/// Fetches the upgrade definitions. The last reply, when there is one, is handed over at once as
/// cached; the fresh reply follows when it arrives.
/// </summary>
public class UpgradesServer
{
	public interface IDelegate
	{
		void GotUpgrades(FalafelUpgrade[] upgrades, bool cached);
	}

	private const string UPGRADES_ENDPOINT = "upgrades/get";
	private const string REQUEST = "{}";

	private IDelegate m_delegate;

	public UpgradesServer(IDelegate del)
	{
		m_delegate = del;
	}

	public void RequestUpgrades()
	{
		string cached;
		if (FalafelServer.Instance.TryGetCachedReply(UPGRADES_ENDPOINT, REQUEST, -1, out cached))
		{
			m_delegate.GotUpgrades(ReadUpgrades(cached), true);
		}

		FalafelServer.Instance.SendRequest(UPGRADES_ENDPOINT, REQUEST, reply =>
		{
			m_delegate.GotUpgrades(ReadUpgrades(reply), false);
		}, null);
	}

	private static FalafelUpgrade[] ReadUpgrades(string reply)
	{
		ResponseObjectHandler objHandler = new ResponseObjectHandler(reply);
		FalafelUpgrade[] upgrades = new FalafelUpgrade[objHandler.GetNumHits()];
		for (int i = 0; i < upgrades.Length; i++)
		{
			upgrades[i] = objHandler.GetHitFromIndex<FalafelUpgrade>(i);
		}
		return upgrades;
	}
}
