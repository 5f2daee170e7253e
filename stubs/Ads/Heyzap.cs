/*
 * Stand-in for the Heyzap ad SDK: shows nothing and logs what it would show. Rewarded videos
 * follow the AD_VIDEOS setting (see AdSetting); interstitials are to be had once the SDK started.
 */
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 1;
		internal static bool started;

		public static void Start(string publisherId, int flags)
		{
			started = true;
			Debug.Log("heyzap: started");
		}
	}

	public class HZIncentivizedShowOptions
	{
		public string Tag = "default";
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);
		static AdDisplayListener listener;
		static bool fetched;

		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

		public static void Fetch() { fetched = Ads.AdSetting.VideosToBeHad; }

		public static bool IsAvailable() { return fetched && Ads.AdSetting.VideosToBeHad; }

		public static bool IsAvailable(string tag) { return IsAvailable(); }

		/// <summary>Plays the video; it is used up until the next Fetch.</summary>
		public static void ShowWithOptions(HZIncentivizedShowOptions options)
		{
			if (!IsAvailable())
				return;
			fetched = false;
			bool complete = Ads.AdSetting.WatchedToTheEnd;
			Debug.Log("heyzap: rewarded video " + options.Tag + (complete ? " watched" : " closed early"));
			listener?.Invoke("audio_starting", options.Tag);
			listener?.Invoke("audio_finished", options.Tag);
			listener?.Invoke(complete ? "incentivized_result_complete" : "incentivized_result_incomplete", options.Tag);
		}
	}

	public static class HZInterstitialAd
	{
		public static bool IsAvailable() { return HeyzapAds.started; }

		public static void Show() { Debug.Log("heyzap: interstitial shown"); }
	}

	public class HZBannerShowOptions
	{
		public string Position;
	}

	public static class HZBannerAd
	{
		public static void ShowWithOptions(HZBannerShowOptions options) { Debug.Log("heyzap: banner shown at " + options.Position); }

		public static void Hide() { Debug.Log("heyzap: banner hidden"); }
	}
}
