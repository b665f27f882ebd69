/*
 * Drives a flare that copies the active camera's rotation every frame, tints its material by an
 * intensity factor and hides its renderer when that intensity is zero. Unless DisableType is
 * Never, intensity follows the yaw difference between the flare and a fixed reference point, so
 * the flare fades, cuts out or scales as it turns away. Zoom can also scale the quad and lower its
 * intensity with camera distance. The camera comes from polling Camera.current, and Update does
 * nothing else until one is found.
 */
using UnityEngine;
using System.Collections;

public class wsCarGlow : MonoBehaviour {
	public enum HandlingType {Shared, Instance}
	public HandlingType handleAs;
	
	[System.Serializable]
	public class IntensityParam {
		public enum Type {Instant, Fade}
		public Type changeType;
		public float current, wanted, overrideAd;
		
		public float initial = 1; // initial intensity over static distance
		public float changeSpeed = 2; // only in changeType = Fade
	}
	public IntensityParam Intensity;
	
	[System.Serializable]
	public class AutoDisablingParam {
		public enum Type {Never, Instant, Fade, Delta}
		public Type DisableType;
		public float deviationAnge = 60; // if the flare look another direction as the ref-point this flare gets disabled
		public float lookAtRange = 200;
		
		[HideInInspector] public bool autoActiveState = true; // true if passed the limit
	}
	public AutoDisablingParam AutoDisabling;
	
	[System.Serializable]
	public class Zooming {
		public bool enable;
		public bool lowerIntensity;
		public float minZoom = 0.3f, maxZoom = 2; // The factor by which the scale should be
		public float minDist = 1, maxDist = 6; // The minimum and the maximum distance the factors should be calculated for
	}
	public Zooming Zoom;
	
	public Color color = Color.white;
	private GameObject flare;
	private Material material;
	private Vector2 origScalar;
	
	public Transform observer, refPoint;
	private float observerDist, observerDistClamped;
	private float staticZoomFac;
	private bool lookingForCam;
	private RaycastHit detector;
	
	void Awake(){
		// create the ref-point and align it to the view-point-direction
		refPoint = new GameObject("refPoint"+(Random.Range(0, 10000)+Random.Range(0, 10000))).transform;
		refPoint.transform.parent = this.transform;
		refPoint.localPosition = Vector3.zero;
		refPoint.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
		refPoint.localScale = Vector3.one;
		refPoint.transform.parent = this.transform.parent;
		
		StartCoroutine(waitForCam());
	}
	
	void Start(){
		flare = this.gameObject;
		// Instance tints this renderer's own material copy, while Shared tints the shared material
		// and so affects every renderer that uses it.
		material = (handleAs == HandlingType.Instance)? flare.renderer.material : flare.renderer.sharedMaterial;
		material.SetColor("_TintColor", color);
		origScalar = new Vector2(flare.transform.localScale.x, flare.transform.localScale.y);
		
		if(AutoDisabling.DisableType == AutoDisablingParam.Type.Never){
			Intensity.current = Intensity.wanted = Intensity.initial;
			ApplyIntensity();
		} else {
			Intensity.current = 0;
			Intensity.wanted = Intensity.initial;
		}
	}
	
	IEnumerator waitForCam(){
		while(Camera.current == null){
			yield return new WaitForEndOfFrame();
		}
		observer = Camera.current.transform;
	}
		
	void Update(){
		if(observer != null){
			if(AutoDisabling.DisableType != AutoDisablingParam.Type.Never){
				switch(Intensity.changeType){
					case IntensityParam.Type.Fade: fadeIntensity(); break;
					case IntensityParam.Type.Instant: Intensity.current = Intensity.wanted; break;
					default: Intensity.changeType = IntensityParam.Type.Instant; break;
				}
				// Disabling reads the flare yaw left by the previous frame's Align, because Align
				// runs later in this Update.
				Disabling();
				ApplyIntensity();
				if(Zoom.enable) zoomCalcuation();
			}
			Align();
			flare.renderer.enabled = (Intensity.current > 0)? true : false;
		} else if(!lookingForCam) {
			StartCoroutine(waitForCam());
			lookingForCam = true;
		}
	}

	void Align(){
		Quaternion r = Quaternion.Euler(observer.eulerAngles.x, observer.eulerAngles.y, observer.eulerAngles.z);
		flare.transform.rotation = r;
	}
	
	void ApplyIntensity(){
		// White at intensity 0.5 gives (0.5, 0.5, 0.5, 0); alpha is always 0.
		Color c = new Color(color.r*Intensity.current, color.g*Intensity.current, color.b*Intensity.current, 0);
		material.SetColor("_TintColor", c);
	}
	
	void fadeIntensity(){
		bool auto;
		// Inside the angle the fade target is wanted, and outside it is overrideAd. Values equal
		// to two decimals stop the fade.
		if(!AutoDisabling.autoActiveState) auto = (Mathf.Round(Intensity.current*100) / 100 == Mathf.Round(Intensity.wanted*100) / 100)? false : true;
		else auto = (Mathf.Round(Intensity.current*100) / 100 == Mathf.Round(Intensity.overrideAd*100) / 100)? false : true;
		
		if(auto){
			// Each frame covers deltaTime*changeSpeed of the remaining gap; from 0 toward 1 at
			// speed 2 and 0.016 s, the first step is 0.032. Values near 0 or 1 then snap.
			if(!AutoDisabling.autoActiveState) Intensity.current = Mathf.Lerp(Intensity.current, Intensity.wanted, Time.deltaTime*Intensity.changeSpeed);
			else Intensity.current = Mathf.Lerp(Intensity.current, Intensity.overrideAd, Time.deltaTime*Intensity.changeSpeed);
			
			if(Intensity.current < 0.005f) Intensity.current = 0;
			if(Intensity.current > 0.995f) Intensity.current = 1;
		}
	}
	
	void Disabling(){
		// The unsigned yaw difference is compared with deviationAnge. With Delta, 15° against 60
		// gives intensity 0.75, and 60° or more gives 0.
		float angle = Mathf.DeltaAngle(refPoint.transform.rotation.eulerAngles.y, flare.transform.rotation.eulerAngles.y);
		if(Mathf.Sign(angle) == -1) angle *= -1;
		
		if(angle < AutoDisabling.deviationAnge){
			AutoDisabling.autoActiveState = false;
			if(AutoDisabling.DisableType == AutoDisablingParam.Type.Delta) Intensity.current = Mathf.Clamp01(1-angle/AutoDisabling.deviationAnge);
		} else {
			AutoDisabling.autoActiveState = true;
			switch(AutoDisabling.DisableType){
				case AutoDisablingParam.Type.Delta: Intensity.current = Mathf.Clamp01(1-angle/AutoDisabling.deviationAnge); break;
				case AutoDisablingParam.Type.Fade: Intensity.overrideAd = 0; break;
				case AutoDisablingParam.Type.Instant: Intensity.current = Intensity.overrideAd = 0; break;
			}
		}
	}
	
	void zoomCalcuation(){
		observerDist = Vector3.Distance(flare.transform.position, observer.position);
		observerDistClamped = Mathf.Clamp(observerDist, Zoom.minDist, Zoom.maxDist);
		staticZoomFac = getZoomFactor();
		flare.transform.localScale = new Vector3(origScalar.x*staticZoomFac, origScalar.y*staticZoomFac, 1);
		if(Zoom.lowerIntensity){
			// Initial intensity drops with distance, never below 0.3: a distance of 3 with maxDist
			// 6 gives 0.5.
			Intensity.initial = Mathf.Clamp(1-Mathf.Clamp01(observerDistClamped/Zoom.maxDist), 0.3f, 1);
		}
	}
	
	float getZoomFactor(){
		// Linear map of the clamped distance from minDist..maxDist onto minZoom..maxZoom; with the
		// defaults, 3.5 gives 0.3+2.5*1.7/5 = 1.15.
		return Zoom.minZoom+(observerDistClamped-Zoom.minDist)*(Zoom.maxZoom-Zoom.minZoom)/(Zoom.maxDist-Zoom.minDist);
	}
}
