/*
 * Drives one traffic light's lamps from the public State field, which this class only reads.
 * Update compares State with the last handled state and, on a change, switches the red, yellow and
 * green renderers and the stop flag, either at once or through timed coroutines. Free makes yellow
 * blink until State leaves Free; Stop and Go run a yellow transition whose length depends on the
 * previous state. Once red is lit, stop is true and the child "trigger" object sits on layer 11;
 * otherwise it sits on layer 2, Unity's built-in Ignore Raycast layer.
 */
using UnityEngine;
using System.Collections;

public class TrafficLight : MonoBehaviour {

	public enum States { Off, Free, Stop, Go }
	/// <summary>
	/// Starting at Off means the first Update always reacts to the initial State; with the default
	/// Free it starts blinking.
	/// </summary>
	private States lastState = States.Off;
	[HideInInspector] public bool stop = false;
	
	public Renderer[] LightChipsRed;
	public Renderer[] LightChipsYellow;
	public Renderer[] LightChipsGreen;
	private bool hasMultiple;
	private BoxCollider zone;
	
	void Start() {
		// turn everything off first;
		disableAllChips();
		// If the three arrays hold more than three renderers in total, every renderer in each
		// array is switched; otherwise only element 0 of each array is used.
		hasMultiple = LightChipsRed.Length+LightChipsYellow.Length+LightChipsGreen.Length > 3;
		zone = transform.FindChild("trigger").GetComponent<BoxCollider>();
	}
	
	// public can set the state
	public States State = States.Free;
	
	void Update () {
		if (State != lastState) {
			switch (State) {
				case States.Off:	
					disableAllChips();
					lastState = States.Off;
					stop = false;
					zone.gameObject.layer = 2;
					break;
				case States.Free:
					disableAllChips();
					StartCoroutine(yellowPhase());
					lastState = States.Free;
					stop = false;
					zone.gameObject.layer = 2;
					break;
				case States.Stop:
					// From Off, red comes on at once; from Free or Go, a coroutine handles the
					// change. lastState is updated immediately, so a later change can start
					// another coroutine while the earlier one is still running.
					switch (lastState) {
						case States.Off:
							disableAllChips();
							toggleRed(true);
							stop = true;
							zone.gameObject.layer = 11;
							break;
						case States.Free:
							StartCoroutine(redPhaseFromFree());
							break;
						case States.Go:
							StartCoroutine(redPhaseRegular());
							break;
					}
					lastState = States.Stop;
					break;
				case States.Go:
					switch (lastState) {
						case States.Off:
							disableAllChips();
							toggleGreen(true);
							stop = false;
							zone.gameObject.layer = 2;
							break;
						case States.Free:
							StartCoroutine(greenPhaseFromFree());
							break;
						case States.Stop:
							StartCoroutine(greenPhaseRegular());
							break;
					}
					lastState = States.Go;
					break;
			}
		}
	}
	
	/// <summary>
	/// The loop condition is checked only once per 1.5 s cycle, so after State leaves Free yellow
	/// can still be switched on once more.
	/// </summary>
	IEnumerator yellowPhase() {
		while (State == States.Free) {
			toggleYellow(false);
			yield return new WaitForSeconds(.75f);
			toggleYellow(true);
			yield return new WaitForSeconds(.75f);
		}
	}
	
	/// <summary>
	/// Go to Stop: yellow shows alongside green for 3 s, and stop stays false until green and
	/// yellow go off and red comes on.
	/// </summary>
	IEnumerator redPhaseRegular() {
		toggleYellow(true);
		yield return new WaitForSeconds(3f);
		toggleGreen(false);
		toggleYellow(false);
		toggleRed(true);
		stop = true;
		zone.gameObject.layer = 11;
	}
	
	/// <summary>
	/// If the blinking yellow is lit, it waits 0.75 s (half a blink) and turns it off; otherwise it
	/// waits 1 s. Red and the stop zone come on after either wait.
	/// </summary>
	IEnumerator redPhaseFromFree() {
		if (LightChipsYellow[0].enabled) {
			yield return new WaitForSeconds(.75f);
			toggleYellow(false);
		} else {
			yield return new WaitForSeconds(1f);
		}
		toggleRed(true);
		stop = true;
		zone.gameObject.layer = 11;
	}
	
	/// <summary>
	/// Stop to Go mirrors redPhaseRegular: stop stays true through the 3 s yellow and clears only
	/// when green lights.
	/// </summary>
	IEnumerator greenPhaseRegular() {
		toggleYellow(true);
		yield return new WaitForSeconds(3f);
		toggleRed(false);
		toggleYellow(false);
		toggleGreen(true);
		stop = false;
		zone.gameObject.layer = 2;
	}
	
	/// <summary>
	/// Same timing as redPhaseFromFree, but it ends with green lit and the zone on layer 2.
	/// </summary>
	IEnumerator greenPhaseFromFree() {
		if (LightChipsYellow[0].enabled) {
			yield return new WaitForSeconds(.75f);
			toggleYellow(false);
		} else {
			yield return new WaitForSeconds(1f);
		}
		toggleGreen(true);
		stop = false;
		zone.gameObject.layer = 2;
	}
	
	/// <summary>
	/// Used before setting a fixed lamp so no earlier colour stays lit.
	/// </summary>
	private void disableAllChips() {
		if (hasMultiple) {
			foreach (Renderer LightChip in LightChipsRed) {
				LightChip.enabled = false;
			}
			foreach (Renderer LightChip in LightChipsYellow) {
				LightChip.enabled = false;
			}
			foreach (Renderer LightChip in LightChipsGreen) {
				LightChip.enabled = false;
			}
		} else {
		  LightChipsGreen[0].enabled = LightChipsRed[0].enabled = LightChipsYellow[0].enabled = false;
		}
	}
	
	private void toggleRed(bool state) {
		if (hasMultiple) {
			foreach (Renderer LightChip in LightChipsRed) {
				LightChip.enabled = state;
			}
		} else {
			LightChipsRed[0].enabled = state;
		}
	}
	
	private void toggleYellow(bool state) {
		if (hasMultiple) {
			foreach (Renderer LightChip in LightChipsYellow) {
				LightChip.enabled = state;
			}
		} else {
			LightChipsYellow[0].enabled = state;
		}
	}
	
	private void toggleGreen(bool state) {
		if (hasMultiple) {
			foreach (Renderer LightChip in LightChipsGreen) {
				LightChip.enabled = state;
			}
		} else {
			LightChipsGreen[0].enabled = state;
		}
	}
}
