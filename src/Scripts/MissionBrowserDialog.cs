/*
 * Confirmation popup for a clicked mission, created by MissionBrowser, which calls setInfos right
 * after instantiating it. setInfos sets the hint text, then prepair destroys the parts that don't
 * belong to the dialog type and picks the action button, line and reason. arrange then lays out
 * what remains and starts blendIn. Update accepts clicks only after that animation and writes them
 * to respond. The object destroys itself once the owner sets allowDestroy.
 */
using UnityEngine;
using System.Collections;

public class MissionBrowserDialog : MonoBehaviour 
{
	/// <summary>
	/// BonusMatch and BonusMismatch offer Play; CategoryMismatch offers Garage instead.
	/// </summary>
	public enum Types
	{
		BonusMatch,
		BonusMismatch,
		CategoryMismatch
	}
	
	[UnityEngine.HideInInspector]
	public Types		Type;
	public GUITexture 	Frame;
	public GUITexture 	Underlay;
	public GUITexture 	HintCar;
	public GUITexture 	HintCarBonus;
	public GUITexture 	HintCategory;
	public GUITexture	Play;
	public GUITexture	Garage;
	public GUITexture 	Cancel;
	public GUITexture[]	Lines;
	public GUITexture[] Reasons;
	public GUIText 		Caption;
	public GUIText 		hintCaption;
	/// <summary>
	/// Stays 0 until answered; afterwards 1 means Cancel, 2 Play and 3 Garage. MissionBrowser reads
	/// it each frame.
	/// </summary>
	[UnityEngine.HideInInspector]
	public int          respond;
	/// <summary>
	/// Set by the owner after it reads respond; destruction needs both this flag and a non-zero
	/// respond.
	/// </summary>
	[UnityEngine.HideInInspector]
	public bool			allowDestroy;
	/// <summary>
	/// Stays false until blendIn finishes, so clicks during the animation are ignored.
	/// </summary>
	bool				ready;
	const string		CaptionPlayEN       = "Do you want to start the mission?";
	const string		CaptionPlayDE       = "Möchten Sie die Mission starten?";
	const string		CaptionUnableEN     = "You can not start this mission.";
	const string		CaptionUnableDE     = "Mission nicht spielbar.";
	GUITexture			line;
	GUITexture			reason;
	GUITexture			button;
	UiClickManager		cm;

	void Start() 
	{
		// Without a click manager the dialog removes itself, because Update reads cm.
		if( FindObjectOfType<UiClickManager>() )
		{
			cm = FindObjectOfType<UiClickManager>().GetComponent<UiClickManager>();
		}
		else
		{
			Debug.LogError( "[MissionBrowserDialog]: <UiClickManager> not found. Make sure this component is available anywhere." );
			Destroy( gameObject );
		}
	}

	void Update()
	{
		if( ready && cm.Clicked )
		{
			if( button.HitTest( cm.releasePixel ) )
			{
				// The single action button answers 3 for the garage or 2 for play. Cancel is
				// tested afterwards, so it wins if both areas are hit.
				respond = Type == Types.CategoryMismatch ? 3 : 2;
			}

			if( Cancel.HitTest( cm.releasePixel ) )
			{
				respond = 1;
			}
		}
		if( ready && respond > 0 && allowDestroy )
		{
			Destroy( gameObject );
		}
	}

	public void setInfos( string carsName, Types type, CarCategory cat )
	{
		// A category mismatch shows the required category's name; otherwise the car's name is
		// shown. Both are upper-cased.
		if( type == Types.CategoryMismatch )
		{
			hintCaption.text = cat.ToString().ToUpper();
		}
		else
		{
			hintCaption.text = carsName.ToUpper();
		}
		
		Type = type;
		// prepair must run before arrange, which positions the button and reason that prepair
		// chooses.
		prepair();
		arrange();
	}

	private IEnumerator blendIn( Rect reflect )
	{
		// The frame collapses to an empty rect, waits 0.5 s, then animates for 0.5 s (lerp =
		// elapsed * 2). Its height grows from 0 and its y moves from -y to y of the saved rect.
		// Lerp clamps t, so the last step sets the full rect.
		Frame.pixelInset = new Rect();
		
		yield return new WaitForSeconds(0.5f);
		
		float timeStamp = Time.time;
		float lerp = 0f;
		while( lerp < 1f )
		{
			lerp = ( Time.time - timeStamp ) * 2f;
			Frame.pixelInset = new Rect( reflect.x, 
			                            Mathf.Lerp( -reflect.y, reflect.y, lerp ), 
			                            reflect.width, 
			                            Mathf.Lerp( 0f, reflect.height, lerp ) );
			yield return new WaitForEndOfFrame();
		}

		ready = true;
	}

	private void arrange()
	{
		// Offsets are fractions of the frame's pixel size, converted to viewport units. A 400 px
		// wide frame on an 800 px screen puts the button 400 * 0.26 / 800 = 0.13 to the right.
		int ScreenX = Screen.width;
		int ScreenY = Screen.height;
		float FrameX = Frame.pixelInset.width;
		float FrameY = Frame.pixelInset.height;
		button.transform.localPosition = new Vector3( FrameX * 0.26F / ScreenX, 
		                                             FrameY * -0.375F / ScreenY, 
		                                             12f );
		Cancel.transform.localPosition = new Vector3( FrameX * -0.26F / ScreenX, 
		                                             FrameY * -0.375F / ScreenY, 
		                                             12f );
		Caption.transform.localPosition = new Vector3( FrameX * 0f / ScreenX, 
		                                              FrameY * 0.41F / ScreenY, 
		                                              12f );
		
		Vector3 VHintCommon				= new Vector3( FrameX * 0f / ScreenX, FrameY * 0.22f / ScreenY, 12f );
		
		// Hints destroyed by prepair are null here and are skipped.
		if( HintCar )
			HintCar.transform.localPosition = VHintCommon;
		if( HintCarBonus )
			HintCarBonus.transform.localPosition = VHintCommon;
		if( HintCategory )
			HintCategory.transform.localPosition = VHintCommon;
		
		hintCaption.transform.localPosition = new Vector3( FrameX * 0f / ScreenX, 
		                                                  FrameY * 0.12F / ScreenY, 
		                                                  12f );
		reason.transform.localPosition = new Vector3( FrameX * 0f / ScreenX, 
		                                             FrameY * -0.1F / ScreenY, 
		                                             12f );

		StartCoroutine( blendIn( Frame.pixelInset ) );
	}

	private void prepair()
	{
		bool German							= gSys.Info.SysLang == "German";
		// Each type keeps one action button, one hint, one Lines entry and one Reasons entry.
		// BonusMatch keeps Play, HintCar, Lines[1] and Reasons[0]. BonusMismatch keeps Play,
		// HintCarBonus, Lines[2] and Reasons[1]. CategoryMismatch keeps Garage, HintCategory,
		// Lines[0] and Reasons[2]. arrange uses reason, so Reasons must contain the kept index.
		switch( Type )
		{
		case Types.BonusMatch:
			Destroy( Garage.gameObject );
			Garage							= null;
			Destroy( HintCarBonus.gameObject );
			HintCarBonus					= null;
			Destroy( HintCategory.gameObject );
			HintCategory					= null;
			button							= Play;
			
			for( int i=0,IM=Lines.Length; i<IM; ++i )
			{
				if( i != 1 )
				{
					Destroy( Lines[i].gameObject );
					Lines[i]				= null;
				}
				else
				{
					line					= Lines[i];
				}
			}
			
			for( int i=0, IM=Reasons.Length; i<IM ; ++i )
			{
				if( i != 0 )
				{
					Destroy( Reasons[i].gameObject );
					Reasons[i]				= null;
				}
				else
				{
					reason					= Reasons[i];
				}
			}

			Caption.text					= German ? CaptionPlayDE : CaptionPlayEN;
			break;
		case Types.BonusMismatch:
			Destroy( Garage.gameObject );
			Garage							= null;
			Destroy( HintCar.gameObject );
			HintCar							= null;
			Destroy( HintCategory.gameObject );
			HintCategory					= null;
			button							= Play;
			
			for( int i=0,IM=Lines.Length; i<IM; ++i ) 
			{
				if( i != 2 )
				{
					Destroy( Lines[i].gameObject );
					Lines[i]				= null;
				}
				else
				{
					line					= Lines[i];
				}
			}
			
			for( int i=0, IM=Reasons.Length; i<IM ; ++i )
			{
				if( i != 1 )
				{
					Destroy( Reasons[i].gameObject );
					Reasons[i]				= null;
				}
				else
				{
					reason					= Reasons[i];
				}
			}

			Caption.text					= German ? CaptionPlayDE : CaptionPlayEN;
			break;
		case Types.CategoryMismatch:
			Destroy( Play.gameObject );
			Play							= null;
			Destroy( HintCar.gameObject );
			HintCar							= null;
			Destroy( HintCarBonus.gameObject );
			HintCarBonus					= null;
			button							= Garage;
			
			for( int i=0,IM=Lines.Length; i<IM; ++i ) 
			{
				if( i != 0 )
				{
					Destroy( Lines[i].gameObject );
					Lines[i]				= null;
				}
				else
				{
					line					= Lines[i];
				}
			}
			
			for( int i=0, IM=Reasons.Length; i<IM ; ++i )
			{
				if( i != 2 )
				{
					Destroy( Reasons[i].gameObject );
					Reasons[i]				= null;
				}
				else
				{
					reason					= Reasons[i];
				}
			}

			Caption.text					= German ? CaptionUnableDE : CaptionUnableEN;
			break;
		}
	}
}
