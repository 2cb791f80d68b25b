namespace Evrario
{
	/// <summary>
	/// One cross-promotion campaign as the server lists it: another app to advertise, in the
	/// slots named by locations (CrossPromotionLocations values).
	/// </summary>
	[System.Serializable]
	public class CrossPromotionCampaign
	{
		public string[] locations;
		public string targetURL;
		public string appName;
	}
}
