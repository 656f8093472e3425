/*
 * Decides when the first video of a placement may show. It can use played time, availability
 * checks, sessions counted through constructions, or pairs of these. All state lives in
 * PlayerPrefs keyed by placement id, so it persists across runs. The first-ad flag is set once
 * when no keys exist and cleared the first time IsAvailable returns true, after which IsFirstAd
 * stays false.
 */
using UnityEngine;
using System;

namespace Widow.Ads
{
	/// <summary>
	/// VideoInitialAd.
	/// Use PlayerPrefs for debug reasons.
	/// </summary>
	public class VideoInitialAd : MonoBehaviour
	{
		protected static String LAST_TIME_SHOW_PREFS_KEY = "WAM - VideoAdPlacement - InitialAd - LastTimeShow - ";
		protected static String ACTUAL_REQUESTS_PREFS_KEY = "WAM - VideoAdPlacement - InitialAd - ActualRequests - ";
		protected static String ACTUAL_SESSIONS_PREFS_KEY = "WAM - VideoAdPlacement - InitialAd - ActualSessions - ";
		protected static String SHOW_INITIAL_AD = "WAM - VideoAdPlacement - InitialAd - ShowInitialAd - ";

		protected static String MODE = "mode";
		protected static String SECONDS = "seconds";
		protected static String REQUESTS = "requests";
		protected static String SESSIONS = "sessions";

		protected String placementId;
		protected JSONObject json;

		protected VideoInitialAdMode initialAdMode;
		protected int seconds;
		protected int requests;
		protected int sessions;

		public VideoInitialAd(String placementId, JSONObject json)
		{
			this.placementId = placementId;
			this.json = json;
			initialAdMode = (VideoInitialAdMode)this.json[MODE].ToInt();
			seconds = this.json[SECONDS].ToInt();
			requests = this.json[REQUESTS].ToInt();
			sessions = this.json[SESSIONS].ToInt();
			// Seeds only when all three keys are absent; later instances keep the stored values.
			if (!PlayerPrefs.HasKey(LAST_TIME_SHOW_PREFS_KEY + this.placementId) && !PlayerPrefs.HasKey(ACTUAL_REQUESTS_PREFS_KEY + this.placementId) && !PlayerPrefs.HasKey(SHOW_INITIAL_AD + this.placementId))
			{
				PlayerPrefs.SetFloat(LAST_TIME_SHOW_PREFS_KEY + this.placementId, PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME));
				PlayerPrefs.SetInt(ACTUAL_REQUESTS_PREFS_KEY + this.placementId, 0);
				PlayerPrefs.SetInt(SHOW_INITIAL_AD + this.placementId, 1);
			}
			// The session count is 0 on the first construction ever and rises by one on each later
			// one. Example: with sessions 2, IsAvailable can pass in SESSIONS mode from the third
			// construction on.
			PlayerPrefs.SetInt(ACTUAL_SESSIONS_PREFS_KEY + this.placementId, (!PlayerPrefs.HasKey(ACTUAL_SESSIONS_PREFS_KEY + this.placementId) ? 0 : PlayerPrefs.GetInt(ACTUAL_SESSIONS_PREFS_KEY + this.placementId) + 1));
		}

		/// <summary>
		/// GetJson.
		/// </summary>
		public JSONObject GetJson()
		{
			return json;
		}

		/// <summary>
		/// GetInitialAdMode.
		/// </summary>
		public VideoInitialAdMode GetInitialAdMode()
		{
			return initialAdMode;
		}

		/// <summary>
		/// GetSeconds.
		/// </summary>
		public int GetSeconds()
		{
			return seconds;
		}

		/// <summary>
		/// GetRequests.
		/// </summary>
		public int GetRequests()
		{
			return requests;
		}

		/// <summary>
		/// GetSessions.
		/// </summary>
		public int GetSessions()
		{
			return sessions;
		}

		/// <summary>
		/// IsFirstAd.
		/// </summary>
		public bool IsFirstAd()
		{
			// Any stored value other than 1 counts as not first.
			return PlayerPrefs.GetInt(SHOW_INITIAL_AD + placementId) == 1;
		}

		/// <summary>
		/// IsAvailable.
		/// </summary>
		public bool IsAvailable()
		{
			// The request is counted before the check, so with requests 3 the third call sees 3
			// and passes.
			PlayerPrefs.SetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId, PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) + 1);
			bool isAvailable = false;
			switch (initialAdMode)
			{
				case VideoInitialAdMode.TIME:
					// Time is measured from the played time stored when the keys were first
					// seeded; that stored time is not updated later.
					isAvailable = PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME) >= PlayerPrefs.GetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId) + GetSeconds();
				break;
				case VideoInitialAdMode.REQUESTS:
					isAvailable = PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) >= GetRequests();
				break;
				case VideoInitialAdMode.SESSIONS:
					isAvailable = PlayerPrefs.GetInt(ACTUAL_SESSIONS_PREFS_KEY + placementId) >= GetSessions();
				break;
				case VideoInitialAdMode.TIME_AND_REQUESTS:
					// The negated less-than is the same as the count being at least requests.
					isAvailable = PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME) >= PlayerPrefs.GetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId) + GetSeconds() && !(PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) < GetRequests());
				break;
				case VideoInitialAdMode.TIME_OR_REQUESTS:
					isAvailable = PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME) >= PlayerPrefs.GetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId) + GetSeconds() || !(PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) < GetRequests());
				break;
				case VideoInitialAdMode.SESSIONS_AND_REQUESTS:
					isAvailable = PlayerPrefs.GetInt(ACTUAL_SESSIONS_PREFS_KEY + placementId) >= GetSessions() && !(PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) < GetRequests());
				break;
				case VideoInitialAdMode.SESSIONS_OR_REQUESTS:
					isAvailable = PlayerPrefs.GetInt(ACTUAL_SESSIONS_PREFS_KEY + placementId) >= GetSessions() || !(PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) < GetRequests());
				break;
			}

			// Clearing the flag ends the initial-ad phase; a mode matching no case leaves
			// isAvailable false and the flag set.
			if (isAvailable)
			{
				PlayerPrefs.SetInt(SHOW_INITIAL_AD + placementId, 0);
			}
			return isAvailable;
		}
	}
}
