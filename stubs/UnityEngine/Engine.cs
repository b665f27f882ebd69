// The engine stand-in's runtime, the part of Unity that runs the game: the objects of the scene,
// message calls, the frame loop, coroutines, pending destroys and scene loading.
// It is the host's API (the player and the tests drive it); the game's code never names it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static List<Component> deferredAwake;
		static string pendingScene, pendingSceneTarget;
		static AsyncOperation pendingSceneOperation;
		static bool endOfFrame;

		/// <summary>Builds the scene of that name (the player's part); the engine has destroyed the old one.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>While true, new GameObjects are assets (prefabs): outside the scene, no messages.</summary>
		public static bool BuildingAssets;
		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; internal set; }

		/// <summary>Empties the world, the time and the input, as at the start of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			Version++;
			pendingDestroy.Clear();
			pendingScene = null;
			pendingSceneOperation = null;
			QuitRequested = false;
			FrameCount = 0;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			Application.loadedLevelName = "";
		}

		/// <summary>Counts the changes of the world's objects and components, so that what is looked up in it can be kept until it changes.</summary>
		internal static int Version;

		// assets (prefabs) stay out of the world's list
		internal static void Register(GameObject go) { Version++; if (!go.asset) objects.Add(go); }

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(go => go.InScene).ToList(); }

		/// <summary>Every enabled component of type T in the scene, in creation order.</summary>
		public static List<T> FindAll<T>() where T : Component
		{
			return SceneObjects().SelectMany(go => go.components.OfType<T>()).Where(c => c && (!(c is Behaviour b) || b.enabled)).ToList();
		}

		/// <summary>Runs the builder for a scene now, with Unity's order: every object exists before any Awake.</summary>
		public static void BuildScene(string name)
		{
			Application.loadedLevelName = name;
			deferredAwake = new List<Component>();
			try { if (SceneBuilder != null) SceneBuilder(name); }
			finally
			{
				List<Component> awake = deferredAwake;
				deferredAwake = null;
				foreach (Component c in awake) Awake(c);
			}
		}

		internal static void Awake(Component c)
		{
			if (deferredAwake != null) { deferredAwake.Add(c); return; }
			if (c is MonoBehaviour && c) Send(c, "Awake");
		}

		// message methods are found by name at any access level
		public static bool Send(Component target, string message, params object[] args)
		{
			Type type = target.GetType();
			string key = type.FullName + "." + message + "/" + args.Length;
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= args.Length);
				messages[key] = method;
			}
			if (method == null) return false;
			try
			{
				object result = method.Invoke(target, args.Take(method.GetParameters().Length).ToArray());
				if (result is IEnumerator) StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return true;
		}

		static void LogException(Exception e)
		{
			string where = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
		}

		internal static void Destroy(Object obj) { if (obj) pendingDestroy.Add(obj); }

		// the GameObject that is or carries the object; null for assets such as textures
		internal static GameObject OwnerOf(Object o) { return o is Component ? ((Component)o).gameObject : o as GameObject; }

		internal static void Keep(Object target)
		{
			GameObject go = OwnerOf(target);
			if (go) go.transform.Root().gameObject.kept = true;
		}

		static Transform Root(this Transform t) { while (t.parent != null) t = t.parent; return t; }

		static void DestroyNow(Object obj)
		{
			if (!obj) return;
			Version++;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Component && !(obj is Transform)) ((Component)obj).gameObject.components.Remove((Component)obj);
			else if (obj is Transform) return;
			obj.destroyed = true;
		}

		// ---- Instantiate: clones the whole tree, pointing references inside it at the clones ----

		internal static Object Instantiate(Object original)
		{
			GameObject source = OwnerOf(original);
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool building = BuildingAssets;
			BuildingAssets = false;
			GameObject clone;
			try { clone = CloneTree(source, null, map); }
			finally { BuildingAssets = building; }
			clone.name = source.name + "(Clone)";
			clone.transform.position = source.transform.position;
			clone.transform.rotation = source.transform.rotation;
			List<Component> cloned = map.Values.OfType<Component>().ToList();
			foreach (Component c in cloned) RemapFields(c, c.GetType(), map, 0);
			foreach (Component c in cloned) if (c is MonoBehaviour) Awake(c);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			Transform t = go.transform, st = source.transform;
			map[st] = t;
			if (parent != null) { t.parent = parent; }
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.components.Skip(1))
			{
				if (c.destroyed) continue;
				Component copy = (Component)c.ShallowCopy();
				copy.gameObject = go;
				copy.OnCloned();
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children.ToList()) if (child) CloneTree(child.gameObject, t, map);
			return go;
		}

		static void RemapFields(object target, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && !OfEngine(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) f.SetValue(target, Remap(f.GetValue(target), map, depth));
		}

		static object Remap(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || depth > 6) return value;
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) { Object c; return map.TryGetValue(o, out c) ? c : o; }
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth + 1), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(Remap(item, map, depth + 1));
				return copy;
			}
			if (IsSerializedClass(type))
			{
				object copy = Activator.CreateInstance(type);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly) f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}

		// the engine's own types keep their state themselves; the game's and the plug-ins' are serialized
		static bool OfEngine(Type type) { return type.Namespace == "UnityEngine"; }

		// a [Serializable] class of the game's, which Unity keeps by value inside a component
		static bool IsSerializedClass(Type type)
		{
			return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
				&& type.Assembly != typeof(int).Assembly && type.GetConstructor(Type.EmptyTypes) != null;
		}

		// null serialized fields get Unity's defaults: "" for strings, empty arrays and lists, new [Serializable] objects
		internal static void SetSerializedDefaults(object target) { SetDefaults(target, 0); }

		static void SetDefaults(object target, int depth)
		{
			if (depth > 6) return;
			for (Type t = target.GetType(); t != null && !OfEngine(t) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					object value = null;
					if (ft == typeof(string)) value = "";
					else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
					else if (IsSerializedClass(ft))
					{
						value = Activator.CreateInstance(ft);
						SetDefaults(value, depth + 1);
					}
					if (value != null) f.SetValue(target, value);
				}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine };
			owner.coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { LogException(e); c.done = true; return; }
			c.waitingFor = c.routine.Current;
			c.afterFrame = c.waitingFor is WaitForEndOfFrame && !endOfFrame ? FrameCount - 1 : FrameCount;
			if (c.waitingFor is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)c.waitingFor).seconds;
		}

		static bool Ready(Coroutine c, bool atEndOfFrame)
		{
			if (c.done || FrameCount <= c.afterFrame) return false;
			object w = c.waitingFor;
			if (w is WaitForEndOfFrame) return atEndOfFrame;
			if (atEndOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt - 1e-5f;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		static void RunCoroutines(List<MonoBehaviour> behaviours, bool atEndOfFrame)
		{
			endOfFrame = atEndOfFrame;
			foreach (MonoBehaviour b in behaviours)
			{
				foreach (Coroutine c in b.coroutines.ToList())
					if (b && b.gameObject && Ready(c, atEndOfFrame)) Advance(c);
				b.coroutines.RemoveAll(c => c.done);
			}
			endOfFrame = false;
		}

		// ---- scenes ----

		internal static void LoadLevel(string name) { pendingScene = name; }

		internal static AsyncOperation LoadLevelAsync(string name)
		{
			pendingScene = null;
			pendingSceneOperation = new AsyncOperation();
			pendingSceneTarget = name;
			return pendingSceneOperation;
		}

		static void SwitchScene(string name)
		{
			foreach (GameObject go in objects.Where(go => go.transform.parent == null && !go.kept && !go.asset).ToList()) DestroyNow(go);
			BuildScene(name);
		}

		// ---- the frame ----

		/// <summary>Runs one frame of 0.02 s game time times Time.timeScale.</summary>
		public static void Frame()
		{
			FrameCount++;
			Time.Advance();
			Input.BeginFrame();
			GUI.BeginFrame();
			if (pendingSceneOperation != null && pendingSceneOperation.progressValue < 0.9f)
				pendingSceneOperation.progressValue = Mathf.Min(0.9f, pendingSceneOperation.progressValue + 0.3f);

			List<MonoBehaviour> behaviours = FindAll<MonoBehaviour>();
			// Unity leaves the order open; here the parts of a tree start before the objects that hold them
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started).OrderByDescending(b => Depth(b.transform)).ToList())
				if (!b.started && b && b.enabled) { b.started = true; Send(b, "Start"); }
			behaviours = behaviours.Where(b => b.started).ToList();
			if (Time.timeScale > 0)
			{
				Physics.Step();
				Each(behaviours, "FixedUpdate");
			}
			Each(behaviours, "Update");
			RunCoroutines(behaviours, false);
			Each(behaviours, "LateUpdate");
			// Unity calls OnGUI at least twice a frame: layout, then the input event and repaint
			GUI.layout = true;
			Each(behaviours, "OnGUI");
			GUI.layout = false;
			Each(behaviours, "OnGUI");
			RunCoroutines(behaviours, true);

			foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
			pendingDestroy.Clear();
			if (pendingSceneOperation != null && pendingSceneOperation.progressValue >= 0.9f && pendingSceneOperation.allowSceneActivation)
			{
				pendingSceneOperation.progressValue = 1f;
				pendingSceneOperation = null;
				SwitchScene(pendingSceneTarget);
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				SwitchScene(name);
			}
		}

		static int Depth(Transform t) { int depth = 0; for (; t.parent != null; t = t.parent) depth++; return depth; }

		static void Each(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours) if (b && b.enabled) Send(b, message);
		}

		/// <summary>Runs frames for that much game time (unscaled frames while the time scale is 0).</summary>
		public static void Run(float seconds)
		{
			for (int i = 0, frames = Mathf.Max(1, Mathf.RoundToInt(seconds / 0.02f)); i < frames && !QuitRequested; i++) Frame();
		}
	}
}
