/*
 * Caps rewarded videos per placement by a minimum gap of played time and a daily count, both kept
 * in PlayerPrefs so they persist across runs. The calendar day is stored as Year*10000 + Month*100
 * + Day, an integer that grows each day, so comparing it detects a new day.
 */
using UnityEngine;
using System;

namespace Widow.Ads
{
	/// <summary>
	/// VideoRewardFrequencyCap.
	/// Use PlayerPrefs for debug reasons.
	/// </summary>
	public class VideoRewardFrequencyCap
	{
		protected static String ACTUAL_AMOUNT_PREFS_KEY = "WAM - VideoRewardAdPlacement - FrequencyCap - DailyLimit - ActualAmount - ";
		protected static String ACTUAL_DAY_PREFS_KEY = "WAM - VideoRewardAdPlacement - FrequencyCap - DailyLimit - ActualDay - ";
		protected static String LAST_TIME_SHOW_PREFS_KEY = "WAM - VideoRewardAdPlacement - FrequencyCap - TimeBetweenAds - LastTimeShow - ";
		protected static String DAILY_LIMIT = "dailyLimit";
		protected static String TIME_BETWEEN_ADS = "timeBetweenAds";

		protected JSONObject json;
		protected String placementId;
		protected int dailyLimit;
		protected int timeBetweenAds;

		public VideoRewardFrequencyCap(String placementId, JSONObject json)
		{
			this.json = json;
			this.placementId = placementId;
			dailyLimit = this.json[DAILY_LIMIT].ToInt();
			timeBetweenAds = this.json[TIME_BETWEEN_ADS].ToInt();
			if (!PlayerPrefs.HasKey(ACTUAL_AMOUNT_PREFS_KEY + this.placementId) && 
				!PlayerPrefs.HasKey(ACTUAL_DAY_PREFS_KEY + this.placementId) && 
				!PlayerPrefs.HasKey(LAST_TIME_SHOW_PREFS_KEY + this.placementId))
			{
				PlayerPrefs.SetInt(ACTUAL_AMOUNT_PREFS_KEY + this.placementId, 0);
				PlayerPrefs.SetInt(ACTUAL_DAY_PREFS_KEY + this.placementId, DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day);
				// Setting the last show to 0 lets the first check pass as soon as played time
				// exceeds timeBetweenAds.
				PlayerPrefs.SetFloat(LAST_TIME_SHOW_PREFS_KEY + this.placementId, 0);
			}
		}

		/// <summary>
		/// GetJson.
		/// </summary>
		public JSONObject GetJson()
		{
			return json;
		}

		/// <summary>
		/// GetDailyLimit.
		/// </summary>
		public int GetDailyLimit()
		{
			return dailyLimit;
		}

		/// <summary>
		/// GetTimeBetweenAds.
		/// </summary>
		public int GetTimeBetweenAds()
		{
			return timeBetweenAds;
		}

		/// <summary>
		/// IsAvailable.
		/// </summary>
		public bool IsAvailable()
		{
			// The gap must be strictly greater than timeBetweenAds; a played time exactly at the
			// boundary is refused.
			if (PlayerPrefs.GetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId) + timeBetweenAds < PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME))
			{
				// A stored day earlier than today starts a new count at 1 for this grant.
				if (PlayerPrefs.GetInt(ACTUAL_DAY_PREFS_KEY + placementId) < DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day)
				{
					PlayerPrefs.SetInt(ACTUAL_AMOUNT_PREFS_KEY + placementId, 1);
					PlayerPrefs.SetInt(ACTUAL_DAY_PREFS_KEY + placementId, DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day);
					PlayerPrefs.SetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId, PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME));
					return true;
				} else
				{
					// Example with dailyLimit 3 on the seeding day: counts 0, 1 and 2 are granted
					// and become 3, and the next check fails until the day changes. A stored day
					// later than today matches neither branch and returns false.
					if (PlayerPrefs.GetInt(ACTUAL_DAY_PREFS_KEY + placementId) == DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day && PlayerPrefs.GetInt(ACTUAL_AMOUNT_PREFS_KEY + placementId) < dailyLimit)
					{
						PlayerPrefs.SetInt(ACTUAL_AMOUNT_PREFS_KEY + placementId, PlayerPrefs.GetInt(ACTUAL_AMOUNT_PREFS_KEY + placementId) + 1);
						PlayerPrefs.SetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId, PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME));
						return true;
					}
				}
			}
			return false;
		}
	}
}
