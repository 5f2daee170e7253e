/*
 * Stand-in for the Tapjoy ad SDK (TapjoyUnity): always connected, shows nothing and logs what it
 * would show. Its video placement follows the AD_VIDEOS setting (see AdSetting).
 */
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static bool IsConnected { get { return true; } }
		public static event Action OnConnectSuccess;
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnVideoStart;
		public static event Action<TJPlacement, string> OnVideoError;
		public static event Action<TJPlacement> OnVideoComplete;
		readonly string name;
		bool ready;

		TJPlacement(string name) { this.name = name; }

		public static TJPlacement CreatePlacement(string name) { return new TJPlacement(name); }

		public void RequestContent() { ready = Ads.AdSetting.VideosToBeHad; }

		public bool IsContentReady() { return ready && Ads.AdSetting.VideosToBeHad; }

		/// <summary>Plays the video; it is used up until the next RequestContent.</summary>
		public void ShowContent()
		{
			if (!IsContentReady())
				return;
			ready = false;
			bool complete = Ads.AdSetting.WatchedToTheEnd;
			Debug.Log("tapjoy: video " + name + (complete ? " watched" : " closed early"));
			OnVideoStart?.Invoke(this);
			if (complete)
				OnVideoComplete?.Invoke(this);
			else
				OnVideoError?.Invoke(this, "closed early");
		}
	}
}
