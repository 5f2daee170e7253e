/*
 * Runs one of several button actions, picked by thisButtonType, when OnClick is received. Awake
 * prepares type-specific state: the mute button restores its sprite and the global audio pause
 * from the isMuted preference. The no-ads button removes itself when the store already holds the
 * item, a check repeated in OnEnable. Sharing grabs the current frame as a PNG in persistent
 * storage and hands it, with text, to an Android share intent; store calls go through Soomla with
 * any exception swallowed.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using Soomla.Store;
using UnityEngine.SceneManagement;

public class GUIButton : MonoBehaviour 
{
	//Set the type of the button
	public enum ButtonType
	{
		Share,
		Mute,
		RestoreIAP,
		NoAds,
		OpenScene,
		OpenURL,
	}

	//Reference to the spriterenderer of this object
	private SpriteRenderer myRenderer;

	//Public variables
	//The type of the button
	public ButtonType thisButtonType;

	//Open URL settings
	public bool differentURL;
	public string url;
	public string urlIOS;
	public string urlAndroid;

	//Open a new scene
	public string sceneName;
	public float sceneDelay;
	
	//Textures used to update the mute icon
	public Sprite textureMuted;
	public Sprite textureNotMuted;
	/// <summary>
	/// Mirrors the isMuted preference: 0 is unmuted and 1 is muted.
	/// </summary>
	private bool isMuted;
	
	//Share text settings
	public bool shareTextIncludesScore;
	public string shareOfferTitle;
	public string shareText;
	public string shareTextBeforeScore;
	public string shareTextAfterScore;
	private bool shareInProgress;

	// The product ID of the no ads feature that will remove the no ads button
	public string noAdsProductID;
	
	//Plugin Setup
	[DllImport ("__Internal")]
	private static extern void _TAG_ShareTextWithImage(string iosPath, string message);


	private void Awake ()
	{
		myRenderer = GetComponent<SpriteRenderer>();		
		
		switch (thisButtonType)
		{
		case ButtonType.Mute:
			//Check the current state of mute
			if (PlayerPrefs.GetInt("isMuted") == 0)
			{
				myRenderer.sprite = textureNotMuted;
				isMuted = false;
			}
			
			else if (PlayerPrefs.GetInt("isMuted") == 1)
			{
				myRenderer.sprite = textureMuted;
				isMuted = true;
				// AudioListener.pause is global, so a saved mute silences all audio as soon as
				// this button wakes.
				AudioListener.pause = true;
			}
			
			else
			{
				// Any other stored value is reset to 0.
				PlayerPrefs.SetInt ("isMuted", 0);
				myRenderer.sprite = textureNotMuted;
				isMuted = false;
			}
			break;
			
		case ButtonType.NoAds:
			try
			{
				// A balance of exactly 1 means the item is owned; if the store call throws, the
				// button stays.
				if (StoreInventory.GetItemBalance(noAdsProductID) == 1)
				{
					Destroy (gameObject);
				}
			}
			catch
			{
				
			}
			break;
		}
	}

	void OnEnable()
	{
		// Checked again on enable, so a purchase made while the object was inactive hides the
		// button when it reappears.
		if (thisButtonType == ButtonType.NoAds)
		{
			try
			{
				if (StoreInventory.GetItemBalance(noAdsProductID) == 1)
				{
					Destroy (gameObject);
				}
			}
			catch
			{
				
			}
		}
	}
	
	void OnClick () 
	{
		switch (thisButtonType)
		{
			//Share the score
		case ButtonType.Share:
			Share ();
			break;
			
			//Mute
		case ButtonType.Mute:
			Mute ();
			break;

			//Restore IAP
		case ButtonType.RestoreIAP:
			RestoreIAP();
			break;

			//No ads
		case ButtonType.NoAds:
			NoAds();
			break;

			//Open scene
		case ButtonType.OpenScene:
			OpenScene ();
			break;

			//Open URL
		case ButtonType.OpenURL:
			OpenURL();
			break;
		}
	}
	
	//Open the specified URL in a browser window
	private void OpenURL()
	{
		if (!differentURL)
		{
			Application.OpenURL(url);
		}
		else
		{
			Application.OpenURL(urlAndroid);
		}
	}

	//Open a new scene
	private void OpenScene()
	{
		StartCoroutine(OpenSceneDelayed());
	}

	//Open new scene after a specified delay
	private IEnumerator OpenSceneDelayed()
	{
		// WaitForSeconds counts scaled time, so the load waits longer when Time.timeScale is below
		// 1 and never happens at 0.
		yield return new WaitForSeconds(sceneDelay);
		
		SceneManager.LoadScene(sceneName);
	}
	
	//Used to mute the music
	private void Mute()
	{
		if (isMuted == true)
		{
			isMuted = false;
			PlayerPrefs.SetInt ("isMuted", 0);
			myRenderer.sprite = textureNotMuted;
			AudioListener.pause = false;
			
		}
		
		else if (isMuted == false)
		{
			isMuted = true;
			// Saving the state lets Awake restore it in later sessions.
			PlayerPrefs.SetInt ("isMuted", 1);
			myRenderer.sprite = textureMuted;
			AudioListener.pause = true;
		}
	}
	
	//Used to share the score
	private void Share ()
	{
		shareInProgress = true;
		
		string thisShareText = string.Empty;
		
		if (!shareTextIncludesScore)
		{
			thisShareText = shareText;
		}
		else
		{
			thisShareText = shareTextBeforeScore + " " + GameObject.Find("WorldSpawner").GetComponent<WorldSpawner>().score + " " + shareTextAfterScore;
		}

		StartCoroutine(ShareAndroid(thisShareText));
	}
	
	//Used to share the score for iOS. It uses the plugin.
	private IEnumerator ShareIOS (string thisShareText)
	{
		yield return new WaitForEndOfFrame();
		
		// Save a screenshot
		Texture2D screenTexture = new Texture2D (Screen.width, Screen.height,TextureFormat.RGB24,true);
		
		screenTexture.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0);
		
		screenTexture.Apply();
		
		byte[] dataToSave = screenTexture.EncodeToPNG();
		Destroy(screenTexture);
		
		string destination = System.IO.Path.Combine(Application.persistentDataPath,System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
		
		System.IO.File.WriteAllBytes(destination, dataToSave);
		
		// Share the screenshot
		_TAG_ShareTextWithImage(destination, thisShareText);
		
		shareInProgress = false;
	}
	
	//Share Android
	private IEnumerator ShareAndroid (string thisShareText)
	{
		// Waiting for the end of the frame lets rendering finish, so ReadPixels copies a complete
		// image.
		yield return new WaitForEndOfFrame();
		
		//Save the screenshot
		Texture2D screenTexture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, true);
		
		screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height),0,0);
		
		screenTexture.Apply();
		
		byte[] dataToSave = screenTexture.EncodeToPNG();
		Destroy(screenTexture);
		
		// The file name is the local time to the second, so two shares in the same second write to
		// one file.
		string destination = System.IO.Path.Combine(Application.persistentDataPath,System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
		
		System.IO.File.WriteAllBytes(destination, dataToSave);

		//Configure the native share
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("parse", "file://" + destination);
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
		
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), thisShareText);
		
		intentObject.Call<AndroidJavaObject> ("setType", "image/png");
		
		//Start the native share
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // createChooser shows the system app picker titled with shareOfferTitle.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, shareOfferTitle);
        currentActivity.Call ("startActivity", jChooser);
		
		shareInProgress = false;
	}

	//Restore IAP
	private void RestoreIAP()
	{			
		try
		{
			// Errors are swallowed, so a failed restore gives no feedback here.
			SoomlaStore.RestoreTransactions();
		}
		catch
		{
			
		}
	}

	//Buy the noAds IAP
	private void NoAds()
	{
		try
		{
			// This only starts the purchase; the button disappears later, when Awake or OnEnable
			// finds the item owned.
			StoreInventory.BuyItem(noAdsProductID);
		}
		catch
		{
			
		}
	}
}
