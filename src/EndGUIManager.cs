/*
 * Fades in the end-of-round screen and then shows an interstitial ad. Awake gathers every GUI
 * Button sprite plus the score and best labels and hides them. Each OnEnable reads the round and
 * best results from WorldSpawner, lets the daily challenge check the result and formats the
 * labels, with two decimals in Rush mode. Update then raises their alpha over one second.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndGUIManager : MonoBehaviour 
{
	//Variable for the fading progression
	private float fadeProgress;
	
	//Save all of the sprite renderers in a list
	private List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
	
	//Save the mesh renderers in a list
	private List<MeshRenderer> meshRenderers = new List<MeshRenderer>();

	//Trigger the fading
	private bool isFading;
	
	//Ssave the score
	public int score;

	/// <summary>
	/// Set when a Rush round ends with no time, which selects the immediate interstitial.
	/// </summary>
	private bool interstitialImmediately;
	
	void Awake () 
	{
		//Find all the GUI buttons
		foreach (GameObject thisGameobject in GameObject.FindGameObjectsWithTag("GUI Button"))
		{
			// Buttons are collected once here, so buttons tagged later are not faded.
			spriteRenderers.Add(thisGameobject.GetComponent<SpriteRenderer>());
		}

		//Save the score and BestScore mesh renderer
		meshRenderers.Add(GameObject.Find("ScoreLabel").GetComponent<MeshRenderer>());
		meshRenderers.Add(GameObject.Find("BestScoreLabel").GetComponent<MeshRenderer>());
		
		//Change their alpha to 0
		for (int i = 0; i < spriteRenderers.Count; i++)
		{
			spriteRenderers[i].color = new Color(1f, 1f, 1f, 0f);
		}
		
		//Change their alpha to 0
		for (int j = 0; j < meshRenderers.Count; j++)
		{
			meshRenderers[j].material.color = new Color(1f, 1f, 1f, 0f);
		}
	}

	void OnEnable()
	{
		float score = GameObject.Find("WorldSpawner").GetComponent<WorldSpawner>().score;
		float best = GameObject.Find("WorldSpawner").GetComponent<WorldSpawner>().bestScore;
		
		try
		{
			// Wrapped because the challenge button may be gone, for example after DailyChallenge
			// destroys itself, which makes Find return null.
			GameObject.Find("ButtonDailyChallenge").GetComponent<DailyChallenge>().CheckChallenge(score);
		}
		catch
		{
			
		}
		
		if (PlayerPrefs.GetString("Skin") == "Retro")
		{
			GameObject.Find("BestScoreLabel").GetComponent<TextMesh>().color = Color.white;
		}
		
		interstitialImmediately = false;
		if (GameModeManager.gameMode == GameModeManager.GameMode.Rush)
		{
			GameObject.Find("ScoreLabel").GetComponent<TextMesh>().characterSize = 0.075f;
			GameObject.Find("BestScoreLabel").GetComponent<TextMesh>().characterSize = 0.075f;
			GameObject.Find("BestScoreLabel").transform.position = new Vector3(0f, 2.3f, 4.5f);
			
			if (score == 0)
			{
				// A Rush result of 0 means no time was recorded and is shown as dashes; otherwise
				// a result such as 12.3 prints as 12.30.
				GameObject.Find("ScoreLabel").GetComponent<TextMesh>().text = "--";
				interstitialImmediately = true;
			}
			else
			{
				GameObject.Find("ScoreLabel").GetComponent<TextMesh>().text = score.ToString("0.00");
			}

			GameObject.Find("BestScoreLabel").GetComponent<TextMesh>().text = "Best: " + best.ToString("0.00");
		}
		else
		{
			GameObject.Find("ScoreLabel").GetComponent<TextMesh>().text = score.ToString();
			GameObject.Find("BestScoreLabel").GetComponent<TextMesh>().text = "Best: " + best.ToString();
		}
		
		// Resetting here restarts the fade each time the screen is enabled.
		fadeProgress = 0f;
		isFading = true;
	}

	void Update () 
	{
		//If this GameObject is enabled, fade in its children 
		if (isFading)
		{
			fadeProgress += Time.deltaTime;

			Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, fadeProgress));
			
			for (int i = 0; i < spriteRenderers.Count; i++)
			{
				// Skips buttons destroyed since Awake.
				if (spriteRenderers[i] != null)
				{
					spriteRenderers[i].color = newColor;
				}
			}
			
			for (int i = 0; i < meshRenderers.Count; i++)
			{
				meshRenderers[i].material.color = newColor;
			}
			
			// Once fadeProgress passes 1, the ad is requested once and fading stops until the next
			// enable.
			if (fadeProgress >= 1f)
			{
				//Show the interstitial ad
				if (!interstitialImmediately)
				{
					InterstitialAdsManager.ShowInterstitial();
				}
				else
				{
					InterstitialAdsManager.ShowInterstitialImmediately();
				}
				isFading = false;
			}
		}
	}
}
