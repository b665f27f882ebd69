/*
 * Keeps the player's lasting progress in Unity PlayerPrefs: credits, which cars are owned, the
 * selected car and running statistics. Every key goes through gEncrypt.ToDB before use. Integer
 * values are written with EncryptINT and then ToDB, and read back with FromDB and then DecryptINT.
 * A missing key reads as 0. Each car's ownership pref, stored under its PPKey, holds either its
 * OwnedKey or random characters, and IsCarOwned compares the two. Current derives runtime state
 * from these prefs and from other registries, while Statistics wraps one pref per counter.
 */
using UnityEngine;
using System;

public static class gPlayer {
	
	/// <summary>
	/// Reads the balance through Current.Credits and caps the new total at 99999999, so 99999000
	/// plus 5000 stores 99999999.
	/// </summary>
	public static void MoneyAdd(int add)
	{
		int result = gPlayer.Current.Credits;
		int bnew = Mathf.Min(result + add, 99999999);
		StoreCredits(bnew);
	}
	
	/// <summary>
	/// Floors the result at 0, so 300 minus 500 stores 0 and this path never leaves a negative
	/// balance.
	/// </summary>
	public static void MoneySub(int sub)
	{
		int result = gPlayer.Current.Credits;
		int bnew = Mathf.Max(result - sub, 0);
		StoreCredits(bnew);
	}
	
	/// <summary>
	/// Both the key and the encrypted value pass through ToDB; GetCredits must use the same key and
	/// undo the steps in reverse order.
	/// </summary>
	private static void StoreCredits(int input)
	{
		PlayerPrefs.SetString(gEncrypt.ToDB("XC11TC78CC56CC94"), gEncrypt.ToDB(( gEncrypt.EncryptINT(input) )));
	}
	
	/// <summary>
	/// Yields 0 when credits have never been stored, so a new player starts with nothing.
	/// </summary>
	private static int GetCredits
	{
		get { 
			return (PlayerPrefs.HasKey(gEncrypt.ToDB("XC11TC78CC56CC94"))) ? gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("XC11TC78CC56CC94")))) : 0;
		}
	}
	
	/// <summary>
	/// Overwrites every registered car's ownership pref with 12 random characters, which makes
	/// IsCarOwned false for them unless those characters happen to equal the car's OwnedKey.
	/// </summary>
	public static void LockAllCars()
	{
		foreach(CarName name in gCarReg.CarsByName.Keys)
		{
			PlayerPrefs.SetString(gEncrypt.ToDB( gCarReg.CarsByName[name].PPKey ), gEncrypt.ToDB( gEncrypt.GetRndChars(12) ));
		}
	}
	
	/// <summary>
	/// Handles three cases. A positive car value is saved and made current only if that car is
	/// owned. A non-positive value, such as None, restores the saved seat from prefs. If no seat
	/// has been saved, Civic86 is written as the default; that branch leaves Current.Car untouched,
	/// but its getter already falls back to Civic86.
	/// </summary>
	public static void SetCarSeat(CarName car)
	{
		if((int)car > 0) {
			if(IsCarOwned(car)) { 
				int value = (int)car; 
				string mod = gEncrypt.ToDB(gEncrypt.EncryptINT(value)); 
				PlayerPrefs.SetString(gEncrypt.ToDB("e5z8e9ss3f2ffe2c0"), mod); 
				gPlayer.Current.Car = car; 
			} else {
				Debug.LogWarning("[gPlayer]: Try to seat in '"+car.ToString()+"'. This is invalid due not owned!");
			}
		} else if(!PlayerPrefs.HasKey(gEncrypt.ToDB("e5z8e9ss3f2ffe2c0"))) { 
			PlayerPrefs.SetString(gEncrypt.ToDB("e5z8e9ss3f2ffe2c0"), gEncrypt.ToDB(gEncrypt.EncryptINT((int)CarName.Civic86))); 
			Debug.Log("[gPlayer]: Can not find Loading-Car-Key! Using Kiwi '86."); 
		} else {
			string result = gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("e5z8e9ss3f2ffe2c0"))); 
			int store = gEncrypt.DecryptINT(result); 
			gPlayer.Current.Car = (CarName)store;
		}
	}
	
	public static bool IsCarOwned(CarName name)
	{
		// Ownership holds only when the decoded pref under PPKey equals OwnedKey exactly.
		string own = gCarReg.CarsByName[name].OwnedKey;
		string obj = gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB(gCarReg.CarsByName[name].PPKey)));
		return (own==obj) ? true : false;
	}
	
	/// <summary>
	/// Recomputed on every read by scanning all registered cars, so each access costs one
	/// PlayerPrefs lookup per car.
	/// </summary>
	public static int TotalCarsOwned
	{
		get {	
			int count = 0;
			foreach(CarName name in gCarReg.CarsByName.Keys) {
				if(IsCarOwned(name)) { count++; }
			}
			
			return count;
		}
	}
	
	/// <summary>
	/// Storing the car's OwnedKey under its PPKey is what IsCarOwned checks for; LockAllCars
	/// replaces it again.
	/// </summary>
	public static void setCarOwned(CarName name)
	{
		PlayerPrefs.SetString(gEncrypt.ToDB(gCarReg.CarsByName[name].PPKey), gEncrypt.ToDB( gCarReg.CarsByName[name].OwnedKey ));
	}
	
	public static class Current
	{
		public static int Credits { get { return gPlayer.GetCredits; } }
		/// <summary>
		/// None means "not chosen yet"; the getter swaps it lazily for Civic86, so Car never
		/// returns None.
		/// </summary>
		private static CarName car = CarName.None;
		public static CarName Car
		{
			get { if(car == CarName.None) { car = CarName.Civic86; } return car; }
			set { car = value; }
		}
		
		/// <summary>
		/// Requires the current car to be a key in gCarReg.CarsByName, or the dictionary lookup
		/// fails.
		/// </summary>
		public static CarCategory Category
		{
			get {
				return gCarReg.CarsByName[Car].Category;
			}
		}
		
		public static int SkillLevel(SkillNames skill)
		{
			return gSkillReg.GetSkillLevel(skill);
		}
		
		/// <summary>
		/// Counts only mission slots whose done state reads 2 and is recomputed on every access.
		/// </summary>
		public static int MissionsSuccessfulCount
		{
			get {
				int count = 0;
				for(int i = 0, mission=gMissionReg.TotalMissionCount; i < mission; ++i) {
					if(gMissionReg.ReadSlotDoneState(i) == 2) { count++; }
				}
				return count;
			}
		}
	}
	
	/// <summary>
	/// Each property maps to one pref; an absent key reads as 0, and setters overwrite without
	/// comparing, so any "best" check must be done by the caller before assigning.
	/// </summary>
	public static class Statistics
	{
		public static int TotalTimeDriven 
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("l7CCfmyVpYgz"))) ? gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("l7CCfmyVpYgz")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("l7CCfmyVpYgz"), gEncrypt.ToDB(gEncrypt.EncryptINT(value))); } 
		}
		
		/// <summary>
		/// Stored as base64 of the decimal text and parsed back with Int64.Parse; for example
		/// 123456 is saved as ToB64("123456") under a ToDB key.
		/// </summary>
		public static long TotalDistanceDriven 
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("CvXajPVJftEt"))) ? Int64.Parse(gEncrypt.FromB64(PlayerPrefs.GetString(gEncrypt.ToDB("CvXajPVJftEt")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("CvXajPVJftEt"), gEncrypt.ToB64(value.ToString())); } 
		}
		
		public static int TotalTries
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("dHVEnL4Le9mW"))) ? gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("dHVEnL4Le9mW")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("dHVEnL4Le9mW"), gEncrypt.ToDB(gEncrypt.EncryptINT(value))); } 
		}
		
		/// <summary>
		/// Uses the same base64 decimal-text form as TotalDistanceDriven, so values beyond int
		/// range survive.
		/// </summary>
		public static long TotalScore 
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("R2Gz5MB61y1G"))) ? Int64.Parse(gEncrypt.FromB64(PlayerPrefs.GetString(gEncrypt.ToDB("R2Gz5MB61y1G")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("R2Gz5MB61y1G"), gEncrypt.ToB64(value.ToString())); } 
		}
		
		public static int TotalEarnings
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("XDEdz4bbIzC6"))) ? gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("XDEdz4bbIzC6")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("XDEdz4bbIzC6"), gEncrypt.ToDB(gEncrypt.EncryptINT(value))); } 
		}

		public static int TotalMissionsDone
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("Lq7FbHT16CGB"))) ? gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("Lq7FbHT16CGB")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("Lq7FbHT16CGB"), gEncrypt.ToDB(gEncrypt.EncryptINT(value))); } 
		}
		
		public static int TotalMissionEarnings
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("yEA95H3Bz4I5"))) ? gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("yEA95H3Bz4I5")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("yEA95H3Bz4I5"), gEncrypt.ToDB(gEncrypt.EncryptINT(value))); } 
		}
		
		public static int BestScore
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("p3WmMXvF2Qtt"))) ? gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("p3WmMXvF2Qtt")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("p3WmMXvF2Qtt"), gEncrypt.ToDB(gEncrypt.EncryptINT(value))); } 
		}
		
		public static int BestTime 
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("Ea5eiFl8zAMA"))) ? gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("Ea5eiFl8zAMA")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("Ea5eiFl8zAMA"), gEncrypt.ToDB(gEncrypt.EncryptINT(value))); } 
		}
		
		public static int BestDistance
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("cnqCSxsarAo4"))) ? gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("cnqCSxsarAo4")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("cnqCSxsarAo4"), gEncrypt.ToDB(gEncrypt.EncryptINT(value))); } 
		}
		
		public static int BestEarnings
		{ 
			get { return (PlayerPrefs.HasKey(gEncrypt.ToDB("Fiptw5IjXsZ0"))) ? gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("Fiptw5IjXsZ0")))) : 0; } 
			set { PlayerPrefs.SetString(gEncrypt.ToDB("Fiptw5IjXsZ0"), gEncrypt.ToDB(gEncrypt.EncryptINT(value))); } 
		}
	}
}
