/*
 * The one setting of the ad stand-ins (Heyzap, Tapjoy): the environment variable AD_VIDEOS, read
 * at each call. "watched" (or unset): videos are to be had and watched to the end; "none": no
 * network ever has a video; "closed": the viewer closes each video early.
 */
using System;

namespace Ads
{
	public static class AdSetting
	{
		public static string Videos { get { return Environment.GetEnvironmentVariable("AD_VIDEOS") ?? "watched"; } }
		public static bool VideosToBeHad { get { return Videos != "none"; } }
		public static bool WatchedToTheEnd { get { return Videos != "closed"; } }
	}
}
