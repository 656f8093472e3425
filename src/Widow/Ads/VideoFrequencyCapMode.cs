namespace Widow.Ads
{
	/// <summary>
	/// frequencyCap "mode" of a video placement; the ad data gives the number.
	/// </summary>
	public enum VideoFrequencyCapMode
	{
		TIME,
		REQUESTS,
		TIME_AND_REQUESTS,
		TIME_OR_REQUESTS
	}
}
