/*
 * Follows a target with a chase camera in one of three modes: Far trails behind the target,
 * Reverse views it from the front while reversing, and Static holds a position set by
 * switchToStatic. LateUpdate picks the mode from the reverse flag and releaseStatic. It then damps
 * yaw and height toward wanted values and aims above the target. Code elsewhere feeds in kmh, gas
 * and reverse; in Far mode these blend distance, height, pitch and FOV between DefaultValues and
 * SpeedValues.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {

	public enum ViewModes
	{
		Far			= 0,
		Reverse		= 1,
		Static		= 2
	}

    public Transform camTarget; //The targets transform (usualy the CarController GameObject)
	public ViewModes ViewMode = ViewModes.Far;

	//View setups       
    [HideInInspector] public float distance = 6.0f;
    [HideInInspector] public float height = 1.6f;
    [HideInInspector] public float pitchAngle = -1.65f;
    [HideInInspector] public float yawAngle;
    [HideInInspector] public float fov = 35.0f;
	public float fovApplySpeed = .8f;
	
	private float rotationDamping = 4.5f;
    private float heightDamping = 6.0f;
    private bool useStaticTarget = true;
	/// <summary>
	/// Blend weight from 0 to 1 between DefaultValues and SpeedValues; smoothTranslateValues clamps
	/// it.
	/// </summary>
	private float translateFac;

	/// <summary>
	/// False while a static shot from switchToStatic is active. LateUpdate then forces Static mode,
	/// and smoothRepositioning keeps running.
	/// </summary>
	private bool releaseStatic;
    
	private bool fovIsLerping;

    [HideInInspector] public float x;  
    [HideInInspector] public float y;	
    private float currentYawRotationAngle;   
    private float wantedYawRotationAngle;   
    private float currentHeight;   
    private float wantedHeight;    
  
    /// <summary>
    /// Steer values from -0.3 to 0.3 inclusive count as straight ahead and ease the yaw offset back
    /// to zero.
    /// </summary>
    private Range steerCutoff = new Range()
	  {
	    Min = -0.3f,
	    Max = 0.3f 
	  };
	
    [HideInInspector] public Transform myTransform;
    [HideInInspector] public Transform myStaticTransform;
    
    private Quaternion rotation;

    [HideInInspector] public float kmh = 0;
	[HideInInspector] public float steer = 0;
	[HideInInspector] public float steerFac;
    [HideInInspector] public bool reverse;
	[HideInInspector] public bool gas;
	
    void Start(){
        myTransform = transform;
		myStaticTransform = transform;

        camera.nearClipPlane = 1.0f;
        camera.farClipPlane = 250.0f;
		camera.backgroundColor = Color.black;
		releaseStatic = true;
		
		distance = DefaultValues.Distance;
		height = DefaultValues.Height;
		yawAngle = 0;
		pitchAngle = DefaultValues.Pitch;
		fov = DefaultValues.Fov;
		
    }
	
	[System.Serializable]
	public class CamValues {
		public float Distance = 6.0f;
	    public float Height = 1.6f;
	    public float Pitch = -1.65f;
	    public float Fov = 35.0f;
	}
	
	public CamValues DefaultValues, SpeedValues, ReverseValues;
	public float TransitionSpeed = 60.0f;
	
	public void overrideFov(float fov){
		StartCoroutine(applyFov(fov));
	}
	
	IEnumerator applyFov(float newFov){
		fovIsLerping = true;
		float lerp = 0;
		float oldFov = camera.fieldOfView;
		// lerp grows by fovApplySpeed per second, so at the default 0.8 the blend takes about 1.25
		// seconds. Mathf.Lerp clamps any overshoot past 1.
		while(lerp < 1.0f){
			lerp += Time.deltaTime * fovApplySpeed;
			camera.fieldOfView = Mathf.Lerp(oldFov, newFov, lerp);
			yield return new WaitForEndOfFrame();
		}
		fovIsLerping = false;
	}
	 
	IEnumerator staticTimer(float duration){
		yield return new WaitForSeconds(duration);
		releaseStatic = true;
	}
  
	void LateUpdate() {
		if(camTarget) {
			
			// Static mode is left only once staticTimer sets releaseStatic back to true.
			if(releaseStatic && reverse && ViewMode != ViewModes.Reverse) {
				ViewMode = ViewModes.Reverse;
			} else if(releaseStatic && !reverse && ViewMode != ViewModes.Far) {
				ViewMode = ViewModes.Far;
			} else if(!releaseStatic) {
				ViewMode = ViewModes.Static;
			}
			
			switch(ViewMode){
	            case ViewModes.Far:
					if(TransitionSpeed > 0) smoothTranslateValues();
					
					//Make sure that the angle is negative if over 180.
					if (yawAngle >= 180) {
		                yawAngle-=360;
		            }
		
		            wantedYawRotationAngle = camTarget.eulerAngles.y + yawAngle;
		            currentYawRotationAngle = myTransform.eulerAngles.y;

		            wantedHeight = camTarget.position.y + height;
		            currentHeight = myTransform.position.y;

		            currentYawRotationAngle = Mathf.LerpAngle(currentYawRotationAngle, wantedYawRotationAngle, rotationDamping * Time.deltaTime);
		            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		            Quaternion currentRotation = Quaternion.Euler(0f, currentYawRotationAngle, 0f);
					
					// Built in three steps: start at the target, back off along the damped yaw by
					// distance, then swap in the damped height. This lets yaw and height lag
					// independently.
					myTransform.position = camTarget.position;
					myTransform.position -= currentRotation * Vector3.forward * distance;
					myTransform.position = new Vector3(myTransform.position.x, currentHeight, myTransform.position.z);

		            // pitchAngle shifts the look-at point vertically in world units. Height 1.6
		            // plus pitch -1.65 aims 0.05 below the target's origin.
		            myTransform.LookAt(new Vector3(camTarget.position.x, camTarget.position.y + height + pitchAngle, camTarget.position.z));

					//change FOV with speed.
					if(camera.fieldOfView != fov) {
						if(!fovIsLerping) camera.fieldOfView = fov;
					}
	            break;
				
				case ViewModes.Reverse:
					wantedYawRotationAngle = camTarget.eulerAngles.y + 180.0f;
		            currentYawRotationAngle = myTransform.eulerAngles.y;

		            wantedHeight = camTarget.position.y + ReverseValues.Height;
		            currentHeight = myTransform.position.y;

		            currentYawRotationAngle = Mathf.LerpAngle(currentYawRotationAngle, wantedYawRotationAngle, rotationDamping * Time.deltaTime);
		            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		            Quaternion reverseRotation = Quaternion.Euler(0.0f, currentYawRotationAngle, 0.0f);
					
		            myTransform.position = camTarget.position;
		            myTransform.position -= reverseRotation * Vector3.forward * ReverseValues.Distance;
		            myTransform.position = new Vector3(myTransform.position.x, currentHeight, myTransform.position.z);

		            myTransform.LookAt(new Vector3(camTarget.position.x, camTarget.position.y + ReverseValues.Height + ReverseValues.Pitch, camTarget.position.z));
					
					if(camera.fieldOfView != ReverseValues.Fov) {
						if(!fovIsLerping) camera.fieldOfView = ReverseValues.Fov;
					}
				break;
				
	            case ViewModes.Static:
	                if (!useStaticTarget) myTransform.LookAt(camTarget.position);
	            break;
	        }
	    } else if(GameObject.Find("camTarget")) {
	        camTarget = GameObject.Find("camTarget").transform;
	    }
	}

    //! helper functions
    public void switchToStatic(Vector3 camPos, Vector3 targetPos, bool releaseByTime, float releaseTime){
        releaseStatic = false;
        storeRef = camPos;
        myTransform.position = storeRef;
        // A zero targetPos counts as no target, which lets the Static case turn toward camTarget
        // each frame.
        useStaticTarget = (targetPos != Vector3.zero);
        myTransform.LookAt(targetPos);
        StartCoroutine(smoothRepositioning(storeRef));
        if(releaseByTime) StartCoroutine(staticTimer(releaseTime));
    }
	
	private void smoothTranslateValues(){
		// Above TransitionSpeed the blend rises only while gas is set, at kmh/1000 per second
		// (0.12 at 120 km/h). At or below that speed it falls by 0.25 per second.
		if(kmh > TransitionSpeed) {
			if(gas)translateFac += Time.deltaTime * (kmh / 1000);
		} else {
			translateFac -= Time.deltaTime * 0.25f;
		}
		
		translateFac = Mathf.Clamp01(translateFac);
		distance = Mathf.Lerp(DefaultValues.Distance, SpeedValues.Distance, translateFac);
		height = Mathf.Lerp(DefaultValues.Height, SpeedValues.Height, translateFac);
		pitchAngle = Mathf.Lerp(DefaultValues.Pitch, SpeedValues.Pitch, translateFac);
		fov = Mathf.Lerp(DefaultValues.Fov, SpeedValues.Fov, translateFac);
	}
	
    private Vector3 storeVec;
    private Vector3 storeRef;
    private float lastFov;
    IEnumerator smoothRepositioning(Vector3 reference){
        // The random point lies up to 8 units from the reference in the horizontal plane, at the
        // reference's height.
        storeVec = randomVector3(reference, 8.0f);
        lastFov = camera.fieldOfView;
		
        float genFov = Random.Range(10f, 20f);
        float offset = Time.unscaledTime;
        while(!releaseStatic && Vector3.Distance(transform.position, storeVec) > 0.2f){
            // The lerp factor grows with unscaled elapsed time, so the drift starts slowly and
            // speeds up. It ends within 0.2 units of the point or on release.
            transform.position = Vector3.Lerp(transform.position, storeVec, (Time.unscaledTime - offset) * 0.001f);
            camera.fieldOfView = Mathf.Lerp(lastFov, genFov, (Time.unscaledTime - offset) * 0.25f);
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        // A fresh coroutine picks a new point and FOV, so the camera keeps wandering around
        // storeRef until it is released.
        if(!releaseStatic) StartCoroutine(smoothRepositioning(storeRef));
    }

    private Vector3 randomVector3 (Vector3 reference, float range){
        Vector3 rVec3 = Random.insideUnitSphere;
        rVec3 = new Vector3 (rVec3.x, 0, rVec3.z) * range;
        return reference + rVec3;
    }
	
	void smoothLookInSteerAngle() {
		if(steerCutoff.InsideIncl(steer)){ 
			steerFac = Mathf.Lerp(steerFac, 0, Time.deltaTime * 4);
		} else {
			steerFac = Mathf.Lerp(steerFac, steer, Time.deltaTime * 0.25f);
		}
		// With steer held at 1, the yaw offset approaches 33 degrees.
		yawAngle = 33 * steerFac;
	}
}
