// The host: plays the engine's part for the game's scripts. It loads the Boot scene, then reads the
// player's input line by line from standard input and runs the frames, and `show` prints the screen
// as text on standard output. The engine's log goes to standard error.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
	public static void Main()
	{
		Run(Console.In, Console.Out);
	}

	public static void Run(TextReader input, TextWriter output)
	{
		Start();
		string line;
		while ((line = input.ReadLine()) != null)
		{
			try { output.Write(Command(line)); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
			{
				Console.Error.WriteLine("cannot do here: " + line);
			}
		}
	}

	/// <summary>
	/// A new start of the game: fresh engine state, the Boot scene and its first frame.
	/// </summary>
	public static void Start()
	{
		EngineHost.Reset();
		Scenes.Register();
		EngineHost.LoadScene("Boot");
		EngineHost.Frame();
	}

	/// <summary>
	/// Runs one line of the player's input; gives what `show` prints, else an empty string.
	/// </summary>
	public static string Command(string line)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string argument = words.Length > 1 ? words[1] : string.Empty;
		switch (words.Length == 0 || words[0].StartsWith("#") ? string.Empty : words[0])
		{
		case "":
			break;
		case "press":
			GameObject.Find("UI").SendMessage(argument);
			EngineHost.Frame();
			break;
		case "select":
			GameObject.Find("LanguageList").GetComponent<UIPopupList>().selection = argument;
			EngineHost.Frame();
			break;
		case "check":
			string[] option = argument.Split(' ');
			GameObject.Find(option[0] == "sound" ? "SoundCheckbox" : "MusicCheckbox").GetComponent<UICheckbox>().isChecked = option[1] == "on";
			EngineHost.Frame();
			break;
		case "tap":
			string[] point = argument.Split(' ');
			Tap(float.Parse(point[0], CultureInfo.InvariantCulture), float.Parse(point[1], CultureInfo.InvariantCulture));
			break;
		case "type":
			TouchScreenKeyboard keyboard = RootManager.Instance.keyboard;
			if (keyboard == null)
			{
				Console.Error.WriteLine("the keyboard is not open");
				break;
			}
			keyboard.text = argument;
			EngineHost.Frame();
			keyboard.done = true;
			keyboard.active = false;
			EngineHost.Frame();
			break;
		case "wait":
			Wait(float.Parse(argument, CultureInfo.InvariantCulture));
			break;
		case "show":
			return Show();
		default:
			Console.Error.WriteLine("unknown command: " + line);
			break;
		}
		return string.Empty;
	}

	/// <summary>
	/// A touch that begins at that screen point, for one frame.
	/// </summary>
	public static void Tap(float x, float y)
	{
		EngineHost.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) });
		EngineHost.Frame();
		EngineHost.SetTouches();
	}

	public static void Wait(float seconds)
	{
		for (int frames = (int)Math.Round(seconds * Application.targetFrameRate); frames > 0; frames--)
			EngineHost.Frame();
	}

	/// <summary>
	/// The screen as text: what a player would see of the UI (within 240 by 160 of the centre), the
	/// level's sprites, the live enemies and the sounds playing.
	/// </summary>
	public static string Show()
	{
		StringBuilder screen = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
		StringBuilder world = new StringBuilder();
		StringBuilder sounds = new StringBuilder();
		foreach (GameObject go in EngineHost.Objects)
		{
			if (!go.activeInHierarchy)
				continue;
			Vector3 position = go.transform.position;
			bool onScreen = Math.Abs(position.x) <= 240 && Math.Abs(position.y) <= 160;
			UILabel label = go.GetComponent<UILabel>();
			UICheckbox checkbox = go.GetComponent<UICheckbox>();
			UIPopupList popup = go.GetComponent<UIPopupList>();
			tk2dSprite sprite = go.GetComponent<tk2dSprite>();
			Enemy enemy = go.GetComponent<Enemy>();
			AudioSource source = go.GetComponent<AudioSource>();
			if (label != null && label.enabled && label.alpha > 0 && onScreen && label.text != string.Empty)
				screen.Append("  " + label.text + "\n");
			if (checkbox != null && onScreen)
				screen.Append("  [" + (checkbox.isChecked ? "x" : " ") + "] " + go.name + "\n");
			if (popup != null && onScreen)
				screen.Append("  < " + popup.selection + " >\n");
			if (sprite != null && !(sprite is tk2dAnimatedSprite))
				world.Append("  sprite " + go.name + ": " + sprite.spriteNames[sprite.spriteId] + "\n");
			if (enemy != null && enemy.GetEnemyAlive())
				world.AppendFormat(CultureInfo.InvariantCulture, "  enemy {0} {1} at {2:0} {3:0} health {4}\n", enemy.enemyClass,
					enemy.typeEnemy.ToString().ToLowerInvariant(), position.x, position.y, go.GetComponent<Health>().GetHealth());
			if (source != null && source.isPlaying)
				sounds.AppendFormat(CultureInfo.InvariantCulture, "  sound {0} volume {1:0.00}\n", source.clip.name, source.volume);
		}
		return screen.Append(world).Append(sounds).ToString();
	}
}
