namespace Widow.Ads
{
	/// <summary>
	/// The ad networks Ads can show on; the ad data names one by its number.
	/// </summary>
	public enum AdNetworks
	{
		UnityAds
	}
}
