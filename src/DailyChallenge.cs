/*
 * Offers one random target per calendar day and pays 150 diamonds through the Soomla store when a
 * finished round meets it. Awake reads a per-day PlayerPrefs state (0 none yet, 1 generated, 2
 * done) and does one of three things: it builds the offer text, shows the reward sprite once, or
 * removes the button. CheckChallenge takes the round result, compares it with the stored target
 * and records completion through SetDone.
 */
using UnityEngine;
using System;
using Soomla.Store;

public class DailyChallenge : MonoBehaviour 
{
	[SerializeField]
	private Sprite rewardSprite;
	
	private string identifier;
	private float score;
	private int gamemode;
	
	private bool checkChallenge;
	
	private string message;
	
	private bool isVisible;
	
	private TextMesh label;
	
	private bool showsOffer = true;
	
	private CircleCollider2D myCollider;

	private void Awake()
	{
		label = GameObject.Find("PlayText").GetComponent<TextMesh>();
		
		myCollider = GetComponent<CircleCollider2D>();
		
		DateTime time = DateTime.Now;
		
		// The key changes every day, so each day gets its own challenge; the value stored under it
		// is that day's state.
		identifier = time.DayOfYear.ToString() + time.Year.ToString();
		
		// A missing key reads 0, so the first launch of a new day also takes this branch.
		if (PlayerPrefs.GetInt(identifier) != 2)
		{
			checkChallenge = true;
			OfferDailyChallenge();
		}
		else if (PlayerPrefs.GetInt("ShowReward") == 1)
		{
			PlayerPrefs.SetInt("ShowReward", 0);
			
			// Disabling the collider stops clicks from toggling the label while the reward sprite
			// is shown.
			myCollider.enabled = false;
			
			GetComponent<SpriteRenderer>().sprite = rewardSprite;
		}
		else
		{
			Destroy (gameObject);
		}
	}

	private void OfferDailyChallenge()
	{
		gamemode = 0;
		score = 0;
		
		if (PlayerPrefs.GetInt(identifier) == 0)
		{
			gamemode = UnityEngine.Random.Range(0, 4);
			score = 0;
			switch (gamemode)
			{
				case 0:
					// Range's int upper bound is exclusive, so targets are 40–80 points here,
					// 25–50 seconds for mode 1, and 30–50 and 10–20 for modes 2 and 3.
					score = UnityEngine.Random.Range(8, 17) * 5;
					break;
				case 1:
					score = UnityEngine.Random.Range(5, 11) * 5;
					break;
				case 2:
					score = UnityEngine.Random.Range(6, 11) * 5;
					break;
				case 3:
					score = UnityEngine.Random.Range(2, 5) * 5;
					break;
			}

			PlayerPrefs.SetFloat("ChallengeScore", score);
			PlayerPrefs.SetInt("ChallengeGM", gamemode);
			
			PlayerPrefs.SetInt(identifier, 1);
		}
		else if (PlayerPrefs.GetInt(identifier) == 1)
		{
			score = PlayerPrefs.GetFloat("ChallengeScore");
			gamemode = PlayerPrefs.GetInt("ChallengeGM");
		}
		
		message = string.Empty;
		
		switch (gamemode)
		{
			case 0:
				message = "Get " + score + " in CLASSIC!";
				break;
			case 1:
				message = "RUSH 25 in under " + score + "s!";
				break;
			case 2:
				message = "Get " + score + " in FAST!";
				break;
			case 3:
				message = "Get " + score + " in UNTWISTED!";
				break;
		}
		
		message = message + "\nGet +150<size=50>◆</size>";
	}
	
	public void CheckChallenge(float thisScore)
	{
		int gm = (int) GameModeManager.gameMode;
		
		if (checkChallenge && gm == gamemode)
		{
			bool challengeCheck = false;
			
			if (gamemode == 1)
			{
				// Mode 1 is timed, so a lower result wins and a result of 0 never counts; for
				// example, a target of 35 and a result of 32.5 passes.
				if (thisScore <= score && thisScore != 0)
				{
					challengeCheck = true;
				}
			}
			else if (thisScore >= score)
			{
				challengeCheck = true;
			}
			
			if (challengeCheck)
			{
				SetDone();
			}
		}
	}
	
	private void SetDone()
	{
		PlayerPrefs.SetInt(identifier, 2);
		PlayerPrefs.SetInt("ShowReward", 1);
		
		try
		{
			StoreInventory.GiveItem("diamonds", 150);
		}
		catch
		{
			
		}
	}

	void OnClick()
	{
		showsOffer = !showsOffer;
		
		if (showsOffer)
		{
			label.text = "TAP TO PLAY";
		}
		else
		{
			label.text = message;
		}
	}
	
	
}
