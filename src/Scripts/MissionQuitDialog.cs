/*
 * Confirmation popup shown before leaving a running mission. Start finds the click manager, sets
 * the caption for the system language and arranges the buttons; arranging also sets ready, so
 * clicks count at once. OnGUI sets respond to 2 for Quit or 1 for Cancel. The owner reads respond
 * and sets allowDestroy, and the dialog then removes itself.
 */
using UnityEngine;

public class MissionQuitDialog : MonoBehaviour 
{
	const string CaptionEN					= "Do you want to quit the mission?";
	const string CaptionDE					= "Möchten Sie die Mission beenden?";
	public GUITexture 		Frame;
	public GUITexture 		Underlay;
	public GUITexture 		Hint;
	public GUITexture		Quit;
	public GUITexture 		Cancel;
	public GUITexture 		Lines;
	public GUIText 			Caption;
	[UnityEngine.HideInInspector]
	public int				respond							= 0;
	[UnityEngine.HideInInspector]
	public bool				allowDestroy					= false;
	bool					ready							= false;
	UiClickManager			cm								= null;

	void Start() 
	{
		if( FindObjectOfType<UiClickManager>() )
		{
			cm = FindObjectOfType<UiClickManager>().GetComponent<UiClickManager>();
		}
		else
		{
			Debug.LogError( "[MissionBrowserDialog]: <UiClickManager> not found. Make sure this component is available anywhere." );
			Destroy( gameObject );
		}

		Caption.text					= gSys.Info.SysLang == "German" ? CaptionDE : CaptionEN;
		arrange();
	}

	void OnGUI()
	{
		if( ready && cm.Clicked )
		{
			if( Quit.HitTest( cm.releasePixel ) )
			{
				respond = 2;
			}
			
			if( Cancel.HitTest( cm.releasePixel ) )
			{
				respond = 1;
			}
		}
		// Destruction waits for the owner, so respond can be read before the object goes away.
		if( ready && respond > 0 && allowDestroy )
		{
			Destroy( gameObject );
		}
	}

	private void arrange()
	{		
		// Uses the same layout factors as MissionBrowserDialog, so both popups place their buttons
		// alike.
		int ScreenX						= Screen.width;
		int ScreenY						= Screen.height;
		float FrameX					= Frame.pixelInset.width;
		float FrameY					= Frame.pixelInset.height;
		Quit.transform.localPosition	= new Vector3( FrameX * 0.26F / ScreenX, 
		                                       FrameY * -0.375F / ScreenY, 12f );
		Cancel.transform.localPosition	= new Vector3( FrameX * -0.26F / ScreenX, 
		                                       FrameY * -0.375F / ScreenY, 12f );
		Caption.transform.localPosition	= new Vector3( FrameX * 0f / ScreenX, 
		                                      FrameY * 0.41F / ScreenY, 12f );
		Hint.transform.localPosition	= new Vector3( FrameX * 0f / ScreenX, 
		                                              FrameY * 0.07F / ScreenY, 12f );
		ready							= true;
	}
}
