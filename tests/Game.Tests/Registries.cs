/*
 * Checks the saved-data registries straight through their static calls, with no scene loaded:
 * encrypted values, credits, owned and seated cars, skill levels, mission slots and the daily
 * stamp. The constructor empties PlayerPrefs before every test, since xUnit builds a fresh
 * instance per test. The assembly attribute runs all tests in this assembly one at a time, because
 * they share PlayerPrefs and static state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Registries
{
	public Registries() { PlayerPrefs.FilePath = null; PlayerPrefs.DeleteAll(); }

	[Fact]
	public void EncryptedNumbersAndStringsRoundTrip()
	{
		foreach (int n in new[] { 0, 7, 1234567, 99999999 })
			Assert.Equal(n, gEncrypt.DecryptINT(gEncrypt.EncryptINT(n)));
		Assert.Equal("sys_policy_ok", gEncrypt.FromDB(gEncrypt.ToDB("sys_policy_ok")));
		int value = 1;
		// A value that cannot be decrypted logs a message naming it and returns 0 instead of
		// throwing.
		Assert.Contains("'NV'", Game.Logged(() => value = gEncrypt.DecryptINT("NV")));
		Assert.Equal(0, value);
		// Another bad value logs "invalid" and also gives 0.
		Assert.Contains("invalid", Game.Logged(() => value = gEncrypt.DecryptINT("xQ")));
		Assert.Equal(0, value);
	}

	[Fact]
	public void CreditsAreClampedBetweenZeroAndTheCap()
	{
		gPlayer.MoneyAdd(1500);
		gPlayer.MoneySub(400);
		Assert.Equal(1100, gPlayer.Current.Credits);
		// Subtracting more than is held stops at 0; adding past the cap stops at 99999999, where
		// 99999990 + 50 would be 100000040.
		gPlayer.MoneySub(5000);
		Assert.Equal(0, gPlayer.Current.Credits);
		gPlayer.MoneyAdd(99999990);
		gPlayer.MoneyAdd(50);
		Assert.Equal(99999999, gPlayer.Current.Credits);
	}

	[Fact]
	public void CarsAreOwnedAndSeatedOnlyWhenOwned()
	{
		Assert.Equal(0, gPlayer.TotalCarsOwned);
		// With no car owned, seating falls back to Civic86, and doing it twice changes nothing.
		gPlayer.SetCarSeat(0);
		gPlayer.SetCarSeat(0);
		Assert.Equal(CarName.Civic86, gPlayer.Current.Car);

		gPlayer.setCarOwned(CarName.Viper12);
		Assert.True(gPlayer.IsCarOwned(CarName.Viper12));
		Assert.False(gPlayer.IsCarOwned(CarName.Fiero));
		Assert.Equal(1, gPlayer.TotalCarsOwned);

		// Seating an unowned car only logs "not owned" and keeps the current seat.
		Assert.Contains("not owned", Game.Logged(() => gPlayer.SetCarSeat(CarName.Fiero)));
		Assert.Equal(CarName.Civic86, gPlayer.Current.Car);
		gPlayer.SetCarSeat(CarName.Viper12);
		Assert.Equal(CarName.Viper12, gPlayer.Current.Car);
		// With the current car cleared to None, SetCarSeat(0) leaves the seat on the owned Viper12
		// in the Sport category.
		gPlayer.Current.Car = CarName.None;
		gPlayer.SetCarSeat(0);
		Assert.Equal(CarName.Viper12, gPlayer.Current.Car);
		Assert.Equal(CarCategory.Sport, gPlayer.Current.Category);
	}

	[Fact]
	public void SkillLevelsAreStoredAndACorruptOneIsReset()
	{
		gSkillReg.SetSkillLevel(SkillNames.Bargainer, 7);
		Assert.Equal(7, gSkillReg.GetSkillLevel(SkillNames.Bargainer));
		Assert.Equal(0, gSkillReg.GetSkillLevel(SkillNames.mTaxi));

		// Overwrites the stored Large Tank entry with text that is not a valid encrypted value.
		PlayerPrefs.SetString(gEncrypt.ToDB(gSkillReg.skillRegNames[(int)SkillNames.LargeTank]), "%%%");
		// Reading it gives 0, and the raw entry read back also decrypts to 0.
		Assert.Equal(0, gSkillReg.GetSkillLevel(SkillNames.LargeTank));
		Assert.Equal(0, gEncrypt.DecryptINT(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB(gSkillReg.skillRegNames[(int)SkillNames.LargeTank])))));
	}

	[Fact]
	public void MissionSlotsKeepTheirContentAndDoneState()
	{
		gMissionReg.SaveMissionAtSlot(2, 17, CarCategory.Cargo, CarName.Vandura, 1);
		Assert.Equal(17, gMissionReg.ReadSlotIndex(2));
		Assert.Equal(CarCategory.Cargo, gMissionReg.ReadSlotCategory(2));
		Assert.Equal(CarName.Vandura, gMissionReg.ReadSlotBonusCar(2));
		Assert.Equal(1, gMissionReg.ReadSlotRarity(2));
		Assert.Equal(0, gMissionReg.ReadSlotDoneState(2));

		gMissionReg.SaveMissionAtSlot(3, 4, CarCategory.Common, CarName.None, 0);
		// Done states are 2 for a success and 1 for a failure, and the slot's content stays.
		gMissionReg.SaveMissionAtSlotAsDone(2, true);
		gMissionReg.SaveMissionAtSlotAsDone(3, false);
		Assert.Equal(2, gMissionReg.ReadSlotDoneState(2));
		Assert.Equal(1, gMissionReg.ReadSlotDoneState(3));
		Assert.Equal(17, gMissionReg.ReadSlotIndex(2));

		Assert.Equal(6, gMissionReg.TotalMissionCount);
		gSkillReg.SetSkillLevel(SkillNames.PrAgent, 3);
		// Three levels of PrAgent raise the slot count from 6 to 9.
		Assert.Equal(9, gMissionReg.TotalMissionCount);

		// With no stamp saved, the slots are due for regeneration.
		Assert.True(gMissionReg.ShouldReGenerate());
		gMissionReg.SetGenerateStamp();
		Assert.False(gMissionReg.ShouldReGenerate());
	}

	[Fact]
	public void YesterdaysSlotsAreRegeneratedAndRarityMultipliesTheReward()
	{
		// A stamp one minute before today's midnight counts as yesterday; one minute after it does
		// not.
		PlayerPrefs.SetString(gEncrypt.ToDB("RSjQYwbd"), gEncrypt.ToDB(System.DateTime.Today.AddMinutes(-1).ToFileTime().ToString()));
		Assert.True(gMissionReg.ShouldReGenerate());
		PlayerPrefs.SetString(gEncrypt.ToDB("RSjQYwbd"), gEncrypt.ToDB(System.DateTime.Today.AddMinutes(1).ToFileTime().ToString()));
		Assert.False(gMissionReg.ShouldReGenerate());
		// Rarity 0, 1 and 2 give 1, 1.5 and 3 times the 1050 base.
		Assert.Equal(new[] { 1050, 1575, 3150 }, new[] { 0, 1, 2 }.Select(rarity => gMissionReg.getAbsReward(1050, rarity)));
	}
}
