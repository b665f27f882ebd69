/*
 * Turns the Gas, Brake, Steer and Reverse values written by a driver script into WheelCollider
 * motor torque, brake torque and steer angle on every physics step, and adds anti-roll-bar forces
 * to the body. FixedUpdate measures forward speed first, because the torque curve and the steering
 * limit are both read at that speed before the wheel values are pushed. Only the front wheels are
 * driven and steered, while all four are braked.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class NpcEngine : MonoBehaviour
{
	public NpcWheels Wheels;
	public NpcStatsCollection EngineStats;

	// feedback
	[HideInInspector]
	public float Gas, Brake, Steer;
	[HideInInspector]
	public float Kmh;

	// internal
	[HideInInspector]
	public float currentPower;
	[HideInInspector]
	public float currentBrake, currentSteer;
	[HideInInspector]
	public float maxSteerAngle;
	[HideInInspector]
	public bool Reverse;
	
	private bool wSuspensionState = true;
	
	void Start ()
	{
		rigidbody.centerOfMass = EngineStats.CenterOfMass;
		// Negated once here so the reverse branch of wheelOrder yields negative motor torque; with
		// the default 300 and Gas 0.5 that is -150.
		EngineStats.ReversePower *= -1.0f;
	}
	
	void FixedUpdate ()
	{
		Kmh = velo2Kmh();

		wheelOrder();
		antiRollBarCalc();
	}
	
	private void wheelOrder ()
	{
		// NOTE: it is always kind of 'opposite' wheel should copy values from current wheel
		currentPower = !Reverse ? EngineStats.TorqueAtVelo.Evaluate(Kmh) * EngineStats.TorqueMultiplier * Gas
								: EngineStats.ReversePower * Gas;
		
		// With almost no pedal input (sum under 0.1) a fixed 20 holds the car; otherwise torque
		// scales with Brake, e.g. BrakePower 300 at Brake 1 gives 300, split below as 105 front
		// and 225 rear.
		currentBrake = (Gas + Brake) < 0.1f ? 20 : EngineStats.BrakePower * Mathf.Clamp01(Brake);

		maxSteerAngle = EngineStats.SpeedAngle.Evaluate(Kmh);
		
		// Mathf.Sign returns 1 for zero, so a centred input takes this branch. Moving further out
		// is smoothed with Lerp (SteerSpeed 3 at a 0.02 s step closes 6% of the gap each step),
		// while moving back toward centre snaps at once.
		if (Mathf.Sign(Steer) >= 0) {
			if (currentSteer < Steer)
				currentSteer = Mathf.Lerp(currentSteer, Steer, Time.deltaTime * EngineStats.SteerSpeed);
			else
				currentSteer = Steer;
		}
		else {
			if (currentSteer > Steer)
				currentSteer = Mathf.Lerp(currentSteer, Steer, Time.deltaTime * EngineStats.SteerSpeed);
			else
				currentSteer = Steer;
		}
		
		// push data
		Wheels.Fl.wCollider.motorTorque = Wheels.Fr.wCollider.motorTorque = currentPower;
		
		Wheels.Fl.wCollider.brakeTorque = Wheels.Fr.wCollider.brakeTorque = currentBrake * 0.35f;
		Wheels.Rl.wCollider.brakeTorque = Wheels.Rr.wCollider.brakeTorque = currentBrake * 0.75f;
		
		Wheels.Fl.wCollider.steerAngle = Wheels.Fr.wCollider.steerAngle = maxSteerAngle * Mathf.Clamp(currentSteer, -1.0f, 1.0f);
	}
	
	private void antiRollBarCalc ()
	{
		// Travel is the share of suspension distance between wheel centre and ground hit; an
		// airborne wheel keeps 1, treated as fully extended.
		float travelFl = 1.0f, travelFr = 1.0f;
		float travelRl = 1.0f, travelRr = 1.0f;
		
		if (Wheels.Fl.isGrounded)
			travelFl =  (-Wheels.Fl.wCollider.transform.InverseTransformPoint(Wheels.Fl.wHit.point).y - Wheels.Fl.wCollider.radius) / Wheels.Fl.wCollider.suspensionDistance;
		
		if (Wheels.Fr.isGrounded)
			travelFr = (-Wheels.Fr.wCollider.transform.InverseTransformPoint(Wheels.Fr.wHit.point).y - Wheels.Fr.wCollider.radius) / Wheels.Fr.wCollider.suspensionDistance;
		
		// One force from the side-to-side difference pushes the more extended wheel's corner down
		// and the other up; e.g. travel 0.6 and 0.4 with AntiRollBar 5000 gives 1000 N. Only
		// grounded wheels receive it.
		float antiRollForceFront = (travelFl - travelFr) * Wheels.AntiRollBar;
		if (Wheels.Fl.isGrounded)
			rigidbody.AddForceAtPosition(Wheels.Fl.wCollider.transform.up * -antiRollForceFront, Wheels.Fl.wCollider.transform.position);
		 
		if (Wheels.Fr.isGrounded)
			rigidbody.AddForceAtPosition(Wheels.Fr.wCollider.transform.up * antiRollForceFront, Wheels.Fr.wCollider.transform.position);
		
		
		
		if (Wheels.Rl.isGrounded)
			travelRl =  (-Wheels.Rl.wCollider.transform.InverseTransformPoint(Wheels.Rl.wHit.point).y - Wheels.Rl.wCollider.radius) / Wheels.Rl.wCollider.suspensionDistance;
		
		if (Wheels.Rr.isGrounded)
			travelRr = (-Wheels.Rr.wCollider.transform.InverseTransformPoint(Wheels.Rr.wHit.point).y - Wheels.Rr.wCollider.radius) / Wheels.Rr.wCollider.suspensionDistance;
		
		float antiRollForceRear = (travelRl - travelRr) * Wheels.AntiRollBar;
		if (Wheels.Rl.isGrounded)
			rigidbody.AddForceAtPosition(Wheels.Rl.wCollider.transform.up * -antiRollForceRear, Wheels.Rl.wCollider.transform.position);
		 
		if (Wheels.Rr.isGrounded)
			rigidbody.AddForceAtPosition(Wheels.Rr.wCollider.transform.up * antiRollForceRear, Wheels.Rr.wCollider.transform.position);
	}
	
	public void SwitchWheelSuspension (bool state)
	{
		// Assigns only on change; the cached state starts true, so wheels are assumed to start
		// with suspension on.
		if (state != wSuspensionState) {
			Wheels.Fl.usingSuspension = Wheels.Fr.usingSuspension = Wheels.Rl.usingSuspension = Wheels.Rr.usingSuspension = wSuspensionState = state;
		}
	}

	private float velo2Kmh ()
	{
		// Absolute local forward speed in m/s times 3.6; 10 m/s gives 36, and reversing also reads
		// as positive.
		float localZvelo = Mathf.Abs(transform.InverseTransformDirection(rigidbody.velocity).z);
		return localZvelo * 3.6f;
	}

	[System.Serializable]
	public class NpcWheels
	{
		public NpcWheel Fl;
		public NpcWheel Fr;
		public NpcWheel Rl;
		public NpcWheel Rr;
		public float AntiRollBar = 5000.0f;
	}

	[System.Serializable]
	public class NpcStatsCollection
	{
		public AnimationCurve TorqueAtVelo;
		public AnimationCurve SpeedAngle;
		public float BrakePower = 300;
		public float SteerSpeed = 3;
		public float DesteerSpeed = 6;
		public float ReversePower = 300.0f;
		public float TorqueMultiplier = 1.0f;
		public Vector3 CenterOfMass = new Vector3(0, -0.36f, 0);
	}
}
