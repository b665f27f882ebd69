/*
 * Slides an object's world position along one axis between StartPosition and TargetPosition over
 * TravelDuration, optionally after a StartingOffset delay. Start places the object at
 * StartPosition at once and may slide it in. When idle, shwubbleIn and shwubbleOut start from the
 * current position. Calls made during a move keep only the latest direction, which runs as a
 * single queued move between the full end points. FinalPos turns true only after a completed move
 * in.
 */
using UnityEngine;
using System.Collections;

public class UiShwubble : MonoBehaviour {
	public enum ShwubbleAxis {Horizontal,Vertical}
	public ShwubbleAxis AlongAxis;
	public float StartPosition = 0.1f;
	public bool ActualPositionIsTarget = true;
	public float TargetPosition = 0.5f;
	public float TravelDuration = 1;
	public bool AutomaticStart = true;
	public bool OffsetOnce;
	public float StartingOffset;
	public bool AnimateLocal;
	public bool DestroyOnTarget;
	public float DotTime;

	private bool useOffset, isShwubbling, queueOrderDir, queued;
	private Transform my;
	[HideInInspector] public bool FinalPos;

	void Start(){
		my = transform;
		TravelDuration = Mathf.Clamp(TravelDuration, 0.001f, 10);
		useOffset = (StartingOffset > 0)? true : false;
		
		if(ActualPositionIsTarget) TargetPosition = (AlongAxis == ShwubbleAxis.Horizontal)? my.position.x : my.position.y;
		// With AnimateLocal the parent's world position on the axis is added, so a StartPosition
		// of 0.1 under a parent at 0.2 becomes 0.3. A target read from the current position
		// already includes that offset.
		if(AnimateLocal){
			float parentOffset = (AlongAxis == ShwubbleAxis.Horizontal)? 
				(transform.parent)? transform.parent.position.x : 0 : 
				(transform.parent)? transform.parent.position.y : 0;
			StartPosition += parentOffset;
			if(!ActualPositionIsTarget) TargetPosition += parentOffset;
		}
		
		if(AlongAxis == ShwubbleAxis.Horizontal) transform.position = new Vector3(StartPosition, my.position.y, my.position.z);
		else transform.position = new Vector3(my.position.x, StartPosition, my.position.z);
		
		if(DestroyOnTarget || AutomaticStart){
			StartCoroutine(shwubble(StartPosition, TargetPosition, true));
		}
	}
	
	public void shwubbleIn(){	
		// FinalPos is cleared as soon as any move is requested.
		FinalPos = false;
		if(!isShwubbling){
			float pos = (AlongAxis == ShwubbleAxis.Horizontal)? transform.position.x : transform.position.y;
			StartCoroutine(shwubble(pos, TargetPosition, true));
		} else {
			queueOrderDir = true;
			if(!queued) StartCoroutine(queueLastOrder());
		}
	}
	
	public void shwubbleOut(){	
		FinalPos = false;
		if(!isShwubbling){
			float pos = (AlongAxis == ShwubbleAxis.Horizontal)? transform.position.x : transform.position.y;
			StartCoroutine(shwubble(pos, StartPosition, false));
		} else {
			queueOrderDir = false;
			if(!queued) StartCoroutine(queueLastOrder());
		}
	}
	
	IEnumerator queueLastOrder(){
		queued = true;
		while(isShwubbling) yield return new WaitForEndOfFrame();
		if(queueOrderDir) StartCoroutine(shwubble(StartPosition, TargetPosition, true));
		else StartCoroutine(shwubble(TargetPosition, StartPosition, false));
		queued = false;
	}
		
	IEnumerator shwubble(float from, float to, bool toFinalPos){
		isShwubbling = true;
		if(useOffset) yield return new WaitForSeconds(StartingOffset);
		float timeStamp = Time.time;
		float lerp = 0;
		while(lerp < 1){
			// The blend is elapsed time over TravelDuration, clamped by Mathf.Lerp, and the exact
			// end value is set after the loop.
			lerp = (Time.time-timeStamp)/TravelDuration;
			if(AlongAxis == ShwubbleAxis.Horizontal) transform.position = new Vector3(Mathf.Lerp(from, to, lerp), my.position.y, my.position.z);
			else transform.position = new Vector3(my.position.x, Mathf.Lerp(from, to, lerp), my.position.z);
			yield return new WaitForEndOfFrame();
		}
		if(AlongAxis == ShwubbleAxis.Horizontal) transform.position = new Vector3(to, my.position.y, my.position.z);
		else transform.position = new Vector3(my.position.x, to, my.position.z);
		
		if(useOffset && OffsetOnce) useOffset = false;
		// When DotTime is set, every finished move schedules a slide out after DotTime and
		// destroys the object once TravelDuration plus StartingOffset more has passed.
		if(DotTime > 0) StartCoroutine(deleteDelay());
		FinalPos = toFinalPos;
		isShwubbling = false;
	}
	
	IEnumerator deleteDelay(){
		yield return new WaitForSeconds(DotTime);
		shwubbleOut();
		yield return new WaitForSeconds(TravelDuration+StartingOffset);
		Destroy(this.gameObject);
	}
}
