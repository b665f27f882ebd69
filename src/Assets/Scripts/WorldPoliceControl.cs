/*
 * Raises Violation when the player's car exceeds 60 kmh or has touched a police car. Once a second
 * it then clears Violation, the cooldown and the touch flag when Pursuer is zero or less.
 */
using UnityEngine;
using System.Collections;

public class WorldPoliceControl : MonoBehaviour {

	public bool Violation = false;
	public Transform ViolationTarget;
	public int Pursuer = 0;
	/// <summary>
	/// Prevents Update from starting a second checker while one is running.
	/// </summary>
	private bool violationCD = false;
	
	[HideInInspector] public CarBehavior player;

	void Start() {
		player = FindObjectOfType<CarBehavior>();
	}
	
	void Update() {
		if (player.kmh > 60 || player.touchedPoliceCar) {
			if (!violationCD) {
				Violation = violationCD = true;
				StartCoroutine(ViolationCancel());
			}
		}
	}
	
	IEnumerator ViolationCancel() {
		while (Violation) {
			yield return new WaitForSeconds(1f);
		
			if (Pursuer <= 0) {
				Violation = violationCD = player.touchedPoliceCar = false; // reset
			}
		}
		
	}
}
