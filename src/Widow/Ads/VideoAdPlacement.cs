/*
 * Holds one video placement parsed from JSON and decides whether it may show now. An initial-ad
 * gate comes first. Only once that gate has opened does a frequency cap take over, and IsAvailable
 * switches between the two.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Widow.Ads
{
	/// <summary>
	/// VideoAdPlacement.
	/// </summary>
	public class VideoAdPlacement
	{
		protected JSONObject json;
		protected String placementId;
		protected bool mustShow;
		protected VideoFrequencyCap videoFrequencyCap;
		protected VideoInitialAd videoInitialAd;
		protected List<AdNetworkPriority> adNetworkPriorities;

		protected static String PLACEMENT_ID = "placementId";
		protected static String SHOW = "show";
		protected static String INITIAL_AD = "initialAd";
		protected static String FREQUENCY_CAP = "frequencyCap";
		protected static String AD_NETWORK_PRIORITY = "adNetworkPriority";

		public VideoAdPlacement(JSONObject json)
		{
			this.json = json;
			placementId = this.json[PLACEMENT_ID].ToStringUnquoted();
			mustShow = this.json[SHOW].ToBool();
			// Building VideoInitialAd also advances its stored session counter.
			videoInitialAd = new VideoInitialAd(placementId, this.json[INITIAL_AD]);
			// While the initial ad is still pending, the cap stays null and IsAvailable creates it
			// later.
			if (!videoInitialAd.IsFirstAd())
			{
				videoFrequencyCap = new VideoFrequencyCap(placementId, this.json[FREQUENCY_CAP]);
			}
			adNetworkPriorities = new List<AdNetworkPriority>();
			for (int i = 0; i < this.json[AD_NETWORK_PRIORITY].Count; i++)
			{
				adNetworkPriorities.Add(new AdNetworkPriority(this.json[AD_NETWORK_PRIORITY][i]));
			}
		}

		public JSONObject GetJson()
		{
			return json;
		}

		public String GetPlacementId()
		{
			return placementId;
		}

		public bool MustShow()
		{
			return mustShow;
		}

		public VideoFrequencyCap GetVideoFrequencyCap()
		{
			return videoFrequencyCap;
		}

		public VideoInitialAd GetVideoInitialAd()
		{
			return videoInitialAd;
		}

		public List<AdNetworkPriority> GetAdNetworkPriorities()
		{
			return adNetworkPriorities;
		}

		/// <summary>
		/// IsAvailable.
		/// </summary>
		public bool IsAvailable()
		{
			
			if (videoInitialAd.IsFirstAd())
			{
				bool isInitialAdAvaialble = videoInitialAd.IsAvailable();
				if (isInitialAdAvaialble)
				{
					// VideoInitialAd.IsAvailable cleared the first-ad flag when it returned true,
					// so creating the cap now sends later calls to the else branch.
					videoFrequencyCap = new VideoFrequencyCap(placementId, json[FREQUENCY_CAP]);
				}
				return isInitialAdAvaialble;
			} else
			{
				// Each call may update the cap's counters or its last-show time.
				return videoFrequencyCap.IsAvailable();	
			}
		}
	}
}
