/*
 * Reads the left mouse button, or the first touch when TouchAsInput is set, in OnGUI and stores
 * the press, hold and release points as fractions of the screen size. Update then turns that
 * shared state into a drag distance from the press point, a per-frame movement, a one-frame
 * Clicked flag and a copy of the last movement that decays after release.
 */
using UnityEngine;

public class UiClickManager : MonoBehaviour {
	public bool TouchAsInput;
	[HideInInspector]public Vector2 initVec, heldVec, releaseVec, releasePixel;
	[HideInInspector]public float delta, lastDelta, accM, accV, accH, accSmV, accSmH;
	[HideInInspector]public bool IsHeldDown, Clicked, Released;

	private bool clickTracked = true;
	/// <summary>
	/// Screen size is read once, when the component is created, and every stored position is the
	/// pixel position divided by it.
	/// </summary>
	private int sw = Screen.width, sh = Screen.height;
	private bool preventDoubleEvent;
	private float heldDownTime, heldDownTimeOffset;
	private Range CutOff = new Range(){Min = -0.001f, Max = 0.001f};
	private Vector2 lastHeldVec;
	private TutorialController tc;
	
	void Start(){
		TouchAsInput = false;
		// (-2, -2) lies outside the 0..1 range and marks that no pointer is down.
		heldVec = releaseVec = new Vector2(-2, -2);
	}
	
	void Update(){
		// clickTracked is cleared on each press and set here, so Clicked can be true in only one
		// Update per release.
		if(Released && !clickTracked){
			clickTracked = true;
			// A release counts as a click only if the last drag distance stayed under 0.1 in
			// screen-fraction units and the press lasted under 0.4 s; a 0.3 s tap that moves 0.05
			// clicks unless BlockClicks is set.
			if(lastDelta < 0.1f && heldDownTime < 0.4f){
				Clicked = (!gSys.Info.BlockClicks)? true : false;
				releasePixel = new Vector2(releaseVec.x*sw, releaseVec.y*sh);
			}
		} else {
			Clicked = false;
			releasePixel = -Vector2.one;
		}
		
		if(IsHeldDown){
			delta = Vector2.Distance(initVec, heldVec);
			accM = delta-lastDelta;
			lastDelta = delta;
			
			accH = accSmH = heldVec.x-lastHeldVec.x;
			accV = accSmV = heldVec.y-lastHeldVec.y;
			lastHeldVec = heldVec;
		} else {
			delta = accM = accH = accV = 0;
			// After release the smoothed movement shrinks by Time.deltaTime*0.025 each frame until
			// it falls within ±0.001 and snaps to zero; at 60 fps, 0.01 takes about 22 frames.
			if(accSmH != 0 || accSmV != 0){
				float dTime = Time.deltaTime*0.025f;
				if(!CutOff.InsideIncl(accSmH)) accSmH += (Mathf.Sign(accSmH) >= 0)? -dTime : dTime;
				else accSmH = 0;
				
				if(!CutOff.InsideIncl(accSmV)) accSmV += (Mathf.Sign(accSmV) >= 0)? -dTime : dTime;
				else accSmV = 0;
			}
		}
	}
	
	void timerWhileHeld(){
		heldDownTime = Time.time-heldDownTimeOffset;
	}
	
	void OnGUI(){
		if(TouchAsInput){
			IsHeldDown = (Input.touchCount > 0)? true : false;
			if(IsHeldDown){
				Touch t = Input.GetTouch(0);
				if(t.phase == TouchPhase.Began){
					preventDoubleEvent = false;
					initVec = new Vector2(t.position.x/sw, t.position.y/sh);
					clickTracked = false;
					lastDelta = delta;
					lastHeldVec = heldVec;
					heldDownTimeOffset = Time.time;
				}
				// OnGUI can run several times per frame, so preventDoubleEvent lets one Ended
				// touch record its release point only once.
				if(t.phase == TouchPhase.Ended && !preventDoubleEvent){
					preventDoubleEvent = true;
					releaseVec = new Vector2(t.position.x/sw, t.position.y/sh);
					heldDownTime = 0;
				}
				heldVec = new Vector2(t.position.x/sw, t.position.y/sh);
				Released = false;
				timerWhileHeld();
			} else {
				Released = true;
				heldVec = new Vector2(-2, -2);
			}
		} else {
			IsHeldDown = (Input.GetMouseButton(0))? true : false;
			if(Input.GetMouseButtonDown(0)){
				initVec = new Vector2(Input.mousePosition.x/sw, Input.mousePosition.y/sh);
				clickTracked = false;
				lastDelta = delta;
				lastHeldVec = heldVec;
				heldDownTimeOffset = Time.time;
			}
			if(Input.GetMouseButtonUp(0)){
				releaseVec = new Vector2(Input.mousePosition.x/sw, Input.mousePosition.y/sh);
				timerWhileHeld();
			}
			if(IsHeldDown){
				heldVec = new Vector2(Input.mousePosition.x/sw, Input.mousePosition.y/sh);
				Released = false;
				timerWhileHeld();
			} else {
				Released = true;
				heldVec = new Vector2(-2, -2);
			}
		}
	}
}
