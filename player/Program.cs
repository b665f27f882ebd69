// The player's command line: starts at the first scene and reads one command a line.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "playerprefs.txt";
		// "--prefs PATH" replaces the default file, and the last pair given wins; a trailing
		// "--prefs" with no value after it is ignored.
		for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--prefs") prefs = args[i + 1];
		Player.Start(prefs);
		string line;
		// The loop ends on the "quit" command, at the end of input, or when the engine asks to
		// quit.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Splits at most once, so "click Play Button 2" gives the command "click" and the
			// argument "Play Button 2"; blank lines are skipped before the echo.
			string[] word = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (word.Length == 0) continue;
			string arg = word.Length > 1 ? word[1] : "";
			Console.WriteLine("> " + line.Trim());
			switch (word[0])
			{
				case "click": Click(arg); break;
				case "key": Player.Key(arg); break;
				case "add": Scenes.Add(arg); break;
				// Both drag and axis expect exactly two space-separated parts after the command,
				// such as "drag 0.2 -0.1".
				case "drag": string[] d = arg.Split(' '); Player.Drag(Number(d[0]), Number(d[1])); break;
				case "axis": string[] a = arg.Split(' '); Input.SetAxis(a[0], Number(a[1])); break;
				case "wait": Player.Wait(Number(arg)); break;
				case "screen": Console.Write(Player.Screen()); break;
				case "quit": return 0;
				default: Console.WriteLine("unknown command: " + word[0]); break;
			}
		}
		return 0;
	}

	// "click NAME N": the Nth element of that name, as the screen lists them
	static void Click(string arg)
	{
		// "Play Button 2" splits at its last space into the name "Play Button" with nth 2; "Play"
		// has no number, so the newest element is clicked.
		int space = arg.LastIndexOf(' '), nth;
		if (space > 0 && int.TryParse(arg.Substring(space + 1), out nth)) Player.Click(arg.Substring(0, space), nth);
		else Player.Click(arg);
	}

	/// <summary>
	/// Uses the invariant culture, so "0.5" always parses with a dot whatever the machine's locale.
	/// </summary>
	static float Number(string text) { return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); }
}
