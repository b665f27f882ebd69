using System.Linq;
using UnityEngine;
using Xunit;

// A day's missions, picked in the browser and driven, as a person does.
static class Missions
{
	public const int Taxi = 0, Pizza = 8, Heavy = 20;

	// a player sitting in a car of their own, with the day's slots as saved (none: a new day)
	public static void Start(CarName car, params int[][] slots)
	{
		Game.Start();
		gPlayer.setCarOwned(car);
		gPlayer.SetCarSeat(car);
		// Each slot is { mission, category, bonus car, rarity }.
		for (int i = 0; i < slots.Length; i++) gMissionReg.SaveMissionAtSlot(i, slots[i][0], (CarCategory)slots[i][1], (CarName)slots[i][2], slots[i][3]);
		// Stamping today keeps the saved slots from being regenerated.
		if (slots.Length > 0) gMissionReg.SetGenerateStamp();
		Player.Click("Agree");
		Player.Wait(8);
		Player.Click("ButtonStart");
		Player.Click("ButtonMissions");
		Player.Wait(6);
		Assert.Equal("Menu_Missions", Application.loadedLevelName);
	}

	// six slots: the first as given, the rest common taxi rides
	public static int[][] Slots(int mission, CarCategory category, CarName bonus, int rarity = 0)
	{
		return new[] { new[] { mission, (int)category, (int)bonus, rarity } }.Concat(Enumerable.Repeat(new[] { Taxi, 0, (int)CarName.GMK2, 0 }, 5)).ToArray();
	}

	// the dialog of the nth slot on the screen, once it has blended in
	public static void OpenDialog(int nth)
	{
		Player.Click("ClickArea", nth);
		Player.Wait(1.2f);
	}

	public static void CancelDialog()
	{
		Player.Click("Cancel");
		Player.Wait(0.5f);
		Assert.Null(Object.FindObjectOfType<MissionBrowserDialog>());
	}

	// the mission in the first slot, played in that category's car, with its bonus
	public static GamePlayHandler PlayFirst(int mission, CarCategory category, CarName car)
	{
		Start(car, Slots(mission, category, car));
		return Play(0);
	}

	public static GamePlayHandler Play(int slot)
	{
		// Dialogs on screen count from 1, slots from 0.
		OpenDialog(slot + 1);
		Player.Click("Play");
		Player.Wait(6);
		return City.StopTraffic(Game.Find<GamePlayHandler>("Supervisor"));
	}

	// drives up the road and brakes to a standstill at that point
	public static void StopAt(GamePlayHandler gp, float z)
	{
		// Braking starts at z less the reaction distance (0.2 s at speed) and the stopping
		// distance v²/18 m, that is 9 m/s² of deceleration. At 72 km/h (20 m/s) that is 4 m + 22.2
		// m, so it starts about 26 m short.
		Input.SetAxis("Vertical", 1);
		while (gp.pTrans.position.z < z - gp.pGet.kmh / 3.6f * 0.2f - gp.pGet.kmh * gp.pGet.kmh / 12.96f / 18) Player.Wait(0.02f);
		Input.SetAxis("Vertical", -1);
		while (gp.pGet.kmh > 1) Player.Wait(0.02f);
		Input.SetAxis("Vertical", 0);
	}
}
