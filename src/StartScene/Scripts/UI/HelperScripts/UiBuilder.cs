/*
 * A MonoBehaviour whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class UiBuilder : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
