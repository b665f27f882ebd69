/*
 * Builds the GUITexture on Awake. It picks the art for the screen's size mode where Capable allows
 * it, scales width and height by that mode's factor, and sets the pixel inset so that the anchor
 * point sits at the object's position.
 */
using UnityEngine;

public class UiTextureBuilder : MonoBehaviour {
	public enum Capabilities {Low, LowMedHigh, LowHigh}
	public enum Anchors {Left, Right, CenterTop, CenterBottom}
	public Capabilities Capable;
	public Anchors AnchorAt;
	public Texture TextureLD, TextureMD, TextureHD;
	public float width, height;
	[HideInInspector] public GUITexture my;
	
	// sets the texture up at the size mode's resolution (size factors as UiLineInfo's)
	void Awake(){
		my = (GetComponent<GUITexture>())? GetComponent<GUITexture>() : gameObject.AddComponent<GUITexture>();
		float s = 1;
		my.texture = TextureLD;
		switch(gSys.Info.SizeMode){
			case ScreenSizes.MD: if(Capable == Capabilities.LowMedHigh){ s = 1.6f; my.texture = TextureMD; } break;
			// In HD, any capability other than Low gets the HD art and a factor of 2.15, so 100 by
			// 40 becomes 215 by 86. MD needs LowMedHigh for 1.6; otherwise the LD art stays at a
			// scale of 1.
			case ScreenSizes.HD: if(Capable != Capabilities.Low){ s = 2.15f; my.texture = TextureHD; } break;
		}
		width *= s;
		height *= s;
		switch(AnchorAt){
			// The inset is relative to the object's screen point. Left centres the texture
			// vertically and extends it rightwards, so 215 by 86 gives an inset of (0, -43, 215,
			// 86).
			case Anchors.Left: my.pixelInset = new Rect(0, -height*0.5f, width, height); break;
			case Anchors.Right: my.pixelInset = new Rect(-width, -height*0.5f, width, height); break;
			case Anchors.CenterTop: my.pixelInset = new Rect(-width*0.5f, -height, width, height); break;
			case Anchors.CenterBottom: my.pixelInset = new Rect(-width*0.5f, 0, width, height); break;
		}
	}
}
