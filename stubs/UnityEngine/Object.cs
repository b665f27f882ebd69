// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
// A destroyed object equals null; Destroy takes effect at the end of the frame (see Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && !Alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) { Engine.Keep(target); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && c) return c;
			}
			return null;
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Engine.Instantiate(original);
			GameObject go = Engine.OwnerOf(clone);
			if (go) { go.transform.position = position; go.transform.rotation = rotation; }
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset, kept;

		public GameObject(string name)
		{
			this.name = name;
			asset = Engine.BuildingAssets;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.Register(this);
		}

		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public Transform transform { get { return (Transform)components[0]; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// an object lives in the scene unless it or a parent is an asset (a prefab)
		internal bool InScene
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) if (t.gameObject.asset) return false;
				return !destroyed;
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.type) == null) AddComponent(req.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			Engine.SetSerializedDefaults(c);
			components.Add(c);
			Engine.Version++;
			if (InScene) Engine.Awake(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found) where T : Component
		{
			foreach (Component c in t.gameObject.components) if (c is T && !c.destroyed) found.Add((T)c);
			foreach (Transform child in t.children) Collect(child, found);
		}

		// "A/B" finds B below an object named A
		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name != path[0]) continue;
				Transform t = path.Length > 1 ? go.transform.FindChild(string.Join("/", path, 1, path.Length - 1)) : go.transform;
				if (t) return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, as does a tag no object carries,
		/// unlike Unity, which throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.SceneObjects().FirstOrDefault(go => go.tag == tag);
		}
	}

	public class Component : Object
	{
		GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public Transform transform { get { return owner.transform; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }

		// engine state that a clone does not share
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; }
		public static void print(object message) { Debug.Log(message); }

		internal override void OnCloned() { started = false; coroutines = new List<Coroutine>(); }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal override void OnCloned() { children = new List<Transform>(); parentTransform = null; }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
		}

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			rotation = relativeTo == Space.Self ? rotation * q : q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// "A/B" walks down the children by name
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}
	}

	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal object waitingFor;
		internal float resumeAt;
		internal int afterFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal float progressValue;
		public virtual bool isDone { get { return progressValue >= 1f; } }
		public float progress { get { return progressValue; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
