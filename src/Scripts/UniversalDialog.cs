/*
 * A dialog built from GUITexture buttons and switches and GUIText info lines. On each click
 * reported by UiClickManager, Update hit-tests the release pixel and stores the matching button's
 * Respond or switch's Id. When respond is positive and allowDestroy is set, the dialog destroys
 * its object. Callers fill the texts with setInfos and show switch states with applySwitch.
 */
using UnityEngine;

public class UniversalDialog : MonoBehaviour 
{
	[System.Serializable]
	public class Button
	{
		public int			Respond;
		public GUITexture	Texture;
	}

	[System.Serializable]
	public class Switch
	{
		public int			Id;
		public GUITexture	StateOn;
		public GUITexture	StateOff;
	}

	public Button[]			Buttons;
	public Switch[]			Switches;
	public GUIText[]		Infos;
	[UnityEngine.HideInInspector]
	public int				respond;
	[UnityEngine.HideInInspector]
	public bool				allowDestroy;
	[UnityEngine.HideInInspector]
	public int				storeValue;
	bool					ready;
	UiClickManager			cm;

	void Start() 
	{
		if( FindObjectOfType<UiClickManager>() )
		{
			cm = FindObjectOfType<UiClickManager>().GetComponent<UiClickManager>();
		}
		else
		{
			// Without a click manager the dialog removes itself.
			Debug.LogError( "[UniversalDialog]: <UiClickManager> not found. Make sure this component is available anywhere." );
			Destroy( gameObject );
		}
		ready = true;
	}

	void Update()
	{
		if( ready && cm.Clicked )
		{
			foreach( Button b in Buttons )
			{
				// A later match overwrites an earlier one, and switches are tested after buttons,
				// so a switch wins at a shared pixel.
				if( b.Texture.HitTest( cm.releasePixel ) )
				{
					respond = b.Respond;
				}
			}

			// a switch answers with its id
			foreach( Switch s in Switches )
			{
				if( s.StateOn.HitTest( cm.releasePixel ) || s.StateOff.HitTest( cm.releasePixel ) )
				{
					respond = s.Id;
				}
			}
		}
		// A respond of 0 means no answer yet; the dialog stays open until both conditions hold.
		if( ready && respond > 0 && allowDestroy )
		{
			Destroy( gameObject );
		}
	}

	public void setInfos( string[] infos )
	{
		// Only as many entries as both arrays hold are copied; any extras are ignored.
		for( int i = 0; i < infos.Length && i < Infos.Length; ++i )
		{
			Infos[i].text = infos[i];
		}
	}

	public void applySwitch( int id, bool on )
	{
		// Every switch with a matching id is updated, showing exactly one of its two textures.
		foreach( Switch s in Switches )
		{
			if( s.Id == id )
			{
				s.StateOn.enabled = on;
				s.StateOff.enabled = !on;
			}
		}
	}
}
