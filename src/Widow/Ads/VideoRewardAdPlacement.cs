/*
 * Holds one rewarded-video placement parsed from JSON. Unlike the plain video placement, it has no
 * initial-ad gate: the frequency cap is built in the constructor and IsAvailable defers to it
 * directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Widow.Ads
{
	/// <summary>
	/// VideoRewardAdPlacement.
	/// </summary>
	public class VideoRewardAdPlacement
	{
		protected JSONObject json;
		protected String placementId;
		protected bool mustShow;
		protected VideoRewardFrequencyCap videoRewardFrequencyCap;
		protected List<AdNetworkPriority> adNetworkPriorities;

		protected static String PLACEMENT_ID = "placementId";
		protected static String SHOW = "show";
		protected static String FREQUENCY_CAP = "frequencyCap";
		protected static String AD_NETWORK_PRIORITY = "adNetworkPriority";

		public VideoRewardAdPlacement(JSONObject json)
		{
			this.json = json;
			placementId = this.json[PLACEMENT_ID].ToStringUnquoted();
			mustShow = this.json[SHOW].ToBool();
			// Building the cap seeds its stored counters for this placement if none exist yet.
			videoRewardFrequencyCap = new VideoRewardFrequencyCap(placementId, this.json[FREQUENCY_CAP]);
			adNetworkPriorities = new List<AdNetworkPriority>();
			for (int i = 0; i < this.json[AD_NETWORK_PRIORITY].Count; i++)
			{
				// Adds one AdNetworkPriority per array element, in order; an empty array leaves
				// the list empty.
				adNetworkPriorities.Add(new AdNetworkPriority(this.json[AD_NETWORK_PRIORITY][i]));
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
		/// GetPlacementId.
		/// </summary>
		public String GetPlacementId()
		{
			return placementId;
		}

		/// <summary>
		/// MustShow.
		/// </summary>
		public bool MustShow()
		{
			return mustShow;
		}

		/// <summary>
		/// GetVideoFrequencyCap.
		/// </summary>
		public VideoRewardFrequencyCap GetVideoFrequencyCap()
		{
			return videoRewardFrequencyCap;
		}

		/// <summary>
		/// GetAdNetworkPriorites.
		/// </summary>
		public List<AdNetworkPriority> GetAdNetworkPriorities()
		{
			return adNetworkPriorities;
		}

		/// <summary>
		/// IsAvailable.
		/// </summary>
		public bool IsAvailable()
		{
			// A true result has already counted this show against the daily limit and reset the
			// spacing timer.
			return videoRewardFrequencyCap.IsAvailable();
		}
	}
}
