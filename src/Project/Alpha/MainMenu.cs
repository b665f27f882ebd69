/*
 * Drives the main menu: each frame it counts the credit display toward the player's credits, tints
 * a light-leak material, and reacts to clicks reported by the UiClickManager on the same object. A
 * button either opens a UniversalDialog, whose respond value handleDialogRespond then polls every
 * frame, or writes a caption, background number and scene name into gSys.LoadInfo and loads the
 * Loader scene that reads them. Start also spawns the player's car for display and streams its
 * textures in a coroutine. A three-digit settings string, taken at start and after each toggle,
 * decides whether closing the settings dialog reloads the menu.
 */
using UnityEngine;
using System.Collections;
	
[RequireComponent(typeof(UiClickManager))]
public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Fade state for the light-leak tint: current moves from last to target, then a new target is
	/// drawn from Transition.
	/// </summary>
	[System.Serializable]
	public class LightLeakData
	{
		public Material Mat;
		[HideInInspector] public float offset;
		public Range Transition = new Range() { Min = 0.03f, Max = 0.12f };
		public float Speed = 0.1f;
		[HideInInspector] public float current = 0.06f;
		[HideInInspector] public float target = 0.12f;
		[HideInInspector] public float last = 0.06f;
	}

	/// <summary>
	/// Shared materials and gloss cubemaps that LoadCar and UpdateMaterials fill for the display
	/// car.
	/// </summary>
	[System.Serializable]
	public class DisplayCarData
	{
		public Material MatBody;								// maps body.
		public Material MatWheel;								// maps wheel.
		public Material MatLight;								// maps light.
		public Material MatShadow;
		public Cubemap HighGloss;								// glossiness.
		public Cubemap Gloss;									// glossiness.
		public Cubemap Matte;									// glossiness.
	}

	public string VersionCode;
	
	public GUITexture ButtonStart;
	public GUITexture ButtonSkilltable;
	public GUITexture ButtonGarage;
	public GUITexture ButtonRemoveAds;
	public GUITexture InfoRemoveAds;
	public GUITexture ButtonAbout;
	public GUITexture ButtonSettings;
	public GUITexture ButtonStatistics;
	public GUITexture ButtonMoreGames;
	public GUITexture TipEarnings;
	
	public GUIText MoneyField;
	public GUIText SeatingField;
	public GUIText Version;
	public GUIText TipEarningsText;
	
	public LightLeakData LightLeak;
	public DisplayCarData DisplayCar;
	
	public GameObject LoadingIndicator;
	
	/// <summary>
	/// settingsLast holds the string taken at start and settingsNow the one after the latest
	/// toggle; any difference when the dialog closes triggers a reload.
	/// </summary>
	private string settingsNow;
	private string settingsLast;
	
	/// <summary>
	/// Starts at -1 so the first Update differs from the target and writes the money text.
	/// </summary>
	private int currentMoney = -1;
	private int targetMoney;
	
	private float blendACount;
	private float moneyCountOffset;
	
	/// <summary>
	/// The dialog that is open now, or null; menu button clicks are ignored while it is set.
	/// </summary>
	private UniversalDialog dialog;
	private UiClickManager cm;

	
	void Start ()
	{
		cm = GetComponent<UiClickManager>();
		
		targetMoney = gPlayer.Current.Credits;
		moneyCountOffset = Time.time;
		
		LightLeak.current = 0.06f; 
		LightLeak.target = 0.12f;
		
		settingsLast = settingsNow = translateSettings();

		gPlayer.SetCarSeat(CarName.None);
		LoadCar();
		
		if (gSys.Info.ShowAds == false)
		{
			// A destroyed GUITexture compares equal to null in Unity, which the remove-ads click
			// check relies on.
			Destroy(ButtonRemoveAds.gameObject);
			Destroy(InfoRemoveAds.gameObject);
		}
		
		// Set info text.
		SeatingField.text = gSys.Info.formattedSeatInfo(Mathf.RoundToInt(SeatingField.fontSize*0.85f));
		
		// Copyright with version notice.
		Version.text = "(C) 2015-2016 EXAMPLE GAMES | VERSION "+VersionCode.ToUpper();
	}
	
	
	void Update ()
	{
		// Update cash.
		if (currentMoney != targetMoney)
		{
			// Lerps from the value already shown, with t = seconds since Start, so each step is
			// larger than the last; at t of 1 or more the value equals the target.
			currentMoney = Mathf.RoundToInt(Mathf.Lerp(currentMoney, targetMoney, Time.time - moneyCountOffset));
			// N0 adds thousands grouping and commas become dots, e.g. 1234567 shows as 1.234.567
			// under a culture that groups with commas.
			MoneyField.text = currentMoney.ToString("N0").Replace(",", ".");
		}
		
		// Handle dialog responds.
		if (dialog != null)
			handleDialogRespond();
		
		// Handle click events.
		if (cm.Clicked == true && dialog == null)
		{
			// Mode selector.
			if (ButtonStart.HitTest(cm.releasePixel) == true)
			{
				// The mode dialog answers with respond 2 (endless) or 3 (missions), handled in
				// handleDialogRespond; the earnings tip is shown alongside it.
				dialog = Instantiate(Resources.Load<UniversalDialog>("UI/Dialogs/ModeDialog")) as UniversalDialog;
				showEarningTip(true);
				
				// Popup sound.
				callSound("popup");
			}
			
			// Skill-Table
			if (ButtonSkilltable.HitTest(cm.releasePixel) == true)
			{
				// Button sound.
				callSound("button");
				
				// Each scene change writes caption, background number and scene into
				// gSys.LoadInfo, then loads the Loader scene, whose controller reads them; Picture
				// 1 selects the skill background.
				gSys.LoadInfo.Caption = (gSys.Info.SysLang == "German") ? "SKILL MENÜ" : "SKILL MENU";
				gSys.LoadInfo.Picture = 1;
				gSys.LoadInfo.Scene = "Menu_Skills";
				Application.LoadLevel("Loader");
			}
			
			// Garage
			if (ButtonGarage.HitTest(cm.releasePixel) == true)
			{
				// Button sound.
				callSound("button");
				
				gSys.LoadInfo.Caption = "GARAGE";
				gSys.LoadInfo.Picture = 2;
				gSys.LoadInfo.Scene = "Menu_Garage";
				Application.LoadLevel("Loader");
			}
			
			// Credits
			if (ButtonAbout.HitTest(cm.releasePixel) == true)
			{
				// Button sound.
				callSound("button");
				
				gSys.LoadInfo.Caption = (gSys.Info.SysLang == "German") ? "MITWIRKENDE" : "CREDITS";
				gSys.LoadInfo.Picture = 0;
				gSys.LoadInfo.Scene = "Menu_Credits";
				Application.LoadLevel("Loader");
			}
			
			// Settings 'callback'
			if (ButtonSettings.HitTest(cm.releasePixel) == true)
			{
				// The settings dialog answers with respond 9 to 12; refreshSettings sets its
				// switches from the stored values right away.
				dialog = Instantiate(Resources.Load<UniversalDialog>("UI/Dialogs/Settings")) as UniversalDialog;
				refreshSettings();
				
				// Popup sound.
				callSound("popup");
			}
			
			// Statistics
			if (ButtonStatistics.HitTest(cm.releasePixel) == true)
			{
				// Button sound.
				callSound("button");
				
				gSys.LoadInfo.Caption = (gSys.Info.SysLang == "German") ? "STATISTIKEN" : "STATISTICS";
				gSys.LoadInfo.Picture = 0;
				gSys.LoadInfo.Scene = "Menu_Statistics";
				Application.LoadLevel("Loader");
			}
			
			// Remove advertisment.
			if (ButtonRemoveAds != null
				&& ButtonRemoveAds.HitTest(cm.releasePixel) == true)
			{
				// Popup sound.
				callSound("popup");
				
				// Purchase.
				GoogleIAB.Instance().Purchase("remove_ads", GoogleIAB.PurchaseType.ManagedProduct, "boughtAdR");
			}
			
			// More games.
			if (ButtonMoreGames.HitTest(cm.releasePixel) == true)
			{
				// BackLink 0, 1 or 2 picks the page to open; any other value falls back to the
				// same page as 0.
				switch(gSys.Info.BackLink)
				{
					case 0: Application.OpenURL("http://www.example-games.example"); break;
					case 1: Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Games"); break;
					case 2: Application.OpenURL("http://slideme.org/user/examplegames"); break;
					default: Application.OpenURL("http://www.example-games.example"); break;
				}
			}
		}
		
		// "Android" Back-Key quits.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape is the Android back key; it quits from here even while a dialog is open.
			Application.Quit();
		}
		
		// Do interface FX/animations.
		doFx ();
	}
	
	
	/// <summary>
	/// Lerp clamps t at 1, so current lands exactly on target after 1 / Speed seconds (10 s at
	/// 0.1); the equality test then draws the next target.
	/// </summary>
	private void doFx()
	{
		// Manage lightleak.
		if (LightLeak.current == LightLeak.target)
		{
			LightLeak.last = LightLeak.current;
			LightLeak.target = UnityEngine.Random.Range(LightLeak.Transition.Min, LightLeak.Transition.Max);
			LightLeak.offset = Time.time;
		}
		else
		{
			LightLeak.current = Mathf.Lerp(LightLeak.last, LightLeak.target, (Time.time - LightLeak.offset) * LightLeak.Speed);
		}
		
		// A gray tint with equal RGB parts and a fixed alpha of 0.5.
		LightLeak.Mat.SetColor("_TintColor", new Color(LightLeak.current, LightLeak.current, LightLeak.current, 0.5f));
	}
	
	
	/// <summary>
	/// Respond codes: 1 closes, 2 and 3 start a mode through the loader, and 9 to 12 toggle
	/// settings and are reset to 0 so each acts once; 0 does nothing.
	/// </summary>
	private void handleDialogRespond()
	{
		int i = dialog.respond;
		
		// BACK & CANCEL.
		if (i == 1)
		{
			// Only the mode dialog showed the earnings tip, so only it hides the tip; the match is
			// on the clone name Unity gives instantiated objects.
			if (dialog.name == "ModeDialog(Clone)") {
				showEarningTip(false); }
		
			// Button sound.
			callSound("button");
			
			// The dialog object handles its own removal once allowed; dropping the reference lets
			// menu clicks through again.
			dialog.allowDestroy = true;
			dialog = null;

			// Example: music on, game music off and quality on give "101" at start; toggling
			// quality makes "100", so closing reloads Menu_Main through the loader to apply it.
			if (settingsNow != settingsLast)
			{
				// Reload and apply.
				gSys.LoadInfo.Caption = (gSys.Info.SysLang == "German") ? "ÜBERNEHMEN" : "APPLY SETTINGS";
				gSys.LoadInfo.Picture = 0;
				gSys.LoadInfo.Scene = "Menu_Main";
				Application.LoadLevel("Loader");
			}
		}
		
		// Endless counter.
		if (i == 2)
		{
			// Button sound.
			callSound("button");
			
			// Create endless counter.
			gSys.LoadInfo.Caption = (gSys.Info.SysLang == "German") ? "CENTRAL CITY - ENDLOS" : "CENTRAL CITY - ENDLESS";
			// Picture 4 makes the loader remove menu music instead of keeping it.
			gSys.LoadInfo.Picture = 4;
			gSys.LoadInfo.Scene = "CC_Endless";	
			Application.LoadLevel("Loader");
		}

		// Mission menu.
		if (i == 3)
		{
			// Button sound.
			callSound("button");
			
			// Create mission browser.
			gSys.LoadInfo.Caption = (gSys.Info.SysLang == "German") ? "MISSIONSMENÜ" : "MISSION BROWSER";
			// Picture 3 keeps menu music and uses the mission browser background.
			gSys.LoadInfo.Picture = 3;
			gSys.LoadInfo.Scene = "Menu_Missions";	
			Application.LoadLevel("Loader");
		}
		
		// TOGGLE MENU MUSIC.
		if (i == 9)
		{
			// Button sound.
			callSound("button");
			
			// s is the old value, so switchMusic mutes exactly when music was on and is now off.
			bool s = gSys.Info.MenuMusic;
			gSys.Info.MenuMusic = !s;
			
			// Refresh.
			switchMusic(s);
			refreshSettings();
			dialog.respond = 0;
		}
		
		// TOGGLE MISSION MUSIC.
		if (i == 10)
		{
			// Button sound.
			callSound("button");
			
			bool s = gSys.Info.GameMusic;
			gSys.Info.GameMusic = !s;
			
			// Refresh.
			refreshSettings();
			dialog.respond = 0;
		}
		
		// TOGGLE QUALITY
		if (i == 11 || i == 12)
		{
			// Button sound.
			callSound("button");
			
			// Switches 11 and 12 both flip the single quality flag; refreshSettings shows them as
			// opposites.
			gSys.Info.Quality = !gSys.Info.Quality;
			
			// Refresh.
			refreshSettings();
			dialog.respond = 0;
		}
	}


	private void LoadCar()
	{
		// An empty loadingName means no display model, so only the loading indicator is shown.
		var name = gCarReg.CarsByName[gPlayer.Current.Car].loadingName;
		if (name != string.Empty)
		{
			// Clear textures/cache.
			DisplayCar.MatLight.mainTexture = DisplayCar.MatShadow.mainTexture = DisplayCar.MatWheel.mainTexture = DisplayCar.MatBody.mainTexture = null;
			
			// Create car.
			var car = Instantiate(Resources.Load<GameObject>("PlayerMenu/"+name), Vector3.zero, Quaternion.identity) as GameObject;
			car.transform.position = Vector3.zero;
			// Placed at the origin and turned 62 degrees about the vertical axis.
			car.transform.rotation = Quaternion.Euler(new Vector3(0, 62, 0));
			car.name = name;
			
			// Load texture.
			StartCoroutine(UpdateMaterials(name, car.GetComponent<GarageCar>()));
		}
		else
			Instantiate(LoadingIndicator, new Vector3(0.78f, 0.32f, 0), Quaternion.identity);
	}
	
	
	/// <summary>
	/// Sets the body cubemap by the car's shading type, then loads the body, wheel and alpha
	/// textures one after another, polling each request once per frame; the alpha map serves both
	/// shadow and light. AwakeNow is called only after all three are assigned. LoadCar clears the
	/// materials first, so the previous car's maps do not show in the meantime.
	/// </summary>
	IEnumerator UpdateMaterials(string name, GarageCar car)
	{
		// Setup loading icon.
		var loadIcon = Instantiate(LoadingIndicator, new Vector3(0.78f, 0.32f, 0), Quaternion.identity);

		// Set cube.
		DisplayCar.MatBody.SetTexture("_Cube", (car.Shade == GarageCar.ShadingTypes.HighGloss) ? DisplayCar.HighGloss 
			: (car.Shade == GarageCar.ShadingTypes.Gloss) ? DisplayCar.Gloss : DisplayCar.Matte);

		// Load texture.
		ResourceRequest requestBodyMap = Resources.LoadAsync<Texture>("PlayerTex/"+name);
		while (requestBodyMap.isDone == false) { yield return 0; }
		DisplayCar.MatBody.mainTexture = requestBodyMap.asset as Texture;
		
		// Load wheel.
		ResourceRequest requestWheelMap = Resources.LoadAsync<Texture>("PlayerTex/"+name+"_wheel");
		while (requestWheelMap.isDone == false) { yield return 0; }
		DisplayCar.MatWheel.mainTexture = requestWheelMap.asset as Texture;
		
		// Load shadow.
		ResourceRequest requestAlphaMap = Resources.LoadAsync<Texture>("PlayerTex/"+name+"_alpha");
		while (requestAlphaMap.isDone == false) { yield return 0; }
		DisplayCar.MatShadow.mainTexture = DisplayCar.MatLight.mainTexture = requestAlphaMap.asset as Texture;

		// Destroy loading icon.
		Destroy(loadIcon);
		
		car.AwakeNow();
	}
	
	
	/// <summary>
	/// Finds the persistent menu audio object on each call; with none present, no sound plays, and
	/// unknown types do nothing.
	/// </summary>
	private void callSound(string type)
	{
		MenuAudioControl maud = null;
		if (FindObjectOfType<MenuAudioControl>())
			maud = FindObjectOfType<MenuAudioControl>().GetComponent<MenuAudioControl>();
			
		if (maud != null)
		{
			if (type == "button") maud.sfxButton();
			if (type == "popup") maud.sfxPopup();
		}
	}
	
	
	/// <summary>
	/// A state of true mutes the music; nothing happens if no menu audio object exists.
	/// </summary>
	private void switchMusic(bool state)
	{
		MenuAudioControl maud = null;
		if (FindObjectOfType<MenuAudioControl>())
		{
			maud = FindObjectOfType<MenuAudioControl>().GetComponent<MenuAudioControl>();
			maud.muteMusic(state);
		}
	}
	
	
	/// <summary>
	/// Needs dialog to be the settings dialog; updates its switches and then the settings snapshot.
	/// </summary>
	private void refreshSettings()
	{
		// Toggles.
		dialog.applySwitch(9, gSys.Info.MenuMusic);
		dialog.applySwitch(10, gSys.Info.GameMusic);
		dialog.applySwitch(11, !gSys.Info.Quality);
		dialog.applySwitch(12, gSys.Info.Quality);
		
		// Translated.
		settingsNow = translateSettings();
	}
	
	
	private string translateSettings()
	{
		// One digit per setting, in the order menu music, game music, quality.
		return (gSys.Info.MenuMusic == true ? 1 : 0).ToString() + (gSys.Info.GameMusic == true ? 1 : 0).ToString() + (gSys.Info.Quality == true ? 1 : 0);
	}
	
	
	private void showEarningTip(bool on)
	{
		if (on == true)
		{
			// The text offset depends on screen size: HD, MD, or the smallest offset for any other
			// size.
			TipEarningsText.pixelOffset = new Vector2(0, (gSys.Info.SizeMode == ScreenSizes.HD) ? -2.15f : (gSys.Info.SizeMode == ScreenSizes.MD) ? -1.6f : -1.0f);
			// Sums level times factor over three skills, using passive levels for two of them;
			// e.g. levels 2, 1 and 3 with a factor of 5 each give 30, shown as +30%.
			var skill = gSkillReg.GetPassiveSkillLevel(SkillNames.WorkBenefit) * gSkillReg.Skills[SkillNames.WorkBenefit].Factor;
			skill += gSkillReg.GetSkillLevel(SkillNames.Bargainer) * gSkillReg.Skills[SkillNames.Bargainer].Factor;
			skill += gSkillReg.GetPassiveSkillLevel(SkillNames.OwnersBenefit) * gSkillReg.Skills[SkillNames.OwnersBenefit].Factor;
			TipEarningsText.text = (gSys.Info.SysLang == "German") 
				? "ENDLOS-MODUS GEWINN +" +Mathf.RoundToInt(skill) +"% (STEIGERE DEN GEWINN DURCH MISSIONEN)"
				: "ENDLESS MODE EARNINGS +" +Mathf.RoundToInt(skill) +"% (COMPLETE MISSION TO GET MORE)";
			TipEarnings.GetComponent<UiFade>().FadeIn();
			TipEarningsText.GetComponent<UiFade>().FadeIn();
		}
		else
		{
			TipEarnings.GetComponent<UiFade>().FadeOut();
			TipEarningsText.GetComponent<UiFade>().FadeOut();
		}
	}
}
