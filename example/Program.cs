/*
 * Stands in for the engine's main loop and the player's input, using the console. Main attaches a
 * printing handler to every EventManager event, launches the engine, builds the scene and runs one
 * frame. It then reads lines until input ends or Engine.Running is false. run maps each line's
 * first word to an event raiser, a gameplay call, an application message or a simulated touch or
 * key. status prints the GameplayData values and the saved scores.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part. It builds the scene, runs the frames and reads one command a line,
/// standing for the player's fingers and the buttons of the menus; every game event is printed as it fires.
/// </summary>
public static class Program
{
	private const string help = "commands: select N [seconds], wait S, touch left|right [S], saveme, pause, resume, background, foreground, back, yes, no, end, status, quit";

	public static void Main()
	{
		// With the invariant culture, float.Parse and the F2 formats use a dot on any machine, so
		// "wait 0.5" parses the same everywhere.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Each public static event gets its own Printer named after it. CreateDelegate binds Print
		// to that instance under the event's own delegate type, which works because every handler
		// takes an object and some EventArgs type. The target is null because the events are
		// static.
		foreach (EventInfo ev in typeof(EventManager).GetEvents())
			ev.AddEventHandler(null, Delegate.CreateDelegate(ev.EventHandlerType, new Printer { name = ev.Name }, typeof(Printer).GetMethod("Print")));

		Engine.Launch();
		Scene scene = Scene.Build();
		Engine.Frame();
		Console.WriteLine(help);

		string line;
		while (Engine.Running && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0)
				run(scene, words);
		}
	}

	private static void run(Scene scene, string[] words)
	{
		Console.WriteLine("> " + string.Join(" ", words));
		// value reads word number index as a float, or returns otherwise when that word is
		// missing. So "select 2" passes player 2 with a wait of 1. A word that is not a number
		// makes float.Parse throw, and nothing here catches it.
		float value(int index, float otherwise) => words.Length > index ? float.Parse(words[index]) : otherwise;
		switch (words[0])
		{
			case "select": EventManager.OnSelectToPlay((int)value(1, 0), value(2, 1)); break;
			case "wait": Engine.Run(value(1, 1)); break;
			case "touch": touch(words.Length > 1 ? words[1] : "", value(2, 0)); break;
			case "saveme": AdsManager.ShowIncentiviced(); break;
			case "pause": scene.Gameplay.Pause(); break;
			case "resume": scene.Gameplay.Resume(); break;
			case "background": Application.SendPause(true); break;
			case "foreground": Application.SendPause(false); break;
			case "yes": AlleTro.Dialog.Answer(true); break;
			case "no": AlleTro.Dialog.Answer(false); break;
			case "end": EventManager.OnEndRace(); break;
			case "status": status(); break;
			case "quit": Application.Quit(); break;
			case "back":
				Input.PressKey(KeyCode.Escape);
				Engine.Frame();
				break;
			default: Console.WriteLine(help); break;
		}
	}

	private static void touch(string side, float seconds)
	{
		// With a screen width of 800, a left touch lands at x 200 and any other side, even a
		// missing one, at x 600, always at half the height; the division is integer.
		Input.AddTouch(new Vector2(side == "left" ? Screen.width / 4 : Screen.width * 3 / 4, Screen.height / 2), seconds);
		Engine.Run(seconds + 2f / Application.targetFrameRate);
	}

	private static void status()
	{
		Console.WriteLine("state {0}, race time {1:F2} s, tutorial {2}, meters {3:F0}, combo {4}, turbo {5}, checkpoint limit {6:F2} s, highscore {7:F0}, last score {8:F0}",
		                  GameplayData.GameplayState, GameplayData.RaceTime, GameplayData.TutorialActive ? "on" : "off", GameplayData.TotalMeters, GameplayData.ComboAmount,
		                  GameplayData.IsTurboEnabled ? "on" : "off", GameplayData.CheckpointTime, Database.LoadHighscore(), Database.LoadLastScore());
		Player player = GameplayData.Player;
		if (player != null)
			Console.WriteLine("car {0} at {1}, lane {2}, speed {3:F1}", player.name, player.transform.position, Printer.Describe(player.CurrentLane), player.GetComponent<Rigidbody>().velocity.z);
	}

	private sealed class Printer
	{
		public string name;

		/// <summary>
		/// Lists every public property of the event data by reflection. EventArgs.Empty has none,
		/// so dataless events print just the time and the name.
		/// </summary>
		public void Print(object sender, EventArgs e)
		{
			Console.WriteLine("{0,8:F2} {1} {2}", Time.time, name,
			                  string.Join(", ", e.GetType().GetProperties().Select(p => p.Name + "=" + Describe(p.GetValue(e)))));
		}

		public static string Describe(object value)
		{
			// Finds the static Lane property whose value is this very object (== on object
			// compares references) and prints its name; First throws when none matches.
			if (value is Lane)
				return typeof(Lane).GetProperties().First(p => p.PropertyType == typeof(Lane) && p.GetValue(null) == value).Name;
			if (value is UnityEngine.Object o)
				return o.name;
			// A string is itself an IEnumerable of chars, so it is kept out of this case and
			// printed whole.
			if (value is IEnumerable list && !(value is string))
				return "[" + string.Join(" ", list.Cast<object>()) + "]";
			if (value is float f)
				return f.ToString("F2");
			return value == null ? "null" : value.ToString();
		}
	}
}
