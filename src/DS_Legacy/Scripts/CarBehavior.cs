/*
 * Per-car MonoBehaviour that, each frame, reads the drivetrain and the active car controller. It
 * publishes speed and normalized throttle, brake, rpm and torque values, and feeds the camera. It
 * caps the controller's throttle with per-gear efficiency curves, a soft speed limit, and the died
 * and out-of-fuel states. Awake sizes life and fuel from the car and skill registries and picks
 * the controller. Start then resolves sibling components, repairs shift RPMs, and spawns exhaust
 * particles whose cached base values Update later scales with speed. Collisions feed damage
 * through coroutines guarded by a short immunity window, and a wheels-off-ground timer can also
 * force full damage.
 */
using System.Collections;
using UnityEngine;

public class CarBehavior : MonoBehaviour {

#region Classification

	/// <summary>
	/// Selects the branch of Update's switch: ReverseOnly and ReverseFirst only shape throttle,
	/// Full also drives the shift RPMs per gear, and ShiftingOnly shapes reverse only but sets
	/// shift RPMs per gear.
	/// </summary>
	public enum GearEfficiencyModes {
		ReverseOnly,
		ReverseFirst,
		Full,
		ShiftingOnly
	}
	/// <summary>
	/// Entries are indexed by drivetrain.gear, so index 0 is reverse and 1 is neutral; the curve
	/// maps a normalized rpm to a throttle ceiling.
	/// </summary>
	[System.Serializable] public class GearEfficiencyData
	{
		public string name;
		public float shiftDownRpm; // custom shiftDownRpm
		public float shiftUpRpm; // custom shiftUpRpm
		public AnimationCurve accelCurve = new AnimationCurve();
	} 
	[System.Serializable] public class LightFx {
		public GameObject blinkerLeft, blinkerRight, brakeLights, sharedLeft, sharedRight, headlights;
		public wsCarGlow[] headlightGlow;
		public GameObject shadow;
		public float blinkThreshold = 0.6f, minTimeBeforeBlink = 2.5f, shadowDepth = 0.05f;
	}
	/// <summary>
	/// The o* fields hold the first particle system's values cached in Start, and the t* fields are
	/// added per 100 km/h; tSpeed has no initializer, so it stays 0 and start speed keeps its
	/// cached value.
	/// </summary>
	[System.Serializable] public class PFXExhaust {
		 [HideInInspector] public ParticleSystem One, Two;
		public Transform PosOne, PosTwo;
		[HideInInspector] public bool calculate;
		 public readonly float tSpeed;
		 [HideInInspector] public float oSpeed, oSize, oLife, oMax, oRate;
		 public readonly float tSize = 0.5f, tLife = -1.6f, tMax = 60, tRate = 60;
	}

	public CarCategory Classification;
	public CarName MyCarName;
	/// <summary>
	/// Eight default entries; Full and ShiftingOnly require this length to equal
	/// drivetrain.gearRatios.Length, otherwise Start falls back to ReverseOnly.
	/// </summary>
	public GearEfficiencyData[] GearEfficiency = new GearEfficiencyData[] {
		new GearEfficiencyData() { 
			name = "Reverse", 
			shiftDownRpm = 2500, 
			shiftUpRpm = 5000, 
			accelCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.2f, 0.8f, -3, -3), new Keyframe(1, 0))
		},
		new GearEfficiencyData() { 
			name = "Neutral", 
			shiftDownRpm = 2500, 
			shiftUpRpm = 5000, 
			accelCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1))
		},
		new GearEfficiencyData() { 
			name = "1st", 
			shiftDownRpm = 2500, 
			shiftUpRpm = 5000, 
			accelCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1))
		},
		new GearEfficiencyData() { 
			name = "2nd", 
			shiftDownRpm = 2500, 
			shiftUpRpm = 5000, 
			accelCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1))
		},
		new GearEfficiencyData() { 
			name = "3rd", 
			shiftDownRpm = 2500, 
			shiftUpRpm = 5000, 
			accelCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1))
		},
		new GearEfficiencyData() { 
			name = "4th", 
			shiftDownRpm = 2500, 
			shiftUpRpm = 5000, 
			accelCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1))
		},
		new GearEfficiencyData() { 
			name = "5th", 
			shiftDownRpm = 2500, 
			shiftUpRpm = 5000, 
			accelCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1))
		},
		new GearEfficiencyData() { 
			name = "6th", 
			shiftDownRpm = 2500, 
			shiftUpRpm = 5000, 
			accelCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1))
		}
	
	};
	public bool automaticGas = false;
	public GearEfficiencyModes UsingEfficiency = GearEfficiencyModes.ReverseOnly;
	public LightFx lightFx;
	public PFXExhaust ExhaustFx;
	/// <summary>
	/// The order matters because fatalImpact and testForceManual address the wheels by these
	/// indices.
	/// </summary>
	public Transform[] forcePoints;			//0 = FL; 1 = FR; 2 = RL; 3 = RR

	[HideInInspector] public bool BlinkerSounds = true, touchedPoliceCar = false, immun = false, died = false, outaFuel = false, useLongBrakeTime = false;
	[HideInInspector] public int LifePool = 100, incomingDamage, FuelPool;
	/// <summary>
	/// maxKmh's default is replaced in Awake by the registry's limit for this car.
	/// </summary>
	[HideInInspector] public float overrideThrottle, impactStrength, impactSpeedDifference, kmh, maxKmh = 100, throttleConverted, brakeForceConverted, rpmConverted, torqueConverted;
	[HideInInspector] public Vector3 damagePoint;
	
	 float shadowDepth, timeBeforeBlink, rpm, failTValue;
	 bool blinker, blinking, blinkDisableByAngle, useShared, blinkLeft, blinkRight;
	 Transform body;
	 RaycastHit shadowHit;
	 Drivetrain drivetrain;
	 [HideInInspector] public CarController carControl;
	 CarSoundController soundControl;
	 Environment env;
	Axles axles;
	CameraController cam;
#endregion

#region Init

	/// <summary>
	/// Life and fuel each get base + base * factor * level / 100, rounded up; for example, a base
	/// of 100 with factor 5 at level 2 gives a boost of 10, so LifePool is 110.
	/// </summary>
	void Awake() {
		maxKmh = gCarReg.CarsByName [MyCarName].KmhLimit;
		int i_lifeSource = gCarReg.CarsByName [MyCarName].LifePool;
		float f_lifeBoost = i_lifeSource * ((gSkillReg.Skills [SkillNames.ReinforcedChassie].Factor * 
									   				gPlayer.Current.SkillLevel(SkillNames.ReinforcedChassie)) / 100f);
		LifePool = Mathf.CeilToInt (i_lifeSource + f_lifeBoost);
		int i_fuelSource =  gCarReg.CarsByName[MyCarName].FuelCapacity;
		float f_fuelBoost = i_fuelSource * ((gSkillReg.Skills [SkillNames.LargeTank].Factor * 
									   				gPlayer.Current.SkillLevel(SkillNames.LargeTank)) / 100f);
		FuelPool = Mathf.CeilToInt (i_fuelSource + f_fuelBoost);
		
		if(GetComponent<CarDynamics>().controller == CarDynamics.Control.Axis){
			carControl = GetComponent<AxisCarController>();
		}else{
			carControl = GetComponent<MobileCarController>();
		}
	}
	
	void Start() {
		drivetrain = GetComponent<Drivetrain>();
		body = transform.FindChild("Body").transform;
		soundControl = GetComponent<CarSoundController>() != null ? GetComponent<CarSoundController>() : null;
		axles = GetComponent<Axles>();
		// The camera is looked up by the object name "cam", so a scene without it fails here.
		cam = GameObject.Find("cam").GetComponent<CameraController>();
		env = transform.GetComponent<Environment>();
		
		//Start off with forced automatic gear
		if (automaticGas){
			// Engaging at minRPM and disengaging at 80% of it (for example 1000 and 800) keeps the
			// clutch engaged from idle.
			drivetrain.engageRPM = drivetrain.minRPM;
			drivetrain.disengageRPM = drivetrain.minRPM * 0.8f;
		}
		// Force wrothwile shift rpm
		if(UsingEfficiency == GearEfficiencyModes.Full || UsingEfficiency == GearEfficiencyModes.ShiftingOnly) {
			// Full and ShiftingOnly write shift RPMs from GearEfficiency[gear] each frame, so a
			// length mismatch would index outside the array.
			bool efficiencyCheck = GearEfficiency.Length == drivetrain.gearRatios.Length;
			if(!efficiencyCheck){
				UsingEfficiency = GearEfficiencyModes.ReverseOnly;
				// Fallback example: with minRPM 1000 and engageRPM 1500, the gap is 500, so the
				// car shifts down at 2000 and up at maxRPM - 500.
				float tempGap = drivetrain.engageRPM - drivetrain.minRPM;
				drivetrain.shiftDownRPM = drivetrain.minRPM + (tempGap * 2);
				drivetrain.shiftUpRPM = drivetrain.maxRPM - tempGap;
				Debug.LogWarning("[CarBehavior]: You try to use 'GearEfficiency' but the efficiency count does not match with drivetrain.gears!");
			}
		}else{
			// Only shift points at or below minRPM are replaced; shiftUp becomes maxRPM - minRPM,
			// for example 6000 - 1000 = 5000.
			float rpmDiff = (drivetrain.engageRPM - drivetrain.minRPM) * 2;
			if(drivetrain.shiftDownRPM <= drivetrain.minRPM){
				drivetrain.shiftDownRPM = drivetrain.minRPM + rpmDiff;
			}
			if(drivetrain.shiftUpRPM <= drivetrain.minRPM){
				drivetrain.shiftUpRPM = drivetrain.maxRPM - drivetrain.minRPM;
			}
		}
			
		// UnityEngine.Object converts to bool as "assigned", so shared lights are used only when
		// both sides are set.
		useShared = lightFx.sharedLeft && lightFx.sharedRight;
		BlinkerSounds = soundControl != null && soundControl.blinkerAudioIsUsable;
		if (lightFx.blinkerLeft != null && lightFx.blinkerRight != null)
			lightFx.blinkerLeft.renderer.enabled = lightFx.blinkerRight.renderer.enabled = false;
		
		// Headlights initial assigned
		if (lightFx.headlights != null){
			foreach(wsCarGlow glow in lightFx.headlightGlow){
				glow.Intensity.wanted = glow.Intensity.initial;
			}
		}
		
		// ParticleSystem creation
		if (ExhaustFx.PosOne) {
			GameObject _obj = Instantiate(Resources.Load("Effects/exhaustFx"), Vector3.zero, Quaternion.identity)as GameObject;
			_obj.transform.parent = ExhaustFx.PosOne;
			_obj.transform.localPosition = Vector3.zero;
			_obj.transform.localRotation = Quaternion.identity;
			ExhaustFx.One = _obj.particleSystem;
		} else {
			Debug.LogWarning("["+MyCarName+"]: Has no exhaust position!");
		}
		if (ExhaustFx.One && ExhaustFx.PosTwo) {
			GameObject _obj = Instantiate(Resources.Load("Effects/exhaustFx"), Vector3.zero, Quaternion.identity)as GameObject;
			_obj.transform.parent = ExhaustFx.PosTwo;
			_obj.transform.localPosition = Vector3.zero;
			_obj.transform.localRotation = Quaternion.identity;
			ExhaustFx.Two = _obj.particleSystem;
		}
		// are exhaust FX effects calculates
		ExhaustFx.calculate = (ExhaustFx.One) ? true : false;
		
		// cache original exhaust values
		if (ExhaustFx.calculate) {
			ExhaustFx.oLife = ExhaustFx.One.startLifetime;
			ExhaustFx.oMax = ExhaustFx.One.maxParticles;
			ExhaustFx.oRate = ExhaustFx.One.emissionRate;
			ExhaustFx.oSize = ExhaustFx.One.startSize;
			ExhaustFx.oSpeed = ExhaustFx.One.startSpeed;
		}
	}
#endregion

#region Logic

	void Update() {
		// drivetrain.velo is multiplied by 3.6, the metres-per-second to km/h factor.
		kmh = drivetrain.velo * 3.6f;
		cam.kmh = kmh;
		cam.gas = carControl.accelKey;
		cam.reverse = drivetrain.gear == 0;
		cam.steer = carControl.steerInput;
		
		throttleConverted = carControl.throttle;
		brakeForceConverted = carControl.brake;
		// Without a sound controller, rpm is normalized over the min..max range: with 1000..6000
		// and an rpm of 3500, the result is 0.5.
		rpmConverted = soundControl != null ? soundControl.factorRpmAbs : (drivetrain.rpm - drivetrain.minRPM) / (drivetrain.maxRPM - drivetrain.minRPM);
		torqueConverted = drivetrain.torque / drivetrain.maxTorque;
		
		// While braking with automatic gas, the clutch input is forced to 1 every frame.
		if(automaticGas && carControl.brakeKey){
			carControl.clutchInput = 1f;
		}
		
		if (kmh < maxKmh && !died && !outaFuel) {
			int gearNow = drivetrain.gear;
			
			switch (UsingEfficiency) {
				case GearEfficiencyModes.ReverseOnly: 
					if(gearNow == 0){
						// Reverse throttle follows the curve over rpm / maxRPM, so the default
						// reverse curve tapers toward 0 near maxRPM.
						overrideThrottle = GearEfficiency[0].accelCurve.Evaluate(drivetrain.rpm / drivetrain.maxRPM);
					}else{
						overrideThrottle = 1f;
					}
				break;
						
				case GearEfficiencyModes.ReverseFirst: 
					// Gears 0 to 2 cover reverse, neutral and first.
					if(gearNow <= 2){
						overrideThrottle = GearEfficiency[gearNow].accelCurve.Evaluate(drivetrain.rpm / drivetrain.maxRPM);
					}else{
						overrideThrottle = 1f;
					}
				break;
						
				case GearEfficiencyModes.Full: 
					drivetrain.shiftUpRPM = GearEfficiency[gearNow].shiftUpRpm;
					drivetrain.shiftDownRPM = GearEfficiency[gearNow].shiftDownRpm;
					// Here rpm is normalized by the gear's own shift-up point, so it reaches 1 at
					// the shift: 2500 / 5000 gives 0.5.
					rpm = (drivetrain.rpm / GearEfficiency[gearNow].shiftUpRpm);
					overrideThrottle = GearEfficiency[gearNow].accelCurve.Evaluate(rpm);
				break;
						
				case GearEfficiencyModes.ShiftingOnly: 
					if(gearNow == 0){
						overrideThrottle = GearEfficiency[0].accelCurve.Evaluate(drivetrain.rpm / drivetrain.maxRPM);
					}else{
						overrideThrottle = 1f;
					}
					drivetrain.shiftUpRPM = GearEfficiency[gearNow].shiftUpRpm;
					drivetrain.shiftDownRPM = GearEfficiency[gearNow].shiftDownRpm;
				break;
			}
					
		}else{
			// A linear ceiling that is 1 at maxKmh and 0 at maxKmh + 10; with maxKmh 100 and 105
			// km/h it gives 0.5. The died and out-of-fuel branches below overwrite it.
			overrideThrottle = ((maxKmh - kmh) + 10) * 0.1f;
		}
		// This may set incomingDamage to LifePool when the car has been stuck too long.
		StuckFailCheck();
				
		if(ExhaustFx.calculate){ calculateExhaustFx(); }
		
		// brakelights
		lightFx.brakeLights.renderer.enabled = carControl.brakeKey;
		// shared lights
		if (useShared) 
			lightFx.sharedLeft.renderer.enabled  = lightFx.sharedRight.renderer.enabled = lightFx.brakeLights.renderer.enabled;
		
		// shadow
		if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out shadowHit, 20)) {
			Vector3 _b = body.transform.position;
			Vector3 _v = new Vector3(_b.x,
									 Mathf.Clamp(shadowHit.point.y + lightFx.shadowDepth, -10, 0.2f),
									 _b.z); // limit min height
			lightFx.shadow.transform.position = _v;
			bool okay = shadowHit.collider.tag == "Ground";
			// Tilt is taken from the hit normal only on objects tagged "Ground", and the shadow is
			// hidden once the body rises above y = 2.
			lightFx.shadow.transform.eulerAngles = new Vector3(okay ? shadowHit.normal.x * 90 : 0, body.eulerAngles.y, 0);
			lightFx.shadow.renderer.enabled = body.transform.position.y < 2;
		}
				
		// fatal impact
		if (died) {
			// These inputs are written after the switch so that they win over any efficiency
			// value.
			overrideThrottle = 0;
			carControl.brake = 1;
			carControl.handbrakeInput = 1;
			carControl.steering = -0.5f;
		}
		// no more fuel
		if (outaFuel) {
			overrideThrottle = 0;
			carControl.brake = 0.3f;
		}
		// Taking the minimum means the override can only lower the controller's throttle, never
		// raise it.
		carControl.throttle = Mathf.Min(carControl.throttle, overrideThrottle);
		
		// Manual forceforces with keyboard (for testing)
		testForceManual();
	}
	
	/// <summary>
	/// This always talks to MobileCarController, whichever controller Awake selected.
	/// </summary>
	public void forceBrakeSlider(bool force){
		GetComponent<MobileCarController>().switchBrake(force);
	}

	void calculateExhaustFx() {
		
		// Speed is scaled per 100 km/h; at 50 km/h (0.5), size grows by 0.25, lifetime drops by
		// 0.8, and rate and max particles grow by 30.
		float speedCalified = kmh * 0.01f;
		if (ExhaustFx.One && ExhaustFx.Two) {
			ExhaustFx.One.startSize  =  ExhaustFx.Two.startSize		 =	ExhaustFx.oSize  + ExhaustFx.tSize*speedCalified;
			ExhaustFx.One.startSpeed =  ExhaustFx.Two.startSpeed 	 = 	ExhaustFx.oSpeed + ExhaustFx.tSpeed*speedCalified;
			ExhaustFx.One.startLifetime = ExhaustFx.Two.startLifetime= 	ExhaustFx.oLife  + ExhaustFx.tLife*speedCalified;
			ExhaustFx.One.emissionRate = ExhaustFx.Two.emissionRate  = 	ExhaustFx.oRate  + ExhaustFx.tRate*speedCalified;
			ExhaustFx.One.maxParticles = ExhaustFx.Two.maxParticles  = 	Mathf.RoundToInt(ExhaustFx.oMax + ExhaustFx.tMax*speedCalified);
		} else {
			ExhaustFx.One.startSize = ExhaustFx.oSize  + ExhaustFx.tSize*speedCalified;
			ExhaustFx.One.startSpeed= ExhaustFx.oSpeed + ExhaustFx.tSpeed*speedCalified;
			ExhaustFx.One.startLifetime = ExhaustFx.oLife  + ExhaustFx.tLife*speedCalified;
			ExhaustFx.One.emissionRate = ExhaustFx.oRate  + ExhaustFx.tRate*speedCalified;
			ExhaustFx.One.maxParticles = Mathf.RoundToInt(ExhaustFx.oMax + ExhaustFx.tMax*speedCalified);
		}
		
		// Clearing calculate stops Update from calling this again after death.
		if(died){
			if (ExhaustFx.One){ExhaustFx.One.Stop();}
			if (ExhaustFx.Two){ExhaustFx.Two.Stop();}
			ExhaustFx.calculate = false;
		}
	}
#endregion

#region Collisions

	/// <summary>
	/// The damage strength is half the relative collision speed, and further hits are ignored for
	/// 0.75 s.
	/// </summary>
	void OnCollisionEnter(Collision collInfo) {
		if (collInfo.contacts.Length > 0)
		{
			if (!immun) { // not immune (delay for next hit)
				StartCoroutine(calculateDamage(collInfo.relativeVelocity.magnitude * 0.5f, collInfo.contacts[0].point));
				StartCoroutine(grandImmunity(0.75f));
			}
			// calculateDamage has only reached its first yield at this point, so this check still
			// sees incomingDamage from an earlier hit.
			if(LifePool - incomingDamage <= 0){ // this hit was so hard that we have a 'damage point', body will deform
				damagePoint = collInfo.contacts[0].point;
			}
		}
	}
	
	/// <summary>
	/// Speed lost over 0.05 s adds half again: with strength 10 and a drop from 80 to 60 km/h,
	/// incomingDamage is 10 + 10 = 20.
	/// </summary>
	IEnumerator calculateDamage(float strength, Vector3 point) {
		float impactSpeed = kmh;
  		// check velocity after few frames
		yield return (new WaitForSeconds(0.05f));
		damagePoint = point;
		incomingDamage = Mathf.FloorToInt(strength + (Mathf.Max(0, impactSpeed - kmh)*0.5f)); // only brutal speed lost does 'double' damage
	}
	
	/// <summary>
	/// Equal upward impulses are applied at the two rear force points.
	/// </summary>
	public void fatalImpact(){
		// upfront/backshot forces
		rigidbody.AddForceAtPosition(forcePoints[2].up * 2, forcePoints[2].position, ForceMode.Impulse);
		rigidbody.AddForceAtPosition(forcePoints[3].up * 2, forcePoints[3].position, ForceMode.Impulse);
	}
	
	bool isInFront(Vector3 source, Transform dest) {
		// True when the direction from dest to source points along dest's forward axis.
		return Vector3.Dot((source - dest.position).normalized, dest.forward) > 0;
	}

	void StuckFailCheck() {
		// The condition is true whenever any two wheels are off the ground; all six wheel pairs
		// are covered.
		if ((!axles.frontAxle.leftWheel.onGroundDown && (!axles.frontAxle.rightWheel.onGroundDown || 
				!axles.rearAxle.leftWheel.onGroundDown || !axles.rearAxle.rightWheel.onGroundDown)) || 
			  (!axles.frontAxle.rightWheel.onGroundDown && (!axles.rearAxle.leftWheel.onGroundDown ||!axles.rearAxle.rightWheel.onGroundDown)) ||
				(!axles.rearAxle.leftWheel.onGroundDown && !axles.rearAxle.rightWheel.onGroundDown)
			)
		{
			failTValue += Time.deltaTime;
		}else{
			failTValue = 0;
		}
		// After more than 2 s continuously stuck, damage equal to the full LifePool is queued.
		if (failTValue > 2) {
			incomingDamage = LifePool; // force fail by damage
		}
	}
#endregion

#region Blinker

	 /// <summary>
	 /// Plays the start clip and waits for its length, then toggles the chosen side every 0.4 s
	 /// while blinker stays true. It then plays the end clip and clears the state flags.
	 /// BlinkerSounds is only true when Start found a sound controller.
	 /// </summary>
	 IEnumerator blink() {
		blinking = true;
		if (BlinkerSounds && !soundControl.blinker.On.isPlaying){ soundControl.blinker.On.Play(); }
		if (BlinkerSounds){yield return (new WaitForSeconds(soundControl.blinker.On.clip.length));}
		GameObject element = null;
		if (blinkLeft)
			element = lightFx.blinkerLeft;
		else if (blinkRight)
			element = lightFx.blinkerRight;
		while (blinker) {
			if (BlinkerSounds && soundControl.blinker.On.isPlaying){soundControl.blinker.On.Stop(); }
			if (BlinkerSounds && !soundControl.blinker.Loop.isPlaying){soundControl.blinker.Loop.Play();}
			element.renderer.enabled = true;
			yield return (new WaitForSeconds(0.4f));
			element.renderer.enabled = false;
			yield return (new WaitForSeconds(0.4f));
		}
		if (BlinkerSounds && soundControl.blinker.Loop.isPlaying){soundControl.blinker.Loop.Stop();}
		if (BlinkerSounds &&  !soundControl.blinker.Off.isPlaying){soundControl.blinker.Off.Play();}
		blinking = blinkLeft = blinkRight = false;
	}

	 /// <summary>
	 /// While immun is true, OnCollisionEnter starts no new damage.
	 /// </summary>
	 IEnumerator grandImmunity(float duration) {
		immun = true;
		yield return (new WaitForSeconds(duration));
		immun = false;
	}
#endregion

#region DebugForceSwitch

	/// <summary>
	/// Debug impulses: the left arrow pushes front-left by 2 and rear-left by 3, and the right
	/// arrow does the same on the right side.
	/// </summary>
	void testForceManual(){
		if(Input.GetKeyDown(KeyCode.LeftArrow)){
			rigidbody.AddForceAtPosition(forcePoints[0].up * 2, forcePoints[0].position, ForceMode.Impulse);
			rigidbody.AddForceAtPosition(forcePoints[2].up * 3, forcePoints[2].position, ForceMode.Impulse);
			print("FrontLeft");
		}
		if(Input.GetKeyDown(KeyCode.RightArrow)){
			rigidbody.AddForceAtPosition(forcePoints[1].up * 2, forcePoints[1].position, ForceMode.Impulse);
			rigidbody.AddForceAtPosition(forcePoints[3].up * 3, forcePoints[3].position, ForceMode.Impulse);
			print("FrontRight");
		}
	}
	#endregion
}
