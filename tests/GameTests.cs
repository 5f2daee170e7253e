/*
 * Drives the game through Run by tapping named objects and waiting, then checks labels, sprite
 * alpha, colliders, StoreInventory balances and PlayerPrefs for the game modes, revive offer,
 * interstitials, daily challenge, shop and skins. Each test builds a new Run, which resets the
 * scripts' static fields and uses a fresh data folder, so balances and prefs set in one test never
 * reach another. The ads argument sets AD_VIDEOS; with "none" the tests expect the diamond-paid
 * and no-video paths. OnBothNetworks repeats a scenario in new runs until both video networks have
 * logged a video.
 */
using System;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// The mode tests read the "Lock" sprite's alpha: 1 while the shown mode is locked, 0 once it
	/// is owned or free.
	/// </summary>
	static float Alpha(string name) { return Run.Find(name).GetComponent<SpriteRenderer>().color.a; }

	[Fact]
	public void TheModeButtonCyclesModesAndALockedModePlaysTheErrorSound()
	{
		Run run = new Run().ToMenu();
		// The first mode tap also removes TitleTop; the 0.8 s wait comes before the labels are
		// read.
		run.Do("tap ButtonGamemode", "wait 0.8");
		Assert.Null(Run.Find("TitleTop"));
		Assert.Equal("RUSH", Run.Text("GamemodeLabel"));
		Assert.StartsWith("<size=100>RUSH:", Run.Text("GamemodeExplanation"));
		Assert.Equal(1f, Alpha("Lock"));
		Assert.True(Run.Find("UnlockButton").GetComponent<BoxCollider2D>().enabled);
		// A bare tap on empty space starts a round, but with RUSH locked it only plays ErrorSound
		// and logs no analytics event.
		run.Do("tap");
		Assert.True(run.Logged("sound ErrorSound"));
		Assert.False(run.Logged("analytics: GamemodeRush"));
		// Three more taps step RUSH, FAST, UNTWISTED, CLASSIC, so the cycle has four labels and
		// wraps to CLASSIC, which has no lock.
		foreach (string mode in new[] { "FAST", "UNTWISTED", "CLASSIC" })
		{
			run.Do("tap ButtonGamemode", "wait 0.8");
			Assert.Equal(mode, Run.Text("GamemodeLabel"));
		}
		Assert.Equal(0f, Alpha("Lock"));
		run.Do("tap");
		Assert.True(run.Logged("analytics: GamemodeClassic"));
	}

	[Fact]
	public void AfterALockedModeFallsBackToClassicTheModeButtonShowsRushNext()
	{
		Run run = new Run().ToMenu();
		// Leaving for the shop while locked RUSH is shown brings the menu back on CLASSIC; the
		// next tap must then show RUSH, the label after CLASSIC.
		run.Do("tap ButtonGamemode", "wait 0.8", "tap ButtonShop", "wait 1.5", "tap ButtonHome", "wait 1.5");
		Assert.Equal("CLASSIC", Run.Text("GamemodeLabel"));
		run.Do("tap ButtonGamemode", "wait 0.8");
		Assert.Equal("RUSH", Run.Text("GamemodeLabel"));
	}

	[Fact]
	public void RushCountsTwentyFiveDownAndKeepsTheLowestTime()
	{
		// Rush is given so it is unlocked, and a best of 999 lets any finishing time replace it.
		Run run = new Run("none").ToMenu();
		StoreInventory.GiveItem("Rush", 1);
		PlayerPrefs.SetFloat("BestRushScore", 999f);
		run.ChooseMode("RUSH");
		run.Do("tap");
		// In Rush the score label counts down from 25, so one tile leaves "24", and the timer is
		// already running.
		run.Drop(perfect: true);
		Assert.Equal("24", Run.Text("ScoreLabel"));
		Assert.NotEqual("0.00", Run.Text("TimeLabel"));
		// The 24 extra drops make 25 in all; after 1.2 s the score label holds the time with two
		// decimals, which also becomes the best label and BestRushScore, compared to 2 places.
		for (int i = 0; i < 24; i++)
			run.Drop(perfect: true);
		run.Do("wait 1.2");
		string time = Run.Text("ScoreLabel");
		Assert.Matches(@"^\d+\.\d\d$", time);
		Assert.Equal("Best: " + time, Run.Text("BestScoreLabel"));
		Assert.Equal(float.Parse(time), PlayerPrefs.GetFloat("BestRushScore"), 2);
	}

	[Fact]
	public void ARushRoundWhoseLastTileIsTooNarrowStillShowsItsTime()
	{
		Run run = new Run("none").ToMenu();
		StoreInventory.GiveItem("Rush", 1);
		run.ChooseMode("RUSH");
		run.Do("tap");
		// Nineteen perfect drops, then six off-mark ones; each off drop narrows the tile, so the
		// 25th is under 0.5 wide, yet the end screen must still show a time rather than a loss.
		for (int i = 0; i < 25; i++)
			run.Drop(perfect: i < 19);
		Assert.True(Run.Tower.Last().localScale.x < 0.5f);
		run.Do("wait 2.2");
		Assert.Matches(@"^\d+\.\d\d$", Run.Text("ScoreLabel"));
	}

	[Fact]
	public void ARushRoundLostEarlyShowsDashesAndKeepsTheBest()
	{
		Run run = new Run("none");
		PlayerPrefs.SetFloat("BestRushScore", 30f);
		// A loss before 25 tiles shows "--" and keeps the stored best of 30, and this end screen
		// logs a heyzap interstitial.
		run.LoseARushRoundEarly();
		Assert.Equal("--", Run.Text("ScoreLabel"));
		Assert.Equal("Best: 30.00", Run.Text("BestScoreLabel"));
		Assert.True(run.Logged("heyzap: interstitial shown"));
	}

	[Fact]
	public void FastTurnsTilesTwiceAsFast()
	{
		Run run = new Run().ToMenu();
		StoreInventory.GiveItem("Fast", 1);
		run.ChooseMode("FAST");
		run.Do("tap");
		run.Drop(perfect: false);
		// Measured 0.1 s after an off-mark drop, while the new tile turns.
		float before = Run.Tower.Last().eulerAngles.y;
		run.Do("wait 0.1");
		float turned = Mathf.Abs(Run.Tower.Last().eulerAngles.y - before);
		// Min folds the 0/360 wrap: from 355 to 12 the raw difference is 343, giving 17, inside
		// 13.5–20.5 degrees.
		Assert.InRange(Math.Min(turned, 360 - turned), 13.5f, 20.5f);
	}

	[Fact]
	public void UntwistedEndsOnTheFirstTileThatIsNotPerfectAndKeepsItsOwnBest()
	{
		Run run = new Run("none").ToMenu();
		// Owning "Perfect" unlocks UNTWISTED, whose best goes to BestPerfectScore.
		StoreInventory.GiveItem("Perfect", 1);
		run.ChooseMode("UNTWISTED");
		run.Do("tap");
		run.Drop(perfect: true);
		// The first off-mark tile ends the round at score 1; BestScore stays 0.
		run.Drop(perfect: false);
		run.Do("wait 1.2");
		Assert.Equal("1", Run.Text("ScoreLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("BestPerfectScore"));
		Assert.Equal(0, PlayerPrefs.GetInt("BestScore"));
	}

	[Fact]
	public void TheUnlockButtonPlaysAVideoAndTheModeIsOwned()
	{
		Run.OnBothNetworks(run =>
		{
			run.ToMenu().ChooseMode("RUSH");
			// Either network's video grants Rush 1 and clears the lock, after which a tap starts a
			// Rush round.
			run.Do("tap UnlockButton", "wait 0.6");
			Assert.Equal(1, StoreInventory.GetItemBalance("Rush"));
			Assert.Equal(0f, Alpha("Lock"));
			run.Do("tap");
			Assert.True(run.Logged("analytics: GamemodeRush"));
		});
	}

	[Fact]
	public void WithoutVideosTheUnlockButtonBuysTheModeFor200Diamonds()
	{
		Run run = new Run("none").ToMenu();
		StoreInventory.GiveItem("diamonds", 250);
		run.ChooseMode("RUSH");
		// 250 diamonds less a 200 unlock leaves 50, too few for FAST.
		run.Do("tap UnlockButton");
		Assert.Equal(1, StoreInventory.GetItemBalance("Rush"));
		Assert.Equal(50, Run.Diamonds);
		run.ChooseMode("FAST");
		// FAST stays unbought at 50 diamonds, and one of these taps logs ErrorSound.
		run.Do("tap UnlockButton", "tap");
		Assert.Equal(0, StoreInventory.GetItemBalance("Fast"));
		Assert.Equal(50, Run.Diamonds);
		Assert.True(run.Logged("sound ErrorSound"));
	}

	[Fact]
	public void YesOnTheReviveResetsTheTopTileAndPlayGoesOn()
	{
		Run.OnBothNetworks(run =>
		{
			run.ToMenu().Do("tap");
			// PlayToEnd stops at the revive offer; this first round is a highscore, already saved
			// to BestScore before any answer.
			run.PlayToEnd();
			Assert.Equal("That's a new highscore! \n Continue playing?", Run.Text("Label"));
			int score = int.Parse(Run.Text("ScoreLabel"));
			Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
			// Yes resets the tile under the turning one to width 1.5 (one decimal), and a perfect
			// drop adds one to the kept score.
			run.Do("tap RespawnButtonYes", "wait 1.1");
			Assert.Equal(1.5f, Run.Tower[Run.Tower.Count - 2].localScale.x, 1);
			run.Drop(perfect: true);
			Assert.Equal((score + 1).ToString(), Run.Text("ScoreLabel"));
		});
	}

	/// <summary>
	/// Plays to the revive offer, optionally changes AD_VIDEOS before answering, then expects
	/// EndGUI with a best label matching BestScore.
	/// </summary>
	static void EndsTheRound(Run run, string answer, string adsByTheAnswer = null)
	{
		run.ToMenu().Do("tap");
		run.PlayToEnd();
		Assert.NotNull(Run.Find("ReviveGUI"));
		// Changing the variable only after ReviveGUI is up lets the offer appear with the run's
		// setting while the answer sees the new one.
		if (adsByTheAnswer != null)
			Environment.SetEnvironmentVariable("AD_VIDEOS", adsByTheAnswer);
		run.Do(answer, "wait 1.1");
		Assert.NotNull(Run.Find("EndGUI"));
		Assert.Equal("Best: " + PlayerPrefs.GetInt("BestScore"), Run.Text("BestScoreLabel"));
	}

	/// <summary>
	/// Tapping No, or waiting 3.4 s without an answer, ends the round.
	/// </summary>
	[Theory]
	[InlineData("tap RespawnButtonNo")]
	[InlineData("wait 3.4")]
	public void NoOrTheTimeoutEndTheRound(string answer)
	{
		EndsTheRound(new Run(), answer);
	}

	[Fact]
	public void AReviveVideoClosedEarlyEndsTheRound()
	{
		// Each new run starts with AD_VIDEOS "closed".
		Run.OnBothNetworks(run => EndsTheRound(run, "tap RespawnButtonYes"), "closed");
	}

	[Fact]
	public void YesWhenNoVideoIsLeftByTheTapEndsTheRound()
	{
		// The run starts with a null ad setting and switches to "none" once the offer is shown.
		EndsTheRound(new Run(), "tap RespawnButtonYes", "none");
	}

	[Fact]
	public void AnInterstitialShowsOnEveryThirdEndScreen()
	{
		Run run = new Run("none").ToMenu();
		StoreInventory.GiveItem("Perfect", 1);
		run.ChooseMode("UNTWISTED");
		for (int round = 1; round <= 3; round++)
		{
			run.Do("tap");
			run.Drop(perfect: false);
			run.Do("wait 2.2");
			Assert.Equal(round == 3 ? 1 : 0, run.Count("heyzap: interstitial shown"));
			run.Do("tap ButtonRestart", "wait 1.6");
		}
	}

	[Fact]
	public void RestartThrowsTheTowerApartAndLoadsGameInTheChosenMode()
	{
		Run run = new Run("none").ToMenu();
		StoreInventory.GiveItem("Fast", 1);
		run.ChooseMode("FAST");
		run.Do("tap");
		run.PlayToEnd();
		run.Do("wait 1.1");
		Vector3 start = Run.Find("StartTile").transform.position;
		// After 0.5 s StartTile has risen over 1 unit and only the launch load is logged; by 1.1 s
		// later Game has loaded again, still on FAST.
		run.Do("tap ButtonRestart", "wait 0.5");
		Assert.True(Run.Find("StartTile").transform.position.y > start.y + 1);
		Assert.Equal(1, run.Count("scene Game loaded"));
		run.Do("wait 1.1");
		Assert.Equal(2, run.Count("scene Game loaded"));
		Assert.Equal("FAST", Run.Text("GamemodeLabel"));
	}

	/// <summary>
	/// Today's key joins the day of the year and the year with no separator, as the challenge is
	/// stored under it.
	/// </summary>
	static string Today { get { return DateTime.Now.DayOfYear.ToString() + DateTime.Now.Year.ToString(); } }

	/// <summary>
	/// Marks today's key as 1 with a mode and target score; mode 0 shows as CLASSIC in the
	/// challenge text.
	/// </summary>
	static void SetChallenge(int mode, float target)
	{
		PlayerPrefs.SetInt(Today, 1);
		PlayerPrefs.SetInt("ChallengeGM", mode);
		PlayerPrefs.SetFloat("ChallengeScore", target);
	}

	[Fact]
	public void MeetingTheDailyChallengePays150AndTheRewardShowsOnce()
	{
		Run run = new Run("none");
		SetChallenge(0, 3);
		run.ToMenu();
		// The first tap shows the challenge and reward, the second returns to "TAP TO PLAY".
		run.Do("tap ButtonDailyChallenge");
		Assert.Equal("Get 3 in CLASSIC!\nGet +150<size=50>◆</size>", Run.Text("PlayText"));
		run.Do("tap ButtonDailyChallenge");
		Assert.Equal("TAP TO PLAY", Run.Text("PlayText"));
		run.Do("tap");
		run.PlayToEnd();
		run.Do("wait 1.1");
		Assert.Equal(150, StoreInventory.GetItemBalance("diamonds"));
		// After the reward, the button shows the "Reward" sprite with its collider off; a second
		// round pays nothing and the button is gone after the next restart.
		run.Do("tap ButtonRestart", "wait 1.6");
		Assert.Equal("Reward", Run.Find("ButtonDailyChallenge").GetComponent<SpriteRenderer>().sprite.name);
		Assert.False(Run.Find("ButtonDailyChallenge").GetComponent<CircleCollider2D>().enabled);
		run.Do("tap");
		run.PlayToEnd();
		run.Do("wait 1.1", "tap ButtonRestart", "wait 1.6");
		Assert.Null(Run.Find("ButtonDailyChallenge"));
		Assert.Equal(150, StoreInventory.GetItemBalance("diamonds"));
	}

	[Fact]
	public void ARoundThatMissesTheChallengePaysNothing()
	{
		Run run = new Run("none");
		// Missing a target of 80 pays nothing and leaves today's key at 1.
		SetChallenge(0, 80);
		run.ToMenu();
		run.Do("tap");
		run.PlayToEnd();
		run.Do("wait 1.1");
		Assert.Equal(0, StoreInventory.GetItemBalance("diamonds"));
		Assert.Equal(1, PlayerPrefs.GetInt(Today));
	}

	[Fact]
	public void TheDiamondCounterFollowsTheBalanceIntoTheShopAndBack()
	{
		Run run = new Run().ToMenu();
		// The counter follows balance changes without a reload, in the shop too; back home exactly
		// one DiamondDisplayer exists.
		StoreInventory.GiveItem("diamonds", 30);
		Assert.Equal(30, Run.Diamonds);
		run.Do("tap ButtonShop", "wait 0.6");
		Assert.True(run.Logged("scene Shop loaded"));
		StoreInventory.GiveItem("diamonds", 5);
		Assert.Equal(35, Run.Diamonds);
		run.Do("tap ButtonHome", "wait 0.6");
		Assert.Equal(2, run.Count("scene Game loaded"));
		Assert.Single(GameObject.FindGameObjectsWithTag("DiamondDisplayer"));
		Assert.Equal(35, Run.Diamonds);
	}

	/// <summary>
	/// The selected skin's underlay is red, others white.
	/// </summary>
	static Color Underlay(string skin) { return Run.Find(skin + "Slot").transform.FindChild("Underlay").GetComponent<SpriteRenderer>().color; }

	[Fact]
	public void TheShopSelectsOwnedSkinsAndBuysALockedOneOnTheSecondTap()
	{
		Run run = new Run().ToMenu();
		StoreInventory.GiveItem("diamonds", 300);
		run.Do("tap ButtonShop", "wait 0.6");
		Assert.Equal(Color.red, Underlay("Default"));
		// The first tap on a locked skin buys nothing; the second buys it, 300 down to 50, and
		// removes its Overlay.
		run.Do("tap Christmas");
		Assert.Equal(0, StoreInventory.GetItemBalance("Christmas"));
		run.Do("tap Christmas", "wait 1.1");
		Assert.Equal(1, StoreInventory.GetItemBalance("Christmas"));
		Assert.Equal(50, Run.Diamonds);
		Assert.Null(Run.Find("ChristmasSlot").transform.FindChild("Overlay"));
		// A tap on an owned skin selects it, saving "Skin" and moving the red underlay.
		run.Do("tap Christmas");
		Assert.Equal("Christmas", PlayerPrefs.GetString("Skin"));
		Assert.Equal(Color.red, Underlay("Christmas"));
		Assert.Equal(Color.white, Underlay("Default"));
		// With 50 diamonds Winter stays unbought after two taps.
		run.Do("tap Winter", "tap Winter");
		Assert.Equal(0, StoreInventory.GetItemBalance("Winter"));
		run.Do("tap ButtonHome", "wait 0.6");
		Assert.Equal(2, run.Count("scene Game loaded"));
	}

	[Theory]
	[InlineData("Christmas", "Christmas Background", "ChristmasDiamond(Clone)", "ChristmasParticles(Clone)", "Tile(Clone)")]
	[InlineData("Winter", "Winter Background", "WinterDiamond(Clone)", "WinterParticles(Clone)", "Tile(Clone)")]
	[InlineData("Chess", "Chess Background", "ChessDiamond(Clone)", "ChessParticles(Clone)", "Tile(Clone)")]
	[InlineData("Sheets", "Gradient", "Diamond(Clone)", "DefaultParticles", "SheetsTile(Clone)")]
	[InlineData("Retro", "Retro Background", "Diamond(Clone)", "RetroParticles(Clone)", "RetroTile(Clone)")]
	public void AChosenSkinDressesTheNextGame(string skin, string background, string diamond, string particles, string tile)
	{
		Run run = new Run();
		// The skin and pref are set 0.1 s after launch, before ToMenu, so the Game scene is
		// dressed with them.
		run.Do("wait 0.1");
		StoreInventory.GiveItem(skin, 1);
		PlayerPrefs.SetString("Skin", skin);
		run.ToMenu();
		Assert.StartsWith(background, Run.Find("Gradient").GetComponent<MeshRenderer>().material.name);
		Assert.Equal(particles, Player.ActiveObjects.Single(o => o.name.Contains("Particles")).name);
		Assert.Equal(tile, Run.Tower.Last().name);
		run.Do("tap");
		run.Drop(perfect: true);
		// The skin's diamond appears after a perfect drop.
		Assert.Equal(diamond, Player.ActiveObjects.Single(o => o.name.Contains("Diamond(Clone)")).name);
	}

	[Fact]
	public void AShopVideoPays50DiamondsOnceAndStaysHiddenWithoutVideos()
	{
		Run.OnBothNetworks(run =>
		{
			run.ToMenu().Do("tap ButtonShop", "wait 0.6");
			// With videos, the first tap pays 50 and the second pays nothing; the collider goes
			// off and the button shows "VideoWatched".
			Assert.True(Run.Find("RewaredVideo").GetComponent<BoxCollider2D>().enabled);
			run.Do("tap RewaredVideo", "tap RewaredVideo");
			Assert.Equal(50, Run.Diamonds);
			Assert.False(Run.Find("RewaredVideo").GetComponent<BoxCollider2D>().enabled);
			Assert.Equal("VideoWatched", Run.Find("RewaredVideo").transform.FindChild("Button").GetComponent<SpriteRenderer>().sprite.name);
		});

		// With "none" both the collider and the button sprite are disabled.
		Run run = new Run("none").ToMenu();
		run.Do("tap ButtonShop", "wait 0.6");
		Assert.False(Run.Find("RewaredVideo").GetComponent<BoxCollider2D>().enabled);
		Assert.False(Run.Find("RewaredVideo").transform.FindChild("Button").GetComponent<SpriteRenderer>().enabled);
	}
}
