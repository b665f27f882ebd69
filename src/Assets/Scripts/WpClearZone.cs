/*
 * Marks the connected waypoint's zone blocked while any collider with a rigidbody stays in the
 * trigger, and clear again when any collider leaves.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class WpClearZone : MonoBehaviour {
	
	public NpcWaypoint connectedWp;
	
	void OnTriggerStay(Collider col) {
		if (col.attachedRigidbody) {
			connectedWp.isZoneClear = false;	
		}
	}
	
	void OnTriggerExit() {
		connectedWp.isZoneClear = true;
	}
}
