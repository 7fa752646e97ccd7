// Plain stand-in for Unity Ads: ready once initialised; every ad shown is printed and reported
// as a video watched to its end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;

		public static void Initialize (string gameId, bool testMode)
		{
			initialized = true;
		}

		public static bool IsReady (string placementId = null)
		{
			return initialized;
		}

		public static void Show (string placementId = null, ShowOptions options = null)
		{
			Engine.Screen ("ad " + (placementId ?? "video"));
			options?.resultCallback?.Invoke (ShowResult.Finished);
		}
	}
}
