/*
 * Privacy consent screen. When the left mouse button is released over Info, an external privacy
 * page opens in the browser. Over Agree, the screen stores sys_policy_ok as 1 and loads the main
 * menu through the Loader_init scene.
 */
using UnityEngine;

public class PolicyController : MonoBehaviour 
{
	public GUITexture Agree;
	public GUITexture Info;

	void Update () 
	{
		if( Input.GetMouseButtonUp(0) )
		{
			if( Info.HitTest( Input.mousePosition ) )
			{
				Application.OpenURL( "http://www.google.com/intl/en/policies/privacy/partners/" );
			}
			
			if( Agree.HitTest( Input.mousePosition ) )
			{
				PlayerPrefs.SetInt( "sys_policy_ok", 1 );
				gSys.LoadInfo.Scene = "Menu_Main";
				gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
				gSys.LoadInfo.Picture = 0;
				Application.LoadLevel( "Loader_init" );
			}
		}

	}
}
