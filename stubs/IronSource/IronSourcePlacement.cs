// Stand-in for the ad network SDK's placement, handed to the rewarded and clicked events.

public class IronSourcePlacement
{
}
