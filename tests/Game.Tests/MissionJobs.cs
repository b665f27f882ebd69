using System.Linq;
using UnityEngine;
using Xunit;

public class MissionJobs
{
	const int Taxi = 0, Pizza = 8, Heavy = 20;

	// a player sitting in a car of their own, with the day's slots as saved (none: a new day)
	static void Start(CarName car, params int[][] slots)
	{
		Game.Start();
		gPlayer.setCarOwned(car);
		gPlayer.SetCarSeat(car);
		for (int i = 0; i < slots.Length; i++) gMissionReg.SaveMissionAtSlot(i, slots[i][0], (CarCategory)slots[i][1], (CarName)slots[i][2], slots[i][3]);
		if (slots.Length > 0) gMissionReg.SetGenerateStamp();
		Player.Click("Agree");
		Player.Wait(8);
		Player.Click("ButtonStart");
		Player.Click("ButtonMissions");
		Player.Wait(6);
		Assert.Equal("Menu_Missions", Application.loadedLevelName);
	}

	// six slots: the first as given, the rest common taxi rides
	static int[][] Slots(int mission, CarCategory category, CarName bonus, int rarity = 0)
	{
		return new[] { new[] { mission, (int)category, (int)bonus, rarity } }.Concat(Enumerable.Repeat(new[] { Taxi, 0, (int)CarName.GMK2, 0 }, 5)).ToArray();
	}

	// the dialog of the nth slot on the screen, once it has blended in
	static void OpenDialog(int nth)
	{
		Player.Click("ClickArea", nth);
		Player.Wait(1.2f);
	}

	static void CancelDialog()
	{
		Player.Click("Cancel");
		Player.Wait(0.5f);
		Assert.Null(Object.FindObjectOfType<MissionBrowserDialog>());
	}

	static GamePlayHandler Play(int slot)
	{
		OpenDialog(slot + 1);
		Player.Click("Play");
		Player.Wait(6);
		return City.StopTraffic(Game.Find<GamePlayHandler>("Supervisor"));
	}

	// drives up the road and brakes to a standstill at that point
	static void StopAt(GamePlayHandler gp, float z)
	{
		Input.SetAxis("Vertical", 1);
		while (gp.pTrans.position.z < z - gp.pGet.kmh / 3.6f * 0.2f - gp.pGet.kmh * gp.pGet.kmh / 12.96f / 18) Player.Wait(0.02f);
		Input.SetAxis("Vertical", -1);
		while (gp.pGet.kmh > 1) Player.Wait(0.02f);
		Input.SetAxis("Vertical", 0);
	}

	static string Shown(string name) { return string.Join(" | ", Engine.FindAll<GUIText>().Where(t => t.name == name).Select(t => t.text)); }

	[Fact]
	public void ANewDayGeneratesTheSlotsFromTheOwnedCategoriesAndKeepsThem()
	{
		Start(CarName.Civic86);
		Assert.Equal(6, Object.FindObjectOfType<MissionBrowser>().Fields.Count);
		Assert.False(gMissionReg.ShouldReGenerate());
		int[] missions = Enumerable.Range(0, 6).Select(gMissionReg.ReadSlotIndex).ToArray();
		for (int slot = 0; slot < 4; slot++)
		{
			Assert.Equal(CarCategory.Common, gMissionReg.ReadSlotCategory(slot));
			Assert.Contains(gMissionReg.Missions[missions[slot]].Type, new[] { MissionDisplayTypes.Taxi, MissionDisplayTypes.Pizza });
		}
		string descriptions = Shown("Description");
		Player.Key("Escape");
		Player.Wait(8);
		Player.Click("ButtonStart");
		Player.Click("ButtonMissions");
		Player.Wait(6);
		Assert.Equal(missions, Enumerable.Range(0, 6).Select(gMissionReg.ReadSlotIndex).ToArray());
		Assert.Equal(descriptions, Shown("Description"));
	}

	[Fact]
	public void TheDialogOffersPlayInTheRightCategoryAndTheGarageElse()
	{
		int[][] slots = Slots(Taxi, CarCategory.Common, CarName.Civic86);
		slots[1] = new[] { Heavy, (int)CarCategory.Cargo, (int)CarName.Vandura, 0 };
		Start(CarName.Civic86, slots);
		OpenDialog(1);
		Assert.Equal("KIWI '87", Shown("hintCaption"));
		Assert.Equal("Do you want to start the mission?", Shown("Caption"));
		Assert.Contains("texture HintCar\n", Player.Screen());
		CancelDialog();

		OpenDialog(3);
		Assert.Equal("TENNIS MARK 2", Shown("hintCaption"));
		Assert.Contains("texture HintCarBonus\n", Player.Screen());
		CancelDialog();

		OpenDialog(2);
		Assert.Equal("You can not start this mission.", Shown("Caption"));
		Assert.Equal("CARGO", Shown("hintCaption"));
		Assert.DoesNotContain("texture Play", Player.Screen());
		Player.Click("Garage");
		Assert.Equal("Menu_Garage", gSys.LoadInfo.Scene);
	}

	[Fact]
	public void PlayLoadsTheMissionWithItsRewardsCached()
	{
		Start(CarName.Civic86, Slots(Taxi, CarCategory.Common, CarName.Civic86, 1));
		Play(0);
		Assert.Equal("CC_W02_taxi_01", Application.loadedLevelName);
		Assert.Equal(0, gSys.Cached.Slot);
		Assert.Equal(1575, gSys.Cached.MainReward);
		Assert.Equal(new[] { 500, 750, 500, 0, 0 }, gSys.Cached.OptionalRewards);
		Assert.Equal(CarName.Civic86, gSys.Cached.BonusCarsName);
		Assert.Equal(SkillNames.mTaxi, gSys.Cached.RelatedSkill);
		Assert.Contains("Pick up the passenger and drop them off.", Shown("Description"));
		Assert.Contains("0/2", Shown("Value"));
		Assert.Equal(3, Object.FindObjectOfType<MissionHandler>().Mission.Optional.Length);
	}

	[Fact]
	public void ATaxiRideParkedAtItsZonesSucceedsIntoTheCount()
	{
		Start(CarName.Civic86, Slots(Taxi, CarCategory.Common, CarName.Civic86));
		GamePlayHandler gp = Play(0);
		Objective ride = Object.FindObjectOfType<Objective>();
		StopAt(gp, ride.Zones[0].transform.position.z);
		Assert.True(ride.Zones[0].Inside);
		Player.Wait(3.5f);
		Assert.Equal(1, ride.index);
		StopAt(gp, ride.Zones[1].transform.position.z);
		Player.Wait(3.5f);
		Assert.True(ride.isDone && gp.TrySucceed);
		Assert.Equal(new[] { true, true, true, false, false }, gSys.Cached.OptionalsDone); // three optionals for the five reward places
		Player.Wait(4);
		Assert.Equal("Loader", Application.loadedLevelName);
		Assert.Equal("Menu_Count_Missions", gSys.LoadInfo.Scene);
		Assert.Equal("MISSION COMPLETE", gSys.LoadInfo.Caption);
	}

	[Fact]
	public void BreakingTheSpeedLimitFailsTheFreight()
	{
		Start(CarName.Durango98, Slots(Heavy, CarCategory.Wide, CarName.Durango98));
		GamePlayHandler gp = Play(0);
		Input.SetAxis("Vertical", 1);
		try { Player.Wait(12); } finally { Input.SetAxis("Vertical", 0); }
		Assert.True(Object.FindObjectOfType<Objective>().hasFailed);
		Assert.True(gp.TryFailed);
		Assert.Contains("Slower as: 60 kmh", Shown("Value"));
		Player.Wait(4);
		Assert.True(gp.Paused);
		Assert.True(gPlayer.Statistics.TotalDistanceDriven > 100);
	}

	[Fact]
	public void TheDeliveryClockRunsOutAndTheOptionalsSettleAsFailed()
	{
		Start(CarName.Civic86, Slots(Pizza, CarCategory.Common, CarName.Civic86));
		GamePlayHandler gp = Play(0);
		Objective delivery = Object.FindObjectOfType<Objective>();
		Assert.Equal(Objective.ConditionTypes.ChainTime, delivery.Condition);
		Player.Wait(20);
		Assert.False(delivery.hasFailed);
		Assert.EndsWith(" s", delivery.conditionMsg);
		Player.Wait(14);
		Assert.True(delivery.hasFailed && gp.TryFailed);
		Assert.All(Object.FindObjectOfType<MissionHandler>().Mission.Optional, o => Assert.True(o.Freezed));
	}
}
