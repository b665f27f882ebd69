/*
 * Scales GUI rectangles by a shared factor, RMS, which other code assigns and RmsRect reads on
 * every call.
 */
using UnityEngine;

public static class gShort {
	
	private static float rms = 0;
	public static float RMS { get { return rms; } set { rms = value; } }
	
	/// <summary>
	/// Computes combined as smallest plus RMS, clamped to 0..2, and multiplies each axis by
	/// combined times (1 + overdrive). For example, smallest 0.5, RMS 0.3 and widthOverdrive 0.1
	/// give combined 0.8, so x and width scale by 0.88.
	/// </summary>
	public static Rect RmsRect(Rect source, float smallest, float widthOverdrive, float heightOverdrive)
	{
		float combined = Mathf.Clamp(smallest + RMS, 0f, 2f);
		return new Rect(source.x * (combined + combined * widthOverdrive), 
						source.y * (combined + combined * heightOverdrive), 
						source.width  * (combined + combined * widthOverdrive), 
						source.height * (combined + combined * heightOverdrive));
	}
}
