/*
 * Adapts the Unity Ads SDK to the AdType interface. Video and rewarded video both go through
 * Advertisement.Show, while interstitial and banner calls return false. The show method sets
 * isVideoRewardCallback, which decides which started callback OnAdStarted raises. OnAdFinished
 * reports the result to the finished callbacks and then clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

namespace Widow.Ads
{
	public class AdTypeUnityAds : AdType
	{
		protected string gameId = "YOUR_UNITY_ADS_GAME_ID";

		public AdTypeUnityAds() : base() { }

		public override bool AdInit(List<string> placements)
		{
			isVideoRewardCallback = false;
			if (Advertisement.isSupported)
			{
				// The second argument is the SDK's test-mode flag, here turned off.
				Advertisement.Initialize(gameId, false);
			}
			// Returns true whether or not the platform supports Unity Ads.
			return true;
		}
		
		public override bool ShowInterstitial()
		{
			return false;
		}
		
		public override bool ShowVideo(string placementId)
		{
			isVideoRewardCallback = false;
			Debug.Log("Show video");
			if (Advertisement.IsReady(placementId))
			{
				Advertisement.Show(placementId, GetShowOptions());
				// Started callbacks fire only if the SDK reports an ad showing right after Show
				// returns.
				if (Advertisement.isShowing)
					OnAdStarted();
				return true;
			}
			return false;
		}

		public override bool IsVideoAvailable(string placementId)
		{
			Debug.LogError("Unity Ads - Video  Available - " + Advertisement.IsReady(placementId) + " - PlacementId - " + placementId);
			return Advertisement.IsReady(placementId);
		}

		public override bool ShowVideoReward(string placementId)
		{
			isVideoRewardCallback = true;
			Debug.Log("Show video reward.");
			if (Advertisement.IsReady(placementId))
			{
				Advertisement.Show(placementId, GetShowOptions());
				if (Advertisement.isShowing)
					OnAdStarted();
				return true;
			}
			return false;
		}

		public override bool IsVideoRewardAvailable(string placementId)
		{
			Debug.LogError("Unity Ads - Video Reward Available - " + Advertisement.IsReady(placementId) + " - PlacementId - " + placementId);
			return Advertisement.IsReady(placementId);
		}
		
		public override bool ShowBanner(string placementId)
		{
			if (OnBannerStartedCallback != null)
				OnBannerStartedCallback(AdNetworks.UnityAds);
			return false;
		}
		
		public override bool IsBannerAvailable(string placementId)
		{
			return false;
		}

		private ShowOptions GetShowOptions()
		{
			var options = new ShowOptions();
			// Each show builds new options, so OnAdFinished is attached once per shown ad.
			options.resultCallback += OnAdFinished;
			return options;
		}

		private void OnAdStarted()
		{
			if (isVideoRewardCallback)
			{
				// The flag is consumed here, so it applies to one start only.
				isVideoRewardCallback = false;
				if (OnVideoRewardStartedCallback != null)
					OnVideoRewardStartedCallback(AdNetworks.UnityAds);
			} else
			{
				if (OnVideoStartedCallback != null)
					OnVideoStartedCallback(AdNetworks.UnityAds);
			}
		}

		private void OnAdFinished(ShowResult result)
		{
			bool success = false;
			switch (result)
			{
				// Only a fully watched ad counts as success; skipped or failed results give false.
				case ShowResult.Finished:
					success = true;
					break;
				default:
					success = false;
					break;
			}

			if (OnVideoRewardFinishedCallback != null)
			{
				OnVideoRewardFinishedCallback(success, AdNetworks.UnityAds);
				// Setting the callback to null makes each registration fire once.
				OnVideoRewardFinishedCallback = null;
			}

			if (OnVideoFinishedCallback != null)
			{
				OnVideoFinishedCallback(success, AdNetworks.UnityAds);
				OnVideoFinishedCallback = null;
			}
		}
	}
}
