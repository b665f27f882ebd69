/*
 * Holds per-waypoint data for NPC routes: links to neighbouring chain waypoints, a km/h limit, an
 * effect order, a slot and flags, with no behaviour of its own.
 */
using UnityEngine;

public class NpcWaypoint : MonoBehaviour {
	
	public enum FxOrders { None, BlinkLeft, BlinkRight, DisableBlinker }
	
	public NpcWaypoint NextChainLink, LastChainLink;
	public float KmhLimit = 50;
	public FxOrders FxOrder;
	public int Slot;
	public bool Vertical, driveExact, minimizeNearCheck;
	[HideInInspector] public bool locked, isZoneClear = true;
}
