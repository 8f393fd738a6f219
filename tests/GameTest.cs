global using Foe = (string name, int x, int y, int health);
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in holds static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example as a player would, each test with its own preferences folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected void Boot(string lang = "C")
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		Environment.SetEnvironmentVariable("LANG", lang);
		Host.Start();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(folder))
			Directory.Delete(folder, true);
	}

	protected string Prefs { get { return File.ReadAllText(Path.Combine(folder, "Preferences.data")); } }

	protected static string Do(params string[] lines)
	{
		return string.Concat(lines.Select(Host.Command));
	}

	protected static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}

	protected static void StartLevel(int level, bool twoPlayers = false)
	{
		Do("wait 2", twoPlayers ? "press StartGame2P" : "press StartGame1P", "wait 1", "press StartLevel" + level, "wait 1.2");
	}

	/// <summary>
	/// The live enemies on the screen: class, x, y and health.
	/// </summary>
	protected static List<Foe> Enemies(string screen = null)
	{
		return Regex.Matches(screen ?? Do("show"), @"enemy (\w+) \w+ at (-?\d+) (-?\d+) health (\d+)")
			.Select(m => (m.Groups[1].Value, int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value))).ToList();
	}

	/// <summary>
	/// A tap on the screen where the enemy is, when some of it is on the screen.
	/// </summary>
	protected static void Tap(Foe enemy)
	{
		if (enemy.x >= -20 && enemy.x <= 500 && enemy.y >= -20 && enemy.y <= 340)
			Do("tap " + Math.Clamp(enemy.x, 0, 480) + " " + Math.Clamp(enemy.y, 0, 320));
	}

	/// <summary>
	/// Waits in steps of 0.1 s, for 60 s at most, until the screen shows the text, tapping the
	/// enemies that `kill` picks; gives that screen, or the last one.
	/// </summary>
	protected static string WaitFor(string text, Func<Foe, bool> kill = null)
	{
		return WaitFor(screen => screen.Contains(text), kill);
	}

	protected static string WaitFor(Func<string, bool> until, Func<Foe, bool> kill = null)
	{
		string screen = Do("show");
		for (int step = 0; step < 600 && !until(screen); step++)
		{
			foreach (var enemy in Enemies(screen).Where(kill ?? (e => false)))
				Tap(enemy);
			screen = Do("wait 0.1", "show");
		}
		return screen;
	}

	protected static bool All(Foe enemy)
	{
		return true;
	}
}
