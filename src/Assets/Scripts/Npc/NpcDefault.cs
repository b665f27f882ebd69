/*
 * Drives one AI traffic car: it finds a waypoint on the tile below it, steers toward it, and sets
 * speed from the waypoint's limit, the free distance ahead and how sharply it must turn. Physics
 * steps run three forward raycasts and keep the shortest weighted gap ahead, then LateUpdate turns
 * that gap into gas, brake and steer values on NpcEngine. When no waypoint fits, it aims along the
 * nearest matching spawn point of its tile. It removes itself when too far from the player,
 * fallen, overturned or flagged from outside. With Setup on, the arrow keys drive the car instead
 * and no supervisor is used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(NpcEngine))]
public class NpcDefault : MonoBehaviour
{
	public bool Setup;
	public bool ShowDebug;
	
	public UniquesStats Uniques;
	[System.Serializable]
	public class UniquesStats
	{
		/// <summary>
		/// Per-car random ranges. Start draws one value from each and stores it in the matching
		/// Deviation field, so every car keeps its own speed, lane and gap habits.
		/// </summary>
		public Range SpeedOffset = new Range() {Min = -10, Max = 10};
		public Range LaneOffset = new Range() {Min = -0.5f, Max = 0.5f};
		public Range EngageOffset = new Range() {Min = 2, Max = 10};
		
		public float SpeedDeviation;
		public float LaneDeviation;
		public float EngageDeviation;
	}
	
	
	/// <summary>
	/// Maximum forward scan length. ai rescales it from the speed each frame, and the FixedUpdate
	/// raycasts read it.
	/// </summary>
	private float frontHitLength = 45;
	
    [HideInInspector] public RayData ScanFL;
    [HideInInspector] public RayData ScanFC;
    [HideInInspector] public RayData ScanFR;
    [HideInInspector] public RayData ScanCenter;
	[System.Serializable]
    public class RayData
    {
        public Transform Origin;
        public RaycastHit Hit;
    }
	
	/// <summary>
	/// Weighted hit distances for the left, right and centre rays, in that index order (0 = FL, 1 =
	/// FR, 2 = FC).
	/// </summary>
	private float[] fHitDistMatrix = new float[3];
	private float frontHitDistance;
	
	private float prDist;
	private float prDelta;
	private float behindRemoveDist;
	private float overturnTime;
	
	private bool prDir;
	private bool overturned;
	private bool requestedRemove;
	private bool groundOk = true;
	private bool roadCheckable;
	
	public bool externalRemoveImmediate;
	public bool externalRemoveSmooth;
	[HideInInspector] public bool iWaitForLight;
	[HideInInspector] public bool frontManWaitForLight;
	[HideInInspector] public bool waitForEngage;
	public bool shouldFallback;
	
	
	[HideInInspector] public int uid;
	private int myLane;
	
	private float gas;
	private float targetSpeed;
	private float brake;
	private float brakeByOrder;
	private float brakeBySpeed;
	private float steer;
	/// <summary>
	/// Keeps the drawn lane offset, because updateWaypointConditions zeroes Uniques.LaneDeviation
	/// on driveExact waypoints and restores it from here.
	/// </summary>
	private float storedLaneDeviation;
	
	[HideInInspector] public float allowedSpeed;
	[HideInInspector] public float myKmh;
	
	private Transform fallbackTarget;
	private NpcWaypoint WpActive;
	
	public LayerMask castAgainst;
	
	private NpcEngine myEngine;
	private NpcFx myFx;
	private NpcDefault frontMan;
	private CarBehavior playerInFront;

	private TileProperties myTile;
	private WorldTrafficControl wtc;		
	private GamePlayHandler gp;
	
	private Transform my;
	private Transform navi;
	private Transform wpDebugShow;
		
	private TextMesh debugText;
    private string debugWpInfo;
    private string debugWpLastListDetail;
    private string debugFallbackWp;
	private string debugSpawnVec;
	private string debugBeforeBoostVec;
	private string debugAfterBoostVec;
	
	void Start()
	{
		myEngine = GetComponent<NpcEngine>();
		myFx = GetComponent<NpcFx>();
		my = transform;
		navi = my.FindChild("navi");
		wpDebugShow = my.FindChild("waypoint");
        ScanFL.Origin = my.FindChild("rayFL");
        ScanFC.Origin = my.FindChild("rayFM");
        ScanFR.Origin = my.FindChild("rayFR");
        ScanCenter.Origin = my.FindChild("rayCenter");
        ScanFL.Hit = ScanFC.Hit = ScanFR.Hit = ScanCenter.Hit = new RaycastHit();
		
		// Gives a value from 1000 to 9997, which also names the object.
		uid = Random.Range(1000, 9000) + Random.Range(0, 999);
		name = "Npc_"+uid;
		Uniques.LaneDeviation = storedLaneDeviation = Random.Range(Uniques.LaneOffset.Min, Uniques.LaneOffset.Max);
		Uniques.SpeedDeviation = Random.Range(Uniques.SpeedOffset.Min, Uniques.SpeedOffset.Max);
		Uniques.EngageDeviation = Random.Range(Uniques.EngageOffset.Min, Uniques.EngageOffset.Max);
		// Example: a SpeedDeviation of -6 gives 34. ai overwrites this every frame once it runs.
		targetSpeed = 40 + Uniques.SpeedDeviation;
		
		if(!Setup)
		{
			GameObject supervisor = GameObject.Find("Supervisor");
			gp = supervisor.GetComponent<GamePlayHandler>();
			wtc = supervisor.GetComponent<WorldTrafficControl>();
			// Counts this car as active; ai decrements the count just before destroying it. Setup
			// cars are never counted.
			wtc.activeNpcs++;
			StartCoroutine(boost());
		}

		debugSpawnVec = "(Start: "+transform.position+")";
	}
	
	/// <summary>
	/// Raises torque to five times normal and eases it back, then starts the ground check.
	/// checkOnGround therefore only begins after the boost ends.
	/// </summary>
	IEnumerator boost()
	{
		// get the npcs up to speed, as players can swing velocity some kilometers per hour
		float timeMax = Mathf.Clamp(gp.pKmh*0.06f, 2f, 6f);
		// Example: a player at 50 km/h gives 3 s, and 120 km/h gives 7.2 s, clamped to 6.
		float boostTime = 0f;
		float origPower = myEngine.EngineStats.TorqueMultiplier;
		float boostPower = myEngine.EngineStats.TorqueMultiplier*5f;
		
		yield return new WaitForSeconds(0.2f);
		debugBeforeBoostVec = "(BB: "+transform.position+")";
		
		while(boostTime < timeMax)
		{
			boostTime += Time.deltaTime;
			// The lerp factor works out to boostTime, and Mathf.Lerp clamps it to 1. Torque
			// therefore falls from 5x to 1x over the first second, e.g. 3x at 0.5 s, and stays at
			// 1x until timeMax.
			myEngine.EngineStats.TorqueMultiplier = Mathf.Lerp(boostPower, origPower, timeMax-(timeMax-boostTime));
			yield return new WaitForEndOfFrame();
		}
		// Puts back the exact stored torque, since the last lerp step may not land on it.
		myEngine.EngineStats.TorqueMultiplier = origPower;
		
		debugAfterBoostVec = "(AB: "+transform.position+")";
		
		StartCoroutine(checkOnGround());
	}
	
	void FixedUpdate()
	{
		if(!Setup)
		{
			// Raycasts run in the physics step. The distance they leave is read by ai in the
			// following LateUpdate.
			frontalHitDistanceCalculation();	
			myKmh = myEngine.Kmh;
		}
	}
	
	void LateUpdate()
	{
		if(Setup)
			manualInput();
		else
			ai();
		
		if(ShowDebug)
			onShowDebug();
	}
	
	void ai()
	{
		// Destroy takes effect at the end of the frame, so the rest of ai still runs once after
		// this.
		if(invalid())		
		{
			wtc.activeNpcs--;				
			Destroy(gameObject);
		}
				
		if(WpActive == null)
		{
			getWaypoint();
		}
		else if(Vector3.Distance(my.position, WpActive.transform.position) < 3)
		{
			if(WpActive.NextChainLink)
			{
				WpActive = WpActive.NextChainLink;
				updateWaypointConditions();
			}
			else
			{
				WpActive = null;
			}
				
		}
		
		float devAngle = deviationAngle();
		
		// The scan shortens with speed: 45 m at rest, 32.5 m at 30 km/h and 20 m from 60 km/h up.
		frontHitLength = 45 - (25*Mathf.Clamp01(myKmh/60));
		// This equals allowedSpeed times clamp01(gap / scan length). Example: allowedSpeed 50, a
		// 10 m gap and a 40 m scan give 12.5.
		float braking = allowedSpeed - (allowedSpeed*Mathf.Clamp01(1 - (frontHitDistance/frontHitLength)));
		// Turn factor between 0.5 and 1. Example: a 16.5° deviation gives 0.75, and 33° or more
		// gives 0.5.
		float turning = braking * Mathf.Clamp(1 - (devAngle/66), 0.5f, 1);
		
		targetSpeed = turning;
					
		// Once stopped behind a stopped NPC or the player, the car keeps waiting until the gap
		// exceeds its own EngageDeviation of 2 to 10 m. It does not creep forward a little at a
		// time.
		if(myKmh < 2)
			if( frontMan && frontMan.myKmh < 2 || playerInFront )
				waitForEngage = true;
		
		if(frontHitDistance > Uniques.EngageDeviation)
			waitForEngage = false;
		
		if(waitForEngage)		
			targetSpeed = 0;
		
		// Below 3 km/h target the brake is full and the gas is zero. Otherwise braking grows 0.05
		// per km/h over target, e.g. 50 over a 40 target gives 0.5.
		myEngine.Brake = targetSpeed < 3 ? 1 : Mathf.Clamp01((myKmh-targetSpeed) * 0.05f);
		// Gas drops off within about 1 km/h of target. At 38 vs 40 it is 1. At 40.5 it is 1 - 0.5
		// - 0.025 = 0.475. From about 41 up it is 0.
		myEngine.Gas = targetSpeed < 3 ? 0 : Mathf.Clamp01(1 - (myKmh-targetSpeed) - myEngine.Brake);
		// Full steering lock is reached at a 33° deviation.
		myEngine.Steer = Mathf.Clamp(devAngle/33, -1, 1);		
	}

	float deviationAngle()
	{
		// The target is the active waypoint, offset sideways by the lane deviation only on the
		// last link of a chain. Without one, it is the fallback point when shouldFallback is set,
		// or else a point 10 m straight ahead, which gives an angle near zero.
		Vector3 target = WpActive ? WpActive.transform.position + (WpActive.NextChainLink ? Vector3.zero : WpActive.transform.right * Uniques.LaneDeviation) : shouldFallback ? FallbackVector() : my.position + my.forward * 10;
		navi.LookAt(target);
		// Signed yaw difference from -180 to 180 between the car and the navi child aimed at the
		// target; positive means the target is to the right.
		return Mathf.DeltaAngle(my.rotation.eulerAngles.y, navi.rotation.eulerAngles.y);
	}
		
	void getWaypoint()
	{
		// scouting my path
		RaycastHit hit;
		// A 10 m downward ray from the centre origin finds the tile, which is taken from the
		// parent of the Ground-tagged collider.
		if(Physics.Raycast(ScanCenter.Origin.position, -ScanCenter.Origin.up, out hit, 10))
		{
			if(hit.collider.tag == "Ground")
			{
				myTile = hit.collider.transform.parent.GetComponent<TileProperties>();
				WpActive = searchWaypoint(myTile.AllWaypoints);
				if(WpActive)
					updateWaypointConditions();
			}
		}
	}
	
	void updateWaypointConditions()
	{
		// The speed deviation only applies to limits above 40. Example: limit 50 with deviation -7
		// gives 43, while limit 30 stays 30.
		allowedSpeed = WpActive.KmhLimit + (WpActive.KmhLimit > 40 ? Uniques.SpeedDeviation : 0);
		Uniques.LaneDeviation = WpActive.driveExact ? 0 : storedLaneDeviation;
		
		// FxOrders.None leaves the current blink mode as it is.
		switch (WpActive.FxOrder)
		{
			case NpcWaypoint.FxOrders.None: 
				break;
			case NpcWaypoint.FxOrders.BlinkLeft: 
				myFx.BlinkMode = NpcFx.BlinkModes.Left; 
				break;
			case NpcWaypoint.FxOrders.BlinkRight:
				myFx.BlinkMode = NpcFx.BlinkModes.Right; 
				break;
			case NpcWaypoint.FxOrders.DisableBlinker: 
				myFx.BlinkMode = NpcFx.BlinkModes.None; 
				break;
		}		
	}
	
	void frontalHitDistanceCalculation()
	{
		// Reset every step, so the light flags are true only while the centre ray currently shows
		// a red stopper or a waiting front car.
		iWaitForLight = frontManWaitForLight = false;		

        if(Physics.Raycast(ScanFL.Origin.position, ScanFL.Origin.forward, out ScanFL.Hit, frontHitLength, castAgainst))
        {
            if(ScanFL.Hit.rigidbody)
            {
                float angle = Mathf.DeltaAngle(my.rotation.eulerAngles.y, ScanFL.Hit.rigidbody.rotation.eulerAngles.y);
                // Bodies turned within ±15° of the car's heading count at full distance. Other
                // bodies count double, so they look farther away and brake less.
                if( angle > -15 && angle < 15 )
                {
                    fHitDistMatrix[0] = ScanFL.Hit.distance;
                }
                else
                {
                    // reduce influence of angled collider
                    fHitDistMatrix[0] = ScanFL.Hit.distance *2;
                }
            }
            else
            {
				// reduce influence of non rigidBody colliders
				fHitDistMatrix[0] = ScanFL.Hit.distance *2;
            }
        }
        else
        {
            // A miss counts as a free full scan length.
            fHitDistMatrix[0] = frontHitLength;
        }

        if(Physics.Raycast(ScanFR.Origin.position, ScanFR.Origin.forward, out ScanFR.Hit, frontHitLength, castAgainst))
        {
            if(ScanFR.Hit.rigidbody)
            {
                float angle = Mathf.DeltaAngle(my.rotation.eulerAngles.y, ScanFR.Hit.rigidbody.rotation.eulerAngles.y);
                if( angle > -15 && angle < 15 )
                {
                    fHitDistMatrix[1] = ScanFR.Hit.distance;
                }
                else
                {
                    // reduce influence of angled collider
                    fHitDistMatrix[1] = ScanFR.Hit.distance *2;
                }
            }
            else
            {
				// reduce influence of non rigidBody colliders
				fHitDistMatrix[1] = ScanFR.Hit.distance *2;
            }
        }
        else
        {
            fHitDistMatrix[1] = frontHitLength;
        }

        if(Physics.Raycast(ScanFC.Origin.position, ScanFC.Origin.forward, out ScanFC.Hit, frontHitLength, castAgainst))
        {
            if(ScanFC.Hit.rigidbody)
            {
                float angle = Mathf.DeltaAngle(my.rotation.eulerAngles.y, ScanFC.Hit.rigidbody.rotation.eulerAngles.y);
                if( angle > -15 && angle < 15 )
                {
                    fHitDistMatrix[2] = ScanFC.Hit.distance;
                }
                else
                {
                    // reduce influence of angled collider
                    fHitDistMatrix[2] = ScanFC.Hit.distance *2;
                }
				
                // The centre ray alone identifies who is ahead. playerInFront is cleared on every
                // rigidbody hit that is not the player.
                if(ScanFC.Hit.rigidbody.GetComponent<NpcDefault>())
                {
                    frontMan = ScanFC.Hit.rigidbody.GetComponent<NpcDefault>();
                }

                if(ScanFC.Hit.rigidbody.GetComponent<CarBehavior>())
                {
                    playerInFront = ScanFC.Hit.rigidbody.GetComponent<CarBehavior>();
                }
				else
				{
					playerInFront = null;
				}

				if(frontMan)
                	frontManWaitForLight = frontMan ? frontMan.iWaitForLight : false;
            }
			else if(ScanFC.Hit.collider.tag == "Stopper" && ScanFC.Hit.collider.transform.parent.GetComponent<TrafficLight>().stop)
			{
				// attending selected points only here
				float angle = Mathf.DeltaAngle(ScanFC.Hit.collider.transform.rotation.eulerAngles.y, my.transform.rotation.eulerAngles.y);
                if( angle > -15 && angle < 15 )
                {
                    fHitDistMatrix[2] = ScanFC.Hit.distance;
					iWaitForLight = true;
                }
				else // stopper search performs poorly,  prevent npcs get stuck waiting 4 ever.
				{
					fHitDistMatrix[2] = frontHitLength;
				}
			}
            else
            {
				// reduce influence of non rigidBody colliders
				fHitDistMatrix[2] = ScanFC.Hit.distance *2;
            }
        }
        else
        {
            fHitDistMatrix[2] = frontHitLength;
        }

		// Example: FL 30, FR missed on a 40 m scan, FC a wall at 12 doubled to 24 gives 24.
		// Doubled values above the scan length are clamped down to it.
		frontHitDistance = Mathf.Clamp( Mathf.Min(fHitDistMatrix), 0.01f, frontHitLength);
	}

	bool invalid()
	{
		prDist = Vector3.Distance(my.position, gp.pTrans.position);		
		// True when the car lies ahead of the player, judged along the player's forward direction.
		prDir = Vector3.Dot( (my.position - gp.pTrans.position).normalized, gp.pTrans.forward) > 0;
		// Behind the player, cars are dropped at 50 m when the player is above 50 km/h, otherwise
		// at 100 m. Ahead, the limit is 250 m.
		behindRemoveDist = gp.pKmh > 50 ? 50 : 100;
		// Wheel suspension is switched on only within 20 m of the player.
		myEngine.SwitchWheelSuspension(prDist < 20);
		// These are quaternion components, not angles. 0.2 on x or z alone corresponds to a tilt
		// of roughly 23°. externalRemoveSmooth uses the same 3 s timer as a real overturn.
		if(my.rotation.x > 0.2f || my.rotation.x < -0.2f || my.rotation.z > 0.2f || my.rotation.z < -0.2f || externalRemoveSmooth)
			overturnTime += Time.deltaTime;
		else
			overturnTime = 0;
		overturned = overturnTime > 3f;
		return (prDir && prDist > 250) || (!prDir && prDist > behindRemoveDist) || transform.position.y < -25 || overturned || externalRemoveImmediate;
	}
	
	bool isInFront(Vector3 source, Transform dest)
	{
		// True when source lies in the half-space ahead of dest.
		return Vector3.Dot( (source - dest.position).normalized, dest.forward) > 0;
	}
	
	IEnumerator checkOnGround()
	{
		while(groundOk)
		{
			// Checked once a second with a 5 m ray down from 0.5 m above the car. The first miss
			// ends the loop for good.
			groundOk = Physics.Raycast(transform.position+Vector3.up*0.5f, Vector3.down, 5);
			yield return new WaitForSeconds(1);
		}
		
		if(ShowDebug)
		{
			GameObject go = new GameObject(name+" [checkOnGround]: Removed at "+my.position+".");
			go.transform.position = my.position;
		}

		// invalid reads this flag on the next ai call and removes the car.
		externalRemoveImmediate = true;
	}
	
    // single waypoint: return it
    // multiple ones: check deviation sensitivity 
    //                be aware of chained waypoints: select according to travel direction. use first element as reference
    NpcWaypoint searchWaypoint(List<NpcWaypoint> availablePoints)
    {
        debugWpInfo = string.Empty;
    	if(availablePoints.Count > 0)
    	{
    		if(availablePoints.Count == 1)
    		{
    			debugWpInfo = "<Single found>";
    			return availablePoints[0];
    		}
    		else
    		{
				// The filters run in order: same orientation, facing within 80°, in front, then
				// within the sideways and height bands. Any empty stage returns null and sets
				// shouldFallback.
				bool vDir = getDirection();
				List<NpcWaypoint> pass1 = wpFilterOrientation(availablePoints, vDir);
    			if(pass1.Count > 0)
    			{
					List<NpcWaypoint> pass2 = wpFilterFwdAngle(pass1);
    				if(pass2.Count > 0)
    				{
						List<NpcWaypoint> pass3 = wpFilterInFront(pass2);
    					if(pass3.Count > 0)
    					{
							List<NpcWaypoint> pass4 = wpFilterSideways(pass3, vDir);
    						if(pass4.Count > 0)
    						{
								shouldFallback = false;
								if(pass4.Count == 1)
								{
									// A single survivor is taken as is. Several survivors go
									// through random selection, which can switch to a chain
									// member.
									return pass4[0];
								}
								else
								{
									return wpSelectRandom(pass4);
								}
    						}
    						else
    						{
								debugWpInfo = "<No sideway match>";
    							shouldFallback = true;
    							return null;
    						}
    					}
    					else
    					{
							debugWpInfo = "<No in front>";
    						shouldFallback = true;
    						return null;
    					}
    				}
    				else
    				{
						debugWpInfo = "<No matching fwd>";
    					shouldFallback = true;
    					return null;
    				}
    			}
				else
				{
					debugWpInfo = "<No similar found>";
					shouldFallback = true;
					return null;
				}
    		}		
    	}
    	else
    	{
			debugWpInfo = "<Nothing found>";
			shouldFallback = true;
			return null;
    	}    	
    }
	
	bool getDirection()
	{
		// Reads the quaternion y component, not an angle. Yaw 0 gives 0, so it returns true. Yaw
		// 90° gives about 0.707, inside the band, so it returns false.
		float y = my.rotation.y;
		if(y < 0) y *= -1;
		return !(y > 0.3826835f && y < 0.9238796f);
	}
	
	List<NpcWaypoint> wpFilterOrientation(List<NpcWaypoint> waypoints, bool vertical)
	{
		List<NpcWaypoint> filtered = new List<NpcWaypoint>();
		foreach (NpcWaypoint point in waypoints)
		{
			if(point.Vertical == vertical)
				filtered.Add(point);
		}
		return filtered;
	}
	
	List<NpcWaypoint> wpFilterFwdAngle(List<NpcWaypoint> waypoints)
	{
		List<NpcWaypoint> filtered = new List<NpcWaypoint>();
		foreach (NpcWaypoint point in waypoints)
		{
			// Keeps waypoints whose forward lies within 80° of the car's.
			if(Vector3.Angle(point.transform.forward, my.forward) < 80)
				filtered.Add(point);
		}
		return filtered;
	}
	
	List<NpcWaypoint> wpFilterInFront(List<NpcWaypoint> waypoints)
	{
		List<NpcWaypoint> filtered = new List<NpcWaypoint>();
		foreach(NpcWaypoint point in waypoints)
		{
			if(isInFront(point.transform.position, my))
				filtered.Add(point);
		}
		return filtered;
	}
	
	List<NpcWaypoint> wpFilterSideways(List<NpcWaypoint> waypoints, bool vertical)
	{
		List<NpcWaypoint> filtered = new List<NpcWaypoint>();
		
		foreach (NpcWaypoint waypoint in waypoints)
		{
			// On a vertical heading the lateral axis is x, otherwise z. Example: the car at x 10
			// and a waypoint at 11.5 is inside the ±2 m band.
			float devA = vertical ? my.position.x : my.position.z;
			float devB = vertical ? waypoint.transform.position.x : waypoint.transform.position.z;


			Range devRangeSideway = new Range();
			devRangeSideway.Min = devA -2;
			devRangeSideway.Max = devA +2;			
			

			float yA = my.position.y;
			float yB = waypoint.transform.position.y;
			
			Range yRange = new Range();
			// A ±6 m height band keeps waypoints on other levels out.
			yRange.Min = yA -6;
			yRange.Max = yA +6;			


			if(devRangeSideway.InsideIncl(devB) && yRange.InsideIncl(yB))
				filtered.Add(waypoint);
		}

		debugWpLastListDetail = string.Empty;
		foreach(NpcWaypoint element in filtered)
		{
			debugWpLastListDetail += "<"+element.name+">";
		}
		
		return filtered;
	}
	
	NpcWaypoint wpSelectRandom(List<NpcWaypoint> waypoints)
	{
		// The integer overload excludes the upper bound, so every index can be picked.
		int sel = Random.Range(0, waypoints.Count);
		NpcWaypoint found = waypoints[sel];
		if(found.LastChainLink || found.NextChainLink)
		{
			return wpSelectFromChain(found);
		}
		return found;
	}
	
    NpcWaypoint wpSelectFromChain(NpcWaypoint point) // select according to travel direction
    {
        List<NpcWaypoint> evaluParts = new List<NpcWaypoint>();
        NpcWaypoint refPoint = point;

        // Walks back to the first link. The next loop collects every link except the last one, and
        // the first of those in front of the car wins.
        while(refPoint.LastChainLink)
            refPoint = refPoint.LastChainLink;

        while(refPoint.NextChainLink)
        {
            evaluParts.Add(refPoint);
            refPoint = refPoint.NextChainLink;
        }

        foreach (NpcWaypoint part in evaluParts)
        {
            if(isInFront(part.transform.position, my))
                return part;
        }       

        // With no collected link in front, the randomly drawn point is used.
        return point;
    }
	
	Vector3 FallbackVector()
	{
		// The first call only picks a target, switches on the hazard lights and aims at the car
		// itself. Steering toward the target begins on the next call.
		if(!fallbackTarget)
		{
			List<Transform> tilePoints = new List<Transform>();
			if(myTile)
				tilePoints = myTile.AllSpawnPoints;
			
			myFx.BlinkMode = NpcFx.BlinkModes.Hazard;
			fallbackTarget = tilePoints.Count > 0 ? fallbackFiltering(tilePoints) : null;
			debugFallbackWp = "<>";
			return my.position;
		}
		else
		{
			myFx.BlinkMode = NpcFx.BlinkModes.None;
			// Without any waypoint, allowedSpeed stays 0, which makes ai brake fully. Raising it
			// to 40 lets the fallback drive.
			if(allowedSpeed <= 0)
				allowedSpeed = 40;
			debugFallbackWp = "<"+fallbackTarget.name+">";
			if(getDirection())
			{
				// Keeps the car's own z and takes the target's x, then moves 10 m along the
				// target's forward. Example: the car at (5,0,100) and a target at x 8 facing +z
				// give (8,0,110).
				Vector3 tV = new Vector3(fallbackTarget.position.x, my.position.y, my.position.z);
				tV += fallbackTarget.forward * 10;
				return tV;
			}
			else
			{
				Vector3 tV = new Vector3(my.position.x, my.position.y, fallbackTarget.position.z);
				tV += fallbackTarget.forward * 10;
				return tV;
			}
		}
	}
	
	Transform fallbackFiltering(List<Transform> points)
	{
		List<Transform> filtered = new List<Transform>();
		foreach (Transform element in points)
		{
			// Prefers spawn points facing within 89° of the car and takes the one
			// gSys.IndexOfSmallestValue selects from their distances. If none face that way, it
			// uses the same choice over all points.
			if( Vector3.Angle(my.forward, element.forward) < 89)
				filtered.Add(element);
		}
		
		if(filtered.Count > 0)
		{
			float[] pointDist = new float[filtered.Count];
			for(int i = 0, t = filtered.Count; i < t; i++)
				pointDist[i] = Vector3.Distance(filtered[i].position, my.position);
			
			int mi = gSys.IndexOfSmallestValue(pointDist);
			
			return filtered[mi];
		}
		else
		{
			float[] pointDist = new float[points.Count];
			for(int i = 0, t = points.Count; i < t; i++)
				pointDist[i] = Vector3.Distance(points[i].position, my.position);
			
			int mi = gSys.IndexOfSmallestValue(pointDist);
			
			return points[mi];			
		}
	}
	
	void manualInput()
	{
		// Holding the key fills gas in about 0.33 s, and releasing it empties in 0.2 s.
		myEngine.Gas += Input.GetKey(KeyCode.UpArrow) ? Time.deltaTime * 3f : -Time.deltaTime * 5f;
		myEngine.Gas = Mathf.Clamp01(myEngine.Gas);			
		
		if(Input.GetKey(KeyCode.DownArrow) && myEngine.Brake < 1)
		{
			// The brake rises in 1 s and releases five times faster.
			myEngine.Brake += Time.deltaTime;
		}
		else if(myEngine.Brake > 0)
		{
			myEngine.Brake -= Time.deltaTime * 5f;
		}
		myEngine.Brake = Mathf.Clamp01(myEngine.Brake);
		
		myEngine.Steer = Input.GetAxis("Horizontal");
	}

    void onShowDebug()
    {
        // The drawn lengths are the weighted distances, so doubled hits show longer than the real
        // ray. Note the FR index is 1 and FC is 2.
        Debug.DrawRay(ScanFL.Origin.position, ScanFL.Origin.forward * fHitDistMatrix[0], Color.red);
        Debug.DrawRay(ScanFC.Origin.position, ScanFC.Origin.forward * fHitDistMatrix[2], Color.red);
        Debug.DrawRay(ScanFR.Origin.position, ScanFR.Origin.forward * fHitDistMatrix[1], Color.red);
		if(WpActive)
		{
			wpDebugShow.position = WpActive.transform.position;
		}
		else if(fallbackTarget)
		{
			wpDebugShow.position = FallbackVector();
		}
		
		// The first debug frame only builds the text mesh; later frames fill it.
		if(debugText)
		{
			string hitFL = "FL: "+(Mathf.Round(ScanFL.Hit.distance*100)/100)+"("+((ScanFL.Hit.rigidbody) ? ScanFL.Hit.rigidbody.gameObject.tag : "<none>")+")";
			string hitFC = "FC: "+(Mathf.Round(ScanFC.Hit.distance*100)/100)+"("+((ScanFC.Hit.rigidbody) ? ScanFC.Hit.rigidbody.gameObject.tag : "<none>")+")";
			string hitFR = "FR: "+(Mathf.Round(ScanFR.Hit.distance*100)/100)+"("+((ScanFR.Hit.rigidbody) ? ScanFR.Hit.rigidbody.gameObject.tag : "<none>")+")";
			string hitAvg = "Avg: "+(Mathf.Round(frontHitDistance*100)/100);
			
			string playerInfo = "PlayerDist: "+Mathf.Round(prDist*100)/100+" | PlayerDir: "+(prDir ? "inFront" : "behind");
			string targetInfo = "WpDist: "+(Mathf.Round(Vector3.Distance(my.position, wpDebugShow.position)*100)/100);
			string engineStat = "Engine: "+(Mathf.Round(myKmh*100)/100)+"/"+(Mathf.Round(targetSpeed*100)/100)+" (G: "+(Mathf.Round(myEngine.Gas*100)/100)+" B: "+(Mathf.Round(myEngine.Brake*100)/100)+" S: "+(Mathf.Round(myEngine.Steer*100)/100)+")";
			string waypointInfo = "'"+(WpActive ? WpActive.name : "<none>") +"'"+"("+(getDirection() ? "V" : "H")+") ("+debugWpInfo+")("+Mathf.Round(my.rotation.y*10000)/10000+")";
			
			// Turned to the player's rotation so the text faces the player's view.
			debugText.transform.rotation = gp.pTrans.rotation;
			debugText.text = "Hit: " + hitFL + " | " + hitFR + " | "+hitFC + " | " + hitAvg + "\n " + engineStat + " \n  Waypoint: " + waypointInfo + "\n" + debugWpLastListDetail + "\n Fallback " + debugFallbackWp;
		}
		else
		{
			DebugBuildTextField();
		}
    }
	
	
	void DebugBuildTextField()
	{
		GameObject textObj = new GameObject("debugText");
		textObj.transform.parent = my;
		// Placed 1 m above the car, with the font and material loaded from Resources.
		textObj.transform.localPosition = new Vector3(0, 1, 0);
		textObj.AddComponent<TextMesh>();

		debugText = textObj.GetComponent<TextMesh>();
		debugText.characterSize = 0.1f;
		
		debugText.anchor = TextAnchor.MiddleCenter;
		debugText.alignment = TextAlignment.Center;
		debugText.tabSize = 1;
		
		debugText.font = Resources.Load<Font>("UI/Fonts/DebugFont");
		textObj.renderer.material = debugText.font.material;
	}

	void DebugPrintPos(string caller)
	{
		
		RaycastHit hit;
		Physics.Raycast(ScanCenter.Origin.position, Vector3.down, out hit, 100);
		
		string hierarchyA = string.Empty;
		string hierarchyB = string.Empty;
		string hierarchyC = string.Empty;
		string hierarchyD = string.Empty;
		string hierarchyJ = string.Empty;
		
		if(hit.collider)
		{
			// Builds a path of up to three parent names above the collider hit below the car.
			if(hit.collider.transform.parent && hit.collider.transform.parent.transform.parent && hit.collider.transform.parent.transform.parent.transform.parent)
				hierarchyA = hit.collider.transform.parent.transform.parent.transform.parent.name+"/";
			if(hit.collider.transform.parent && hit.collider.transform.parent.transform.parent)
				hierarchyB = hit.collider.transform.parent.transform.parent.name+"/";
			if(hit.collider.transform.parent)
				hierarchyC = hit.collider.transform.parent.name+"/";
			hierarchyD = hit.collider.name;
			hierarchyJ = hierarchyA+hierarchyB+hierarchyC+hierarchyD;
		}
		
		print(name + "["+caller+"]: "+debugSpawnVec+" | "+debugBeforeBoostVec+" | "+debugAfterBoostVec+" | (Catch: "+my.position+") Path["+hierarchyJ+"]");
	}

}
