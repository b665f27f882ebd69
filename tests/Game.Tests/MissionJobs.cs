/*
 * Plays the mission browser and the missions themselves: how a day's six slots are generated and
 * kept, what the start dialog offers, what is cached when a mission loads, and how objectives,
 * zones, clocks and optionals end a run in success or failure. Most tests start through
 * Missions.Start or PlayFirst, which seed the owned car, the seat and the saved slots. The car is
 * then driven with the Vertical axis and Missions.StopAt. Shown reads the texts of named GUIText
 * objects, so a check sees every copy at once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionJobs
{
	/// <summary>
	/// Indexes into gMissionReg.Missions, shortened for the slot tables below.
	/// </summary>
	const int Taxi = Missions.Taxi, Pizza = Missions.Pizza, Heavy = Missions.Heavy;

	/// <summary>
	/// Joins every GUIText of that name with " | ", so several copies show up in one string and no
	/// match gives an empty one.
	/// </summary>
	static string Shown(string name) { return string.Join(" | ", Engine.FindAll<GUIText>().Where(t => t.name == name).Select(t => t.text)); }

	[Fact]
	public void ANewDayGeneratesTheSlotsFromTheOwnedCategoriesAndKeepsThem()
	{
		// No slots are passed, so the browser generates a new day.
		Missions.Start(CarName.Civic86);
		Assert.Equal(6, Object.FindObjectOfType<MissionBrowser>().Fields.Count);
		Assert.False(gMissionReg.ShouldReGenerate());
		int[] missions = Enumerable.Range(0, 6).Select(gMissionReg.ReadSlotIndex).ToArray();
		// Only slots 0 to 3 are checked for the owned common category and taxi or pizza types; all
		// six are compared for being kept below.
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
		// Leaving to the main menu and reopening must not regenerate: the indices and descriptions
		// match what was first shown.
		Assert.Equal(missions, Enumerable.Range(0, 6).Select(gMissionReg.ReadSlotIndex).ToArray());
		Assert.Equal(descriptions, Shown("Description"));
	}

	[Fact]
	public void TheDialogOffersPlayInTheRightCategoryAndTheGarageElse()
	{
		int[][] slots = Missions.Slots(Taxi, CarCategory.Common, CarName.Civic86);
		// Slot 1 becomes a cargo freight, a category the seated common car cannot drive.
		slots[1] = new[] { Heavy, (int)CarCategory.Cargo, (int)CarName.Vandura, 0 };
		Missions.Start(CarName.Civic86, slots);
		// OpenDialog counts from 1 on screen, so this is slot 0, whose bonus car is the seated
		// car; the hint shows the seated car's caption, as the credits screen does.
		Missions.OpenDialog(1);
		Assert.Equal("KIWI '87", Shown("hintCaption"));
		Assert.Equal("Do you want to start the mission?", Shown("Caption"));
		Assert.Contains("texture HintCar\n", Player.Screen());
		Missions.CancelDialog();

		// Slot 2 holds a default taxi ride with a GMK2 bonus, shown under that car's caption with
		// the bonus hint.
		Missions.OpenDialog(3);
		Assert.Equal("TENNIS MARK 2", Shown("hintCaption"));
		Assert.Contains("texture HintCarBonus\n", Player.Screen());
		Missions.CancelDialog();

		// Slot 1: the dialog names the needed category and offers the garage instead of Play.
		Missions.OpenDialog(2);
		Assert.Equal("You can not start this mission.", Shown("Caption"));
		Assert.Equal("CARGO", Shown("hintCaption"));
		Assert.DoesNotContain("texture Play", Player.Screen());
		Player.Click("Garage");
		Assert.Equal("Menu_Garage", gSys.LoadInfo.Scene);
	}

	[Fact]
	public void PlayLoadsTheMissionWithItsRewardsCached()
	{
		int[] rewards = gMissionReg.Missions[Taxi].RewardOptional;
		gMissionReg.Missions[Taxi].RewardOptional = new[] { 0, 750, 500, 0, 0 }; // no first optional
		// The registry entry is shared, so finally puts the old rewards back even if starting or
		// playing throws.
		try
		{
			Missions.Start(CarName.Civic86, Missions.Slots(Taxi, CarCategory.Common, CarName.Civic86, 1));
			Missions.Play(0);
		}
		finally { gMissionReg.Missions[Taxi].RewardOptional = rewards; }
		Assert.Equal("CC_W02_taxi_01", Application.loadedLevelName);
		Assert.Equal(0, gSys.Cached.Slot);
		// Rarity 1 gives 1575, the same as getAbsReward(1050, 1), while the optional rewards are
		// cached unchanged.
		Assert.Equal(1575, gSys.Cached.MainReward);
		Assert.Equal(new[] { 0, 750, 500, 0, 0 }, gSys.Cached.OptionalRewards);
		Assert.Equal(CarName.Civic86, gSys.Cached.BonusCarsName);
		Assert.Equal(SkillNames.mTaxi, gSys.Cached.RelatedSkill);
		Assert.Contains("Pick up the passenger and drop them off.", Shown("Description"));
		// The ride has two zones, and none is passed yet.
		Assert.Contains("0/2", Shown("Value"));
		Assert.Equal(new[] { Optionals.OptionalTypes.LifeLimit, Optionals.OptionalTypes.NotOpposite },
			Object.FindObjectOfType<MissionHandler>().Mission.Optional.Select(o => o.Type));
	}

	[Fact]
	public void AChainClockOnAPointsObjectiveStartsEachZoneAtItsOwnTime()
	{
		Missions.PlayFirst(Taxi, CarCategory.Common, CarName.Civic86);
		Objective points = (Objective)Scenes.Add("Objective"); // through the ride's zones
		points.Type = Objective.ObjectiveTypes.PointsDefault;
		points.Condition = Objective.ConditionTypes.ChainTime;
		// A 60 s initial chain time is set; the check below shows that the second zone's clock
		// does not run from that but from the zone's own time.
		points.ChainInitTime = 60;
		points.Unfreeze();
		Input.SetAxis("Vertical", 1);
		// Drives for at most 150 waits of 0.1 s and stops as soon as the first zone is passed; the
		// axis is released in finally.
		try { for (int i = 0; i < 150 && points.index == 0; i++) Player.Wait(0.1f); }
		finally { Input.SetAxis("Vertical", 0); }
		Assert.Equal(1, points.index);
		// conditionMsg ends in " s"; trimming spaces and the s leaves the number, parsed with the
		// invariant culture so the decimal point reads the same in any locale.
		float left = float.Parse(points.conditionMsg.TrimEnd(' ', 's'), System.Globalization.CultureInfo.InvariantCulture);
		// The time left lies between zero and zone 1's TimeToPass scaled by the car's RatingTime.
		Assert.InRange(left, 0, points.Zones[1].TimeToPass * gCarReg.CarsByName[CarName.Civic86].RatingTime);
	}

	[Fact]
	public void ATaxiRideParkedAtItsZonesSucceedsIntoTheCount()
	{
		GamePlayHandler gp = Missions.PlayFirst(Taxi, CarCategory.Common, CarName.Civic86);
		Objective ride = Object.FindObjectOfType<Objective>();
		// StopAt brakes so the car halts at the zone's z; about 3.5 s parked there passes the
		// zone.
		Missions.StopAt(gp, ride.Zones[0].transform.position.z);
		Assert.True(ride.Zones[0].Inside);
		Player.Wait(3.5f);
		Assert.Equal(1, ride.index);
		Missions.StopAt(gp, ride.Zones[1].transform.position.z);
		Player.Wait(3.5f);
		Assert.True(ride.isDone && gp.TrySucceed);
		Assert.Equal(new[] { true, true, true, false, false }, gSys.Cached.OptionalsDone); // three optionals for the five reward places
		Player.Wait(4);
		// About four seconds after success the Loader starts for the count screen.
		Assert.Equal("Loader", Application.loadedLevelName);
		Assert.Equal("Menu_Count_Missions", gSys.LoadInfo.Scene);
		Assert.Equal("MISSION COMPLETE", gSys.LoadInfo.Caption);
	}

	[Fact]
	public void BreakingTheSpeedLimitFailsTheFreight()
	{
		GamePlayHandler gp = Missions.PlayFirst(Heavy, CarCategory.Wide, CarName.Durango98);
		Input.SetAxis("Vertical", 1);
		try { Player.Wait(12); } finally { Input.SetAxis("Vertical", 0); }
		Assert.True(Object.FindObjectOfType<Objective>().hasFailed);
		Assert.True(gp.TryFailed);
		// The failure message names the 60 kmh limit.
		Assert.Contains("Slower as: 60 kmh", Shown("Value"));
		Player.Wait(4);
		Assert.True(gp.Paused);
		// Distance driven goes into the statistics even on a failed run.
		Assert.True(gPlayer.Statistics.TotalDistanceDriven > 100);
	}

	[Fact]
	public void TheDeliveryClockRunsOutAndTheOptionalsSettleAsFailed()
	{
		GamePlayHandler gp = Missions.PlayFirst(Pizza, CarCategory.Common, CarName.Civic86);
		Objective delivery = Object.FindObjectOfType<Objective>();
		Assert.Equal(Objective.ConditionTypes.ChainTime, delivery.Condition);
		// After 20 s the chain clock is still running and shows the seconds left; by 34 s it has
		// run out.
		Player.Wait(20);
		Assert.False(delivery.hasFailed);
		Assert.EndsWith(" s", delivery.conditionMsg);
		Player.Wait(14);
		Assert.True(delivery.hasFailed && gp.TryFailed);
		// Failing freezes every optional.
		Assert.All(Object.FindObjectOfType<MissionHandler>().Mission.Optional, o => Assert.True(o.Freezed));
	}

	[Fact]
	public void AnotherCarPassingThroughTheZoneLeavesThePlayersStopCounting()
	{
		GamePlayHandler gp = Missions.PlayFirst(Taxi, CarCategory.Common, CarName.Civic86);
		Objective ride = Object.FindObjectOfType<Objective>();
		Missions.StopAt(gp, ride.Zones[0].transform.position.z);
		// A traffic car is dropped 7 units ahead of the player and half a unit above, inside the
		// zone.
		Object.Instantiate(gp.GetComponent<WorldTrafficControl>().availableCars[0].Prefabs[0], gp.pTrans.position + new Vector3(0, 0.5f, 7), Quaternion.identity);
		Player.Wait(4);
		Assert.True(ride.Zones[0].Inside);
		// The player's stop still counts: one of two zones passed.
		Assert.Contains("1/2", Shown("Value"));
	}

	[Fact]
	public void WithNoCarOwnedTheBrowserBuildsEverySlotAndTheSeatsCategoryPlays()
	{
		// Nothing is owned here, so the category to match is whatever gPlayer.Current reports.
		Game.ToMainMenu();
		int slot;
		do
		{
			Player.Click("ButtonStart");
			Player.Click("ButtonMissions");
			Player.Wait(6);
			Assert.Equal(6, Object.FindObjectOfType<MissionBrowser>().Fields.Count);
			// The first of slots 0 to 3 in the player's category, or -1 when there is none.
			slot = System.Array.FindIndex(new[] { 0, 1, 2, 3 }, i => gMissionReg.ReadSlotCategory(i) == gPlayer.Current.Category);
			if (slot < 0) // none to play: back, and again on a new day
			{
				// Storing yesterday's midnight as a file time under this key makes
				// ShouldReGenerate true, as the Registries test shows, so the next opening builds
				// a new day.
				PlayerPrefs.SetString(gEncrypt.ToDB("RSjQYwbd"), gEncrypt.ToDB(System.DateTime.Today.AddDays(-1).ToFileTime().ToString()));
				Player.Key("Escape");
				Player.Wait(8);
			}
		} while (slot < 0);
		// All six slots get a description even with no car owned.
		Assert.Equal(6, Engine.FindAll<GUIText>().Count(t => t.name == "Description" && t.text.Length > 0));
		// Each of the four dialogs must open and close, with CancelDialog checking that it is
		// gone.
		for (int nth = 1; nth <= 4; nth++)
		{
			Missions.OpenDialog(nth);
			Missions.CancelDialog();
		}
		Missions.Play(slot);
		// The loaded level is the scene of the mission saved in that slot.
		Assert.Equal(gMissionReg.Missions[gMissionReg.ReadSlotIndex(slot)].InternalSceneName, Application.loadedLevelName);
	}
}
