/*
 * Scrolls the renderer's main texture offset along one axis from 0 toward +1 or -1, snapping back
 * to 0 at the end for a looping scroll.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class AnimateUvOffset : MonoBehaviour {
	
	public bool Forward = true;
	public bool Horizontal = true;
	public float Speed = 1f;

	private Material myMat;
	private float target;
	private float current;
	private float timeOffset = 0;
	
	
	void Start () {
		target = Forward ? 1 : -1;
		myMat = renderer.material;
	}
	
	void Update () {
		// Lerp clamps its factor at 1, so the end is reached after 1/Speed seconds; with Speed 2,
		// that is 0.5 s.
		current = Mathf.Lerp(0,target,(Time.time-timeOffset)*Speed);
		if ((Forward && current >= target) || (!Forward && current <= target)) {
			current = 0;
			timeOffset = Time.time;
		}
		
		myMat.mainTextureOffset = new Vector2(Horizontal ? current : 0, !Horizontal ? current : 0);
	}
}
