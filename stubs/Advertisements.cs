// Stand-in for the Unity Ads SDK (namespace UnityEngine.Advertisements), an ad service that
// can't be had here. It is not the real one: no network is reached and nothing is shown. An ad
// "shows" for ShowSeconds of simulated engine time and then reports ShowResult.Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>Simulated length of an ad, in seconds of engine time.</summary>
		public const float ShowSeconds = 2f;

		private static bool initialized;

		public static bool isSupported { get { return true; } }

		public static bool isShowing { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			initialized = true;
			Debug.Log("Advertisement (stand-in) initialized: " + gameId + (testMode ? " (test mode)" : ""));
		}

		/// <summary>Every placement is ready once the service is initialized.</summary>
		public static bool IsReady(string placementId)
		{
			return initialized;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			if (!initialized)
			{
				Report(options, ShowResult.Failed);
				return;
			}
			Debug.Log("Advertisement (stand-in) showing " + placementId);
			isShowing = true;
			EngineHost.Schedule(ShowSeconds, () =>
			{
				isShowing = false;
				Report(options, ShowResult.Finished);
			});
		}

		private static void Report(ShowOptions options, ShowResult result)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(result);
		}
	}
}
