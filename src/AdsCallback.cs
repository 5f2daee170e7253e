/*
 * Registers a Heyzap incentivized-ad display listener that pauses game audio while an ad plays and
 * passes the ad's result on to a reward handler. Whatever starts an ad sets the static caller
 * first. The listener reads caller when a result arrives and finds that object by name. Every case
 * handles a completed ad, but only WorldSpawner handles an incomplete one.
 */
using UnityEngine;
using Heyzap;

public class AdsCallback : MonoBehaviour {

	/// <summary>
	/// True when audio was playing as the ad's audio started. audio_finished then unpauses only
	/// what the ad paused, and audio that was already paused stays paused.
	/// </summary>
	public static bool reactivateAudio;

	public enum Caller
	{
		Rewarded,
		Gamemode,
		Worldspawner
	}

	public static Caller caller;

	void Awake()
	{
        // If another object already has this tag, an earlier instance exists, so this one is
        // destroyed.
        if (GameObject.FindGameObjectsWithTag(gameObject.tag).Length > 1)
        {
            GameObject.Destroy(gameObject);
        }

		NativePopup.TryShowPopUp ();

        HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
        {
            if (adState.Equals("audio_starting")) 
            { 
                if (AudioListener.pause)
                {
                    reactivateAudio = false;
                }
                else
                {
                    reactivateAudio = true;
                }

                AudioListener.pause = true;
            }
            if (adState.Equals("audio_finished") && reactivateAudio) 
            { 
                AudioListener.pause = false;
            }
            if (adState.Equals("incentivized_result_complete")) 
            { 
                // Any exception from the lookups or the reward calls is caught and ignored, so a
                // missing object means no reward is handled.
                try
                {
                    if(caller == Caller.Worldspawner)
                    {
                        GameObject.Find("WorldSpawner").GetComponent <WorldSpawner> ().AdReward();
                    }
                    else if(caller == Caller.Rewarded)
                    {
                        try
                        {
                            GameObject.Find("RewaredVideo").GetComponent <ButtonRewardAd> ().AdReward();
                        }
                        catch
                        {
                        }
                    }
                    else if(caller == Caller.Gamemode)
                    {
                        GameObject.Find("ButtonGamemode").GetComponent <GameModeManager> ().AdReward();
                    }
                }
                catch
                {
                }
            }
            if (adState.Equals("incentivized_result_incomplete")) 
            { 
                try
                {
                    if(caller == Caller.Worldspawner)
                    {
                        GameObject.Find("WorldSpawner").GetComponent <WorldSpawner> ().AdChrashed();
                    }
                }
                catch
                {
                }
            }
        };
		HZIncentivizedAd.SetDisplayListener(listener);        
	}
}
