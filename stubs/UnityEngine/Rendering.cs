// Stand-in for Unity's rendering types: nothing is drawn; each keeps the values it is given.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }
	public sealed class Texture2D : Texture { }
	public sealed class Cubemap : Texture { }
	public sealed class Mesh : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
	}

	public sealed class Font : Object
	{
		public int fontSize { get; set; } = 16;
		public Material material { get; set; } = new Material();
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled { get; set; } = true;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		/// <summary>
		/// In this stub, sharedMaterial and material are the same object, unlike Unity, where
		/// material gives a per-renderer copy.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}

	public class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public sealed class Camera : Behaviour
	{
		public Color backgroundColor { get; set; }
		public float farClipPlane { get; set; } = 1000f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float fieldOfView { get; set; } = 60f;
		/// <summary>
		/// In this stub, this is the first enabled camera, unlike Unity, where it is the camera
		/// rendering right now.
		/// </summary>
		public static Camera current { get { return Engine.FindAll<Camera>().Find(c => c.enabled); } }
	}

	public sealed class ParticleSystem : Component
	{
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { Play(); if (withChildren) foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>()) p.isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
