/*
 * Stand-in for the Tapdaq ad SDK: once a handler is added, it reports on a later frame that
 * portrait ("0") interstitials have loaded, as the SDK does; ShowInterstitial logs.
 */
using System;
using UnityEngine;

public static class Tapdaq
{
	static Action<string> available;

	public static event Action<string> hasInterstitialsAvailableForOrientation
	{
		add
		{
			available += value;
			Player.Later(() => available?.Invoke("0"));
		}
		remove { available -= value; }
	}

	public static void ShowInterstitial() { Debug.Log("tapdaq: interstitial shown"); }
}
