using System;
using System.Collections.Generic;

namespace Widow.Ads
{
	/// <summary>
	/// An ad network's backend. Each Show/Is...Available answers false here; a network overrides
	/// what it offers. Ads sets the started/finished callbacks before it shows a video.
	/// </summary>
	public class AdType
	{
		protected bool isVideoRewardCallback;

		public Action<AdNetworks> OnVideoStartedCallback;
		public Action<bool, AdNetworks> OnVideoFinishedCallback;
		public Action<AdNetworks> OnVideoRewardStartedCallback;
		public Action<bool, AdNetworks> OnVideoRewardFinishedCallback;
		public Action<AdNetworks> OnBannerStartedCallback;

		public virtual bool AdInit(List<string> placements)
		{
			return false;
		}

		public virtual bool ShowInterstitial()
		{
			return false;
		}

		public virtual bool ShowVideo(string placementId)
		{
			return false;
		}

		public virtual bool IsVideoAvailable(string placementId)
		{
			return false;
		}

		public virtual bool ShowVideoReward(string placementId)
		{
			return false;
		}

		public virtual bool IsVideoRewardAvailable(string placementId)
		{
			return false;
		}

		public virtual bool ShowBanner(string placementId)
		{
			return false;
		}

		public virtual bool IsBannerAvailable(string placementId)
		{
			return false;
		}
	}
}
