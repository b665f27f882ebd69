/*
 * Drives light renderers from the sibling NpcEngine each frame: brake and reverse lights follow
 * its inputs, and turn signals blink through a coroutine that is restarted whenever BlinkMode
 * changes.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(NpcEngine))]
public class NpcFx : MonoBehaviour
{
	public enum BlinkModes { None, Left, Right, Hazard }

	public Renderer BlinkerLeft, BlinkerRight, BrakeLights, ReverseLights, HeadLights;
	public BlinkModes BlinkMode;
	public float glowSize = 1.0f;
	
	private BlinkModes lastBlinkMode;
	private bool blink;
	
	private bool brake, reverse;
	public bool canGlow = false;
	
	private NpcEngine engine;
	
	void Start ()
	{
		engine = GetComponent<NpcEngine>();
	}
	
	void Update ()
	{
		// On at Brake 0.2 or more, off only below 0.1, so values in between keep the current state
		// and the lights do not flicker.
		if (engine.Brake >= 0.2f && !brake) {
			BrakeLights.enabled = brake = true;
		}
		else if (engine.Brake < 0.1f && brake) {
			BrakeLights.enabled = brake = false;
		}
		
		if (ReverseLights) {
			if (engine.Reverse && !reverse) {
				ReverseLights.enabled = reverse = true;
			}
			else if(!engine.Reverse && reverse) {
				ReverseLights.enabled = reverse = false;
			}
		}
		
		// Any mode change stops the running blink coroutine and darkens both blinkers before the
		// new pattern starts; None just leaves them off.
		if (BlinkMode != lastBlinkMode) {
			blink = false;
			StopAllCoroutines();
			BlinkerLeft.enabled = BlinkerRight.enabled = false;
			switch (BlinkMode) {
			case BlinkModes.None:
				blink = false;
				break;
				
			case BlinkModes.Left:
				blink = true;
				StartCoroutine(blinkProcess(BlinkerLeft));
				break;
				
			case BlinkModes.Right:
				blink = true;
				StartCoroutine(blinkProcess(BlinkerRight));
				break;
				
			case BlinkModes.Hazard:
				blink = true;
				StartCoroutine(blinkProcess(null));
				break;
			}
			lastBlinkMode = BlinkMode;
		}
	}
	
	public void setHeadlight (bool active)
	{
		if (HeadLights) {
			HeadLights.enabled = active;
		}
	}
	
	private IEnumerator blinkProcess (Renderer element)
	{
		// A null renderer means hazard, flashing both sides together; each cycle is 0.4 s on and
		// 0.4 s off.
		bool hazard = element == null;
		while (blink) {
			if (!hazard) {
				element.enabled = true;
				yield return new WaitForSeconds(0.4f);
				element.enabled = false;
				yield return new WaitForSeconds(0.4f);
			}
			else {
				BlinkerLeft.enabled = BlinkerRight.enabled = true;
				yield return new WaitForSeconds(0.4f);
				BlinkerLeft.enabled = BlinkerRight.enabled = false;
				yield return new WaitForSeconds(0.4f);
			}
		}
	}
}
