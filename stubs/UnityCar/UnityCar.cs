// Stand-in for the UnityCar vehicle-physics plug-in: a small working replacement written from the
// game's calls only. The controller turns input into throttle, brake and steering, each moving there
// over its time, so what the game writes into them holds; the drivetrain turns throttle into torque,
// rpm and speed through its gears and gives the car's body that speed along its forward, turning it
// by its steering, the less the faster; the wheels report ground contact, their speed and the slip
// that the brake gives them.
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
	public enum Control { Axis, Mobile }
	public Control controller = Control.Axis;
}

public class CarController : MonoBehaviour
{
	public float throttle, brake, steering, steerInput, clutchInput, handbrakeInput;
	public float brakesTime = 0.5f, steerTime = 0.3f;
	const float throttleTime = 0.5f;
	public bool accelKey, brakeKey;

	// -1..1 forward/back and -1..1 left/right as the player gives them
	protected virtual void ReadInput(out float drive, out float steer) { drive = 0; steer = 0; }

	void FixedUpdate()
	{
		float drive, steer;
		ReadInput(out drive, out steer);
		accelKey = drive > 0;
		brakeKey = drive < 0;
		steerInput = steer;
		float dt = Time.deltaTime;
		throttle = Mathf.Clamp01(throttle + Mathf.Clamp(Mathf.Max(drive, 0) - throttle, -dt / throttleTime, dt / throttleTime));
		brake = Mathf.Clamp01(brake + (brakeKey ? 1 : -1) * dt / Mathf.Max(brakesTime, 0.01f));
		steering = Mathf.Clamp(steering + Mathf.Clamp(steerInput - steering, -dt / steerTime, dt / steerTime), -1f, 1f);
		clutchInput = Mathf.Max(0, clutchInput - dt);
		handbrakeInput = Mathf.Max(0, handbrakeInput - dt);
	}
}

public class AxisCarController : CarController
{
	protected override void ReadInput(out float drive, out float steer)
	{
		drive = Input.GetAxis("Vertical");
		steer = Input.GetAxis("Horizontal");
	}
}

// the touch screen's controller: drives on by itself; its brake slider holds the brake
public class MobileCarController : CarController
{
	bool brakeHeld;

	public void switchBrake(bool on) { brakeHeld = on; }

	protected override void ReadInput(out float drive, out float steer)
	{
		drive = brakeHeld ? -1f : 1f;
		steer = Input.GetAxis("Horizontal");
	}
}

public class Drivetrain : MonoBehaviour
{
	// gear 0 is reverse, 1 neutral, 2 and up forward
	public float[] gearRatios = { -2.9f, 0f, 2.66f, 1.78f, 1.3f, 1f, 0.74f };
	public float finalDriveRatio = 3.4f, wheelRadius = 0.34f, mass = 1200f, maxSteerAngle = 30f, wheelBase = 2.6f;
	public float minRPM = 1000, maxRPM = 6500, engageRPM = 1500, disengageRPM = 800, shiftUpRPM = 5500, shiftDownRPM = 2500;
	public float maxTorque = 250f, torque, rpm, throttle, velo;
	public int gear = 1;

	void FixedUpdate()
	{
		CarController control = GetComponent<CarController>();
		if (!control) return;
		float dt = Time.deltaTime;
		velo = Vector3.Dot(rigidbody.velocity, transform.forward); // what the body kept of it, after a crash
		if (gear == 1 && control.accelKey) gear = 2;
		if (control.brakeKey && velo < 0.5f && gear != 0) gear = 0;
		if (gear == 0 && control.accelKey && velo > -0.5f) gear = 2;

		float ratio = gearRatios[Mathf.Clamp(gear, 0, gearRatios.Length - 1)] * finalDriveRatio;
		throttle = gear == 0 ? control.brake : control.throttle * (1 - control.clutchInput);
		float brake = gear == 0 ? (control.accelKey ? 1 : 0) : control.brake; // the pedal against the way it rolls brakes
		rpm = Mathf.Clamp(Mathf.Abs(velo) / (2 * (float)System.Math.PI * wheelRadius) * 60f * Mathf.Abs(ratio), minRPM, maxRPM);
		torque = throttle * maxTorque * (rpm < maxRPM ? 1f : 0f);

		float force = torque * ratio / wheelRadius;
		float resist = (0.4f + 0.0015f * velo * velo) * Mathf.Sign(velo) * (Mathf.Abs(velo) > 0.01f ? 1 : 0);
		velo += (force / mass - resist) * dt;
		float braking = (brake * 9f + control.handbrakeInput * 6f) * dt;
		velo = Mathf.Abs(velo) <= braking ? 0 : velo - Mathf.Sign(velo) * braking;

		if (gear >= 2 && rpm > shiftUpRPM && gear < gearRatios.Length - 1) gear++;
		else if (gear > 2 && rpm < shiftDownRPM) gear--;

		float angle = control.steering * maxSteerAngle * 2f / (2f + Mathf.Abs(velo)); // less lock the faster
		float yaw = velo * (float)(System.Math.Tan(angle * System.Math.PI / 180) / wheelBase * 180 / System.Math.PI) * dt;
		transform.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * transform.rotation;
		rigidbody.velocity = transform.forward * velo;
	}
}

[System.Serializable]
public class Axle
{
	public Wheel leftWheel, rightWheel;
}

public class Axles : MonoBehaviour
{
	public Axle frontAxle, rearAxle;
	public Wheel[] allWheels;
}

public class Wheel : MonoBehaviour
{
	public float radius = 0.34f, suspensionTravel = 0.2f;
	public bool onGroundDown;
	public float wheelTireVelo, slipVelo;

	void FixedUpdate()
	{
		onGroundDown = Physics.Raycast(transform.position, -transform.up, radius + suspensionTravel);
		Transform t = transform;
		while (t != null && !t.GetComponent<Drivetrain>()) t = t.parent;
		Drivetrain drivetrain = t != null ? t.GetComponent<Drivetrain>() : null;
		wheelTireVelo = drivetrain ? drivetrain.velo : 0;
		// what the brake takes from the tyre's speed slips on the road (in reverse the pedal is the throttle)
		slipVelo = drivetrain && drivetrain.gear != 0 ? Mathf.Abs(wheelTireVelo) * drivetrain.GetComponent<CarController>().brake : 0;
	}
}
