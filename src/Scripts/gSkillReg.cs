/*
 * Holds each upgradable skill's display names, per-level factor, costs and level cap, and stores
 * each stored skill's level in PlayerPrefs. The save key is the skillRegNames entry at the skill's
 * integer enum value, so that array's order must follow SkillNames. Levels are encoded with
 * EncryptINT and ToDB, as in gPlayer. Passive skills are never stored; they are computed from car
 * ownership and mission results. Each mission type maps to one skill, whose level times Factor
 * gives a reward bonus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Static description of one skill; Costs defaults to ten zero entries until an initializer
/// replaces it.
/// </summary>
public class SkillStruct
{
	public SkillNames Name;
	public string shownNameEN = string.Empty;
	public string shownNameDE = string.Empty;
	public string FieldFileName;
	public float Factor = 1.0f;
	public bool Passive = false;
	public int LevelMax = 10;
	public int[] Costs = new int[10];
}

public static class gSkillReg {
	
	/// <summary>
	/// Built once by the static initializer; ResetAllSkills reaches entries by casting the integers
	/// 0 to Count-1 to SkillNames.
	/// </summary>
	public static Dictionary<SkillNames, SkillStruct> Skills = buildSkills();
	/// <summary>
	/// Positional table: SetSkillLevel and loadSkillLevel index it by (int)SkillNames, so inserting
	/// or reordering entries moves saved levels to other skills.
	/// </summary>
	public static readonly string[] skillRegNames = {
		 "ji9j3GBUSGzKTzbg", 			   /* Owner's Benefit */
		 "WAolYnOiUoxWACfA", 			   /* Work Benefit */
		 "ohxJvjBUYNWiFvIi", 			   /* Reinforced Chassie */
		 "uw7QyGarcNGS7H7B", 			   /* Large Tank */
		 "0dtXfvHwWJO4IJer", 			   /* Bargainer */
		 "kxpGhH17NxvfyFSS", 			   /* Lucky Overtake */
		 "VjUYVvnIkjSexW2Y", 			   /* cc Double */
		 "ikKuhfDTqKoYJd7m", 			   /* PR-Agent */
		 "Ip7Z1WvmvdGlQU5b", 			   /* Tweaked Taxi-Meter */
		 "7zMI4ueOk7YlXof2", 			   /* Thermo Bag */
		 "fSgi7KOzziPAm7Hc", 			   /* Traffic Crusher */
		 "oUIumwQVUXSaBhrL", 			   /* Security Guarantee */
		 "Vo5mJTYOIiYrePfT", 			   /* Shipper */
		 "J6w8Wgwz15cEvJfX", 			   /* Master Mechanic */
		 "FYMiXvNaUbSuJ5vJ",
		 "t1D0RG9iSDkapzN6",
		 "QzQxHCGOHfWruXrh",
		 "Tz5kzYBwBxBNrv6I",
		 "WO8JYMXFOVpiQ043",
		 "Fz93dGYu0EV97jeS",
		 "BXUxZCJKEZO8DskK",
		 "sbWs1Q278DzdEFgS",
		"o3JIB9Aeadk9KG7V",
		"xqcjlFPEahI73q5K",
		"ZReDuFf7wwy4b1P0",
		"u7WaZwimAVf7Co5E"
		};
	
	private static Dictionary<SkillNames, SkillStruct> buildSkills()
	{
		Dictionary<SkillNames, SkillStruct> skills = new Dictionary<SkillNames, SkillStruct>();
		// Passive skill: its level is counted from owned cars in GetPassiveSkillLevel rather than
		// stored, hence the cap of 100.
		skills.Add(SkillNames.OwnersBenefit, new SkillStruct(){ shownNameEN="Owner's Benefit", shownNameDE="Eigentümer Bonus", FieldFileName="field_ownersBenefit", Factor=1.5f, Passive=true, Costs=new int[]{ 500, 1500, 3000, 6000, 12000, 25000, 50000, 100000, 250000, 500000 }, LevelMax=100 });
		
		skills.Add(SkillNames.WorkBenefit, new SkillStruct(){ Name=SkillNames.WorkBenefit, shownNameEN="Work Benefit", shownNameDE="Arbeits-Bonus", FieldFileName="field_workBenefit", Factor=10, Passive=true, Costs=new int[]{ 500, 1500, 3000, 6000, 12000, 25000, 50000, 100000, 250000, 500000 }, LevelMax=100 });

		// Non-passive skills from here on keep a stored level, which getMissionRewardEnhance
		// multiplies by Factor where a mission type maps to them.
		skills.Add(SkillNames.ReinforcedChassie, new SkillStruct(){ Name=SkillNames.ReinforcedChassie, shownNameEN="Reinforced Chassie", shownNameDE="Verstärkte Karosserie", FieldFileName="field_reinforcedChassie", Factor=10.0f, Costs=new int[]{ 4750, 5250, 6500, 7250, 8000, 9000, 10500, 10750, 11250, 12750 }, LevelMax=10 });
		skills.Add(SkillNames.LargeTank, new SkillStruct(){ Name=SkillNames.LargeTank, shownNameEN="Large Tank", shownNameDE="Großer Tank", FieldFileName="field_largeTank", Factor=30.0f, Costs=new int[]{ 4750, 5250, 6500, 7250, 8000, 9000, 10500, 10750, 11250, 12750 }, LevelMax=10 });
		
		skills.Add(SkillNames.Bargainer, new SkillStruct(){ Name=SkillNames.Bargainer, shownNameEN="Bargainer", shownNameDE="Feilscher", FieldFileName="field_bargainer", Factor=4.0f, Costs=new int[]{ 8250, 8750, 9500, 9750, 10250, 11250, 12500, 14750, 15250, 15500 }, LevelMax=10 });
		skills.Add(SkillNames.LuckyOvertake, new SkillStruct(){ Name=SkillNames.LuckyOvertake, shownNameEN="LuckyOvertake", shownNameDE="Glücksmanöver", FieldFileName="field_luckyOvertake", Factor=2.5f, Costs=new int[]{ 8250, 8750, 9500, 9750, 10250, 11250, 12500, 14750, 15250, 15500 }, LevelMax=10 });
		skills.Add(SkillNames.ccDouble, new SkillStruct(){ Name=SkillNames.ccDouble, shownNameEN="Central City Cruiser", shownNameDE="Central City Cruiser", FieldFileName="field_ccCruiser", Factor=1.8f, Costs=new int[]{ 8250, 8750, 9500, 9750, 10250, 11250, 12500, 14750, 15250, 15500 }, LevelMax=10 });
		
		skills.Add(SkillNames.PrAgent, new SkillStruct(){ Name=SkillNames.PrAgent, shownNameEN="PR-Agent", shownNameDE="PR-Agent", FieldFileName="field_PRAgent", Factor=1.0f, Costs=new int[]{ 14250, 21750, 29500, 38000, 49500, 50000, 50000, 50000, 50000, 50000 }, LevelMax=5 });
		
		skills.Add(SkillNames.mTaxi, new SkillStruct(){ Name=SkillNames.mTaxi, shownNameEN="Tweaked Taximeter", shownNameDE="Optimiertes Taximeter", FieldFileName="field_mTaxi", Factor=4.5f, Costs=new int[]{ 8250, 8750, 9500, 9750, 10250, 11250, 12500, 14750, 15250, 15500 }, LevelMax=10 });
		skills.Add(SkillNames.mPizza, new SkillStruct(){ Name=SkillNames.mPizza, shownNameEN="Thermo Bag", shownNameDE="Thermo-Box", FieldFileName="field_mPizza", Factor=4.5f, Costs=new int[]{ 8250, 8750, 9500, 9750, 10250, 11250, 12500, 14750, 15250, 15500 }, LevelMax=10 });

		skills.Add(SkillNames.mExpress, new SkillStruct(){ Name=SkillNames.mExpress, shownNameEN="Traffic Crusher", shownNameDE="Drängler", FieldFileName="field_mExpress", Factor=4.5f, Costs=new int[]{ 8250, 8750, 9500, 9750, 10250, 11250, 12500, 14750, 15250, 15500 }, LevelMax=10 });
		skills.Add(SkillNames.mChauffeur, new SkillStruct(){ Name=SkillNames.mChauffeur, shownNameEN="Security Guarantee", shownNameDE="Sicherheitsversprechen", FieldFileName="field_mChauffeur", Factor=4.5f, Costs=new int[]{ 8250, 8750, 9500, 9750, 10250, 11250, 12500, 14750, 15250, 15500 }, LevelMax=10 });
		skills.Add(SkillNames.mHeavy, new SkillStruct(){ Name=SkillNames.mHeavy, shownNameEN="Shipper", shownNameDE="Spediteur", FieldFileName="field_mHeavy", Factor=4.5f, Costs=new int[]{ 8250, 8750, 9500, 9750, 10250, 11250, 12500, 14750, 15250, 15500 }, LevelMax=10 });
		skills.Add(SkillNames.mTraining, new SkillStruct(){ Name=SkillNames.mTraining, shownNameEN="Master Mechanic", shownNameDE="KFZ-Experte", FieldFileName="field_mTraining", Factor=4.5f, Costs=new int[]{ 8250, 8750, 9500, 9750, 10250, 11250, 12500, 14750, 15250, 15500 }, LevelMax=10 });
			
		return skills;
	}
	
	/// <summary>
	/// Only the two passive skills have a read path. OwnersBenefit equals the number of owned cars.
	/// WorkBenefit equals the number of successful missions, or 0 while
	/// gMissionReg.ShouldReGenerate is true. Any other passive skill logs an error and returns 0,
	/// and a non-passive skill logs a warning and returns 0.
	/// </summary>
	public static int GetPassiveSkillLevel(SkillNames name)
	{
		if(Skills[name].Passive) {
			switch (name) {
				case SkillNames.OwnersBenefit: return gPlayer.TotalCarsOwned;
				case SkillNames.WorkBenefit: return (gMissionReg.ShouldReGenerate()) ? 0 : gPlayer.Current.MissionsSuccessfulCount;
				default: Debug.LogError("[gSkillReg]: Passive Skill doesn't reflect a read funciton!"); return 0; 
			}
		} else {
			Debug.LogWarning("[gSkillReg]: Try to read a passive skill level from a non passive marked skill.");
			return 0;
		}
	}
	
	/// <summary>
	/// Bonus is round(Factor × stored level); a Taxi mission with mTaxi at level 3 gives 4.5 × 3 =
	/// 13.5, which RoundToInt turns into 14.
	/// </summary>
	public static int getMissionRewardEnhance(MissionDisplayTypes type) {
		
		SkillNames name = getMissionRelatedSkill(type);
		int result = Mathf.RoundToInt( Skills[name].Factor * gPlayer.Current.SkillLevel(name) );
		return result;
	}
	
	/// <summary>
	/// Maps each of the six mission display types to its own skill; any other type returns
	/// SkillNames.NONE.
	/// </summary>
	public static SkillNames getMissionRelatedSkill(MissionDisplayTypes type) {
		
		switch(type) {
			case MissionDisplayTypes.Taxi: return SkillNames.mTaxi;
			case MissionDisplayTypes.Pizza: return SkillNames.mPizza;
			case MissionDisplayTypes.Express: return SkillNames.mExpress;
			case MissionDisplayTypes.Chauffeur: return SkillNames.mChauffeur;
			case MissionDisplayTypes.Heavy: return SkillNames.mHeavy;
			case MissionDisplayTypes.Training: return SkillNames.mTraining;
		}
		
		return SkillNames.NONE;
	}
	
	/// <summary>
	/// Each entry found under integer keys 0 to Count-1 has level 0 written under the key chosen by
	/// its Name field.
	/// </summary>
	public static void ResetAllSkills()
	{
		for (int i = 0, count = Skills.Count; i < count; ++i ) 
		{
			SetSkillLevel(Skills[(SkillNames)i].Name, 0);
		}
	}

	/// <summary>
	/// Encrypts the level here; SaveSkill then applies ToDB to both the key and the data.
	/// </summary>
	public static void SetSkillLevel(SkillNames skill, int level)
	{
		string skillPPKey = skillRegNames[(int)skill];
		string skillSaveData = gEncrypt.EncryptINT(level);
		SaveSkill(skillPPKey, skillSaveData);
	}
	
	public static int GetSkillLevel(SkillNames skill)
	{
		return loadSkillLevel(skill);
	}
	
	private static void SaveSkill(string name, string data)
	{
		PlayerPrefs.SetString(gEncrypt.ToDB(name), gEncrypt.ToDB(data));
	}
	
	/// <summary>
	/// Any exception while reading or decoding lands in the catch, which returns 0 and writes a
	/// stored 0 so that later reads decode cleanly.
	/// </summary>
	private static int loadSkillLevel(SkillNames data)
	{
		int result = 0;
		try 
		{
			result = gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB(skillRegNames[(int)data]))));
		} catch 
		{
			result = 0;
			SetSkillLevel(data, 0);
			Debug.LogWarning("[gPlayer]: Unable to read skill '"+Skills[data].shownNameEN+"'!");
		}
		
		return result;
	}
}
