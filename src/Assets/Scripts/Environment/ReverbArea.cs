/*
 * Keeps the list of reverb areas on the "Supervisor" object's GamePlayHandler in step with the
 * player's collider: an area is added once when the collider enters its trigger box, and removed
 * (followed by cleanUpAreas) when it leaves.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ReverbArea : MonoBehaviour {

    public float fac = 1;

    GamePlayHandler gp;

	void Start () {
        gp = GameObject.Find("Supervisor").GetComponent<GamePlayHandler>();
	}

    void OnTriggerEnter(Collider info)
    {
        if (info.tag == "PlayerCollider" && !gp.RevAreas.Contains(this))
            gp.RevAreas.Add(this);
    }

    void OnTriggerExit(Collider info)
    {
        if (info.tag == "PlayerCollider")
        {
            gp.RevAreas.Remove(this);
            gp.cleanUpAreas();
        }
    }
}
