/*
 * Runs a button that plays a Tapjoy or Heyzap rewarded video for 50 diamonds. Enabling the button
 * fetches ads and shows it once one is ready. A click plays a video. When a Heyzap video
 * completes, AdsCallback calls AdReward, which pays out and leaves the button used and
 * unclickable.
 */
using UnityEngine;
using Heyzap;
using TORVONO;

public class ButtonRewardAd : MonoBehaviour {
	
	SpriteRenderer underlayRenderer;
	SpriteRenderer buttonRenderer;

	[SerializeField] Sprite adShownSprite;

	[SerializeField] Color color1;
	[SerializeField] Color color2;

	bool lerpColor = true;

	bool reactivateAudio;

	void Awake()
	{
		underlayRenderer = transform.FindChild ("Underlay").GetComponent <SpriteRenderer> ();
		buttonRenderer = transform.FindChild ("Button").GetComponent <SpriteRenderer> ();

		LoadAd ();
	}

	public void AdReward()
	{
        try
        {
            Soomla.Store.StoreInventory.GiveItem("diamonds", 50);
        }
        catch
        {
        }

		underlayRenderer.enabled = false;
		lerpColor = false;
		buttonRenderer.sprite = adShownSprite;

		// Disabling the collider blocks further clicks until OfferAd enables it again.
		GetComponent<Collider2D> ().enabled = false;

		transform.localScale = Vector3.one * 1.5f;
	}

	void OnEnable()
	{
		LoadAd ();
		OfferAd ();
	}

	void LoadAd()
	{
		if(!HZIncentivizedAd.IsAvailable())
		{
			HZIncentivizedAd.Fetch();
		}
		TapJoyVideoManager.LoadVideo ();
	}

	void OfferAd()
	{
		// In the editor, the button is shown even when no ad is loaded.
		if(HZIncentivizedAd.IsAvailable() || TapJoyVideoManager.IsReady() || Application.isEditor)
		{
			underlayRenderer.enabled = true;
			buttonRenderer.enabled = true;
			GetComponent<Collider2D> ().enabled = true;
		}
	}

	void OnClick()
	{
		// Tells the shared listener in AdsCallback to reward this button when a Heyzap video
		// completes.
		AdsCallback.caller = AdsCallback.Caller.Rewarded;
		HZIncentivizedShowOptions options = new HZIncentivizedShowOptions ();

		options.Tag = "Diamonds"; 

        // Range(1, 11) returns 1 to 10. Values 1 to 6 (60%) try Tapjoy first, and 7 to 10 try
        // Heyzap first. Each falls back to the other network.
        if(UnityEngine.Random.Range(1, 11) < 7)
        {
            if(TapJoyVideoManager.IsReady())
            {
                TapJoyVideoManager.ShowVideo();

                FlurryAnalytics.Instance.LogEvent("VideoForDiamonds");
            }
            else if(HZIncentivizedAd.IsAvailable(options.Tag))
            {
                HZIncentivizedAd.ShowWithOptions (options);
                
                FlurryAnalytics.Instance.LogEvent("VideoForDiamonds");
            }
        }
        else
        {
            if (HZIncentivizedAd.IsAvailable (options.Tag))
            {
                HZIncentivizedAd.ShowWithOptions (options);
                
                FlurryAnalytics.Instance.LogEvent("VideoForDiamonds");
            }
            else if (TapJoyVideoManager.IsReady ())
            {
                TapJoyVideoManager.ShowVideo ();
                
                FlurryAnalytics.Instance.LogEvent("VideoForDiamonds");
            }
        }
	}


	void Update()
	{
		if(lerpColor)
		{
			// PingPong(Time.time, 0.5) runs from 0 to 0.5 and back each second, so the underlay
			// only moves halfway from color1 toward color2.
			underlayRenderer.color = Color.Lerp(color1, color2, Mathf.PingPong(Time.time, 0.5f));
		}
	}
}
