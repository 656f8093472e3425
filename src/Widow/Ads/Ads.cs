using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Widow.DynamicValuesPlugin;

namespace Widow.Ads
{
	/// <summary>
	/// The ad mediator: reads the video placements from the ad data that DynamicValues hands on,
	/// and shows a placement's video on the first network of its priority list that has one.
	/// </summary>
	public class Ads : MonoBehaviour
	{
		/// <summary>
		/// PlayerPrefs key of the total played time in seconds, counted while Ads lives; the
		/// placement rules measure their times with it.
		/// </summary>
		public const string TOTAL_PLAYED_TIME = "WAM - TotalPlayedTime";

		protected static string VIDEO_PLACEMENTS = "videoPlacements";

		public static Ads instance;

		private List<VideoAdPlacement> videoAdPlacements = new List<VideoAdPlacement>();
		private Dictionary<AdNetworks, AdType> adTypes = new Dictionary<AdNetworks, AdType>();

		private void Awake()
		{
			// One mediator for the whole run, so the played time keeps counting in every scene.
			if (instance)
			{
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);
			instance = this;
		}

		private void Start()
		{
			DynamicValues dynamicValues = Singleton<DynamicValues>.Instance;
			if (dynamicValues.AdMediatorData != null)
			{
				OnAdMediatorDataArrived();
			} else
			{
				dynamicValues.onAdMediatorDataArrived += OnAdMediatorDataArrived;
				dynamicValues.Initialize();
			}
		}

		private void Update()
		{
			PlayerPrefs.SetFloat(TOTAL_PLAYED_TIME, PlayerPrefs.GetFloat(TOTAL_PLAYED_TIME) + Time.deltaTime);
		}

		private void OnAdMediatorDataArrived()
		{
			Singleton<DynamicValues>.Instance.onAdMediatorDataArrived -= OnAdMediatorDataArrived;
			JSONObject placements = Singleton<DynamicValues>.Instance.AdMediatorData[VIDEO_PLACEMENTS];
			List<string> placementIds = new List<string>();
			videoAdPlacements = new List<VideoAdPlacement>();
			for (int i = 0; placements != null && i < placements.Count; i++)
			{
				VideoAdPlacement placement = new VideoAdPlacement(placements[i]);
				videoAdPlacements.Add(placement);
				placementIds.Add(placement.GetPlacementId());
			}

			adTypes = new Dictionary<AdNetworks, AdType>();
			adTypes.Add(AdNetworks.UnityAds, new AdTypeUnityAds());
			foreach (AdType adType in adTypes.Values)
				adType.AdInit(placementIds);
		}

		/// <summary>
		/// Shows the placement's video and returns true; onFinished is called when it ends.
		/// Returns false, showing nothing, when the placement is unknown, must not show, is not
		/// available under its rules (this request counts for them), or no network has a video.
		/// </summary>
		public bool ShowVideo(string placementId, Action<AdNetworks> onStarted, Action<bool, AdNetworks> onFinished)
		{
			VideoAdPlacement placement = videoAdPlacements.Find(p => p.GetPlacementId() == placementId);
			if (placement == null || !placement.MustShow() || !placement.IsAvailable())
				return false;

			foreach (AdNetworkPriority networkPriority in placement.GetAdNetworkPriorities().OrderBy(p => p.priority))
			{
				AdType adType;
				if (!adTypes.TryGetValue(networkPriority.adNetwork, out adType) || !adType.IsVideoAvailable(placementId))
					continue;
				adType.OnVideoStartedCallback = onStarted;
				adType.OnVideoFinishedCallback = onFinished;
				if (adType.ShowVideo(placementId))
					return true;
				adType.OnVideoStartedCallback = null;
				adType.OnVideoFinishedCallback = null;
			}
			return false;
		}
	}
}
