/*
 * Runs the main-menu mode selector. Each tap cycles the static gameMode through the four modes,
 * relabels the button, swaps the explanation text and checks whether the chosen mode is owned in
 * the store inventory. The static gamemodeUnlocked it sets is what GUITouchInput reads before
 * starting a run. For a locked mode a lock and an unlock button appear; TryUnlock then plays a
 * rewarded video or buys with diamonds, and AdReward completes the video path. Timed Invoke calls
 * pace the title fade, the text swap and the click lockout.
 */
using UnityEngine;
using System;
using Soomla.Store;
using Heyzap;
using TORVONO;
using TheNextFlow.UnityPlugins;

/// 		 GAMEMODENAME						 STRING								
/// 		--------------						 --------------						
/// 			Classic							"Classic"							
/// 				Rush						"Rush"								
/// 			   Fast							"Fast"								
/// 			 Perfect						"Perfect"							


public class GameModeManager : MonoBehaviour {
	public enum GameMode { Classic, Rush, Fast, Perfect };
	/// <summary>
	/// Static, so the chosen mode outlives this object and is what Awake finds when the menu loads
	/// again.
	/// </summary>
	public static GameMode gameMode;
	public static bool gamemodeUnlocked = true;
	private TextMesh gamemodeLabel;

	private int mode;
	private TextMesh gamemodeExplanation;
	private CircleCollider2D myCollider;
	private AudioSource sound;
	/// <summary>
	/// isClickable blocks taps until SetClickable runs; destroyedTitle makes the title removal
	/// happen on the first tap only.
	/// </summary>
	private bool destroyedTitle, isClickable = true;

	private bool reactivateAudio, lockShown;
	private SpriteRenderer lockRenderer, unlockButtonRenderer;
	[SerializeField] private Sprite unlockAd, unlockDiamond;
	/// <summary>
	/// Set by ShowLock and read by TryUnlock to pick the unlock path; 1 means the diamond purchase.
	/// </summary>
	private int unlockType;		// 0 for ad, 1 for coin
	private BoxCollider2D unlockButtonCollider;

	// Get references. If the stored gamemode is locked, fall back to Classic.
	private void Awake() {
		try {
			string gm = GamemodeName();
			// Store item ids are the names from GamemodeName, and a balance of 0 means not owned.
			// If the store throws, the catch leaves the stored mode as it was.
			if(gm != "Classic" && StoreInventory.GetItemBalance(gm) == 0) {
				gameMode = GameMode.Classic;
				gamemodeUnlocked = true;
			}
		} catch {}

		// mode mirrors gameMode as an int so OnClick can step and wrap it.
		mode = (int)gameMode;

		sound = GetComponent<AudioSource>();
		myCollider = GetComponent<CircleCollider2D>();
		gamemodeLabel = transform.GetChild(0).GetComponent<TextMesh>();
		gamemodeExplanation = GameObject.Find("GamemodeExplanation").GetComponent<TextMesh>();
		lockRenderer = GameObject.Find("Lock").GetComponent<SpriteRenderer>();
		unlockButtonRenderer = GameObject.Find("UnlockButton").GetComponent<SpriteRenderer>();
		unlockButtonCollider = GameObject.Find("UnlockButton").GetComponent<BoxCollider2D>();
		// The unlock button starts untappable; ShowLock enables it and HideLock disables it again.
		unlockButtonCollider.enabled = false;

		UpdateGamemode();
		LoadAd();
	}

	/// <summary>
	/// Grants the current mode's item, clears the lock, then requests the next videos.
	/// </summary>
	public void AdReward() {
		StoreInventory.GiveItem(GamemodeName(), 1);
		gamemodeUnlocked = true;
		HideLock();
		gamemodeUnlocked = true;
		lockShown = false;

		LoadAd();
	}

	private void LoadAd() {
		// A Heyzap video is fetched only when none is ready, while LoadVideo is called every time.
		if(!HZIncentivizedAd.IsAvailable())
			HZIncentivizedAd.Fetch();

		TapJoyVideoManager.LoadVideo();
	}

	// Cycle to the next gamemode
	private void OnClick() {
		if(isClickable) {
			sound.Play ();
			mode++;
			// Wraps after the last mode: Perfect is 3, steps to 4 and returns to 0, Classic.
			if(mode == 4)
				mode = 0;
			gameMode = (GameMode)mode;
			UpdateGamemode();
	
			// Taps are ignored until SetClickable fires: after 0.75 s on the first tap, after 0.5
			// s later on.
			isClickable = false;
			if(!destroyedTitle) {
				destroyedTitle = true;
				// The first tap fades both title halves over 0.5 s and destroys them at 0.5 s;
				// DestroyTitle then shows the explanation.
				GameObject.Find ("TitleTop").GetComponent<GUIAnimation>().fadeDuration = .5f;
				GameObject.Find ("TitleBot").GetComponent<GUIAnimation>().fadeDuration = .5f;
				GameObject.Find("TitleTop").SendMessage("Hide", 0, SendMessageOptions.RequireReceiver);
				GameObject.Find("TitleBot").SendMessage("Hide", 0, SendMessageOptions.RequireReceiver);
				Invoke("SetClickable", .75f);
				Invoke ("DestroyTitle",.5f);
			}
			else {
				Invoke("SetClickable", .5f);
				// Later taps hide the current explanation and put in the new text 0.25 s later.
				gamemodeExplanation.SendMessage("Hide", 0, SendMessageOptions.RequireReceiver);
				Invoke ("UpdateMessage",.25f);
			}

			if(lockShown) {
				HideLock ();
				lockShown = false;
			}

			string gm = GamemodeName();
			// Starts locked, so if the store lookup throws for a non-Classic mode the mode stays
			// locked and the lock is shown.
			gamemodeUnlocked = false;

			// If gamemode is not classic, check if the user has that item
			if(gm != "Classic") {
				try {
					if(StoreInventory.GetItemBalance(gm) == 0)
						gamemodeUnlocked = false;
					else
						gamemodeUnlocked = true;
				} catch {
					Debug.Log("Soomla was unable to find Gamemode " + gm);
				}
			}
			else		// Selected gamemode is Classic
				gamemodeUnlocked = true;

			// If gamemode is still not unlocked, show the lock button.
			if(!gamemodeUnlocked) {
				// The lock appears with the same 0.25 s delay as the text swap; lockShown lets the
				// next tap hide it.
				Invoke ("ShowLock", .25f);
				lockShown = true;
			}
		}
	}

	private void ShowLock() {
		lockRenderer.SendMessage("Show", 0, SendMessageOptions.RequireReceiver);
		unlockButtonRenderer.SendMessage("Show", 0, SendMessageOptions.RequireReceiver);
		unlockButtonCollider.enabled = true;

		// Either video source being ready offers the video unlock; otherwise the diamond sprite is
		// shown and a Heyzap video is requested for a later attempt.
		if(HZIncentivizedAd.IsAvailable() || TapJoyVideoManager.IsReady()) {
			unlockButtonRenderer.sprite = unlockAd;
			unlockType = 0;
		}
		else {
			unlockButtonRenderer.sprite = unlockDiamond;
			HZIncentivizedAd.Fetch();
			unlockType = 1;
		}
	}

	private void HideLock() {
		unlockButtonCollider.enabled = false;
		lockRenderer.SendMessage("Hide", 0, SendMessageOptions.RequireReceiver);
		unlockButtonRenderer.SendMessage("Hide", 0, SendMessageOptions.RequireReceiver);
	}

	// public so that LockButton script can access it
	public void TryUnlock() {
		if(unlockType == 0) {

			AdsCallback.caller = AdsCallback.Caller.Gamemode;
			HZIncentivizedShowOptions showOptions = new HZIncentivizedShowOptions();
			showOptions.Tag = "Gamemodes";

			// Range(1,11) returns 1 to 10: values 1 to 6, six in ten, try TapJoy first and fall
			// back to Heyzap, while 7 to 10 reverse the order. If neither is ready, nothing plays.
			if(UnityEngine.Random.Range(1,11) < 7) {	//Min inclusive, max exclusive
				if(TapJoyVideoManager.IsReady()) {
					TapJoyVideoManager.ShowVideo();
					FlurryAnalytics.Instance.LogEvent("VideoForGamemode");
				}
				else if(HZIncentivizedAd.IsAvailable(showOptions.Tag)) {
					HZIncentivizedAd.ShowWithOptions(showOptions);
					FlurryAnalytics.Instance.LogEvent("VideoForGamemode");
				}
			}
			else{
				if(HZIncentivizedAd.IsAvailable(showOptions.Tag)) {
					HZIncentivizedAd.ShowWithOptions(showOptions);
					FlurryAnalytics.Instance.LogEvent("VideoForGamemode");
				}
				else if(TapJoyVideoManager.IsReady()) {
					TapJoyVideoManager.ShowVideo();
					FlurryAnalytics.Instance.LogEvent("VideoForGamemode");
				}
			}

		}
		else {
			// 200 diamonds matches the price of the Rush, Fast and Perfect goods in SoomlaAssets;
			// below that the tap does nothing.
			if(StoreInventory.GetItemBalance("diamonds") >= 200) {
				StoreInventory.BuyItem(GamemodeName());
				HideLock();
				gamemodeUnlocked = true;
				lockShown = false;
			}
		}
	}
		
	// Update label
	private void UpdateGamemode() {
		switch(gameMode) {
			case GameMode.Classic:
				gamemodeLabel.text = "CLASSIC";
				break;
			case GameMode.Rush:
				gamemodeLabel.text = "RUSH";
				break;
			case GameMode.Fast:
				gamemodeLabel.text = "FAST";
				break;
			case GameMode.Perfect:
				// Perfect is shown to players as UNTWISTED, while its store id stays Perfect.
				gamemodeLabel.text = "UNTWISTED";
				break;
		}
	}

	private void DestroyTitle() {
		Destroy (GameObject.Find ("TitleTop"));
		Destroy (GameObject.Find ("TitleBot"));
		UpdateMessage();
	}

	/// <summary>
	/// Writes the text for the current mode and fades it back in; reached from DestroyTitle on the
	/// first tap and by Invoke on later ones.
	/// </summary>
	private void UpdateMessage() {
		switch(gameMode) {
			case GameMode.Classic:
				gamemodeExplanation.text = "<size=100>CLASSIC:</size>\nSTACK UP AS HIGH AS POSSIBLE!";
				break;
			case GameMode.Rush:
				gamemodeExplanation.text = "<size=100>RUSH:</size>\nALIGN 25 BLOCKS\nAS FAST AS POSSIBLE!";
				break;
			case GameMode.Fast:
				gamemodeExplanation.text = "<size=100>FAST:</size>\nSTACK UP AS HIGH AS POSSIBLE!";
				break;
			case GameMode.Perfect:
				gamemodeExplanation.text = "<size=100>UNTWISTED:</size>\nALIGN ALL BLOCKS\nPERFECTLY!";
				break;
		}

		gamemodeExplanation.SendMessage("Show", 0, SendMessageOptions.RequireReceiver);
	}

	private void SetClickable() {
		isClickable = true;
	}

	// Returns the selected gamemode as a string
	private string GamemodeName() {
		// The returned names double as store item ids; Classic is the fallback and is always
		// treated as owned.
		string gm = "Classic";

		switch(gameMode) {
			case GameMode.Classic:
				gm = "Classic";
				break;
			case GameMode.Rush:
				gm = "Rush";
				break;
			case GameMode.Fast:
				gm = "Fast";
				break;
			case GameMode.Perfect:
				gm = "Perfect";
				break;
		}
		return gm;
	}
}
