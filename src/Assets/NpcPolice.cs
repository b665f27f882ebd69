/*
 * Drives a police car by writing Gas, Brake, Steer and Reverse into its NpcEngine every physics
 * step. Normal mode follows waypoint chains from the road tile below and slows for cars and
 * stopped traffic lights; Pursue mode aims beside, ahead of or at the player and uses side and
 * front rays to swerve or back out. The WorldPoliceControl on the Supervisor object decides the
 * switch, and this class keeps its Pursuer count. Manual mode reads the keyboard and never
 * despawns.
 */
using UnityEngine;

public class NpcPolice : MonoBehaviour
{
	public enum TaskCollection { Normal, Pursue, Manual }

	public TaskCollection Task;

	[System.Serializable]
	public class NavigationProps
	{
		public Transform player, me, Point;
		public Transform rayPointF, rayPointFL, rayPointFR, rayPointR, rayPointC;
		public RaycastHit hitFront, hitFrontLeft, hitFrontRight, hitRear, hitSideLeft, hitSideRight, hitDown, hitLook;
		[HideInInspector]
		public Vector3 target = Vector3.zero;
	}

	public NavigationProps Navi;

	private float[] fHitMatrix = new float[3];
	private float wantedSpeed, allowedSpeed;
	private float brakeBySpeed, brakeByAngle;
	private float maxFrontalRayLength;
	private float stuckTime;
	private float ptmDist;

	public Transform waypointCheck;

	private NpcEngine engine;
	private NpcFx fx;
	private NpcPoliceFx fxExtra;
	private TileProperties currentTile;
	private NpcWaypoint waypoint;

	private WorldPoliceControl policeControl;

	void Start ()
	{
		engine = GetComponent<NpcEngine>();
		fx = GetComponent<NpcFx>();
		fxExtra = GetComponent<NpcPoliceFx>();
		if (Task != TaskCollection.Manual) {
			policeControl = GameObject.Find("Supervisor").GetComponent<WorldPoliceControl>();
			Navi.player = FindObjectOfType<CarBehavior>().transform;
			Navi.me = transform;
		}
		wantedSpeed = 20.0f;
	}
	
	void FixedUpdate ()
	{
		if (Task != TaskCollection.Manual) {
			// destroy
			ptmDist = Vector3.Distance(Navi.me.position, Navi.player.position);
			Vector3 me2player_norm = (Navi.me.position - Navi.player.position).normalized;
			bool playerLooksAtMe = Vector3.Dot(me2player_norm, Navi.player.forward) > 0;
			// Despawns beyond 250 units while ahead of the player's heading or 140 behind it,
			// after falling below y -5, or after more than 6 s with two or more wheels off the
			// ground; a pursuing car first lowers the Pursuer count.
			if ((playerLooksAtMe && ptmDist > 250) ||
				(!playerLooksAtMe && ptmDist > 140) ||
				(Navi.me.position.y < -5 || StuckFailCheck())) {
				if (Task == TaskCollection.Pursue) {
					policeControl.Pursuer--;
				}
				Destroy(gameObject);
			}
			// Pursuit starts only with an active violation and the player within 80 units; when
			// the violation clears, a car in any other task returns to Normal and lowers the count
			// again.
			if (policeControl.Violation && ptmDist < 80 && Task != TaskCollection.Pursue) {
				Task = TaskCollection.Pursue;
				fxExtra.mode = NpcPoliceFx.Mode.Slow;
				Navi.target = Navi.player.position;
				wantedSpeed = allowedSpeed = 200.0f;

				policeControl.Pursuer++;
			}
			else if (!policeControl.Violation && Task != TaskCollection.Normal) {
				Task = TaskCollection.Normal;
				policeControl.Pursuer--;
			}
		}
		
		switch (Task) {
		case TaskCollection.Normal:
			doNormal();
			break;
		
		case TaskCollection.Pursue:
			doPursuit();
			break;
		
		case TaskCollection.Manual:
			setupCarStats();
			break;
		}
	}
	
	private void doNormal ()
	{
		if (!waypoint) {
			setWaypoint();
		}
		else if (Vector3.Distance(Navi.me.position, Navi.target) < 3) {
			if (waypoint.NextChainLink) {
				waypoint = waypoint.NextChainLink;
				Navi.target = waypoint.transform.position;
			} else {
				waypoint = null;
			}
		}
		else {
			maxFrontalRayLength = waypoint && waypoint.minimizeNearCheck ? 15 : 45;

			// Runs before deviationAngle, so the look ray follows the direction Navi.Point was
			// turned to on the previous step.
			float frForward = frontalDistance();
		
			// Equals allowedSpeed times clamp01(distance / max(25, Kmh)); e.g. limit 50 with an
			// obstacle 10 m ahead at 40 km/h gives 12.5, and brakeBySpeed (40 - 12.5) × 0.05
			// clamps to 1.
			wantedSpeed = allowedSpeed - (frForward > 0 ? allowedSpeed * (1.0f - Mathf.Clamp01(frForward / Mathf.Max(25, engine.Kmh))) : 0);
			brakeBySpeed = Mathf.Clamp01((engine.Kmh - wantedSpeed) * 0.05f);
			
			engine.Brake = wantedSpeed < 3 ? 1.0f : Mathf.Clamp01(brakeBySpeed);
			// Gas fades as speed nears 1.4 times the wanted speed and is reduced by braking; e.g.
			// wanted 50 at 20 km/h with no brake gives 1 - 20/70 ≈ 0.71.
			engine.Gas = Mathf.Clamp01(1.0f - engine.Kmh / (wantedSpeed * 1.4f) - engine.Brake);

			float steer = Mathf.Clamp(deviationAngle() / 33, -1.0f, 1.0f);
			engine.Steer = steer;
		}
	}
	
	private void doPursuit ()
	{
		float player_speed = policeControl.player.kmh;
		Vector3 me2player_norm = (Navi.me.position - Navi.player.position).normalized;
		bool playerLooksAtLeft = Vector3.Dot(me2player_norm, Navi.player.right) > 0;
		bool playerLooksAtMe = Vector3.Dot(me2player_norm, Navi.player.forward) > 0;
		bool copLooksAtPlayer = Mathf.Abs(Mathf.DeltaAngle(Navi.me.rotation.eulerAngles.y, Navi.player.rotation.eulerAngles.y)) < 89;
		// Beyond 20 units: behind the player it aims at a blocking point beside them; ahead and
		// facing the same way (yaw within 89 degrees) it drives straight on at 65% of the player's
		// speed, at least 15; ahead and facing otherwise it heads at the player at max(10, 30 -
		// distance), which here is always 10. Within 20 units it always aims at the blocking
		// point.
		if (ptmDist > 20) {
			if (!playerLooksAtMe) {
				// The offset lies on the player's side the car is on, 2.5 units from 10 away down
				// to 0.5 at contact. Speed is 200 beyond 30 units; otherwise a 60 km/h player at
				// 25 units gives (60 + 10) × 2 = 140.
				float blockOffset = 2.5f - 2 * Mathf.Clamp01(1 - ptmDist / 10);
				Navi.target = Navi.player.position + (playerLooksAtLeft ? Navi.player.right * blockOffset : -Navi.player.right * blockOffset);
				wantedSpeed = ptmDist > 30 ? 200 : (player_speed + 10) * 2 - player_speed * Mathf.Clamp01(1 - ptmDist / 10);
			} else if (copLooksAtPlayer) {
				Navi.target = Navi.me.position + Navi.me.forward * 10;
				wantedSpeed = Mathf.Max(15, player_speed * 0.65f);
			} else {
				Navi.target = Navi.player.position;
				wantedSpeed = Mathf.Max(10, 30 - ptmDist);
			}
		} else {
			float blockOffset = 2.5f - 2 * Mathf.Clamp01(1 - ptmDist / 10);
			Navi.target = Navi.player.position + (playerLooksAtLeft ? Navi.player.right * blockOffset : -Navi.player.right * blockOffset);
			wantedSpeed = ptmDist > 30 ? 200 : (player_speed + 10) * 2 - player_speed * Mathf.Clamp01(1 - ptmDist / 10);
		}
		
		raycastAll();
		
		engine.Reverse = decideReversing();
		
		brakeBySpeed = Mathf.Clamp01((engine.Kmh - wantedSpeed) * 0.05f);
		
		float deviation = deviationAngle();
		// Extra braking when the heading error exceeds the current steer limit above 15 km/h; e.g.
		// 60 degrees over a 20-degree limit gives 0.3.
		if (Mathf.Abs(deviation) > engine.maxSteerAngle && engine.Kmh > 15) {
			brakeByAngle = Mathf.Clamp01(Mathf.Abs(deviation) / engine.maxSteerAngle / 10);
		} else {
			brakeByAngle = 0;
		}
		engine.Brake = wantedSpeed < 3 ? 1.0f : Mathf.Clamp01(brakeBySpeed + brakeByAngle);
		// Backing out uses a fixed half gas, and the steering sign is flipped while reversing.
		engine.Gas = engine.Reverse ? 0.5f : Mathf.Clamp01(1.0f - engine.Kmh / (wantedSpeed * 1.4f) - engine.Brake);

		float steer = Mathf.Clamp(deviation / 33, -1.0f, 1.0f);
		engine.Steer = engine.Reverse ? (steer - overrideSteer()) * -1 : steer - overrideSteer();

		if (engine.Kmh > 70 && fxExtra.mode != NpcPoliceFx.Mode.Fast) {
			fxExtra.mode = NpcPoliceFx.Mode.Fast;
		} else if (engine.Kmh < 50 && fxExtra.mode != NpcPoliceFx.Mode.Slow) {
			fxExtra.mode = NpcPoliceFx.Mode.Slow;
		}
	}
	
	private float deviationAngle ()
	{
		Vector3 chkPos = Navi.target;
		// Turning Navi.Point toward the target gives the yaw to compare; DeltaAngle returns the
		// signed difference in -180..180, positive to the right. waypointCheck is also moved onto
		// the target.
		Navi.Point.LookAt(chkPos);
		waypointCheck.position = Navi.target;
		float ret = Mathf.DeltaAngle(Navi.me.rotation.eulerAngles.y, Navi.Point.rotation.eulerAngles.y);
		return ret;
	}
	
	private float overrideSteer()
	{
		// Each side adds 1 - distance/3 from its side ray plus half of 1 - distance/10 from its
		// front-corner ray, 0 where nothing was hit; left is negated. A wall 1.5 units to the
		// right alone gives 0.5, which the caller subtracts to steer away.
		float right = (1-Mathf.Clamp01(Navi.hitSideRight.collider ? Navi.hitSideRight.distance/3 : 1) + (1-Mathf.Clamp01(Navi.hitFrontRight.collider ? Navi.hitFrontRight.distance/10 : 1)) * 0.5f);
		float left = (1-Mathf.Clamp01(Navi.hitSideLeft.collider ? Navi.hitSideLeft.distance/3 : 1) + (1-Mathf.Clamp01(Navi.hitFrontLeft.collider ? Navi.hitFrontLeft.distance/10 : 1)) * 0.5f) * -1;
		
		return (right + left);
	}
	
	private bool decideReversing()
	{
		// A failed raycast leaves distance 0, so only rays that hit are averaged; e.g. 4, 0 and 5
		// give 4.5.
		float forwardD = Navi.hitFront.distance;
		float leftD = Navi.hitFrontLeft.distance;
		float rightD = Navi.hitFrontRight.distance;
		int divisor = 0;
		if (forwardD > 0) divisor++;
		if (leftD > 0) divisor++;
		if (rightD > 0) divisor++;

		float distSum = divisor != 0 ? (forwardD + leftD + rightD) / divisor : 0;
		
		bool hitPlayer = Navi.hitFront.collider && Navi.hitFront.collider.tag == "Player";
		
		// Reverses only when that average is under 6, the straight-ahead ray hit something not
		// tagged Player, and speed is below 15 km/h; every other case returns false.
		if (distSum != 0 && distSum < 6 && Navi.hitFront.collider && !hitPlayer && engine.Kmh < 15) {
			return true;
		} else if (distSum > 12) {
			return false;
		}
		return false;
	}

	private void setWaypoint ()
	{
		// The tile is the parent of the collider hit by a 50-unit ray straight down from
		// rayPointC; with none, the last tile is printed and the waypoint stays empty, so doNormal
		// retries next step.
		if (Physics.Raycast(Navi.rayPointC.position, -Navi.rayPointC.up, out Navi.hitDown, 50) &&
			Navi.hitDown.collider && Navi.hitDown.collider.transform.parent &&
			Navi.hitDown.collider.transform.parent.GetComponent<TileProperties>()) {
			currentTile = Navi.hitDown.collider.transform.parent.GetComponent<TileProperties>();
			if (currentTile) {
				int slot = 0;
				// move forward
				if (currentTile.AllWaypoints.Count > 0) {
					if (waypoint) {
						if (waypoint.NextChainLink) {
							waypoint = waypoint.NextChainLink;
							slot = waypoint.Slot;
						}
						else {
							waypoint = null;
						}
					} else {
						// grab first 'free' waypoint
						for (int i = 0; i < currentTile.AllWaypoints.Count; i++) {
							NpcWaypoint currentT = currentTile.AllWaypoints[i];
							if (!currentT.locked) {
								waypoint = currentT;
								waypoint.locked = true;
								slot = waypoint.Slot;
								break; // for
							}
						}
					}
					if (waypoint) {
						Navi.target = waypoint.transform.position;
						allowedSpeed = waypoint.KmhLimit;

						switch (waypoint.FxOrder) {
						case NpcWaypoint.FxOrders.None:
							// -
							break;
						
						case NpcWaypoint.FxOrders.BlinkLeft:
							fx.BlinkMode = NpcFx.BlinkModes.Left;
							break;
						
						case NpcWaypoint.FxOrders.BlinkRight:
							fx.BlinkMode = NpcFx.BlinkModes.Right;
							break;

						case NpcWaypoint.FxOrders.DisableBlinker:
							fx.BlinkMode = NpcFx.BlinkModes.None;
							break;
						}
					}
				}
			}
		} else {
			MonoBehaviour.print(currentTile);
		}
	}
	
	private int smallestIndexByValue(float[] values)
	{
		float minVal = values[0];
		int minIndex = 0;
		for (int i = 1, len = values.Length; i < len; i++) {
			if (values[i] < minVal) {
				minVal = values[i];
				minIndex = i;
			}
		}
		return minIndex;
	}
	
	private float frontalDistance ()
	{
		bool hit = Physics.Raycast(Navi.rayPointFL.position, Navi.rayPointFL.forward, out Navi.hitFrontLeft, maxFrontalRayLength);
		// A hit counts only beyond 0.1 units and only if it has a Rigidbody or is a Stopper whose
		// parent TrafficLight is set to stop; anything else is ignored.
		if (hit && Navi.hitFrontLeft.distance > 0.1f) {
			if (Navi.hitFrontLeft.rigidbody) {
				fHitMatrix[0] = Navi.hitFrontLeft.distance;
			}
			else if (Navi.hitFrontLeft.collider.tag == "Stopper" && Navi.hitFrontLeft.collider.transform.parent.GetComponent<TrafficLight>().stop) {
				fHitMatrix[0] = Navi.hitFrontLeft.distance;
			}
			else fHitMatrix[0] = 0;
		}
		else fHitMatrix[0] = 0;
		
		hit = Physics.Raycast(Navi.rayPointFR.position, Navi.rayPointFR.forward, out Navi.hitFrontRight, maxFrontalRayLength);
		if (hit && Navi.hitFrontRight.distance > 0.1f) {
			if (Navi.hitFrontRight.rigidbody) {
				fHitMatrix[1] = Navi.hitFrontRight.distance;
			}
			else if (Navi.hitFrontRight.collider.tag == "Stopper" && Navi.hitFrontRight.collider.transform.parent.GetComponent<TrafficLight>().stop) {
				fHitMatrix[1] = Navi.hitFrontRight.distance;
			}
			else fHitMatrix[1] = 0;
		}
		else fHitMatrix[1] = 0;
		
		hit = Physics.Raycast(Navi.Point.position, Navi.Point.forward, out Navi.hitLook, maxFrontalRayLength);
		if (hit && Navi.hitLook.distance > 0.1f) {
			if (Navi.hitLook.rigidbody) {
				fHitMatrix[2] = Navi.hitLook.distance;
			}
			else if (Navi.hitLook.collider.tag == "Stopper" && Navi.hitLook.collider.transform.parent.GetComponent<TrafficLight>().stop) {
				fHitMatrix[2] = Navi.hitLook.distance;
			}
			else fHitMatrix[2] = 0;
		}
		else fHitMatrix[2] = 0;		
		
		float min = Mathf.Min(fHitMatrix);
		float max = Mathf.Max(fHitMatrix);
		float mid = fHitMatrix[0] + fHitMatrix[1] + fHitMatrix[2] - min - max;
		// Yields the smallest nonzero distance: for 0, 12 and 30, min is 0, mid is 12 and 12 is
		// returned; all three zero gives 0, which doNormal reads as a clear road.
		return (min > 0 ? min : (mid > 0 ? mid : max));
	}
	
	private void raycastAll ()
	{
		// Fills the hit fields read by decideReversing and overrideSteer; all five rays reach 20
		// units, the side pair running left and right from rayPointC.
		Physics.Raycast(Navi.rayPointF.position, Navi.rayPointF.forward, out Navi.hitFront, 20);
		Physics.Raycast(Navi.rayPointFL.position, Navi.rayPointFL.forward, out Navi.hitFrontLeft, 20);
		Physics.Raycast(Navi.rayPointFR.position, Navi.rayPointFR.forward, out Navi.hitFrontRight, 20);
		Physics.Raycast(Navi.rayPointC.position, -Navi.rayPointC.right, out Navi.hitSideLeft, 20);
		Physics.Raycast(Navi.rayPointC.position, Navi.rayPointC.right, out Navi.hitSideRight, 20);
	}
	
	private bool allWheelsOnGround ()
	{
		return engine.Wheels.Fl.isGrounded && engine.Wheels.Fr.isGrounded && engine.Wheels.Rl.isGrounded && engine.Wheels.Rr.isGrounded;
	}
	
	private bool StuckFailCheck ()
	{
		// True when any two wheels are off the ground; time accumulates over such steps, resets
		// once at most one wheel is airborne, and past 6 s trips the despawn.
		if ((!engine.Wheels.Fl.isGrounded && (!engine.Wheels.Fr.isGrounded || !engine.Wheels.Rl.isGrounded || !engine.Wheels.Rr.isGrounded)) ||
			(!engine.Wheels.Fr.isGrounded && (!engine.Wheels.Rl.isGrounded || !engine.Wheels.Rr.isGrounded)) ||
			(!engine.Wheels.Rl.isGrounded && !engine.Wheels.Rr.isGrounded)) {
			stuckTime += Time.deltaTime;
		}
		else stuckTime = 0;
		
		if (stuckTime > 6) {
			return true;
		}
		return false;
	}
	
	private void setupCarStats ()
	{
		if (Input.GetKey(KeyCode.UpArrow)) {
			// Gas rises 3 per second while Up is held and falls 5 per second otherwise, so full
			// throttle takes about a third of a second; Brake rises 1 per second with Down.
			engine.Gas += Time.deltaTime * 3;
		} else {
			engine.Gas -= Time.deltaTime * 5;
		}
		engine.Gas = Mathf.Clamp01(engine.Gas);

		if (Input.GetKey(KeyCode.DownArrow) && engine.Brake < 1) {
			engine.Brake += Time.deltaTime;			
		} 
		else if (engine.Brake > 0) {
			engine.Brake -= Time.deltaTime * 5;
		}
		engine.Brake = Mathf.Clamp01(engine.Brake);
		
		engine.Steer = Input.GetAxis("Horizontal");
	}	
}
