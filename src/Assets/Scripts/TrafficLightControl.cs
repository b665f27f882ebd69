/*
 * Cycles groups of TrafficLight components between Stop and Go indefinitely by setting their State
 * fields. With no third group, a 50/50 roll picks which of the horizontal and vertical groups gets
 * green first, and a two-phase cycle runs. With a third group, one of three orderings (30/30/40)
 * runs a three-phase cycle. Each phase stops the groups that must stop, waits 3 s, sets the next
 * group to Go and holds it for 17 s. A full two-way cycle therefore lasts 40 s, and a three-way
 * cycle 60 s.
 */
using UnityEngine;
using System.Collections;

public class TrafficLightControl : MonoBehaviour {

	public TrafficLight[] hLight;
	public TrafficLight[] vLight;
	public TrafficLight[] tLight;
	private bool useThirdDirection;
	
	void Start() {
		useThirdDirection = tLight.Length > 0;
		if (!useThirdDirection) {
			int roll = Random.Range(0, 100);
			// Roll 0–49: vertical is stopped first and horizontal goes first; roll 50–99 swaps
			// them.
			StartCoroutine(dualDirectionControl(((roll < 50) ? vLight : hLight), ((roll < 50) ? hLight : vLight)));
		} else {
			int roll = Random.Range(0, 100);
			// Random.Range excludes its maximum, so roll is 0–99. Rolls 0–29 give order v,h,t;
			// 30–59 give h,v,t; 60–99 give t,h,v.
			if (roll < 30) {
				StartCoroutine(threeDirectionControl(vLight, hLight, tLight));
			} else if (roll >= 30 && roll < 60) {
				StartCoroutine(threeDirectionControl(hLight, vLight, tLight));
			} else {
				StartCoroutine(threeDirectionControl(tLight, hLight, vLight));
			}
		}
	}
	
	/// <summary>
	/// Until it is first set to Go, dirB keeps its initial State (Free by default, so blinking), so
	/// it enters green through greenPhaseFromFree. Setting Stop on a light already at Stop does
	/// nothing, because TrafficLight only reacts to changes.
	/// </summary>
	IEnumerator dualDirectionControl(TrafficLight[] dirA, TrafficLight[] dirB) {
		foreach (TrafficLight tl in dirA) {
			tl.State = TrafficLight.States.Stop;
		}
		yield return new WaitForSeconds(3.00f);
		foreach (TrafficLight tl in dirB) {
			tl.State = TrafficLight.States.Go;
		}
		yield return new WaitForSeconds(17.00f);
		foreach (TrafficLight tl in dirB) {
			tl.State = TrafficLight.States.Stop;
		}
		yield return new WaitForSeconds(3.00f);
		foreach (TrafficLight tl in dirA) {
			tl.State = TrafficLight.States.Go;
		}
		yield return new WaitForSeconds(17.00f);
		// Each cycle starts a fresh coroutine and then ends, so exactly one cycle is active at a
		// time.
		StartCoroutine(dualDirectionControl(dirA, dirB));
	}
	
	/// <summary>
	/// Green goes to dirB first (A and C stopped), then to dirA (B and C stopped), then to dirC (A
	/// and B stopped).
	/// </summary>
	IEnumerator threeDirectionControl(TrafficLight[] dirA, TrafficLight[] dirB, TrafficLight[] dirC) {
		foreach (TrafficLight tl in dirA) {
			tl.State = TrafficLight.States.Stop;
		}
		foreach (TrafficLight tl in dirC) {
			tl.State = TrafficLight.States.Stop;
		}
		yield return new WaitForSeconds(3.00f);
		foreach (TrafficLight tl in dirB) {
			tl.State = TrafficLight.States.Go;
		}
		yield return new WaitForSeconds(17.00f);
		foreach (TrafficLight tl in dirB) {
			tl.State = TrafficLight.States.Stop;
		}
		foreach (TrafficLight tl in dirC) {
			tl.State = TrafficLight.States.Stop;
		}
		yield return new WaitForSeconds(3.00f);
		foreach (TrafficLight tl in dirA) {
			tl.State = TrafficLight.States.Go;
		}
		yield return new WaitForSeconds(17.00f);
		foreach (TrafficLight tl in dirA) {
			tl.State = TrafficLight.States.Stop;
		}
		foreach (TrafficLight tl in dirB) {
			tl.State = TrafficLight.States.Stop;
		}
		yield return new WaitForSeconds(3.00f);
		foreach (TrafficLight tl in dirC) {
			tl.State = TrafficLight.States.Go;
		}
		yield return new WaitForSeconds(17.00f);
		StartCoroutine(threeDirectionControl(dirA, dirB, dirC));
	}
}
