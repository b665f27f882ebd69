/*
 * Builds and runs the scrollable mission list of the menu scene, and launches the chosen mission.
 * Start either generates and saves a fresh mission for every slot through gMissionReg, or rebuilds
 * the list from the saved slots. It then sizes the scroll range from the row height. Each Update
 * scrolls the list and opens a MissionBrowserDialog when a field is clicked. It then reacts to the
 * dialog's respond value by loading the mission, loading the garage or closing the dialog. The
 * fields from targetSlot to relatedSkill hold the clicked slot until the dialog answers, and are
 * copied into gSys.Cached on launch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UiClickManager))]
public class MissionBrowser : MonoBehaviour
{
	/// <summary>
	/// Result holder for generatePlayableMission: the picked mission, its index in
	/// gMissionReg.Missions and the owned category it is forced to use.
	/// </summary>
	[System.Serializable]
	public class PlayableRandomMissionData
	{
		public int					index;
		public MissionProperties	data;
		public CarCategory 			forceCat;
	}

	/// <summary>
	/// Forces Start to generate new missions even when gMissionReg.ShouldReGenerate returns false.
	/// </summary>
	public bool						RegenerateOnStartUp			= false;
	public GUITexture				ButtonBack;
	public GUIText					MoneyField;
	public GUIText					SeatField;
	/// <summary>
	/// Every row in display order, including empty padding rows and done rows; scrollingList
	/// positions them by their list index.
	/// </summary>
	[UnityEngine.HideInInspector]
	public List<Transform>			ScrollList					= new List<Transform>();
	/// <summary>
	/// Only the clickable mission rows; Update hit-tests these, so done and empty rows can't be
	/// selected.
	/// </summary>
	[UnityEngine.HideInInspector]
	public List<MissionBrowserField> Fields						= new List<MissionBrowserField>();
	bool							dialogActive				= false;
	/// <summary>
	/// The MoneyField count runs from currentMoney, which starts at 0, up to targetMoney, which is
	/// set once in Start.
	/// </summary>
	int								targetMoney					= 0;
	int								currentMoney				= 0;
	int								targetSlot					= 0;
	int								targetRarity				= 0;
	float							moneyCountOffset			= 0;
	CarName							SeatCar						= CarName.None;
	CarName							bonusCarName				= CarName.None;
	SkillNames						relatedSkill				= SkillNames.NONE;
	CarCategory						SeatCat						= CarCategory.Common;
	MissionProperties				targetMission				= null;
	MissionBrowserDialog			dialog						= null;
	UiClickManager					cm							= null;

	/// <summary>
	/// Reused for each pick, so its values are only valid right after generatePlayableMission.
	/// </summary>
	readonly PlayableRandomMissionData pMissionData				= new PlayableRandomMissionData();

	/// <summary>
	/// Parallel lists filled by scanCapableMissions, where entry n of each describes one (mission,
	/// owned category) pair. A mission allowed for two owned categories appears twice and is picked
	/// more often.
	/// </summary>
	readonly List<MissionProperties> capableMissions			= new List<MissionProperties>();
	readonly List<int>				capableMissionsIndex		= new List<int>();
	readonly List<CarCategory>		capableMissionsCat			= new List<CarCategory>();
	/// <summary>
	/// When true, Start runs scanCapableMissions and the first slots are limited to missions
	/// playable with an owned category.
	/// </summary>
	bool							requiresCapableCheck		= true;

	/// <summary>
	/// Viewport y of the first row, with each later row one scrollElementSpace lower; Start
	/// replaces all three initial values.
	/// </summary>
	float							scrollListAnchor			= 0.75f;
	float							scrollElementSpace			= 0.225f;
	Range							scrollListRange				= new Range(){ Min = 0.75f, Max = 1.38f };

	/// --------------------------------------------------------------------------------
	/// Unity3D Event Functions
	/// --------------------------------------------------------------------------------

	void Start()
	{
		cm = (UiClickManager)GetComponent(typeof(UiClickManager));
		SeatField.text = gSys.Info.formattedSeatInfo( Mathf.RoundToInt( SeatField.fontSize * 0.85f ) );
		SeatCar = gPlayer.Current.Car;	
		SeatCat = gPlayer.Current.Category;

		// On regeneration every slot gets a new random mission that is saved; otherwise the saved
		// slots are read back.
		if( gMissionReg.ShouldReGenerate() || RegenerateOnStartUp )
		{
			if( requiresCapableCheck )
				scanCapableMissions();

			// Empty rows pad both ends, so ScrollList.Count is TotalMissionCount + 2.
			ScrollList.Add(Instantiate(Resources.Load<Transform>("UI/MissionBrowser/MissionFieldEmpty")) as Transform);
			for( int i=0; i<gMissionReg.TotalMissionCount; ++i )
			{
				buildSingleMission(i);
			}
			ScrollList.Add(Instantiate(Resources.Load<Transform>("UI/MissionBrowser/MissionFieldEmpty")) as Transform);
			gMissionReg.SetGenerateStamp();
		}
		else
		{
			loadMissionList();
		}

		// Row pitch in viewport units is the first row's texture height plus 2 pixels, over the
		// screen height. A 100 px row on an 800 px screen gives 102 / 800 = 0.1275.
		scrollElementSpace = ( ScrollList[0].gameObject.GetComponentInChildren<GUITexture>().pixelInset.height + 2f ) / Screen.height;
		// The anchor can range from four rows down to four rows plus one row per entry beyond
		// four. With 0.1275 and 10 rows: Min = 0.51 and Max = 0.51 + 0.1275 * 6 = 1.275. With four
		// rows or fewer, Min equals Max and the list cannot scroll.
		scrollListRange = new Range(){ Min = scrollElementSpace * 4f,
		                              Max = scrollElementSpace * 4f + scrollElementSpace * Mathf.Max( 0f, ScrollList.Count - 4f ) };

		targetMoney = gPlayer.Current.Credits;
		moneyCountOffset = Time.time;
	}

	void Update()
	{
		// Scroll input from cm.accSmV moves the anchor at most 0.05 viewport units per frame, and
		// the anchor stays inside scrollListRange.
		scrollListAnchor = Mathf.Clamp( scrollListAnchor + Mathf.Clamp( cm.accSmV, -0.05f, 0.05f ), 
		                              scrollListRange.Min, scrollListRange.Max );
		scrollingList();

		if( dialog ) // if dialog is active
		{
			// Cancel lets the dialog destroy itself and drops the pending mission; clearing dialog
			// re-enables field clicks.
			if( dialog.respond == 1 )
			{
				callSound("button");
				dialog.allowDestroy = true;
				dialog = null;
				targetMission = null;
			}
			else if( dialog.respond == 2 )
			{
				callSound("button");
				// Hands the scene, the mission and the stored slot data to the Loader scene. The
				// main reward is recomputed with the slot's rarity, the same way the field
				// displayed it.
				gSys.LoadInfo.Scene = targetMission.InternalSceneName;
				gSys.LoadInfo.MissionName = targetMission.InternalMissionName;
				gSys.LoadInfo.Caption = "CENTRAL CITY - MISSION";
				gSys.LoadInfo.Picture = 4;
				gSys.Cached.Slot= targetSlot;
				gSys.Cached.MainReward = gMissionReg.getAbsReward( targetMission.RewardMain, targetRarity );
				gSys.Cached.OptionalRewards = targetMission.RewardOptional;
				gSys.Cached.BonusCarsName = bonusCarName;
				gSys.Cached.RelatedSkill = relatedSkill;
				Application.LoadLevel( "Loader" );
			}
			else if( dialog.respond == 3 )
			{
				// Answer 3 only comes from a CategoryMismatch dialog and sends the player to the
				// garage.
				callSound("button");
				gSys.LoadInfo.Caption = "GARAGE";
				gSys.LoadInfo.Picture = 2;
				gSys.LoadInfo.Scene = "Menu_Garage";
				Application.LoadLevel( "Loader" );
			}
		}
		else // if no dialog active
		{
			// Click back button
			if( cm.Clicked && ButtonBack.HitTest( cm.releasePixel ) )
			{
				callSound("button");
				gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
				gSys.LoadInfo.Picture = 0;
				gSys.LoadInfo.Scene = "Menu_Main";
				Application.LoadLevel( "Loader" );
			}

			if( Input.GetKeyDown( KeyCode.Escape ) )
			{
				callSound("button");
				gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
				gSys.LoadInfo.Picture = 0;
				gSys.LoadInfo.Scene = "Menu_Main";
				Application.LoadLevel( "Loader" );
			}
		}

		// Misssion selection
		foreach( MissionBrowserField @field in Fields )
		{
			// The !dialog check stops a second dialog from opening while one is shown; the target
			// fields are only overwritten here.
			if( cm.Clicked && !dialog && @field.ClickArea.HitTest( cm.releasePixel ) )
			{
				callSound("popup");
				int index = gMissionReg.ReadSlotIndex( @field.Slot );
				targetSlot = @field.Slot;
				targetRarity = gMissionReg.ReadSlotRarity( @field.Slot );
				targetMission = gMissionReg.Missions[ index ];
				bonusCarName = gMissionReg.ReadSlotBonusCar( @field.Slot );
				relatedSkill = gSkillReg.getMissionRelatedSkill( targetMission.Type );

				// The slot's category decides whether the seated car can play the mission; only
				// then does the bonus car matter. CategoryMismatch passes the required category
				// for the dialog to display.
				bool IsCorrectCar = SeatCar == bonusCarName;
				bool IsCorrectCat = SeatCat == gMissionReg.ReadSlotCategory( @field.Slot );

				if( IsCorrectCat )
				{
					if( IsCorrectCar )
						callDialog( SeatCar, MissionBrowserDialog.Types.BonusMatch, CarCategory.Common );
					else
						callDialog( bonusCarName, MissionBrowserDialog.Types.BonusMismatch, CarCategory.Common );
				}
				else
				{
					callDialog( SeatCar, MissionBrowserDialog.Types.CategoryMismatch, gMissionReg.ReadSlotCategory( @field.Slot ) );
				}
			}
		}

		// Money Display
		if( currentMoney != targetMoney )
		{
			// Lerp's t is the number of seconds since Start, clamped to 1, so the count reaches
			// targetMoney about one second after Start.
			currentMoney = Mathf.RoundToInt( Mathf.Lerp( currentMoney, targetMoney, Time.time - moneyCountOffset ) );
			// Group separators become dots: under a culture that groups with commas, 1234567 shows
			// as 1.234.567.
			MoneyField.text = currentMoney.ToString( "N0" ).Replace( ",", "." );
		}
	}

	/// --------------------------------------------------------------------------------
	/// Private
	/// --------------------------------------------------------------------------------

	void scrollingList()
	{
		int i = 0;
		foreach( Transform T in ScrollList )
		{
			// Row i sits i row pitches below the anchor, centred at x 0.5.
			T.position = new Vector3( 0.5f, scrollListAnchor - scrollElementSpace * i, 0f );
			++i;
		}
	}

	void callDialog( CarName car, MissionBrowserDialog.Types setType, CarCategory cat )
	{
		// Does nothing while a dialog exists. The car is looked up in gCarReg.CarsByName for every
		// dialog type, including CategoryMismatch.
		if( !dialog )
		{
			dialog = Instantiate( Resources.Load<MissionBrowserDialog>("UI/MissionBrowser/MissionDialog") ) as MissionBrowserDialog;
			dialog.setInfos( gCarReg.CarsByName[car].Name, setType, cat );
		}
	}

	void loadMissionList()
	{
		ScrollList.Add(Instantiate(Resources.Load<Transform>("UI/MissionBrowser/MissionFieldEmpty")) as Transform);
		for( int i=0; i<gMissionReg.TotalMissionCount; ++i )
		{
			try
			{
				// Slots with done state 0 become clickable fields; any other state shows a
				// MissionFieldDone row.
				if( gMissionReg.ReadSlotDoneState( i ) == 0 )
				{
					int index                             = gMissionReg.ReadSlotIndex( i );
					CarCategory category                  = gMissionReg.ReadSlotCategory( i );
					CarName bonus                         = gMissionReg.ReadSlotBonusCar( i );
					int rarity                            = gMissionReg.ReadSlotRarity( i );
					MissionProperties mission             = gMissionReg.Missions[ index ];
					MissionBrowserField field             = Instantiate(Resources.Load<MissionBrowserField>("UI/MissionBrowser/MissionField")) as MissionBrowserField;
					setupMissionField(field, i, mission.Type, category, bonus, rarity, mission.RewardOptional, mission.RewardMain );
					ScrollList.Add(field.transform);
					Fields.Add( field );
				}
				else
					ScrollList.Add(Instantiate(Resources.Load<Transform>("UI/MissionBrowser/MissionFieldDone")) as Transform);
			}
			catch
			{
				// Any exception while reading or building a slot replaces it with a newly
				// generated and saved mission. scanCapableMissions does not run on this path, so
				// capableMissions is empty and the mission is drawn from all missions.
				buildSingleMission( i );
				Debug.LogWarning( "[MissionBrowser]: Invalid or empty slot detected. Rebuild a mission at slot ( " + i + " )" );
			}
		}
		ScrollList.Add(Instantiate(Resources.Load<Transform>("UI/MissionBrowser/MissionFieldEmpty")) as Transform);
	}

	void buildSingleMission( int atSlot )
	{
		// Only slots 0 to 3 are limited to playable missions, and only when the scan found at
		// least one.
		bool doCapableCheck					= requiresCapableCheck && atSlot <= 3 && capableMissions.Count > 0;
		CarCategory category				= CarCategory.Common;
		CarName bonus						= CarName.None;
		int rarity							= 0;
		int index							= 0; // mission index
		MissionProperties mission			= null;
		MissionBrowserField field			= (Instantiate(Resources.Load<MissionBrowserField>("UI/MissionBrowser/MissionField"))) as MissionBrowserField;

		if( doCapableCheck )
		{
			generatePlayableMission();
			category						= pMissionData.forceCat;
			index							= pMissionData.index;
			mission							= pMissionData.data;
		}
		else
		{
			// Unrestricted slots take any mission, and further down a random category that is
			// allowed for its type.
			index							= UnityEngine.Random.Range( 0, gMissionReg.Missions.Count );
			mission							= gMissionReg.Missions[index];
		}

		bool rarNomination					= false;
		bool rarEpNomination				= false;
		
		if( mission.RarAble )
		{
			// Rarity is rolled only for RarAble missions. Range(0, 1001) yields 0..1000, so rare
			// hits on 201 of 1001 values. The epic roll hits on 201 of 10001 values and wins over
			// rare: 2 means epic, 1 rare and 0 normal.
			float temp = UnityEngine.Random.Range( 0, 1001 );
			rarNomination                               = temp >= 100f && temp <= 300f;
			temp										= UnityEngine.Random.Range( 0, 10001 );
			rarEpNomination								= temp >= 2400f && temp <= 2600f;
			rarity										= rarEpNomination ? 2 : rarNomination ? 1 : 0; 
		}
		
		if( !doCapableCheck )
		{
			CarCategory[] catSelectList                 = gMissionReg.GetAllowedCategories( mission.Type );
			category                                    = catSelectList[ UnityEngine.Random.Range( 0, catSelectList.Length ) ];
		}
		
		// The bonus car is a random car from the chosen category's list in gCarReg.CarsByCategory.
		List<CarName> catList						= gCarReg.CarsByCategory[ category ];
		bonus										= catList[ UnityEngine.Random.Range( 0, catList.Count ) ];
		
		setupMissionField( field, atSlot, mission.Type, category, bonus, rarity, mission.RewardOptional, mission.RewardMain );
		// Persists the slot so that loadMissionList can rebuild it on a later visit.
		gMissionReg.SaveMissionAtSlot( atSlot, index, category, bonus, rarity );
		
		ScrollList.Add( field.transform );
		Fields.Add( field );
	}

	void generatePlayableMission()
	{
		// The pick is uniform over (mission, category) pairs, not over distinct missions.
		int index = UnityEngine.Random.Range( 0, capableMissions.Count );
		pMissionData.data = capableMissions[ index ];
		pMissionData.index = capableMissionsIndex[ index ];
		pMissionData.forceCat = capableMissionsCat[ index ];
	}

	void scanCapableMissions()
	{
		// Collects each distinct category among the cars the player owns.
		List<CarCategory> ownedCarsCat = new List<CarCategory>();

		// get all owned categories
		foreach( CarName car in gCarReg.CarsByName.Keys )
		{
			if( gPlayer.IsCarOwned( car ) && !ownedCarsCat.Contains( gCarReg.CarsByName[ car ].Category ) )
			{
				ownedCarsCat.Add( gCarReg.CarsByName[ car ].Category );
			}
		}

		// do it
		for( int cI = 0, cIM = ownedCarsCat.Count; cI < cIM; cI++ )
		{
			// Pairs each owned category with each mission whose type allows it, appending to the
			// lists without clearing them first.
			for( int mI = 0, mIM = gMissionReg.Missions.Count; mI < mIM; mI++ )
			{
				List<CarCategory> mPlayableWith = new List<CarCategory>();
				mPlayableWith.AddRange( gMissionReg.GetAllowedCategories( gMissionReg.Missions[ mI ].Type ) );
				if( mPlayableWith.Contains( ownedCarsCat[ cI ] ) )
				{
					capableMissions.Add( gMissionReg.Missions[ mI ] );
					capableMissionsIndex.Add( mI );
					capableMissionsCat.Add( ownedCarsCat[ cI ] );
				}
			}
		}
	}

	void setupMissionField( MissionBrowserField field, int slot, MissionDisplayTypes type, CarCategory category, CarName car, int rarity, int[] rewOptional, int rewMain )
	{
		field.SetupField( category, type, rarity );
		field.SetDescription  ( gMissionReg.GetMainDescription( type ) );
		field.SetBonusCar     ( car );
		field.SetBonusRewards ( rewOptional );
		// Shows the rarity-adjusted main reward plus the skill enhancement percentage from
		// gSkillReg.
		field.SetMainReward   ( gMissionReg.getAbsReward( rewMain, rarity ), gSkillReg.getMissionRewardEnhance( type ) );
		field.Slot            = slot;
	}

	void callSound( string type )
	{
		MenuAudioControl mAudio						= null;

		// Plays nothing when no MenuAudioControl is in the scene; types other than button and
		// popup are ignored.
		if( FindObjectOfType<MenuAudioControl>() )
			mAudio									= FindObjectOfType<MenuAudioControl>().GetComponent<MenuAudioControl>();

		if( mAudio )
		{
			if( type == "button" )
				mAudio.sfxButton();
			if( type == "popup" )
				mAudio.sfxPopup();
		}
	}
}
