namespace Widow.Ads
{
	/// <summary>
	/// initialAd "mode" of a video placement; the ad data gives the number.
	/// </summary>
	public enum VideoInitialAdMode
	{
		TIME,
		REQUESTS,
		SESSIONS,
		TIME_AND_REQUESTS,
		TIME_OR_REQUESTS,
		SESSIONS_AND_REQUESTS,
		SESSIONS_OR_REQUESTS
	}
}
