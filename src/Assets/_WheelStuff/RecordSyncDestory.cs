/*
 * Destroys its own object in the first Update after supervisor is destroyed or if it was never
 * set.
 */
using UnityEngine;

public class RecordSyncDestory : MonoBehaviour 
{
    [HideInInspector]
    public Transform supervisor;

	void Update () {
        if (!supervisor)
        {
            Destroy(gameObject);   
        }
	}
}
