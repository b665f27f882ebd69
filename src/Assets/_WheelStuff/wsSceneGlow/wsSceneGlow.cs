/*
 * Glow sprite that waits for a rendering camera, then each frame turns to face it, tints its
 * material by color times the current intensity and hides its renderer at 0. Unless DisableType is
 * Never, Disabling casts a ray toward the camera and checks visibilityRange to pick a target
 * intensity. The next frame reaches that target by an instant copy or a fade. Zoom rescales the
 * sprite with distance and can lower its intensity.
 */
using UnityEngine;
using System.Collections;

public class wsSceneGlow : MonoBehaviour 
{
	public Color color = Color.white;			//white glow
	public float visibilityRange = 200f;
	public bool AnimControlled = false;

    /// <summary>
    /// While AnimControlled is set, true restores storedVisRange and false shrinks the range to
    /// 0.01, so Disabling treats the camera as out of range.
    /// </summary>
    [HideInInspector]
    public bool animSwitchOnOff;			    //no auto stuff if AnimControlled

	public enum DisableTypeCollection{Never, Instant, Fade};
	public DisableTypeCollection DisableType;
		
	[System.Serializable]
	public class IntensityParam
	{
		public enum Type {Instant, Fade};
		public Type changeType;					
		public float current;					//don't touch, is for real use
		public float wanted;					//don't touch, is for tweaking towards initial
		public float overrideAd;				//don't touch, override initial by auto detection
		public float initial = 1f;				//don't touch, is base auto assigned
		public float changeSpeed = 2f;			//is not = 0f! else visibility goes nuts!
	}

	public IntensityParam Intensity;
	
	//nice n sexy zoom feature
	[System.Serializable]
	public class Zooming
	{
		public bool enable = false;
		public bool lowerIntensity = false;
		public float minZoom = 0.3f;
		public float maxZoom = 2f;
		public float minDist = 1f;
		public float maxDist = 6f;
	}
	
	public Zooming Zoom;
	
	private GameObject flare;
	private Material material;
	private Vector2 origScalar;
	private Transform observer;
	private float observerDist;
	private float observerDistClamped;
	
	//don't need any of that Mathf.Lerp shit here
	private float staticZoomFac;
	private float storedVisRange;
	
	//cause camera borrowing via Camera.current doesnt use Awake(); but Start();
	//and screw that Yield();
	private bool lookingForCam = false;
	
	void Start () 
	{
		flare = gameObject;
		material = flare.renderer.material;
		material.SetColor("_TintColor", color);
		
		origScalar = new Vector2(flare.transform.localScale.x, flare.transform.localScale.y);
		storedVisRange = visibilityRange;

		Intensity.current = Intensity.wanted = Intensity.initial;
	}
	
	IEnumerator waitForCam()
	{
		// Polls at the end of each frame until a camera is rendering; lookingForCam stops Update
		// from starting a second copy in the meantime.
		while (Camera.current == null)
		{
			yield return new WaitForEndOfFrame();
		}
	
		observer = Camera.current.transform;
		lookingForCam = false;
	}
	
	void Update() 
	{
		if (observer != null)
		{
			// Intensity changes only here, so with Never, current stays at its Start value.
			if (DisableType != DisableTypeCollection.Never)
			{
				switch (Intensity.changeType)
				{
				case IntensityParam.Type.Fade: 	 	fadeIntensity(); 					break;
				case IntensityParam.Type.Instant:	Intensity.current = Intensity.wanted; break;
				default: 							Intensity.changeType = IntensityParam.Type.Instant; break;
				}
			}
			
			
			if (AnimControlled)
			{
				visibilityRange = (animSwitchOnOff ? storedVisRange : 0.01f);
			}
			
			Align();
			if (DisableType != DisableTypeCollection.Never) Disabling();
			ApplyIntensity();

			if (Zoom.enable)
			{
				zoomCalcuation();
			}
					
			
			// This distance is measured after Disabling and the zoom step, so both use last
			// frame's value. On the first frame it is 0, which gives a 1-unit ray.
			observerDist = Vector3.Distance(flare.transform.position, observer.position);
			flare.renderer.enabled = (Intensity.current > 0f);
		}
		else 
		if (!lookingForCam)
		{
			StartCoroutine(waitForCam());
			lookingForCam = true;
		}

	}
	
	//*** SubRoutines
	void Align()
	{
		flare.transform.LookAt(observer.transform.position);
	}

	void ApplyIntensity()
	{
		Color tint = new Color(color.r * Intensity.current, color.g * Intensity.current, color.b * Intensity.current, 0f);
		material.SetColor("_TintColor", tint);
	}
		
	bool autoActiveState = true;
	void fadeIntensity()
	{
		// Values are compared at two decimals. At changeSpeed 2 and 60 fps, each step closes about
		// 3.3% of the gap, and the snaps below end the fade at exactly 0 or 1.
		bool goChange = 
			(autoActiveState ? 
			!((Mathf.Round(Intensity.current*100f)/100f) == (Mathf.Round(Intensity.overrideAd*100f)/100f)) : 
			!((Mathf.Round(Intensity.current*100f)/100f) == (Mathf.Round(Intensity.wanted*100f)/100f)));
		
		if (goChange)
		{
			Intensity.current = (!autoActiveState ? 
			    Mathf.Lerp(Intensity.current, 0f, Time.deltaTime * Intensity.changeSpeed) :
			    Mathf.Lerp(Intensity.current, Intensity.overrideAd, Time.deltaTime * Intensity.changeSpeed));
				
			
			if (Intensity.current < 0.005f) Intensity.current = 0f;
			if (Intensity.current > 0.995f) Intensity.current = 1f;
		}
	}
	
	void Disabling()
	{
		//Raycast is telling us ***
		RaycastHit detector;
		
		// Align ran just before this, so the ray points at the camera, and any collider within
		// observerDist (at least 1 unit) sends the target to 0.
		if (Physics.Raycast(transform.position, transform.forward, out detector, Mathf.Max(observerDist, 1f)))
		{
			autoActiveState = false;
			
			switch (DisableType)
			{
			// Fade writes only overrideAd, which only fadeIntensity reads; Instant also writes
			// wanted, which the Instant change type copies straight into current.
			case DisableTypeCollection.Fade: 	 Intensity.overrideAd = 0f; break;
			case DisableTypeCollection.Instant:	 Intensity.wanted = Intensity.overrideAd = 0f; break;
			}			
		}
		else
		if (observerDist < visibilityRange)
		{
			autoActiveState = true;
			
			switch (DisableType)
			{
			case DisableTypeCollection.Fade: 	 Intensity.overrideAd = Intensity.initial; break;
			case DisableTypeCollection.Instant:	 Intensity.wanted = Intensity.overrideAd = Intensity.initial; break;
			}			
		}
		else
		{
			autoActiveState = false;
			
			switch (DisableType)
			{
			case DisableTypeCollection.Fade: 	 Intensity.overrideAd = 0f; break;
			case DisableTypeCollection.Instant:	 Intensity.wanted = Intensity.overrideAd = 0f; break;
			}
		}
	}
	
	//extra zoom for closer glare ***
	void zoomCalcuation()
	{
		// With the defaults, a distance of 3.5 maps to 0.3 + 2.5 × 1.7 / 5 = 1.15 times the
		// original x and y scale.
		observerDistClamped = Mathf.Clamp(observerDist, Zoom.minDist, Zoom.maxDist);
		staticZoomFac = getZoomFactor();
			
		flare.transform.localScale = new Vector3(origScalar.x * staticZoomFac, origScalar.y * staticZoomFac, 1f);
		
		// The new initial is 1 - d/maxDist, floored at 0.3, so a distance of 3 gives 0.5 and a
		// distance of 6 gives 0.3.
		if (Zoom.lowerIntensity) //wether strength get lowered when far away
		{
			//floor 0.3f, else it doesn't look so nice'n'tasty
			Intensity.initial = Mathf.Clamp(1f - Mathf.Clamp01(observerDistClamped / Zoom.maxDist), 0.3f, 1f);
		}
	}
	
	/// <summary>
	/// minDist must differ from maxDist, because equal values give 0/0 and a NaN scale.
	/// </summary>
	float getZoomFactor()
	{
		return	Zoom.minZoom + (observerDistClamped - Zoom.minDist) * (Zoom.maxZoom - Zoom.minZoom) / (Zoom.maxDist - Zoom.minDist);
	}
}
