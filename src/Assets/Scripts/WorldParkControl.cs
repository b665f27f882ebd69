/*
 * Spawns one parked car at a time when a tile requests it. The spawner picks a random point with
 * small position and heading noise and a random prefab. It places the car only if a downward ray
 * hits a collider named collider_base, then links the car to the tile. The in-progress flag is
 * cleared at the end of the frame.
 */
using UnityEngine;
using System.Collections;

public class WorldParkControl : MonoBehaviour {

	public int Actives = 0;
	public GameObject[] availableCars;
	[HideInInspector] public bool spawingInProgress = false;
	private Transform player;
	private TileProperties requestingTile;
	
	public void requestParkingCar(TileProperties requester, Transform[] points, bool left, bool intersection, bool ignoreProgess) {
		// Clearing the flag lets a new spawner start even if an earlier one has not finished.
		if (ignoreProgess) {
			spawingInProgress = false;
		}

		if (!spawingInProgress && requester && points.Length > 0) {
			spawingInProgress = true;
			StartCoroutine(spawner(points, requester, left, intersection));
		}
	}
	
	IEnumerator spawner(Transform[] points, TileProperties spawnTile, bool left, bool intersection) {

		int rnd = Random.Range(0, points.Length);
		// Only x and z of the sphere noise are used, so the offset is horizontal and within 0.35;
		// the heading is jittered by up to ±3 degrees.
		Vector3 noise = Random.insideUnitSphere*.35f;
		Vector3	point = points[rnd].position+new Vector3(noise.x,0,noise.z);
		Quaternion dir = points[rnd].rotation*Quaternion.AngleAxis((Random.Range(-3f,3f)),Vector3.up);
		
		
		int car = Random.Range(0, availableCars.Length);
		
		// The ground check uses the point's exact position, not the noisy spawn position.
		if (pointOk(points[rnd].position)) {
			GameObject go = Instantiate(availableCars[car], point, dir) as GameObject;
			NpcParker parker = go.GetComponent<NpcParker>();
			// Link index: 2 at an intersection, otherwise 0 for left and 1 for right.
			parker.Link(spawnTile, (intersection ? 2 : (left ? 0 : 1)));
		}
		yield return new WaitForEndOfFrame();
		spawingInProgress = false;
	}
	
	private bool pointOk(Vector3 pos) {
		// The ray starts at world height 5 and reaches down to -5. Only the closest hit counts, so
		// anything else above the base rejects the point.
		Vector3 scanPos = new Vector3(pos.x, 5, pos.z);
		RaycastHit hit;
		if (Physics.Raycast(scanPos, Vector3.down, out hit, 10f)) {
			if (hit.collider.name == "collider_base") {
				return true;
				
			} else {
				return false;
				
			}
		} else {
			return false;
		}
	}
}
