/*
 * The host example: registers the scenes, loads Start, runs frames at 1/60 s and reads the
 * player's commands from standard input until it ends.
 *   tap NAME      taps the active object of that name
 *   tap           taps empty space
 *   wait SECONDS  runs the frames of that many seconds
 *   look          prints each active object and the fade overlay
 *   yes, no       answer the open native dialog
 * Saved data lives in the folder that PERSISTENT_DATA_PATH names (default: ./data).
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TheNextFlow.UnityPlugins;
using UnityEngine;

public static class Host
{
	public static void Main()
	{
		Boot(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "data"));
		string line;
		while ((line = Console.ReadLine()) != null)
			Command(line);
	}

	public static void Boot(string dataPath)
	{
		Player.Reset(dataPath);
		Scenes.Register();
		Player.LoadScene("Start");
	}

	public static void Command(string line)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			case "tap":
				GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
				if (words.Length > 1 && target == null)
				{
					Console.WriteLine("nothing active is named " + words[1]);
					return;
				}
				Player.Tap(target);
				Player.Frame();
				break;
			case "wait":
				int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Player.step);
				for (int i = 0; i < frames; i++)
					Player.Frame();
				break;
			case "look":
				foreach (GameObject o in Player.ActiveObjects)
					Console.WriteLine(Describe(o));
				break;
			case "yes":
			case "no":
				if (MobileNativePopups.IsOpen)
					MobileNativePopups.Answer(words[0] == "yes");
				else
					Console.WriteLine("no dialog is open");
				break;
			case null:
				break;
			default:
				Console.WriteLine("commands: tap NAME, tap, wait SECONDS, look, yes, no");
				break;
		}
	}

	static string Describe(GameObject o)
	{
		string text = string.Format(CultureInfo.InvariantCulture, "{0} at {1} y {2:0.#} scale {3}", o.name, o.transform.position, o.transform.eulerAngles.y, o.transform.localScale);
		TextMesh label = o.GetComponent<TextMesh>();
		CameraFade fade = o.GetComponent<CameraFade>();
		return text + (label != null ? " \"" + label.text.Replace("\n", "\\n") + "\"" : "") + (fade != null ? " overlay " + fade.overlay : "");
	}
}
