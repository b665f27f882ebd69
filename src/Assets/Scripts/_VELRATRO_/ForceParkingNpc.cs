/*
 * Spawns one randomly chosen car from the WorldParkControl list at this object when the player
 * comes within 150 units, and destroys it beyond 160. The 10-unit gap stops it being spawned and
 * destroyed every frame near the edge.
 */
using UnityEngine;

public class ForceParkingNpc : MonoBehaviour {

	Transform my;
	GamePlayHandler gp;
	NpcParker ParkingCar;
	WorldParkControl wpc;

	void Start() {
		gp = FindObjectOfType<GamePlayHandler>().GetComponent<GamePlayHandler>();
		wpc = FindObjectOfType<WorldParkControl>().GetComponent<WorldParkControl>();
		my = transform;
	}

	void Update () {
		float distance = Vector3.Distance(my.position, gp.pTrans.position);
		if( ParkingCar==null ) {
			if(distance<=150) {
				callParkingCar();
			}
		} else {
			if(distance>160)
			{
				Destroy(ParkingCar.gameObject);
				ParkingCar = null;
			} 
		}
	}
	void callParkingCar() {
		Vector3 noise = Random.insideUnitSphere*0.35f;
		// The jitter is horizontal only and stays within 0.35 units, so the car keeps this
		// object's height.
		Vector3 point = my.position + new Vector3(noise.x, 0, noise.z);
		Quaternion q = my.rotation * Quaternion.AngleAxis(Random.Range(-3f, 3f), Vector3.up);
		int r = Random.Range(0, wpc.availableCars.Length);
		GameObject go = (GameObject)Instantiate(wpc.availableCars[r], point, q);
		ParkingCar = go.GetComponent<NpcParker>();
		ParkingCar.ExternalControl = true;
	}
}
