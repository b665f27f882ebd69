/*
 * Plays a mission into its end states and checks what each choice does: pausing and resuming,
 * restarting, failing, quitting through the confirm dialog, and the count screen after a win. Taxi
 * starts the first-slot taxi ride in the common car, Pause presses Escape and waits for the menu,
 * and Shows reads the textual screen dump. Slot done states read back as 0 for open, 1 for failed
 * and 2 for done, the same values the Registries tests check.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionEndJobs
{
	static GamePlayHandler Taxi()
	{
		return Missions.PlayFirst(Missions.Taxi, CarCategory.Common, CarName.Civic86);
	}

	static void Pause()
	{
		Player.Key("Escape");
		Player.Wait(1.5f);
	}

	/// <summary>
	/// The leading space and trailing newline make the name match only as the last whole word of a
	/// line, so a longer name that merely begins or ends the same way does not count.
	/// </summary>
	static bool Shows(string element) { return Player.Screen().Contains(" " + element + "\n"); }

	[Fact]
	public void PauseThenResumeGoesOnAndRestartReloadsTheMission()
	{
		GamePlayHandler gp = Taxi();
		Pause();
		// Pausing stops game time altogether; resuming sets the scale back to 1.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Shows("ButtonResume") && Shows("ButtonRestart") && Shows("ButtonExit"));
		Player.Click("ButtonResume");
		Player.Wait(1.5f);
		Assert.Equal(1, Time.timeScale);
		Assert.False(gp.Paused);

		Pause();
		Player.Click("ButtonRestart");
		Assert.Equal("Loader", Application.loadedLevelName);
		// Restart goes through the Loader with the same mission scene and leaves the slot's done
		// state at 0, so it is not counted as a quit.
		Assert.Equal("RESTART", gSys.LoadInfo.Caption);
		Assert.Equal("CC_W02_taxi_01", gSys.LoadInfo.Scene);
		Assert.Equal(0, gMissionReg.ReadSlotDoneState(0));
		Player.Wait(6);
		Assert.Equal("CC_W02_taxi_01", Application.loadedLevelName);
	}

	[Fact]
	public void AFailedMissionOffersRestartAndExitWithoutResume()
	{
		GamePlayHandler gp = Missions.PlayFirst(Missions.Heavy, CarCategory.Wide, CarName.Durango98);
		Input.SetAxis("Vertical", 1);
		// Full throttle for 12 seconds breaks the freight's speed limit; finally releases the axis
		// so a throwing wait cannot leave it held for later tests.
		try { Player.Wait(12); } finally { Input.SetAxis("Vertical", 0); }
		Player.Wait(5);
		Assert.True(gp.Paused);
		Assert.True(Shows("ButtonRestart") && Shows("ButtonExit") && Shows("CaptionFail"));
		// A failed run offers only restart and exit, never resume.
		Assert.False(Shows("ButtonResume"));
		Player.Click("ButtonExit");
		Player.Wait(0.2f);
		Assert.True(Shows("Quit") && Shows("Cancel"));
	}

	[Fact]
	public void QuitMarksTheSlotFailedAndCancelKeepsTheRun()
	{
		Taxi();
		Pause();
		Player.Click("ButtonExit");
		Player.Wait(0.2f);
		Assert.Equal("Do you want to quit the mission?", Game.Find<GUIText>("Caption").text);
		Player.Click("Cancel");
		Player.Wait(0.2f);
		Assert.Null(Object.FindObjectOfType<MissionQuitDialog>());
		Assert.Equal("CC_W02_taxi_01", Application.loadedLevelName);

		Player.Click("ButtonExit");
		Player.Wait(0.2f);
		Player.Click("Quit");
		Assert.Equal("Menu_Main", gSys.LoadInfo.Scene);
		// Quitting marks slot 0 as failed (1) before the load has finished.
		Assert.Equal(1, gMissionReg.ReadSlotDoneState(0));
		Player.Wait(8);
		Player.Click("ButtonStart");
		Player.Click("ButtonMissions");
		Player.Wait(6);
		Assert.True(Shows("MissionFieldDone(Clone)"));
		// Back in the browser the quit slot is drawn as a done field, and five fields are counted.
		Assert.Equal(5, Object.FindObjectOfType<MissionBrowser>().Fields.Count);
	}

	[Fact]
	public void AWonMissionCountsRewardOptionalsBonusCarAndSkillsIntoTheCredits()
	{
		Game.Start();
		gPlayer.setCarOwned(CarName.Civic86);
		gPlayer.setCarOwned(CarName.GMK2);
		gPlayer.SetCarSeat(CarName.GMK2);
		gSkillReg.SetSkillLevel(SkillNames.mTaxi, 2);
		gPlayer.MoneyAdd(100);
		// All six slots are saved and stamped so the browser later keeps them instead of
		// generating a new day.
		for (int i = 0; i < 6; i++) gMissionReg.SaveMissionAtSlot(i, Missions.Taxi, CarCategory.Common, CarName.GMK2, 0);
		gMissionReg.SetGenerateStamp();
		// The cached fields describe a finished run in slot 3: only the first optional, worth 500,
		// is done, and the bonus car is the seated GMK2.
		gSys.Cached.Slot = 3;
		gSys.Cached.MainReward = 1000;
		gSys.Cached.OptionalRewards = new[] { 500, 750, 0, 0, 0 };
		gSys.Cached.OptionalsDone = new[] { true, false, false, false, false };
		gSys.Cached.BonusCarsName = CarName.GMK2;
		gSys.Cached.RelatedSkill = SkillNames.mTaxi;
		gSys.LoadInfo.Scene = "Menu_Count_Missions";
		// Loading Loader with Menu_Count_Missions as its target opens the count screen directly.
		Application.LoadLevel("Loader");
		Player.Wait(4);
		Assert.Equal(new[] { "1.000", "500", "2.000", "420" }, new[] { "digReward", "digOptionals", "digCarBonus", "digSkills" }.Select(d => Game.Find<GUIText>(d).text));
		Assert.False(Shows("ButtonBrowser"));
		Player.Wait(8);
		// Earnings add the four rows: 1000 + 500 + 2000 + 420 = 3920, and the balance becomes 100
		// + 3920 = 4020.
		Assert.Equal("3.920", Game.Find<GUIText>("digEarnings").text);
		Assert.Equal(4020, gPlayer.Current.Credits);
		Assert.Equal(1, gPlayer.Statistics.TotalMissionsDone);
		Assert.Equal(3920, gPlayer.Statistics.TotalMissionEarnings);
		// Slot 3 is saved as done (2).
		Assert.Equal(2, gMissionReg.ReadSlotDoneState(3));
		Assert.Equal("4.020", Game.Find<StatisticField>("tip_balance(Clone)").Value.text);
		Player.Click("ButtonBrowser");
		Assert.Equal("Menu_Missions", gSys.LoadInfo.Scene);
		Player.Wait(6);
		Assert.True(Shows("MissionFieldDone(Clone)"));
	}
}
