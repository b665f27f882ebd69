// Stand-in for Unity's engine services: Time, Input, Application, Screen, SystemInfo, settings and Resources.
// Host members (not Unity's) are marked; the player and the tests use them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Time
	{
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Reset() { time = unscaledTime = deltaTime = 0; timeScale = 1f; }

		internal static void Advance()
		{
			// Each frame lasts a fixed 0.02 seconds scaled by timeScale, unlike Unity, which
			// measures real frame time.
			deltaTime = 0.02f * timeScale;
			time += deltaTime;
			unscaledTime += 0.02f;
		}
	}

	public enum KeyCode { None, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public sealed class Input
	{
		static bool button, buttonBefore, buttonDown, buttonUp;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { return new Touch(); }
		/// <summary>
		/// Only button 0 is modeled here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && button; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && buttonDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && buttonUp; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

		// host members: what a person does; edges show in the next frame
		public static void SetMouseButton(bool down) { button = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void Reset() { button = buttonBefore = buttonDown = buttonUp = false; keys.Clear(); keysBefore.Clear(); axes.Clear(); mousePosition = Vector3.zero; BeginFrame(); }

		internal static void BeginFrame()
		{
			buttonDown = button && !buttonBefore;
			buttonUp = !button && buttonBefore;
			buttonBefore = button;
			keysDown.Clear();
			keysUp.Clear();
			foreach (KeyCode k in keys) if (!keysBefore.Contains(k)) keysDown.Add(k);
			foreach (KeyCode k in keysBefore) if (!keys.Contains(k)) keysUp.Add(k);
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, German }

	public sealed class Application
	{
		public static SystemLanguage systemLanguage { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get { return Levels.IndexOf(loadedLevelName); } }
		/// <summary>Host member: the scene names in build order.</summary>
		public static List<string> Levels = new List<string>();

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.LoadLevelAsync(levelName); }
		/// <summary>
		/// Only prints the link, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		/// <summary>
		/// Only prints and sets a flag, where Unity closes the player.
		/// </summary>
		public static void Quit() { Console.WriteLine("Quit"); Engine.QuitRequested = true; }
	}

	public sealed class Screen
	{
		/// <summary>
		/// Settable here; in Unity the screen size is read-only.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public sealed class SystemInfo
	{
		static readonly string id = Guid.NewGuid().ToString("N");
		/// <summary>
		/// A new random value each run, unlike Unity, which keeps one per device.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return id; } }
	}

	public sealed class QualitySettings : Object
	{
		static int level;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}

	public sealed class RenderSettings : Object
	{
		public static Color fogColor { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
	}

	public sealed class LightmapSettings : Object
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public sealed class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		/// <summary>Host member: makes an asset (a prefab built with Engine.BuildingAssets, or a clip, texture...) loadable under a path.</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }

		internal static void Reset() { assets.Clear(); placeholders.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		static Object Load(string path, Type type)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset) || placeholders.TryGetValue(path + ":" + type.Name, out asset))
				return asset is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)asset).GetComponent(type) : asset;
			// A missing path yields a cached blank placeholder here, unlike Unity, which returns
			// null.
			asset = Placeholder(path.Substring(path.LastIndexOf('/') + 1), type);
			placeholders[path + ":" + type.Name] = asset;
			return asset;
		}

		// missing art: a blank object of the asked kind
		static Object Placeholder(string name, Type type)
		{
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object))
			{
				bool building = Engine.BuildingAssets;
				Engine.BuildingAssets = true;
				GameObject go = new GameObject(name);
				Engine.BuildingAssets = building;
				return typeof(Component).IsAssignableFrom(type) ? go.AddComponent(type) : go;
			}
			return Blank(name, type);
		}

		/// <summary>Host member: a blank Texture, AudioClip, Font, Material... of that name, as missing art is.</summary>
		public static Object Blank(string name, Type type)
		{
			Object blank = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
			blank.name = name;
			return blank;
		}

		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type), progressValue = 1f }; }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { progressValue = 1f }; }
	}
}
