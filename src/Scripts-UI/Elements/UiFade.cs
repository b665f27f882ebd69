/*
 * Fades the color of a GUIText or GUITexture on the same object between StartingColor and
 * TargetColor, which by default is the component's own color at Start. Only one fade runs at a
 * time: FadeIn or FadeOut during a fade record only the latest direction, and a single
 * queueLastOrder waits for the running fade, then plays that direction from its full start color.
 */
using UnityEngine;
using System.Collections;

public class UiFade : MonoBehaviour {
	public Color StartingColor = Color.clear;
	public bool UseAcutalColorAsTarget = true;
	public Color TargetColor = Color.grey;
	public float TravelDuration = 1;
	public bool AutomaticStart = true;
	public bool OffsetOnce;
	public float StartingOffset;
	public bool DestroyOnTarget, DestroyCompletely, FadeEqualActive;

	private bool useOffset, isText, colorIsShwubbling, queueOrderDir, queued;

	void Start(){
		isText = (this.GetComponent<GUIText>() != null)? true : false;
		if(this.GetComponent<GUIText>() == null && this.GetComponent<GUITexture>() == null)
			Destroy(this);

		TravelDuration = Mathf.Clamp(TravelDuration, 0.001f, 10);
		useOffset = (StartingOffset > 0)? true : false;
		
		// TargetColor has to be read before the color is overwritten with StartingColor, or the
		// target would become the starting color.
		if(UseAcutalColorAsTarget) TargetColor = (isText)? guiText.color : guiTexture.color;
		if(isText) guiText.color = StartingColor;
		else guiTexture.color = StartingColor;
		
		if(DestroyOnTarget || AutomaticStart || DestroyCompletely){
			StartCoroutine(shwubbleColor(StartingColor, TargetColor, true));
		}
	}

	public void HideImmediate(){
		if(isText) guiText.color = StartingColor;
		else guiTexture.color = StartingColor;
	}

	public void FadeIn(){
		if(!colorIsShwubbling) StartCoroutine(shwubbleColor(StartingColor, TargetColor, true));
		else {
			queueOrderDir = true;
			if(!queued) StartCoroutine(queueLastOrder());
		}
	}

	public void FadeOut(){
		if(!colorIsShwubbling) StartCoroutine(shwubbleColor(TargetColor, StartingColor, false));
		else {
			queueOrderDir = false;
			if(!queued) StartCoroutine(queueLastOrder());
		}
	}
	
	IEnumerator queueLastOrder(){
		queued = true;
		while(colorIsShwubbling) yield return new WaitForEndOfFrame();
		if(queueOrderDir) StartCoroutine(shwubbleColor(StartingColor, TargetColor, true));
		else StartCoroutine(shwubbleColor(TargetColor, StartingColor, false));
		queued = false;
	}
		
	IEnumerator shwubbleColor(Color from, Color to, bool state){
		colorIsShwubbling = true;
		if(useOffset) yield return new WaitForSeconds(StartingOffset);
			// With FadeEqualActive a fade-in enables the component before it starts fading, and a
			// fade-out disables it once finished.
			if(isText){
			if(FadeEqualActive && state) guiText.enabled = state;
		} else {
			if(FadeEqualActive && state) guiTexture.enabled = state;
		}
		float timeStamp = Time.time;
		float lerp = 0;
		// The blend is elapsed time over TravelDuration: with a duration of 2, 0.5 s in gives
		// 0.25. Color.Lerp clamps it, and the exact target is assigned after the loop.
		while(lerp < 1){
			lerp = (Time.time-timeStamp)/TravelDuration;
			if(isText) guiText.color = Color.Lerp(from, to, lerp);
			else guiTexture.color = Color.Lerp(from, to, lerp);
			yield return new WaitForEndOfFrame();
		}
		if(isText){
			guiText.color = to;
			if(FadeEqualActive) guiText.enabled = state;
		} else {
			guiTexture.color = to;
			if(FadeEqualActive) guiTexture.enabled = state;
		}
		
		if(useOffset && OffsetOnce) useOffset = false;
		colorIsShwubbling = false;
		if(DestroyCompletely) Destroy(this.gameObject);
		if(DestroyOnTarget) Destroy(this);
	}
}
