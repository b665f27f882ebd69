/*
 * Drives a police car's siren lights, light animation and siren sounds from one public mode value.
 * Update applies a new mode through sirenMode only when it differs from the last one applied, so
 * code elsewhere just sets mode. While the mode is not Off, both siren transforms are turned each
 * frame to match the camera's rotation.
 */
using UnityEngine;

public class NpcPoliceFx : MonoBehaviour {

	public Mode				mode;
	/// <summary>
	/// Mode last passed to sirenMode; comparing against it stops Play and Stop from restarting the
	/// effects every frame.
	/// </summary>
	private Mode			lastMode;	
	public Transform		SirenLeft;
	public Transform 		SirenRight;
	public Animation 		Control;
	public AudioSource 		AudioSlow;
	public AudioSource 		AudioFast;
	public AudioSource 		AudioDisable;
	
    private Transform 		Cam;
	
	public enum Mode
	{
		Off		= 0,
		Mute	= 1,
		Slow	= 2,
		Fast	= 3
	}

    void Start(){
		mode = Mode.Off;
		lastMode = mode;
		Cam = FindObjectOfType<Camera>().transform;
		AudioSlow.mute = AudioFast.mute = false;
		sirenMode(mode);
    }

	void Update () {
		
		if(mode != Mode.Off){
			align();
		}	
		
		if (mode != lastMode) {
			sirenMode(mode);
			lastMode = mode;
		}
	}
	
	void align(){
        Quaternion camRotation = Quaternion.Euler(Cam.eulerAngles.x, Cam.eulerAngles.y, Cam.eulerAngles.z);
		SirenLeft.transform.rotation = SirenRight.transform.rotation = camRotation;
    }
	
	void sirenMode(Mode setMode){
		switch(setMode){
			case Mode.Off:
				Control.Stop();
				SirenLeft.renderer.enabled =  SirenRight.renderer.enabled = false;
				AudioDisable.Stop();
				AudioSlow.Stop();
				AudioFast.Stop();
				break;
			// Mute shows the lights and runs the slow light animation, but stops every audio
			// source.
			case Mode.Mute:		 
				SirenLeft.renderer.enabled =  SirenRight.renderer.enabled = true;
				Control.Play("police_siren_slow");
				AudioDisable.Stop();
				AudioSlow.Stop();
				AudioFast.Stop();
				break;	
			case Mode.Slow:		
				SirenLeft.renderer.enabled =  SirenRight.renderer.enabled = true;
				Control.Play("police_siren_slow");
				AudioDisable.Stop();
				AudioSlow.Play();
				AudioFast.Stop();
				break;
			case Mode.Fast:	
				SirenLeft.renderer.enabled =  SirenRight.renderer.enabled = true;
				Control.Play("police_siren_fast");
				AudioDisable.Stop();
				AudioSlow.Stop();
				AudioFast.Play();
				break;
		}
	}
}
