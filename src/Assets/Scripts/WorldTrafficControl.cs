/*
 * Spawns traffic cars one at a time on request. Update sets the car cap from the player's tile
 * lane count and publishes requestReady. requestCarSpawn filters a candidate point by lane
 * heading, player speed, facing and distance. spawnCar then waits 0.3 s, checks the area with
 * raycasts and instantiates a car chosen by randomCar from weighted ranges.
 */
using UnityEngine;
using System.Collections;

public class WorldTrafficControl : MonoBehaviour {

	[System.Serializable]
	public class CarParam {
		public string Name;
		public GameObject[] Prefabs;
		/// <summary>
		/// Half-open range on rolls 0–999; the default of 0–1000 matches every roll.
		/// </summary>
		public Vector2 chance = new Vector2(0,1000);
	}


	public CarParam[] availableCars;
	
	public int allowedCars = 3;
	public int LaneToCountMultiplier = 3;
	public int minCarCount = 4;
	public int maxCarCount = 14;
	public int activeNpcs = 0;
	[HideInInspector] public bool requestReady = false;
	
	private bool spawingInProgress = false;
	private bool filtering = false;
	private float lastDir = 0;
	private Transform posCheck;
	private GamePlayHandler gp;
	private Camera cam;
	private Range defaultRange = new Range(){Max=1};
	/// <summary>
	/// Counts every call to requestCarSpawn, whether or not a car is spawned.
	/// </summary>
	public int requests = 0;
	
	void Start() {
		gp = FindObjectOfType<GamePlayHandler>().GetComponent<GamePlayHandler>();
		cam = FindObjectOfType<Camera>().GetComponent<Camera>();
		if (GameObject.Find("spawnPos")) {
			posCheck = GameObject.Find("spawnPos").transform;
		}
	}
	
	void Update () {
	  // Example: 2 lanes × 3 = 6, inside 4..14; 1 lane gives 3, clamped to 4; 5 lanes give 15,
	  // clamped to 14.
	  allowedCars = Mathf.Clamp(gp.tileLanes*LaneToCountMultiplier,minCarCount,maxCarCount);
		
		// requestCarSpawn does not check this flag or activeNpcs itself; callers read
		// requestReady.
		requestReady = (activeNpcs < allowedCars && !spawingInProgress);
	}
	
	public void requestCarSpawn(Vector3 point, Quaternion direction, Vector3 fwd) {
		
		requests++;
		if (!spawingInProgress) {
			if (laneDirectionOk(direction.eulerAngles.y)) {
				bool canSpawn = false;
				// True when the point lies in front of the player (positive dot product with the
				// player's forward).
				bool playerFacing = Vector3.Dot((point-gp.pTrans.position).normalized, gp.pTrans.forward) > 0;
				float pPosDistance = Vector3.Distance(gp.pTrans.position, point);

				// When slow, lanes heading within 80° of the player spawn 20–120 units behind, and
				// other lanes 150–220 ahead. When fast, only points 150–220 ahead qualify.
				if (gp.pKmh < 50) {
					// player is slow, bias in player dir
					if (inPlayerDir(direction, 80f)) {
						canSpawn = !playerFacing && pPosDistance > 20 && pPosDistance < 120;
					} else {
						canSpawn = playerFacing && pPosDistance > 150 && pPosDistance < 220;
					}
				} else {
					// player is fast, bias from player
					if (playerFacing) {
						canSpawn = pPosDistance > 150 && pPosDistance < 220;
					}
				}
				
				
				if (canSpawn) {
					spawingInProgress = true;
					// On non-intersection tiles the next spawn must use a different heading than
					// this one (an exact float comparison), so spawns alternate between lane
					// directions.
					lastDir = direction.eulerAngles.y;
					StartCoroutine(spawnCar(point, direction, fwd));
				}
			}
		}
	}
	
	bool laneDirectionOk(float newY) {
		if (gp.currentTile && gp.currentTile.type != TileProperties.TileType.Intersection) {
			return newY != lastDir;
		} else {
			return true;
		}
	}
	
	private bool inPlayerDir(Quaternion dir, float treshold) {
		// DeltaAngle gives the signed difference in -180..180. For example, player 350° and lane
		// 20° give 30°, which is within 80.
		float dataAngle = Mathf.DeltaAngle(gp.pTrans.eulerAngles.y, dir.eulerAngles.y);
		return dataAngle > -treshold && dataAngle < treshold;
	}
	
	IEnumerator spawnCar(Vector3 point, Quaternion direction, Vector3 fwd) {
		GameObject car = randomCar();
		
		// The optional spawnPos object is moved to the candidate point, if it exists.
		if (posCheck != null) {
			posCheck.position = point;
			posCheck.rotation = direction;
		}
		
		// spawingInProgress stays true through this delay, so other requests are ignored.
		yield return new WaitForSeconds(0.3f);
		
		if (areaOk(point, fwd)) {
			Instantiate(car, point+Vector3.up*.5f, direction);
		}
		
		spawingInProgress = false;
	}
	
	/// <summary>
	/// Requires no hit 4 units ahead or 6 behind at height 1, and nothing between 4 and 1 units
	/// above the point.
	/// </summary>
	bool areaOk(Vector3 pos, Vector3 forward) {
		
		return
			!Physics.Raycast(pos+Vector3.up,forward, 4) &&
			!Physics.Raycast(pos+Vector3.up,-forward,6) &&
			!Physics.Raycast(pos+Vector3.up*4,Vector3.down,3)
		;
	}
	
	
	GameObject randomCar() {
		// Rolls 0–999; when ranges overlap the last matching entry wins, and if none matches,
		// index 0 is used. For example, with ranges 0–700 and 700–1000, a roll of 812 picks entry
		// 1.
		int guaranteedRnd = Random.Range(0,1000);
		int storedIndex = 0;
		for (int i=0; i<availableCars.Length; i++) {
			if (guaranteedRnd >= availableCars[i].chance.x && guaranteedRnd < availableCars[i].chance.y) {
				// match
				storedIndex = i;
			}
		}

		// A single prefab is returned directly; otherwise one variant is chosen uniformly.
		bool hasVariants = availableCars[storedIndex].Prefabs.Length > 1;

		if (hasVariants) {
			// chose a variant!
			int rnd = Random.Range(0,availableCars[storedIndex].Prefabs.Length);
			return availableCars[storedIndex].Prefabs[rnd];
		} else {
			return availableCars[storedIndex].Prefabs[0];			
		}
	}
}
