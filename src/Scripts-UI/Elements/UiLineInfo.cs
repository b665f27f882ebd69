/*
 * Builds a labelled graphic around the UiTextureBuilder on the same object. Start creates a child
 * GUIText, picks its font size from the screen size mode, and offsets it to sit against the
 * texture's anchored edge. The optional alternative, bar and glow builders get the same pixelInset
 * and deeper z positions. The later methods only change these prepared pieces, so they rely on
 * Start having run.
 */
using UnityEngine;

[RequireComponent(typeof(UiTextureBuilder))]
public class UiLineInfo : MonoBehaviour {
	public UiTextureBuilder AlternativeGraphic, BarEffect, GlowEffect;
	public bool GlowTest;
	public Vector2 GlowExpand;
	public AnimationClip GlowAnimPositive, GlowAnimNegative, GlowAnimLoop;
	public Vector3 GraphicPosition = new Vector3(0.5f, 0.5f, 1);
	public Vector2 OffsetInPercent;
	public string FontName;
	public bool LoadAltAtStart = true;
	public bool AlignTextRight = true;
	public float SizeLD = 1, SizeMD = 1.6f, SizeHD = 2.15f;
	
	private bool hasBar = true, hasAlt, hasGlow, glowCanShot, glowCanLoop;
	private float pivotX, pivotY, texWidth, texHeight, barFullPx, barStaticX, barStaticY, barStaticHeight, timeStamp;
	private GUIText myText;
	private UiTextureBuilder myRef;
	
	void Start(){
		transform.position = new Vector3(GraphicPosition.x, GraphicPosition.y, GraphicPosition.z);
		GameObject g = new GameObject("text");
		g.transform.parent = this.transform;
		g.transform.localPosition = new Vector3(0, 0, GraphicPosition.z+1);
		g.transform.localRotation = Quaternion.identity;
		g.transform.localScale = Vector3.zero;
		myText = g.AddComponent<GUIText>();
		myText.font = Resources.Load<Font>("UI/Fonts/"+FontName);
		
		myRef = this.GetComponent<UiTextureBuilder>();
		texWidth = myRef.width;
		texHeight = myRef.height;
	
		hasAlt = (AlternativeGraphic != null)? true : false;
		hasBar = (BarEffect != null)? true : false;
		hasGlow = (GlowEffect != null)? true : false;
		glowCanShot = (GlowAnimPositive != null)? true : false;
		glowCanLoop = (GlowAnimLoop != null)? true : false;
		
		myText.alignment = (AlignTextRight)? TextAlignment.Right : TextAlignment.Left;
		switch(myText.alignment){
			case TextAlignment.Right: myText.anchor = TextAnchor.MiddleRight; break;
			case TextAlignment.Left: myText.anchor = TextAnchor.MiddleLeft; break;
			default: myText.anchor = TextAnchor.MiddleRight; break;
		}
		
		float s;
		UiTextureBuilder.Capabilities uic = myRef.Capable;
		// Medium screens use SizeMD only when the builder reports LowMedHigh, and HD screens fall
		// back to SizeLD when it reports Low. The size is rounded up, so 1.6 becomes font size 2.
		switch(gSys.Info.SizeMode){
			case ScreenSizes.LD: s = SizeLD; break;
			case ScreenSizes.MD: s = (uic == UiTextureBuilder.Capabilities.LowMedHigh)? SizeMD : SizeLD; break;
			case ScreenSizes.HD: s = (uic == UiTextureBuilder.Capabilities.Low)? SizeLD : SizeHD; break;
			default: s = SizeLD; break;
		}
		myText.fontSize = Mathf.CeilToInt(s);
		
		// pivotX and pivotY move the text to the side of the texture that matches its alignment; a
		// right-aligned label on a left-anchored texture shifts right by the full width. Anchors
		// not listed leave both at zero.
		switch(myRef.AnchorAt){
			case UiTextureBuilder.Anchors.Left: 
				switch(myText.alignment){
					case TextAlignment.Right: pivotX = myRef.width; break;
					case TextAlignment.Left: pivotX = 0; break;
					default: pivotX = 0; break;
				} break;
			case UiTextureBuilder.Anchors.Right: 
				switch(myText.alignment){
					case TextAlignment.Right: pivotX = 0; break;
					case TextAlignment.Left: pivotX = -myRef.width; break;
					default: pivotX = 0; break;
				} break;
			case UiTextureBuilder.Anchors.CenterTop: 
				switch(myText.alignment){
					case TextAlignment.Right: pivotX = myRef.width*0.5f; pivotY = -(myRef.height*0.5f); break;
					case TextAlignment.Left: pivotX = -(myRef.width*0.5f); pivotY = -(myRef.height*0.5f); break;
					default: pivotX = 0; break;
				} break;
			case UiTextureBuilder.Anchors.CenterBottom: 
				switch(myText.alignment){
					case TextAlignment.Right: pivotX = myRef.width*0.5f; pivotY = myRef.height*0.5f; break;
					case TextAlignment.Left: pivotX = -(myRef.width*0.5f); pivotY = myRef.height*0.5f; break;
					default: pivotX = 0; break;
				} break;
		}
		// OffsetInPercent adds a fraction of the texture size, so 0.1 on a 200 px wide texture
		// adds 20 px.
		myText.pixelOffset = new Vector2(pivotX+myRef.width*OffsetInPercent.x, pivotY+myRef.height*OffsetInPercent.y);
		
		if(hasAlt){
			AlternativeGraphic.my.pixelInset = myRef.my.pixelInset;
			// switchGraphic takes whether to show the original, so a LoadAltAtStart of true shows
			// the alternative graphic first.
			switchGraphic(!LoadAltAtStart);
		}
		if(hasBar){
			BarEffect.transform.localPosition = Vector3.forward*2;
			BarEffect.my.pixelInset = myRef.my.pixelInset;
			// The bar's full width and fixed position are stored so that later calls change only
			// its width; it starts empty.
			barFullPx = BarEffect.my.pixelInset.width;
			barStaticX = BarEffect.my.pixelInset.x;
			barStaticY = BarEffect.my.pixelInset.y;
			barStaticHeight = BarEffect.my.pixelInset.height;
			setBarPercentage(0, 0);
		}
		if(hasGlow){
			GlowEffect.transform.localPosition = Vector3.forward*3;
			GlowEffect.my.pixelInset = myRef.my.pixelInset;
			GlowEffect.my.color = Color.clear;
			// Each clip is added under its own name, which the glow methods later use to play it.
			if(glowCanShot || glowCanLoop){
				GlowEffect.gameObject.AddComponent<Animation>();
				GlowEffect.animation.playAutomatically = false;
				if(glowCanShot) GlowEffect.animation.AddClip(GlowAnimPositive, GlowAnimPositive.name);
				if(GlowAnimNegative != null) GlowEffect.animation.AddClip(GlowAnimNegative, GlowAnimNegative.name);
				if(glowCanLoop) GlowEffect.animation.AddClip(GlowAnimLoop, GlowAnimLoop.name);
			}
		}
	}

	public void setText(string message){
		myText.text = message;
	}
	
	public void switchGraphic(bool original){
		myRef.my.enabled = original;
		AlternativeGraphic.my.enabled = !original;
	}
	
	/// <summary>
	/// Values below minTreshold give an empty bar, and Lerp clamps to 0..1. With a 300 px bar, 0.4
	/// gives 120 px and 1.5 gives 300 px.
	/// </summary>
	public void setBarPercentage(float valueZeroToOne, float minTreshold){
		if(hasBar){
			if(valueZeroToOne < minTreshold) valueZeroToOne = 0;
			float w = Mathf.Lerp(0, barFullPx, valueZeroToOne);
			BarEffect.my.pixelInset = new Rect(barStaticX, barStaticY, w, barStaticHeight);
		}
	}
	
	public void glowOncePositive(){
		if(glowCanShot) GlowEffect.animation.Play(GlowAnimPositive.name);
	}
	
	public void glowOnceNegative(){
		// The negative glow also needs the positive clip, because glowCanShot is checked as well.
		if(glowCanShot && GlowAnimNegative != null) GlowEffect.animation.Play(GlowAnimNegative.name);
	}
	
	public void glowLoop(){
		// The loop starts only when it is not already playing, so calling this every frame does
		// not restart it.
		if(glowCanLoop && !GlowEffect.animation.IsPlaying(GlowAnimLoop.name))
			GlowEffect.animation.Play(GlowAnimLoop.name);
	}
	
	public void glowHideImmediate(){
		if(GlowEffect.animation) GlowEffect.animation.Stop();
	}
	
}
