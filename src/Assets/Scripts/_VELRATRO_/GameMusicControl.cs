/*
 * Keeps a looping base music bed playing and layers in weighted-random mix tracks. When
 * gSys.Info.GameMusic is set, allowMixTimer raises itsTimeToMix after 20–50 seconds. Update then
 * picks a mix, and playSpecificMix plays a random tune-in clip, fades the mix in, holds it and
 * fades it out. It then destroys both sources and restarts the timer. dampVolumeNow lowers
 * masterMusicVolume for a while, and the mix loops multiply it in every frame. PlaySound fires
 * sound-effect sources created in Start by integer code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameMusicControl : MonoBehaviour {

	/// <summary>
	/// Settings for one clip. Source and totalPlayTime are filled in at runtime.
	/// </summary>
	[System.Serializable]
	public class AudioNodeData {
		public string LoadName = string.Empty;
		public float VolumeMax = 0.5f;
		public float Pitch = 1f;
		public int Weight = 1;
		public int LoopTimes = 2;
		public bool Loop;
		public int FadeTime = 6;
		[HideInInspector] public AudioSource Source;
		[HideInInspector] public float totalPlayTime;
	}
	public AudioNodeData BaseNode;
	public AudioNodeData TryFailed;
	public AudioNodeData ThrowMessage;
	public AudioNodeData Hint;
	public AudioNodeData Warning;
	public AudioNodeData DoneOptional;
	public AudioNodeData DoneMainStep;
	public AudioNodeData DoneSubStep;
	public AudioNodeData FailOptional;
	public AudioNodeData FuelWarning;
	public AudioNodeData VoiceWarning;
	public AudioNodeData FatalCrash;
	public AudioNodeData[] MixNodes;

	[HideInInspector] public AudioNodeData TuneIn;
	[HideInInspector] public List<AudioNodeData> availableMixes;
	/// <summary>
	/// Holds each mix index repeated Weight times, so a uniform pick from it is weighted. For
	/// example, weights 1 and 3 give [0,1,1,1], and index 1 is chosen 3 times in 4.
	/// </summary>
	[HideInInspector] public List<int> weightToIndex;

	AudioSource MusicBed;
	bool itsTimeToMix;
	bool mixIsPlaying;
	/// <summary>
	/// Starts at -1 so the first pick is never rejected by validateIndex.
	/// </summary>
	int lastMixIndex = -1;
	bool dampingRuns;
	int collectedWeights;
	int currentMixIndex;
	float masterMusicVolume = 1f;
	GamePlayHandler gp;

	void Start() {
		// to check if we are playing a mission or not
		gp = FindObjectOfType<GamePlayHandler>().GetComponent<GamePlayHandler>();

		// load and setup audio playback

			// setup base music
		MusicBed =
            Instantiate (Resources.Load<AudioSource> ("Music/" + BaseNode.LoadName)) as AudioSource;
		MusicBed.loop = true;
		MusicBed.volume = BaseNode.VolumeMax;
		MusicBed.transform.parent = transform;
		MusicBed.Play();

			// compile mix list ...
		for(int i = 0, j = MixNodes.Length; i < j; i++) {
			// set minimum values
			MixNodes[i].FadeTime = Mathf.Max(MixNodes[i].FadeTime, 1);
			// The minimum of 1 puts every mix into weightToIndex at least once.
			MixNodes[i].Weight = Mathf.Max(MixNodes[i].Weight, 1);
			MixNodes[i].LoopTimes = Mathf.Max(MixNodes[i].LoopTimes, 1);
			// update weighmap ...
			for(int j2 = MixNodes[i].Weight; j2 > 0; j2--)
				weightToIndex.Add(i);
			// collect all weights
			collectedWeights+= MixNodes[i].Weight;
			// add to list
			availableMixes.Add(MixNodes[i]);
		}
		// Emptied after copying; from here on availableMixes is the list that gets used.
		MixNodes = new AudioNodeData[0];

			// ... setup sound effects ...
		TryFailed.Source = newAudioSource(TryFailed);
		ThrowMessage.Source = newAudioSource(ThrowMessage);
		FuelWarning.Source = newAudioSource(FuelWarning);
		VoiceWarning.Source = newAudioSource(VoiceWarning);
		FatalCrash.Source = newAudioSource(FatalCrash);

			// ... for missions also ...
		if(gp.GameType == GamePlayHandler.GameTypes.Mission) {
			DoneMainStep.Source = newAudioSource(DoneMainStep);
			DoneSubStep.Source = newAudioSource(DoneSubStep);
			DoneOptional.Source = newAudioSource(DoneOptional);
			FailOptional.Source = newAudioSource(FailOptional);
		}

		// start mixing (user defined)
		if(gSys.Info.GameMusic) 
			StartCoroutine(allowMixTimer());
	}

	void Update () {
		if(itsTimeToMix && !mixIsPlaying) {
			// StartCoroutine runs playSpecificMix up to its first yield, so mixIsPlaying is
			// already true and no second mix starts next frame.
			currentMixIndex = validateIndex(weightToIndex[Random.Range(0, weightToIndex.Count)]);
			StartCoroutine(playSpecificMix(availableMixes[currentMixIndex]));
			lastMixIndex = currentMixIndex;
		}
	}

	//
	// Externals methods
	//

	public void dampVolumeNow(float length) {
		// Calls made while a damp is running are ignored.
		if(!dampingRuns) {
			dampingRuns = true;
			StartCoroutine(dampVolume(length));
		}
	}

	//
	// Private methods
	//

	IEnumerator dampVolume(float length) {
		float fade = 0;
		float tOff = Time.time;
		while(fade <= 1) {
			// Drops from 1 to 0.4 over half a second. After the wait, the volume rises from 0.2 to
			// 1 over one second.
			fade = (Time.time - tOff) * 2;
			masterMusicVolume = Mathf.Lerp(1, 0.4f, fade);
			yield return new WaitForEndOfFrame();
		}
		// ^^ reduce music
		yield return new WaitForSeconds(length);
		// vv
		fade = 0f;
		tOff = Time.time;
		while(fade <= 1) {
			fade = (Time.time - tOff);
			masterMusicVolume = Mathf.Lerp(0.2f, 1, fade);
			yield return new WaitForEndOfFrame();
		}
		// ^^ re-add music
		dampingRuns = false;
	}

	IEnumerator playSpecificMix(AudioNodeData data) {
		// tell the system we aready in use
		mixIsPlaying = true;
		// tune purposes
		float tuneDuration = 0f;
		// ..
		if(TuneIn.Source == null) {
			TuneIn.Source = newTuneSource(0.25f, 1f);
			TuneIn.Source.Play();
			tuneDuration = TuneIn.Source.clip.length;
		}
		// wait for percent of tune play time ...
		yield return new WaitForSeconds(tuneDuration * 0.667f);
		// ... pre check audio
		callMixNode(data);
		data.Source.volume = 0;
		data.Source.Play();

		// mix phase (fade in)
		float fade = 0;
		float tOff = Time.time;
		while(fade <= 1f) {
			// The fade-in lasts half the tune length. With a 3 s tune, the mix starts at about 2 s
			// and reaches full volume at about 3.5 s.
			fade = (Time.time - tOff) / (tuneDuration * 0.5f);
			data.Source.volume = Mathf.Lerp(0, data.VolumeMax, fade) * masterMusicVolume;
			yield return new WaitForEndOfFrame();
		}
		// mix phase (time)
		float absTime = data.totalPlayTime - (data.FadeTime * 2);
		fade = absTime;
		tOff = Time.time;
		while(fade > 0) {
			fade = absTime - (Time.time - tOff);
			data.Source.volume = data.VolumeMax * masterMusicVolume;
			yield return new WaitForEndOfFrame();
		}
		// mix fade (fade out)
		fade = 0f;
		tOff = Time.time;
		while(fade <= 1f) {
			// The fade-out lasts FadeTime seconds.
			fade = (Time.time - tOff) / data.FadeTime;
			// reduce mixes volume 
			data.Source.volume = Mathf.Lerp(data.VolumeMax, 0, fade) * masterMusicVolume;
			yield return new WaitForEndOfFrame();
		}

		// clear tune ...
		clearMixNode(TuneIn);
		// ... and clear mix
		clearMixNode(data);

		// Mark it's possible to mix next ...
		StartCoroutine(allowMixTimer());
		// free mix node
		mixIsPlaying = false;
	}

	IEnumerator allowMixTimer() {
		float wait = Random.Range(20f, 50f);
		itsTimeToMix = false;
		yield return new WaitForSeconds(wait);
		itsTimeToMix = true;
	}

	public void PlaySound(int type) {
		// Code 1 has no case and does nothing. Codes 9 and 10 both use FuelWarning: 9 layers an
		// extra one-shot, while 10 restarts the source.
		switch(type) {
		case 0:
			// play sound clip 1
			if(TryFailed.Source)
			TryFailed.Source.Play();
			break;
		case 2:
			if(ThrowMessage.Source)
				ThrowMessage.Source.Play();
			break;
		case 3:
			if(Hint.Source)
			Hint.Source.Play();
			break;
		case 4:
			if(Warning.Source)
			Warning.Source.Play();
			break;
		case 5:
			if(DoneMainStep.Source)
			DoneMainStep.Source.Play();
			break;
		case 6:
			if(DoneSubStep.Source)
			DoneSubStep.Source.Play();
			break;
		case 7:
			if(DoneOptional.Source)
			DoneOptional.Source.Play();
			break;
		case 8:
			if(FailOptional.Source)
			FailOptional.Source.Play();
			break;
		case 9:
			if(FuelWarning.Source)
			FuelWarning.Source.PlayOneShot(FuelWarning.Source.clip);
			break;
		case 10:
			if(FuelWarning.Source)
			FuelWarning.Source.Play();
			break;
		case 11:
			if(VoiceWarning.Source)
			VoiceWarning.Source.Play();
			break;
		case 12:
			if(FatalCrash.Source)
			FatalCrash.Source.Play();
			break;
		}
	}

	void callMixNode(AudioNodeData data) {
		data.Source = Instantiate(Resources.Load<AudioSource>("Music/" + data.LoadName)) as AudioSource;
		data.Source.loop = data.Loop;
		data.Source.volume = data.VolumeMax;
		data.Source.bypassEffects = true;
		// playSpecificMix uses this to size the hold phase.
		data.totalPlayTime = data.Source.clip.length * data.LoopTimes;
		// set the parent and position to this
		data.Source.transform.parent = transform;
		data.Source.transform.localPosition = Vector3.zero;
	}

	void clearMixNode(AudioNodeData data) {
		Destroy(data.Source.gameObject);
		data.Source = null;
	}

	AudioSource newAudioSource(AudioNodeData data) {
		// Clones the empty node prefab and configures its audio component with this node's clip
		// and settings.
		GameObject go = Instantiate(Resources.Load("Music/_empty_node")) as GameObject;
		go.audio.clip = Resources.Load<AudioClip>("Music/" + data.LoadName);
		go.audio.volume = data.VolumeMax;
		go.audio.pitch = data.Pitch;
		go.audio.loop = data.Loop;
		return go.audio;
	}

	AudioSource newTuneSource(float volume, float pitch) {
		string s = "tune-"; // max 7
		// The integer Random.Range excludes its upper bound, so this yields tune-0 to tune-7.
		s+= Random.Range(0, 8);
		GameObject go = Instantiate(Resources.Load("Music/_empty_node")) as GameObject;
		go.name = "audio_tuneIn";
		go.audio.clip = Resources.Load<AudioClip>("Music/tuneIn/" + s);
		go.audio.volume = volume;
		go.audio.pitch = pitch;
		return go.audio;
	}

	int validateIndex(int target) {
		// Re-rolls until the mix differs from the last one, unless only one mix exists. The clamp
		// keeps the result a valid list index.
		while(target == lastMixIndex && availableMixes.Count > 1) 
			target = weightToIndex[Random.Range(0, weightToIndex.Count)];
		return Mathf.Clamp(target, 0, availableMixes.Count-1);
	}

}
