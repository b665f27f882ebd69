// The player's API: what a person does (click, key, wait) and what a person sees (the screen).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Player
{
	/// <summary>Starts the game at its first scene, with PlayerPrefs kept in that file (null: memory only).</summary>
	public static void Start(string prefsFile)
	{
		Engine.Reset();
		PlayerPrefs.FilePath = prefsFile;
		Scenes.Setup();
		Engine.BuildScene("StartScene");
	}

	public static void Wait(float seconds) { Engine.Run(seconds); }

	/// <summary>A mouse click on the element of that name (the nth of them on the screen, else the newest), at a point that no other enabled element covers.</summary>
	public static bool Click(string name, int nth = 0)
	{
		Vector3? point = PointOn(name, nth);
		if (point == null) { Console.WriteLine("nothing named '" + name + "' on the screen"); return false; }
		Input.mousePosition = point.Value;
		Input.SetMouseButton(true);
		Engine.Frame();
		Input.SetMouseButton(false);
		Engine.Run(0.06f);
		return true;
	}

	/// <summary>Holds the mouse at the middle of the screen, moves it by dx, dy (parts of the screen) in 0.2 s, lets go.</summary>
	public static void Drag(float dx, float dy)
	{
		Vector3 from = new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0);
		Input.SetMouseButton(true);
		for (int i = 0; i <= 10; i++)
		{
			Input.mousePosition = from + new Vector3(dx * UnityEngine.Screen.width, dy * UnityEngine.Screen.height, 0) * (i / 10f);
			Engine.Frame();
		}
		Input.SetMouseButton(false);
		Engine.Frame();
	}

	public static void Key(string name)
	{
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name);
		Input.SetKey(key, true);
		Engine.Frame();
		Input.SetKey(key, false);
		Engine.Frame();
	}

	static Vector3? PointOn(string name, int nth)
	{
		List<GUITexture> textures = Engine.FindAll<GUITexture>();
		List<GUITexture> named = textures.Where(t => t.name == name && OnScreen(t)).ToList();
		GUITexture target = nth > 0 ? named.ElementAtOrDefault(nth - 1) : named.LastOrDefault(); // the newest: a dialog is over the scene
		if (target != null)
		{
			Rect r = target.GetScreenRect();
			float[] spots = { 0.5f, 0.3f, 0.7f, 0.1f, 0.9f };
			foreach (float fy in spots)
				foreach (float fx in spots)
				{
					Vector3 p = new Vector3(r.x + r.width * fx, r.y + r.height * fy, 0);
					if (!textures.Any(t => t != target && t.GetScreenRect().Contains(p))) return p;
				}
			return new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0);
		}
		foreach (KeyValuePair<Rect, string> button in GUI.Drawn)
			if (button.Value == name)
				return new Vector3(button.Key.x + button.Key.width / 2, UnityEngine.Screen.height - (button.Key.y + button.Key.height / 2), 0);
		return null;
	}

	// an element slid off the screen is not seen
	static bool OnScreen(GUIElement e)
	{
		Rect r = e.GetScreenRect();
		return r.x + r.width > 0 && r.x < UnityEngine.Screen.width && r.y + r.height > 0 && r.y < UnityEngine.Screen.height;
	}

	// nor is one faded out to no colour
	static bool Seen(GUIElement e) { return OnScreen(e) && (e is GUIText ? ((GUIText)e).color : ((GUITexture)e).color).a > 0; }

	/// <summary>The scene's name, then what a person sees: enabled GUITexts with their text, GUITextures, shown 3D messages, OnGUI buttons.</summary>
	public static string Screen()
	{
		StringBuilder s = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
		foreach (GUIText t in Engine.FindAll<GUIText>().Where(Seen)) s.Append("  text ").Append(t.name).Append(": ").Append(t.text.Replace("\n", " / ")).Append('\n');
		foreach (GUITexture t in Engine.FindAll<GUITexture>().Where(Seen)) s.Append("  texture ").Append(t.name).Append('\n');
		foreach (TextMesh m in Engine.FindAll<TextMesh>().Where(m => m.renderer && m.renderer.enabled)) s.Append("  message ").Append(m.text).Append('\n');
		foreach (KeyValuePair<Rect, string> b in GUI.Drawn) s.Append("  button ").Append(b.Value).Append('\n');
		return s.ToString();
	}
}
