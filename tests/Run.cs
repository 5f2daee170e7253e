/*
 * One run of the host for a test: the engine is one static world, so every static field of the
 * scripts and stand-ins goes back to its value at start, and each run keeps its saved data in a
 * folder of its own. Tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Run
{
	static readonly Dictionary<FieldInfo, object> initial = new[] { typeof(WorldSpawner).Assembly, typeof(Player).Assembly }
		.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsInitOnly && !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));

	public readonly StringWriter Log = new StringWriter();
	public readonly string DataPath;

	public Run(string ads = null, string dataPath = null)
	{
		Environment.SetEnvironmentVariable("AD_VIDEOS", ads);
		foreach (KeyValuePair<FieldInfo, object> field in initial)
			field.Key.SetValue(null, field.Value);
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid());
		Console.SetOut(Log);
		Host.Boot(DataPath);
	}

	/// <summary>Starts the host again on the same saved data, as a new run of the program does.</summary>
	public Run Again(string ads = null) { return new Run(ads, DataPath); }

	public void Do(params string[] commands)
	{
		foreach (string command in commands)
			Host.Command(command);
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }

	public static string Text(string name) { return Find(name).GetComponent<TextMesh>().text; }

	public static int Diamonds { get { return int.Parse(Text("DiamondsAmount")); } }

	/// <summary>From Start into Game, with the menu up.</summary>
	public Run ToMenu()
	{
		Do("wait 1.6");
		return this;
	}

	/// <summary>The tiles of the tower, the one turning last.</summary>
	public static List<Transform> Tower
	{
		get { return Player.ActiveObjects.Where(o => o.name == "StartTile" || o.name.EndsWith("Tile(Clone)")).Select(o => o.transform).ToList(); }
	}

	static float Twist()
	{
		List<Transform> tower = Tower;
		return Mathf.Abs(tower[tower.Count - 1].eulerAngles.y - tower[tower.Count - 2].eulerAngles.y) % 90;
	}

	/// <summary>Waits until the turning tile is within 3 degrees of the one below (or near 45 off), taps and lets it land.</summary>
	public void Drop(bool perfect)
	{
		for (int frame = 0; frame < 600 && (perfect ? Twist() > 3 && Twist() < 87 : Mathf.Abs(Twist() - 45) > 3); frame++)
			Player.Frame();
		Do("tap", "wait 0.6");
	}

	public void ChooseMode(string label)
	{
		for (int i = 0; i < 4 && Text("GamemodeLabel") != label; i++)
			Do("tap ButtonGamemode", "wait 0.8");
	}

	/// <summary>Drops tiles off the mark until the round ends or a revive is offered.</summary>
	public void PlayToEnd()
	{
		for (int i = 0; i < 30 && Find("EndGUI") == null && Find("ReviveGUI") == null; i++)
			Drop(perfect: false);
	}

	/// <summary>Plays a scenario in new runs until each video network has served it once: the scripts pick one at random.</summary>
	public static void OnBothNetworks(Action<Run> scenario, string ads = null)
	{
		bool tapjoy = false, heyzap = false;
		for (int i = 0; i < 20 && !(tapjoy && heyzap); i++)
		{
			Run run = new Run(ads);
			scenario(run);
			tapjoy |= run.Logged("tapjoy: video");
			heyzap |= run.Logged("heyzap: rewarded video");
		}
		Assert.True(tapjoy && heyzap);
	}

	/// <summary>With Rush owned, plays a Rush round from launch, loses it early and waits for the end screen.</summary>
	public void LoseARushRoundEarly()
	{
		Do("wait 0.1");
		StoreInventory.GiveItem("Rush", 1);
		ToMenu().ChooseMode("RUSH");
		Do("tap");
		PlayToEnd();
		Do("wait 2.2");
	}

	public int Count(string line) { return Log.ToString().Split('\n').Count(l => l.TrimEnd() == line); }

	public bool Logged(string line) { return Log.ToString().Contains(line); }
}
