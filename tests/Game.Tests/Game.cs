/*
 * Starts the game from wiped saved data, with no car seated and ads on. It also finds named
 * components and captures the console output written during an action.
 */
using System;
using System.IO;
using UnityEngine;

// The game as a person starts it, from a fresh install.
static class Game
{
	public static void Start()
	{
		PlayerPrefs.FilePath = null;
		PlayerPrefs.DeleteAll();
		gPlayer.Current.Car = CarName.None;
		gSys.Info.ShowAds = true;
		Player.Start(null);
	}

	public static void ToMainMenu()
	{
		Start();
		Player.Click("Agree");
		Player.Wait(8);
	}

	public static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	public static string Logged(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		// The old writer is restored in finally, so later output still reaches the console if the
		// action throws.
		try { action(); } finally { Console.SetOut(old); }
		return log.ToString();
	}
}
