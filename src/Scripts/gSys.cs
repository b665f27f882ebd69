/*
 * Shared helpers and process-wide state: a numeric range type, lookups over arrays and tile ids,
 * and static holders. LoadInfo and Cached keep values in static fields only, so they carry data
 * between scenes but are lost when the app restarts. Info reads and writes settings in PlayerPrefs
 * under plain keys and reports device and screen facts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Closed interval that assumes Min &lt;= Max.
/// </summary>
[System.Serializable] public struct Range { 
	public float Min; 
	public float Max; 
	
	/// <summary>
	/// Clamps bias to 0..1 before interpolating: Min 10, Max 20, bias 1.5 gives 20, and bias 0.3
	/// gives 13.
	/// </summary>
	public float Evaluate01(float bias) { 
		return Min + (Max - Min) * Mathf.Max(0f, Mathf.Min(1f, bias)); 
	} 
	
	/// <summary>
	/// Inverse of Evaluate01 with the same clamping, so 15 in 10..20 gives 0.5. When Min equals
	/// Max, the two bound checks catch every value before the division is reached.
	/// </summary>
	public float EvaluateInv(float value) {
		if (value <= Min) { return 0.0f; }
		if (value >= Max) { return 1.0f; }
		return (value - Min) / RangeSize();
	}
	
	public bool InsideIncl(float value) { 
		return (Min <= value && Max >= value); 
	} 
	
	public bool InsideExcl(float value) { 
		return (Min < value && Max > value); 
	} 
	
	public float RangeSize() {
		return Max - Min;
	}
}

public static class gSys {
	
	public static List<string> TileSourceIds = new List<string>();
	
	/// <summary>
	/// Expects at least one element because values[0] is read first; the strict less-than keeps the
	/// earliest index on ties.
	/// </summary>
	public static int IndexOfSmallestValue(float[] values) {
		float smallest = values[0];
		int smallestIndex = 0;
		
		for(int i = 1, count = values.Length; i < count; ++i) {
			if(values[i] < smallest) { 
				smallest = values[i]; 
				smallestIndex = i;
			}
		}
		
		return smallestIndex;
	}
	
	/// <summary>
	/// Linear search that returns the name's position in TileSourceIds, or -1 when the list is
	/// empty or has no match.
	/// </summary>
	public static int TileNameToSourceId(string name)
	{
		if(TileSourceIds.Count > 0) {
			for(int i = 0, count = TileSourceIds.Count; i < count; ++i) {
				if(name == TileSourceIds[i] ) { return i; }
			} 
			
			return -1;
		} else {
			return -1;
		}
	}
	
	public static class LoadInfo {
		private static string scene = string.Empty;
		public static string Scene { 
			get { 
				// Empty or unset falls back to "Menu_Main".
				if(string.IsNullOrEmpty(scene)) { scene = "Menu_Main"; }
				return scene; 
			} 
			set { scene = value; }
		}
		
		private static string missionName;
		public static string MissionName { 
			// Turns an empty string into null so callers need only test for null.
			get { if(string.IsNullOrEmpty(missionName)) { missionName = null; } return missionName; } 
			set { missionName = value; }
		}
		
		private static string caption = string.Empty;
		public static string Caption { 
			get { return caption; } 
			set { caption = value; }
		}
		
		private static int picture;
		public static int Picture { 
			get { return picture; } 
			set { picture = value; }
		}
	}
	
	public static class Cached {
		/// <summary>
		/// "NV" is handed back whenever the field is empty or null, and the same holds for Time and
		/// Distance.
		/// </summary>
		private static string points = "NV";
		public static string Points { 
			get { if(string.IsNullOrEmpty(points)) { points = "NV"; } return points; } 
			set { points = value; }
		}

		private static string time = "NV";
		public static string Time { 
			get { if(string.IsNullOrEmpty(time)) { time = "NV"; } return time; } 
			set { time = value; }
		}
		
		private static string dist = "NV";
		public static string Distance { 
			get { if(string.IsNullOrEmpty(dist)) { dist = "NV"; } return dist; } 
			set { dist = value; }
		}
		
		private static int slot = 0;
		public static int Slot { 
			get { return slot; } 
			set { slot = value; }
		}
		
		private static int mainReward = 0;
		public static int MainReward { 
			get { return mainReward; } 
			set { mainReward = value; }
		}
		
		/// <summary>
		/// Starts as an empty array so Length can be read before any mission stores rewards.
		/// </summary>
		private static int[] optionalRewards = new int[0];
		public static int[] OptionalRewards { 
			get { return optionalRewards; } 
			set { optionalRewards = value; }
		}
		
		private static bool[] optionalsDone = new bool[0];
		public static bool[] OptionalsDone { 
			get { return optionalsDone; } 
			set { optionalsDone = value; }
		}
		
		private static CarName bonusCarsName = CarName.None;
		public static CarName BonusCarsName { 
			get { return bonusCarsName; } 
			set { bonusCarsName = value; }
		}
		
		private static SkillNames relatedSkill = SkillNames.NONE;
		public static SkillNames RelatedSkill { 
			get { return relatedSkill; } 
			set { relatedSkill = value; }
		}
	}
	
	public class Info {
		
		/// <summary>
		/// Each flag is stored as 1 or 0; any other stored number, or an absent key, reads as
		/// false.
		/// </summary>
		public static bool MenuMusic { get { return (PlayerPrefs.GetInt("sys_MenuMusic") == 1) ? true : false; } set { PlayerPrefs.SetInt("sys_MenuMusic", ((value == true) ? 1 : 0)); } }
		public static bool GameMusic { get { return (PlayerPrefs.GetInt("sys_GameMusic") == 1) ? true : false; } set { PlayerPrefs.SetInt("sys_GameMusic", ((value == true) ? 1 : 0)); } }
		public static bool Quality { get { return (PlayerPrefs.GetInt("sys_HiQuality") == 1) ? true : false; } set { PlayerPrefs.SetInt("sys_HiQuality", ((value == true) ? 1 : 0)); } }
		
		/// <summary>
		/// The setter appends non-empty values to the stored string and clears it on null or empty,
		/// so "ab" followed by setting "c" stores "abc".
		/// </summary>
		public static string TutorialState { get { return ( PlayerPrefs.HasKey("sys_tState") ) ? PlayerPrefs.GetString("sys_tState") : string.Empty; } set {
				string state = ( PlayerPrefs.HasKey("sys_tState") ) ? PlayerPrefs.GetString("sys_tState") : string.Empty;
				if(string.IsNullOrEmpty(value) ) { state = string.Empty; } else { 
					state += value;
				}
				PlayerPrefs.SetString("sys_tState", state);
			} 
		}
		
		private static bool blockClicks = false;
		public static bool BlockClicks { get { return blockClicks; } set { blockClicks = value; } }

		private static bool ads = true;
		public static bool ShowAds { get { return ads; } set { ads = value; } }
		
		public static bool Online { get { return (Application.internetReachability != NetworkReachability.NotReachable) ? true : false; } }
		
		public static int RunningSceneId { get { return Application.loadedLevel; } }
		
		private static int backLink;
		public static int BackLink { get { return backLink; } set { backLink = value; } }
		
		/// <summary>
		/// Classifies by width plus height: 1280×720 sums to 2000 and returns MD, sums of 2650 or
		/// more return HD, and anything up to 1880, including sums of 1130 or less, returns LD.
		/// </summary>
		public static ScreenSizes SizeMode { get {
				int size = Screen.width + Screen.height;
				if(size > 1130 && size < 1880) { return ScreenSizes.LD; } else if(size >= 1880 && size < 2650) { return ScreenSizes.MD; } else if (size >= 2650) { return ScreenSizes.HD; } else { return ScreenSizes.LD; }
			} 
		}
		
		/// <summary>
		/// Uses the prefix "AUTO: " when the system language is German and "SEAT: " otherwise, then
		/// adds the current car's upper-case name and its category in grey, italic rich text at
		/// fontSize.
		/// </summary>
		public static string formattedSeatInfo(int fontSize)
		{
			string result = string.Empty;
			result = (SysLang == "German") ? "AUTO: " : "SEAT: ";
			result += gCarReg.CarsByName[gPlayer.Current.Car].Name.ToUpper();
			result = result + "<color=#cccccc><size=" + fontSize.ToString() + "><i> (" + gCarReg.CarsByName[gPlayer.Current.Car].Category.ToString().ToUpper() + ")</i></size></color>";
			return result;
		}
		
		private static string language;
		/// <summary>
		/// Re-read from the system on every access; the field only holds the last value read.
		/// </summary>
		public static string SysLang { get { language = Application.systemLanguage.ToString(); return language; } }
		
		private static string uniId;
		public static string UniqueId { get { uniId = SystemInfo.deviceUniqueIdentifier; return uniId; } }
	}
}
