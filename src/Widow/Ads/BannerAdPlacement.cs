/*
 * Holds one banner placement parsed from JSON: its id, a show flag and a list of network
 * priorities built in array order. All of these are fixed at construction and read through
 * getters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Widow.Ads
{
	/// <summary>
	/// BannerAdPlacement.
	/// </summary>
	public class BannerAdPlacement
	{
		protected JSONObject json;
		protected String placementId;
		protected bool mustShow;
		protected List<AdNetworkPriority> adNetworkPriorities;

		protected static String PLACEMENT_ID = "placementId";
		protected static String SHOW = "show";
		protected static String AD_NETWORK_PRIORITY = "adNetworkPriority";

		public BannerAdPlacement(JSONObject json)
		{
			adNetworkPriorities = new List<AdNetworkPriority>();

			this.json = json;
			placementId = this.json[PLACEMENT_ID].ToStringUnquoted();
			mustShow = this.json[SHOW].ToBool();
			// Adds one AdNetworkPriority per element of the priority array, keeping its order; an
			// empty array gives an empty list.
			for (int i = 0; i < this.json[AD_NETWORK_PRIORITY].Count; i++ )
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

		public List<AdNetworkPriority> GetAdNetworkPriorities()
		{
			return adNetworkPriorities;
		}
	}
}
