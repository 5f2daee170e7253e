/*
 * Drives the game through Run with taps, waits and drops, and checks the menu buttons and the ads
 * by the lines logged, by sprite, label and renderer state, by AudioListener.pause and by
 * PlayerPrefs. Again gives a further Run, and several tests use it to check what carries over,
 * such as the mute setting, the interstitial shown at launch and an owned remove-ads item.
 */
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class ButtonAndAdTests
{
	/// <summary>
	/// Reads the name of the sprite on the SpriteRenderer of the object found by that name.
	/// </summary>
	static string Sprite(string name) { return Run.Find(name).GetComponent<SpriteRenderer>().sprite.name; }

	[Fact]
	public void MuteSwapsTheSpritePausesAudioAndIsKeptForTheNextRun()
	{
		Run run = new Run().ToMenu();
		Assert.Equal("NotMuted", Sprite("ButtonMute"));
		run.Do("tap ButtonMute");
		Assert.Equal("Muted", Sprite("ButtonMute"));
		Assert.True(AudioListener.pause);
		run = run.Again().ToMenu();
		Assert.Equal("Muted", Sprite("ButtonMute"));
		run.Do("tap");
		Assert.True(run.Logged("sound ButtonSound (paused)"));
		run = run.Again().ToMenu();
		run.Do("tap ButtonMute");
		Assert.False(AudioListener.pause);
		Assert.Equal(0, PlayerPrefs.GetInt("isMuted"));
	}

	[Fact]
	public void ShareWritesAPngAndSendsTheScore()
	{
		Run run = new Run("none").ToMenu();
		run.Do("tap");
		run.PlayToEnd();
		run.Do("wait 1.1", "tap ButtonShare");
		string png = Directory.GetFiles(run.DataPath, "*.png").Single();
		// Only the first four bytes of the saved file are compared, not its whole content.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
		string score = Run.Text("ScoreLabel");
		Assert.True(run.Logged("currentActivity startActivity: action android.intent.action.SEND, type image/png, text \"I stacked "
			+ score + " tiles!\", stream file://" + png + ", chooser \"Share your tower\""));
	}

	[Fact]
	public void RemoveAdsAndRestoreAreDeclinedSoTheButtonAndTheAdsStay()
	{
		Run run = new Run().ToMenu();
		run.Do("tap ButtonNoAds", "tap ButtonRestore", "wait 0.1");
		Assert.True(run.Logged("billing: purchase of " + GameCore.removeAdsProductID + " declined, nothing was paid"));
		Assert.True(run.Logged("billing: restore transactions: no purchases to restore"));
		Assert.Equal(0, StoreInventory.GetItemBalance(GameCore.removeAdsProductID));
		Assert.NotNull(Run.Find("ButtonNoAds"));
	}

	[Fact]
	public void OpenUrlLogsItsUrlAndOpenSceneLoadsAfterItsDelay()
	{
		Run run = new Run("none").ToMenu();
		run.Do("tap ButtonURL");
		Assert.True(run.Logged("open URL https://example.com/more-games"));
		run.Do("tap");
		run.PlayToEnd();
		run.Do("wait 1.1", "tap ButtonMenu", "wait 0.4");
		// After 0.4 s only the first load of Game has been logged, and a second one follows within
		// a further 0.2 s, so the menu button's delay lies between 0.4 and 0.6 s.
		Assert.Equal(1, run.Count("scene Game loaded"));
		run.Do("wait 0.2");
		Assert.Equal(2, run.Count("scene Game loaded"));
	}

	[Fact]
	public void LaunchShowsTheBannerAndTheBootInterstitialFromTheSecondRunOn()
	{
		Run run = new Run().ToMenu();
		Assert.Equal(0, run.Count("tapdaq: interstitial shown"));
		Assert.True(run.Logged("heyzap: banner shown at bottom"));
		run = run.Again().ToMenu();
		Assert.Equal(1, run.Count("tapdaq: interstitial shown"));
	}

	[Fact]
	public void ThreeRunsOfThreeMissesInClassicShowAnInterstitialAtOnce()
	{
		Run run = new Run("none").ToMenu();
		run.Do("tap");
		// The first game has three misses and then a perfect drop, and after the restart the third
		// miss of the second game brings the first heyzap interstitial.
		for (int i = 0; i < 3; i++)
			run.Drop(perfect: false);
		run.Drop(perfect: true);
		run.PlayToEnd();
		run.Do("wait 2.2", "tap ButtonRestart", "wait 1.6", "tap");
		run.Drop(perfect: false);
		run.Drop(perfect: false);
		Assert.Equal(0, run.Count("heyzap: interstitial shown"));
		run.Drop(perfect: false);
		Assert.Equal(1, run.Count("heyzap: interstitial shown"));
	}

	[Theory]
	[InlineData("yes", 1)]
	[InlineData("no", 0)]
	public void TheTenthAdArmsTheRemoveAdsDialogForTheNextGameLoad(string answer, int billingAsked)
	{
		Run run = new Run("none");
		// One lost round takes AdsCounter from 9 to 10, but the dialog is only logged after the
		// restart and its 1.6 s wait.
		PlayerPrefs.SetInt("AdsCounter", 9);
		run.LoseARushRoundEarly();
		Assert.Equal(10, PlayerPrefs.GetInt("AdsCounter"));
		Assert.False(run.Logged("dialog"));
		run.Do("tap ButtonRestart", "wait 1.6");
		Assert.True(run.Logged("dialog \"Remove Ads\": Annoyed of ads? [Yes/No]"));
		// The answer is given twice, after which no dialog is open, and billing is asked once for
		// yes and never for no.
		run.Do(answer, answer);
		Assert.True(run.Logged("no dialog is open"));
		Assert.Equal(billingAsked, run.Count("billing: purchase of " + GameCore.removeAdsProductID + " declined, nothing was paid"));
	}

	[Fact]
	public void OnceRemoveAdsIsOwnedNoAdShows()
	{
		Run run = new Run("none");
		run.Do("wait 0.1");
		// The item is given during the first run, and the run that Again gives then shows no
		// button, banner, interstitial or dialog.
		StoreInventory.GiveItem(GameCore.removeAdsProductID, 1);
		run = run.Again("none");
		PlayerPrefs.SetInt("AdsCounter", 9);
		run.LoseARushRoundEarly();
		run.Do("tap ButtonRestart", "wait 1.6");
		Assert.Null(Run.Find("ButtonNoAds"));
		Assert.False(run.Logged("interstitial shown"));
		Assert.False(run.Logged("banner shown"));
		Assert.False(run.Logged("dialog"));
	}

	[Fact]
	public void OneMusicObjectLivesOnAcrossScenesAndLabelsKeepTheirSortingLayer()
	{
		Run run = new Run().ToMenu();
		GameObject music = Run.Find("Music");
		Assert.Equal("GUI", Run.Find("ScoreLabel").GetComponent<MeshRenderer>().sortingLayerName);
		Assert.Equal(10, Run.Find("ScoreLabel").GetComponent<MeshRenderer>().sortingOrder);
		run.Do("tap ButtonShop", "wait 0.6");
		Assert.Same(music, Run.Find("Music"));
		// After the return home exactly one object is tagged Music, and it is the same one found
		// at the start.
		run.Do("tap ButtonHome", "wait 0.6", "wait 0.1");
		Assert.Same(music, GameObject.FindGameObjectsWithTag("Music").Single());
	}
}
