/*
 * Holds the remove-ads store id that the ad and popup code read.
 */
using UnityEngine;

public class GameCore : MonoBehaviour {
	public static string removeAdsProductID = "com.callazo.skypillarandroid.removeads";
}
