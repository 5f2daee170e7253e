/*
 * Checks launch and the classic round: a fade-in from white, the Default skin given and chosen,
 * the Game scene loaded between 1.4 and 1.6 s, a tap starting a round, and the tile-width rules.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LaunchFadesInFromWhiteGivesTheDefaultSkinAndLoadsGame()
	{
		Run run = new Run();
		// The fade starts fully opaque with white's red component.
		Color overlay = Run.Find("CameraFade").GetComponent<CameraFade>().overlay;
		Assert.Equal(Color.white.r, overlay.r);
		Assert.Equal(1f, overlay.a);
		run.Do("wait 1.4");
		Assert.False(run.Logged("scene Game loaded"));
		Assert.Equal(1, StoreInventory.GetItemBalance("Default"));
		Assert.Equal("Default", PlayerPrefs.GetString("Skin"));
		run.Do("wait 0.2");
		Assert.True(run.Logged("scene Game loaded"));
		Assert.True(run.Logged("heyzap: banner shown at bottom"));
		Assert.NotNull(Run.Find("WorldSpawner"));
		StoreInventory.GiveItem("diamonds", 7);
		Assert.Equal(7, Run.Diamonds);
	}

	[Fact]
	public void ATapOnEmptySpaceStartsAClassicRound()
	{
		Run run = new Run().ToMenu();
		// The grid is hidden on the menu and shown once a round starts; PlayText is gone by 1.1 s
		// and GUI by 1.6 s.
		Assert.False(Run.Find("Grid").GetComponent<MeshRenderer>().enabled);
		run.Do("tap");
		Assert.True(Run.Find("Grid").GetComponent<MeshRenderer>().enabled);
		Assert.True(run.Logged("analytics: GamemodeClassic"));
		run.Do("wait 1.1");
		Assert.Null(Run.Find("PlayText"));
		Assert.NotNull(Run.Find("GUI"));
		run.Do("wait 0.5");
		Assert.Null(Run.Find("GUI"));
	}

	[Fact]
	public void TilesShrinkToTheOverlapOrKeepTheirWidthWhenPerfect()
	{
		Run run = new Run().ToMenu();
		run.Do("tap");
		run.Drop(perfect: false);
		// An off-mark drop (about 45 degrees off) leaves a width of 2.0–2.25, placed 0.8 above the
		// start tile.
		Assert.InRange(Run.Tower[1].localScale.x, 2.0f, 2.25f);
		Assert.Equal(0.8f, Run.Tower[1].position.y, 3);
		Assert.Equal("1", Run.Text("ScoreLabel"));
		// A perfect drop keeps width and angle, scores 2 and pays one diamond.
		run.Drop(perfect: true);
		Assert.Equal(Run.Tower[1].localScale.x, Run.Tower[2].localScale.x, 3);
		Assert.Equal(Run.Tower[1].eulerAngles.y, Run.Tower[2].eulerAngles.y, 1);
		Assert.Equal("2", Run.Text("ScoreLabel"));
		Assert.Equal(1, Run.Diamonds);
		Assert.Equal(1, Player.ActiveObjects.Count(o => o.name == "Diamond(Clone)"));
	}

	[Fact]
	public void FivePerfectTilesInARowGrowTheTileByHalfUpToThree()
	{
		Run run = new Run().ToMenu();
		run.Do("tap");
		run.Drop(perfect: false);
		float narrowed = Run.Tower[1].localScale.x;
		for (int i = 0; i < 5; i++)
			run.Drop(perfect: true);
		// Five perfects in a row add 0.5; ten more cap the width at 3.
		Assert.Equal(narrowed + 0.5f, Run.Tower[6].localScale.x, 3);
		Assert.Equal(0, Player.ActiveObjects.Count(o => o.name == "Diamond(Clone)"));
		for (int i = 0; i < 5; i++)
			run.Drop(perfect: true);
		Assert.Equal(3f, Run.Tower[11].localScale.x, 3);
	}

	[Fact]
	public void ATileNarrowerThanHalfEndsTheRoundWithScoreAndBest()
	{
		Run run = new Run("none").ToMenu();
		run.Do("tap");
		// At most 12 tiles are dropped off the mark, each narrowing the next.
		while (Run.Find("EndGUI") == null && Run.Tower.Count < 12)
			run.Drop(perfect: false);
		run.Do("wait 1.2");
		Assert.True(Run.Tower.Last().localScale.x < 0.5f);
		// The score is the tile count less StartTile.
		string score = (Run.Tower.Count - 1).ToString();
		Assert.Equal(score, Run.Text("ScoreLabel"));
		Assert.Equal("Best: " + score, Run.Text("BestScoreLabel"));
		Assert.Equal(int.Parse(score), PlayerPrefs.GetInt("BestScore"));
	}
}
