// Stand-in for the ad network SDK's placement, handed to the rewarded and clicked events.

public class IronSourcePlacement
{
	private readonly string m_placementName;

	public IronSourcePlacement(string placementName)
	{
		m_placementName = placementName;
	}

	public string getPlacementName()
	{
		return m_placementName;
	}
}
