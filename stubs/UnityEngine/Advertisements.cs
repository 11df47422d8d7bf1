// Stand-in for the Unity Ads network (an ad network is not rebuilt): an ad is always ready, and
// showing one prints it and reports it watched to the end.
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
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool IsReady(string placementId)
		{
			return true;
		}

		public static void Show(string placementId)
		{
			Show(placementId, null);
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("[ad] " + placementId + " shown");
			if (options != null && options.resultCallback != null)
			{
				Action<ShowResult> callback = options.resultCallback;
				Engine.Post(() => callback(ShowResult.Finished));
			}
		}
	}
}
