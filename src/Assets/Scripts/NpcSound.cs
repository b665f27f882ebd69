/*
 * Sets a non-player car's engine, rolling and brake sound volume and pitch each frame from the
 * speed and brake values on the sibling NpcEngine, and plays the horn for a requested time. The
 * two looping sources start in Start. A fadeIn value that counts down from one second is
 * subtracted from each volume, so the sounds ramp up after spawn.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(NpcEngine))]
public class NpcSound : MonoBehaviour {
	
	[System.Serializable]
	public class NpcCarAudio {
		public AudioSource source;
		public float volume = 1;
		public float pitch = 1;
		public Vector2 VolumeRange = new Vector2(0.3f, 1.0f);	
	}
	
	public NpcCarAudio	Engine;
	public AnimationCurve EnginePitch;
		
	public NpcCarAudio	Rolling;
	public AnimationCurve RollingPitch;
	public NpcCarAudio	Brake;
	public NpcCarAudio	Horn;
	public NpcCarAudio	Crash;

	private float			kmh;
	private NpcEngine		cc;
	private float 			fadeIn = 1.0f;
	
	void Start () {
		cc = GetComponent<NpcEngine>();
		Engine.source.Play();
		Rolling.source.Play();
		Engine.source.mute = Crash.source.mute = Horn.source.mute = Brake.source.mute = Rolling.source.mute = false;
	}
	
	void Update () { 
		kmh = cc.Kmh;
		
		if(fadeIn > 0) fadeIn -= Time.deltaTime;
		else fadeIn = 0;
		
		// Example: at 20 km/h, 20/40 = 0.5 lies inside the default range of 0.3 to 1.0, so once
		// fadeIn reaches zero the rolling volume is 0.5.
		Rolling.source.volume = Mathf.Clamp(kmh / 40, Rolling.VolumeRange.x, Rolling.VolumeRange.y) - fadeIn;
		Rolling.source.pitch = RollingPitch.Evaluate(kmh);
		
		Engine.source.volume = Mathf.Clamp(1 - kmh / 60, Engine.VolumeRange.x, Engine.VolumeRange.y) - fadeIn;
		Engine.source.pitch = EnginePitch.Evaluate(kmh);
		
		if(cc.Brake > 0.5f){
			if(!Brake.source.isPlaying) Brake.source.Play();
			Brake.source.volume = Mathf.Clamp(cc.Brake * Mathf.Clamp01(kmh / 20), 0, Brake.volume) - fadeIn;	
		} else {
			// With brake at 0.5 or below, the volume fades by 2 per second, and the source stops
			// only after the volume reaches zero.
			if(Brake.source.volume > 0) Brake.source.volume -= Time.deltaTime * 2;
			else if(Brake.source.isPlaying) Brake.source.Stop();
		}
	}
	
	public void soundHorn(float time){
		// Ignored while the horn is already sounding, so repeated calls don't stack coroutines.
		if(!Horn.source.isPlaying)StartCoroutine(playHorn(time));
	}
	
	IEnumerator playHorn(float time){
		Horn.source.Play();
		yield return new WaitForSeconds(time);
		Horn.source.Stop();
	}
}
