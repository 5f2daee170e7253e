/*
 * Manages one shared Tapjoy rewarded-video placement and sends the result to whichever game object
 * asked for the video. The placement is created and requested in Awake if Tapjoy is already
 * connected, or otherwise on the connect event. The static IsReady, ShowVideo and LoadVideo
 * methods wrap the placement in try blocks, so they return false or do nothing while it does not
 * exist. Video start pauses audio and records whether it was already paused. Completion or error
 * then restores audio, dispatches on AdsCallback.caller, and requests the next video.
 */
using UnityEngine;
using TapjoyUnity;

public class TapJoyVideoManager : MonoBehaviour {
    /// <summary>
    /// Static and null until a connection creates it; this is why every static accessor catches
    /// exceptions.
    /// </summary>
    public static TJPlacement rewardedVideo;
    void Awake() {
        if (Tapjoy.IsConnected) {
            rewardedVideo = TJPlacement.CreatePlacement("videoPlacement");
            rewardedVideo.RequestContent();
        }
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        TJPlacement.OnVideoStart += HandleVideoStart;
        TJPlacement.OnVideoError += HandleVideoError;
        TJPlacement.OnVideoComplete += HandleVideoComplete;
    }

    void OnDestroy() {
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        TJPlacement.OnVideoStart -= HandleVideoStart;
        TJPlacement.OnVideoError -= HandleVideoError;
        TJPlacement.OnVideoComplete -= HandleVideoComplete;
    }

    public static bool IsReady() {
        try {
            // If the placement is still null, the exception is caught and the method reports
            // false.
            return rewardedVideo.IsContentReady();
        } catch {
            return false;
        }
    }

    public static void ShowVideo() {
        try {
            if (rewardedVideo.IsContentReady())
                rewardedVideo.ShowContent();
        } catch {
        }
    }

    public static void LoadVideo() {
        try {
            if (!rewardedVideo.IsContentReady())
                rewardedVideo.RequestContent();
        } catch {
        }
        
    }

    public void HandleConnectSuccess() {
        // Each connect success replaces the placement with a new one and starts loading it.
        rewardedVideo = TJPlacement.CreatePlacement("videoPlacement");
        rewardedVideo.RequestContent();
    }

    public void HandleVideoStart(TJPlacement placement) {
        // If audio was already paused before the video, reactivateAudio becomes false, so the end
        // handlers leave it paused.
        if (AudioListener.pause)
            AdsCallback.reactivateAudio = false;
        else
            AdsCallback.reactivateAudio = true;
        AudioListener.pause = true;
    }

    public void HandleVideoError(TJPlacement placement, string message) {
        if (AdsCallback.reactivateAudio)
            AudioListener.pause = false;
        // A revive video that did not play to the end ends the round, as AdsCallback does.
        try {
            // Only the Worldspawner caller is told about a failure; other callers get no notice.
            if (AdsCallback.caller == AdsCallback.Caller.Worldspawner)
                GameObject.Find("WorldSpawner").GetComponent<WorldSpawner>().AdChrashed();
        } catch {
        }
        // Loading starts again right away so that a later request has content ready.
        rewardedVideo.RequestContent();
    }

    public void HandleVideoComplete(TJPlacement placement) {
        if (AdsCallback.reactivateAudio)
            AudioListener.pause = false;
        try { 
            // Targets are looked up by exact GameObject name; a missing object or component
            // throws, the exception is swallowed, and no reward is given.
            if (AdsCallback.caller == AdsCallback.Caller.Worldspawner) {
                WorldSpawner spawner = GameObject.Find("WorldSpawner").GetComponent<WorldSpawner>();
                spawner.AdReward();
            } else if (AdsCallback.caller == AdsCallback.Caller.Rewarded) {
                try {
                    GameObject.Find("RewaredVideo").GetComponent<ButtonRewardAd>().AdReward();
                } catch {
                    
                }
            }
            else if (AdsCallback.caller == AdsCallback.Caller.Gamemode) {
                GameModeManager gamemode = GameObject.Find("ButtonGamemode").GetComponent<GameModeManager>();
                gamemode.AdReward();
            }
        } catch {

        }
        // The next video is preloaded after the reward has been dispatched.
        rewardedVideo.RequestContent();
    }
}
