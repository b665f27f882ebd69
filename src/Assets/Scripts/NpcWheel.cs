/*
 * Places and spins a wheel's visible model to follow its WheelCollider. Each frame it casts a ray
 * down from the collider centre across the suspension travel plus the radius. On a hit, the model
 * sits one radius above the hit point; otherwise it hangs half the suspension distance below the
 * centre. A spin angle builds up from the collider's rpm, and the model's rotation combines that
 * angle with the steer angle.
 */
using UnityEngine;

[RequireComponent(typeof(WheelCollider))]

public class NpcWheel : MonoBehaviour {
	
	public Transform		Model;
	
	[HideInInspector]
	public WheelCollider	wCollider;
	[HideInInspector]
	public WheelHit			wHit;
	public bool 			isGrounded;
	public bool 			usingSuspension = true;
	
	private RaycastHit 		rHit;
    private float       	fwdAngle;
    private float      		avgSuspensionDist;
    private Transform   	wColliderTransform;
    private Vector3 		center;

    void Start(){
        wCollider = GetComponent<WheelCollider>();
        wColliderTransform = wCollider.transform;
        avgSuspensionDist = (wCollider.suspensionDistance * 0.5f);
    }

    void Update(){
		center = wColliderTransform.TransformPoint(wCollider.center);
		isGrounded = wCollider.GetGroundHit(out wHit);
		
		if(usingSuspension && Physics.Raycast(center, -wColliderTransform.up, out rHit, (wCollider.suspensionDistance + wCollider.radius) * transform.localScale.y)){
			Model.position = rHit.point + (wColliderTransform.up * wCollider.radius * transform.localScale.y);
			float GravisOffset = (-wColliderTransform.InverseTransformPoint(wHit.point).y - wCollider.radius) / wCollider.suspensionDistance;
			
			Debug.DrawLine(wHit.point, wHit.point + wColliderTransform.up * (wHit.force / 8000.0f), GravisOffset <= 0f ? Color.magenta : Color.white);
			Debug.DrawLine(wHit.point, wHit.point - wColliderTransform.forward * wHit.forwardSlip, Color.green);
            Debug.DrawLine(wHit.point, wHit.point - wColliderTransform.right * wHit.sidewaysSlip, Color.red);
		} else {
			Model.position = center - wColliderTransform.up * avgSuspensionDist * transform.localScale.y;
		}
		
		if(fwdAngle > 360000) fwdAngle = 0;
        // rpm times 360 degrees divided by 60 seconds gives the factor 6, in degrees per second.
        // The clamp to ±1500 limits the spin to 9000 degrees per second.
        fwdAngle += Mathf.Clamp(wCollider.rpm, -1500, 1500) * 6 * Time.deltaTime;
		Model.rotation = wColliderTransform.rotation * Quaternion.Euler(fwdAngle, wCollider.steerAngle, wColliderTransform.rotation.z);	
    }
}
