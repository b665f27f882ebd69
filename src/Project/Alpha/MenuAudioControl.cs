/*
 * Keeps menu music and UI sounds alive across scene loads. The music is this object's own
 * AudioSource: it fades in at start when enabled and is muted otherwise, and removeMusic fades it
 * out and then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class MenuAudioControl : MonoBehaviour
{
	public AudioSource ButtonClick;
	public AudioSource Popup;
	
	private bool remove = false;
	
	private AudioSource music;
	
	void Awake ()
	{
		// Don't destroy ever, just control via overlays.
		DontDestroyOnLoad(gameObject);
		music = audio;
		
		// Check for stored setting.
		if (gSys.Info.MenuMusic == true)
		{
			// Enable bg music.
			StartCoroutine(fadeBackgroundMusic(6.0f, 0.2f));
		}
		else
		{
			// Mute.
			muteMusic(true);
		}
	}
	
	
	public void sfxButton ()
	{
		// A click sound that is still playing is not restarted.
		if (ButtonClick.isPlaying == false)
			ButtonClick.Play();
	}
	
	
	public void sfxPopup ()
	{
		if (Popup.isPlaying == false)
			Popup.Play();
	}
	
	
	public void muteMusic(bool mute)
	{
		music.mute = mute;
	}
	
	
	public void removeMusic()
	{
		StartCoroutine(fadeBackgroundMusic(3.0f, 0.0f));
		remove = true;
	}


	IEnumerator fadeBackgroundMusic(float time, float to)
	{
		float fade = 0.0f;
		float tOff = Time.time;

		float curVolume = music.volume;

		// fade is computed before the Lerp, which clamps, so the last pass sets exactly the target
		// volume; if remove is set, the object is destroyed afterwards.
		while(fade <= 1.0f)
		{
			fade = (Time.time - tOff) / time;

			music.volume = Mathf.Lerp(curVolume, to, fade);
		
			yield return new WaitForEndOfFrame();
		}
		
		if (remove)
			Destroy(gameObject);
	}
}
