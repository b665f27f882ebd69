/*
 * Keeps a parked car alive only while it is near the player, counting it in the supervisor's
 * Actives total and in the parking count of the tile slot it was linked to, and undoing both
 * before destroying itself.
 */
using UnityEngine;

public class NpcParker : MonoBehaviour
{
	public Transform WheelLeft, WheelRight;
	[HideInInspector]
	public bool ExternalControl;

	// refrerences
	private Transform player, me;

	// stuff
	private TileProperties LinkedTile;
	private int atSlot = -1;
	
	private WorldParkControl supervisor;
	
	void Start ()
	{
		// Both wheels get the right wheel's rotation turned by one random yaw between -15 and 15
		// degrees, so they stay parallel.
		WheelRight.rotation = WheelLeft.rotation = WheelRight.rotation * Quaternion.AngleAxis(Random.Range(-15.0f, 15.0f), Vector3.up);

		supervisor = GameObject.Find("Supervisor").GetComponent<WorldParkControl>();
		player = GameObject.Find("Player/Car").transform;
		me = transform;

		supervisor.Actives++;
	}
	
	void Update ()
	{
		if (!ExternalControl) {
			if (player) {
				float distancePlayerToMe = Vector3.Distance(me.position, player.position);
				Vector3 distancePlayerToMe_Normalized = (me.position - player.position).normalized;
				bool playerLooksAtMe = Vector3.Dot(distancePlayerToMe_Normalized, player.forward) > 0;
				// Despawns beyond 250 units while ahead of the player's heading, or beyond 80
				// while behind it; a missing player also despawns. ExternalControl skips all of
				// this.
				if (playerLooksAtMe && distancePlayerToMe > 250 || // room to respawn configuration
					!playerLooksAtMe && distancePlayerToMe > 80  ) { 
					supervisor.Actives--;
					Unlink();
					Destroy(gameObject);
				}
			}
			else {
				supervisor.Actives--;
				Unlink();
				Destroy(gameObject);
			}
		}
	}
	
	public void Link (TileProperties tile, int slot)
	{
		atSlot = slot;
		LinkedTile = tile;
		// Slot 0 counts left, 1 right and 2 intersection parking; other values, or no tile, change
		// nothing, and Unlink reverses the same counter.
		if (LinkedTile && atSlot >= 0) {
			switch (atSlot) {
			case 0:
				LinkedTile.Parking.activeLeft++;
				break;
			case 1:
				LinkedTile.Parking.activeRight++;
				break;
			case 2:
				LinkedTile.Parking.activeIntersection++;
				break;
			}
		}
	}
	
	private void Unlink ()
	{
		if (LinkedTile && atSlot >= 0) {
			switch (atSlot) {
			case 0:
				LinkedTile.Parking.activeLeft--;
				break;
			case 1:
				LinkedTile.Parking.activeRight--;
				break;
			case 2:
				LinkedTile.Parking.activeIntersection--;
				break;
			}
		}
	}
}
