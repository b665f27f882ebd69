/*
 * Each frame reads the shared loudness value gShort.RMS and, for each enabled group, adds a
 * per-channel amount evaluated from it to a base colour, scale or local position. Colour goes to
 * the material's _TintColor property. Scale and position bases are captured once in Start, so
 * offsets replace each other frame to frame instead of accumulating.
 */
using UnityEngine;

public class GlowPointAnimator : MonoBehaviour {
	/// <summary>
	/// One range per channel: RX, GY and BZ serve as x, y and z for scale and position, while Alpha
	/// is read only for colour.
	/// </summary>
	[System.Serializable]
	public class RangeData {
		public Range RX = new Range(){Max = 0.5f};
		public Range GY = new Range(){Max = 0.5f};
		public Range BZ = new Range(){Max = 0.5f};
		public Range Alpha = new Range(){Max = 0.5f};
	}
	public RangeData ColorVariance;
	
	public bool UsingColorVariance = true;
	public Color ColorOriginal = new Color(0.5f,0.5f,0.5f,0.5f);
	
	public bool UsingScaleVariance;
	public RangeData ScaleVariance;
	private Vector3 scaleOriginal;
	
	public bool UsingPositionVariance;
	public RangeData PositionVariance;
	private Vector3 posOriginal;
	
	void Start() {
		scaleOriginal = transform.localScale;
		posOriginal = transform.localPosition;
	}
	
	void Update () {
		float rms = gShort.RMS;
		
		if (UsingColorVariance) {
			// The colour base is the ColorOriginal field, not read from the material, so the
			// inspector value sets the resting tint.
			Color projectedColor = new Color(
				ColorOriginal.r+ColorVariance.RX.Evaluate01(rms),
				ColorOriginal.g+ColorVariance.GY.Evaluate01(rms),
				ColorOriginal.b+ColorVariance.BZ.Evaluate01(rms),
				ColorOriginal.a+ColorVariance.Alpha.Evaluate01(rms)
			);
			renderer.material.SetColor("_TintColor", projectedColor);		
		}
		
		if (UsingScaleVariance) {
			Vector3 projectedScale = new Vector3(
				scaleOriginal.x+ScaleVariance.RX.Evaluate01(rms),
				scaleOriginal.y+ScaleVariance.GY.Evaluate01(rms),
				scaleOriginal.z+ScaleVariance.BZ.Evaluate01(rms)
			);
			transform.localScale = projectedScale;
		}
		
		if (UsingPositionVariance) {
			Vector3 projectedPos = new Vector3(
				posOriginal.x+PositionVariance.RX.Evaluate01(rms),
				posOriginal.y+PositionVariance.GY.Evaluate01(rms),
				posOriginal.z+PositionVariance.BZ.Evaluate01(rms)
			);
			transform.localPosition = projectedPos;
		}
	}
}
