/*
 * Limits how often a video placement may show, using played time, a count of availability checks,
 * or both, as the mode in its JSON chooses. With sessionReset set, the last-show time and request
 * count live in fields and start over with every new instance. Otherwise they live in PlayerPrefs,
 * keyed by placement id, and persist. IsAvailable both answers and, on a yes, resets the counters,
 * so each call acts as a request to show.
 */
using UnityEngine;
using System;

namespace Widow.Ads
{
	/// <summary>
	/// VideoFrequencyCap.
	/// Use PlayerPrefs for debug reasons.
	/// </summary>
	public class VideoFrequencyCap
	{
		protected static String LAST_TIME_SHOW_PREFS_KEY = "WAM - VideoAdPlacement - FrequencyCap - LastTimeShow - ";
		protected static String ACTUAL_REQUESTS_PREFS_KEY = "WAM - VideoAdPlacement - FrequencyCap - ActualRequests - ";

		protected static String SESSION_RESET = "sessionReset";
		protected static String MODE = "mode";
		protected static String SECONDS = "seconds";
		protected static String REQUESTS = "requests";

		protected JSONObject json;
		protected String placementId;
		protected bool sessionReset;
		protected VideoFrequencyCapMode frequencyCapMode;
		protected int seconds;
		protected int requests;
		protected float lastTimeShow;
		protected int actualRequests;

		public VideoFrequencyCap(String placementId, JSONObject json)
		{
			this.placementId = placementId;
			this.json = json;
			sessionReset = this.json[SESSION_RESET].ToBool();
			// The mode comes from a JSON integer cast to the enum; a value matching no case makes
			// IsAvailable always return false.
			frequencyCapMode = (VideoFrequencyCapMode)this.json[MODE].ToInt();
			seconds = this.json[SECONDS].ToInt();
			requests = this.json[REQUESTS].ToInt();
			if (sessionReset)
			{
				// Starting from the current played time means the first TIME check waits the full
				// interval.
				lastTimeShow = PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME);
				actualRequests = 0;
			} else
			{
				// Seeds stored values only when neither key exists, so persisted counters survive
				// new instances.
				if (!PlayerPrefs.HasKey(LAST_TIME_SHOW_PREFS_KEY + this.placementId) && !PlayerPrefs.HasKey(ACTUAL_REQUESTS_PREFS_KEY + this.placementId))
				{
					PlayerPrefs.SetFloat(LAST_TIME_SHOW_PREFS_KEY + this.placementId, PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME));
					PlayerPrefs.SetInt(ACTUAL_REQUESTS_PREFS_KEY + this.placementId, 0);
				}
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
		/// GetSessionReset.
		/// </summary>
		public bool GetSessionReset()
		{
			return sessionReset;
		}

		/// <summary>
		/// GetMode.
		/// </summary>
		public VideoFrequencyCapMode GetMode()
		{
			return frequencyCapMode;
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
		/// IsAvailable.
		/// </summary>
		public bool IsAvailable()
		{
			switch (frequencyCapMode)
			{
				case VideoFrequencyCapMode.TIME:
					if (!sessionReset)
					{
						// Example: with seconds 60 and the last show at 100, played time 150 fails
						// since 150 < 160, while 170 passes and becomes the new last show.
						if (PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME) >= PlayerPrefs.GetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId) + GetSeconds())
						{
							PlayerPrefs.SetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId, PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME));
							return true;
						}
					} else
					{
						if (PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME) >= lastTimeShow + GetSeconds())
						{
							// Only the in-memory field changes, so the next instance starts again
							// from the current played time.
							lastTimeShow = PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME);
							return true;
						}
					}
					return false;
				case VideoFrequencyCapMode.REQUESTS:
					if (sessionReset)
					{
						// Every call counts as one request, whether or not it is granted.
						actualRequests += 1;
					} else
					{
						PlayerPrefs.SetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId, PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) + 1);
					}
					// Example: with requests 3 and a count starting at 0, calls one and two return
					// false; call three reaches 3, returns true and resets the count to 0.
					if (GetRequests() <= (!sessionReset ? PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) : actualRequests))
					{
						if (sessionReset)
						{
							actualRequests = 0;
						} else
						{
							PlayerPrefs.SetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId, 0);
						}
						return true;
					}
					return false;
				case VideoFrequencyCapMode.TIME_AND_REQUESTS:
					// The count keeps rising on calls where the time condition fails, so it can be
					// well past the limit by the time enough time has passed.
					if (sessionReset)
					{
						actualRequests += 1;
					} else
					{
						PlayerPrefs.SetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId, PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) + 1);
					}
					if (!sessionReset)
					{
						if (PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME) >= PlayerPrefs.GetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId) + GetSeconds())
						{
							// Both limits must hold; on success both the count and the last-show
							// time restart.
							if (GetRequests() <= (!sessionReset ? PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) : actualRequests))
							{
								PlayerPrefs.SetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId, 0);
								PlayerPrefs.SetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId, PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME));
								return true;
							}
						}
					} else
					{
						if (PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME) >= lastTimeShow + GetSeconds())
						{
							if (GetRequests() <= (!sessionReset ? PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) : actualRequests))
							{
								lastTimeShow = PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME);
								actualRequests = 0;
								return true;
							}
						}
					}
					return false;
				case VideoFrequencyCapMode.TIME_OR_REQUESTS:
					if (sessionReset)
					{
						actualRequests += 1;
					} else
					{
						PlayerPrefs.SetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId, PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) + 1);
					}
					if (!sessionReset)
					{
						// Either limit is enough; success restarts both the time and the count.
						if (PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME) >= PlayerPrefs.GetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId) + GetSeconds() || GetRequests() <= (!sessionReset ? PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) : actualRequests))
						{
							PlayerPrefs.SetFloat(LAST_TIME_SHOW_PREFS_KEY + placementId, PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME));
							PlayerPrefs.SetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId, 0);
							return true;
						}
					} else
					{
						if (PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME) >= lastTimeShow + GetSeconds() || GetRequests() <= (!sessionReset ? PlayerPrefs.GetInt(ACTUAL_REQUESTS_PREFS_KEY + placementId) : actualRequests))
						{
							lastTimeShow = PlayerPrefs.GetFloat(Ads.TOTAL_PLAYED_TIME);
							actualRequests = 0;
							return true;
						}
					}
					return false;
				default:
					return false;
			}
		}
	}
}
