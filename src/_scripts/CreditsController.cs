/*
 * Shows a credits screen whose money display counts up from zero to the player's credits within
 * about a second; the Back button or Escape returns to the main menu through the Loader scene.
 */
using UnityEngine;

public class CreditsController : MonoBehaviour
{

public GUITexture ButtonBack;
public GUIText MoneyField;
public GUIText SeatingField;
private int targetMoney;
private int currentMoney;
private float moneyCountOffset;
private UiClickManager cm;

	void Start()
	{
		cm = GetComponent<UiClickManager>();
		targetMoney = gPlayer.Current.Credits;
		moneyCountOffset = Time.time;
		SeatingField.text = gSys.Info.formattedSeatInfo(Mathf.RoundToInt(SeatingField.fontSize * 0.85f));
	}

	void Update()
	{
		if (currentMoney != targetMoney)
		{
			// Clamped Lerp reaches the target once a second has passed since Start.
			currentMoney = Mathf.RoundToInt(Mathf.Lerp(currentMoney, targetMoney, Time.time - moneyCountOffset));
			MoneyField.text = currentMoney.ToString("N0").Replace(",", ".");
		}
		
		if (cm.Clicked)
		{
			if (ButtonBack.HitTest(cm.releasePixel))
			{
				gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
				gSys.LoadInfo.Picture = 0;
				gSys.LoadInfo.Scene = "Menu_Main";
		
				Application.LoadLevel("Loader");
			}
		}
		
		// click Back
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
			gSys.LoadInfo.Picture = 0;
			gSys.LoadInfo.Scene = "Menu_Main";
		
			Application.LoadLevel("Loader");
		}
		
		
	}
	
}
