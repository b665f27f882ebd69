// Stand-in for Unity's audio and animation: no sound is made and nothing moves by itself;
// a clip or an animation plays for its length.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	public sealed class AudioSource : Behaviour
	{
		float startedAt = float.NegativeInfinity;
		bool playing;

		public AudioClip clip { get; set; }
		public bool bypassEffects { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;

		/// <summary>
		/// Derived only from unscaled time since Play: playback ends after the clip's length
		/// divided by pitch, with pitch clamped to at least 0.01. Unity plays a negative pitch
		/// backwards instead.
		/// </summary>
		public bool isPlaying { get { return playing && clip && (loop || Time.unscaledTime - startedAt < clip.length / System.Math.Max(pitch, 0.01f)); } }
		public void Play() { playing = true; startedAt = Time.unscaledTime; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Does nothing and leaves isPlaying unchanged, whereas Unity plays the clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }

		// silence: no sound is made
		public void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioSettings
	{
		public static int outputSampleRate { get; set; } = 44100;
	}

	public sealed class AudioReverbFilter : Behaviour
	{
		public float decayHFRatio { get; set; }
		public float decayTime { get; set; }
		public float density { get; set; }
		public float diffusion { get; set; }
		public float reflectionsLevel { get; set; }
		public float reverbDelay { get; set; }
		public float reverbLevel { get; set; }
		public float room { get; set; }
		public float roomHF { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class TrackedReference { }

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationClip clip;
		public float speed { get; set; } = 1f;
	}

	public sealed class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState current;
		float startedAt;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }

		internal override void OnCloned()
		{
			Dictionary<string, AnimationState> copy = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> s in states) copy[s.Key] = new AnimationState { clip = s.Value.clip, speed = s.Value.speed };
			states = copy;
			current = null;
		}

		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip }; }

		/// <summary>
		/// Ends after the clip's length divided by the absolute speed, measured in scaled time,
		/// whatever the wrap mode. Unity keeps a looping state playing.
		/// </summary>
		public bool isPlaying { get { return current != null && Time.time - startedAt < current.clip.length / System.Math.Max(System.Math.Abs(current.speed), 0.01f); } }
		public bool IsPlaying(string name) { return isPlaying && this[name] == current; }

		public bool Play()
		{
			if (!clip) return false;
			if (!states.ContainsKey(clip.name)) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			current = s;
			startedAt = Time.time;
			return true;
		}

		public void Stop() { current = null; }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[System.Serializable]
	public sealed class AnimationCurve
	{
		Keyframe[] keys;

		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// cubic Hermite between the keys, held flat outside them
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
