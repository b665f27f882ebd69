/*
 * Draws one button per registered mission plus a main-menu button in the bottom-right corner.
 * Clicking a mission stores its scene, name, rewards and related skill in gSys state. It then
 * saves the mission to slot 0 with the player's current category and car, and loads the Loader
 * scene. The main-menu button sets the target scene to Menu_Main and also loads Loader.
 */
using UnityEngine;

public class AdvMissionMenu : MonoBehaviour {

	bool hd;
	
	int w, h, l;
	
	void Start () {
		hd = gSys.Info.SizeMode == ScreenSizes.HD;
		
		// Both branches of each conditional multiply by 1, so buttons are 120 by 32 in every size
		// mode.
		w = Mathf.RoundToInt(120*(hd ? 1 : 1));
		h = Mathf.RoundToInt(32*(hd ? 1 : 1));
		l = gMissionReg.Missions.Count;
	}
	
	void OnGUI () {
		for (int i=0;i<l;i++){
			// Buttons fill columns of eight, counted from i+1, so the first column has only seven.
			// For example, i=6 gives 7, column 0 and y offset 308; i=7 gives 8, column 1 (x offset
			// 132) and y offset 0.
			float horizontal = 132*Mathf.FloorToInt((i+1)/8f);
			float vertical = 44*((i+1)-8*Mathf.FloorToInt((i+1)/8f));
			if (GUI.Button
			   (new Rect(30+horizontal,80+vertical,w,h),
			    gMissionReg.Missions[i].InternalMissionName)) {
				
				gSys.LoadInfo.Scene = gMissionReg.Missions[i].InternalSceneName;
				gSys.LoadInfo.MissionName = gMissionReg.Missions[i].InternalMissionName;
				print(gSys.LoadInfo.MissionName);
				gSys.Cached.Slot = 0;
				gMissionReg.SaveMissionAtSlot(
					0, 
					i, 
					gPlayer.Current.Category, 
					gPlayer.Current.Car, 
					0
				);

				gSys.Cached.MainReward = gMissionReg.Missions[i].RewardMain;
				gSys.Cached.OptionalRewards = gMissionReg.Missions[i].RewardOptional;
				gSys.Cached.BonusCarsName = CarName.Civic86;

				gSys.Cached.RelatedSkill = getRelatedSkill(gMissionReg.Missions[i].Type);
				Application.LoadLevel("Loader");
			}	
		}
		if (GUI.Button(new Rect(Screen.width-w-20,Screen.height-h-20,w,h),"MAINMENU")) {
			gSys.LoadInfo.Scene = "Menu_Main";
			Application.LoadLevel("Loader");
		}
	}
	
	/// <summary>
	/// Maps a mission type to its skill; any type not listed returns SkillNames.NONE.
	/// </summary>
	SkillNames getRelatedSkill(MissionDisplayTypes type) {
		switch (type) {
			default: return SkillNames.NONE;
			case MissionDisplayTypes.Taxi: return SkillNames.mTaxi;
			case MissionDisplayTypes.Pizza: return SkillNames.mPizza;
			case MissionDisplayTypes.Express: return SkillNames.mExpress;
			case MissionDisplayTypes.Chauffeur: return SkillNames.mChauffeur;
			case MissionDisplayTypes.Heavy: return SkillNames.mHeavy;
			case MissionDisplayTypes.Training: return SkillNames.mTraining;
		}
		
	}
}
