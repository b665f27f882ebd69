/*
 * Each frame moves the Dome to this object's horizontal position at height zero with identity
 * rotation; removes the component when no Dome is assigned.
 */
using UnityEngine;

public class Environment : MonoBehaviour {

    public Transform Dome;
    [HideInInspector]
    public Transform reference;

    Vector3 pos;
    Quaternion rot;

	void Start () {
        if (!Dome)
            Destroy(this);

        reference = transform;
        rot = Quaternion.identity;
	}

	void Update () {
        pos = new Vector3(reference.position.x, 0.0f, reference.position.z);
        Dome.position = pos;
        Dome.rotation = rot;
	}
}
