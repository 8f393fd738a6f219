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
	protected static List<(string name, int x, int y, int health)> Enemies(string screen = null)
	{
		return Regex.Matches(screen ?? Do("show"), @"enemy (\w+) \w+ at (-?\d+) (-?\d+) health (\d+)")
			.Select(m => (m.Groups[1].Value, int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value)))
			.Where(e => e.Item2 > -20 && e.Item2 < 500 && e.Item3 > -20 && e.Item3 < 340).ToList();
	}

	protected static void Tap((string name, int x, int y, int health) enemy)
	{
		Do("tap " + Math.Clamp(enemy.x, 0, 480) + " " + Math.Clamp(enemy.y, 0, 320));
	}

	/// <summary>
	/// Waits in steps of 0.1 s until the screen shows the text, tapping the enemies that `kill`
	/// picks; gives that screen, or the last one.
	/// </summary>
	protected static string WaitFor(string text, Func<(string name, int x, int y, int health), bool> kill = null, float seconds = 60)
	{
		string screen = Do("show");
		for (int step = 0; step < seconds * 10 && !screen.Contains(text); step++)
		{
			foreach (var enemy in Enemies(screen).Where(kill ?? (e => false)))
				Tap(enemy);
			screen = Do("wait 0.1", "show");
		}
		return screen;
	}

	protected static bool All((string name, int x, int y, int health) enemy)
	{
		return true;
	}
}
