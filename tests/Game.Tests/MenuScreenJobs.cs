/*
 * Drives the menu screens as a player would: it enters the skill table, statistics and credits
 * screens from the main menu with credits, skill levels or statistics seeded first, then checks
 * both the texts shown and the saved values behind them. ToMenu and ScrollToAndLeave hold the
 * shared steps. The skill and statistics tests also scroll until a lower entry appears, then check
 * that leaving goes through the Loader scene with the main menu as its target.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuScreenJobs
{
	/// <summary>
	/// Credits are added after the main menu is reached and before the button is clicked, so the
	/// opened screen shows that balance; the six-second wait covers the scene load.
	/// </summary>
	static void ToMenu(string button, int credits)
	{
		Game.ToMainMenu();
		gPlayer.MoneyAdd(credits);
		Player.Click(button);
		Player.Wait(6);
	}

	/// <summary>
	/// Matches a skill field by its name ending in "_" plus the given text; First throws if no
	/// field on the skill screen matches.
	/// </summary>
	static SkillField Skill(string name) { return Object.FindObjectOfType<SkillMenuController>().ClickableList.First(f => f.name.EndsWith("_" + name)); }

	// a drag brings what was below the list into view; the way back leads to the main menu
	static void ScrollToAndLeave(string below, System.Action leave)
	{
		// Checking absence first proves that the drag, not the first layout, brought the entry
		// into the screen dump.
		Assert.DoesNotContain(below, Player.Screen());
		Player.Drag(0, 0.5f);
		Player.Wait(3);
		Assert.Contains(below, Player.Screen());
		leave();
		// Leaving loads the Loader scene at once, with the main menu stored as the scene it goes
		// on to.
		Assert.Equal("Menu_Main", gSys.LoadInfo.Scene);
		Assert.Equal("Loader", Application.loadedLevelName);
	}

	[Fact]
	public void BuyingASkillLevelTakesItsCostAndRaisesTheSavedLevel()
	{
		ToMenu("ButtonSkilltable", 5000);
		Assert.Equal("Menu_Skills", Application.loadedLevelName);
		Assert.Equal(14, Object.FindObjectOfType<SkillMenuController>().ClickableList.Count);
		Player.Click("field_reinforcedChassie(Clone)");
		Assert.Equal("'Reinforced Chassie'", Game.Find<GUIText>("InfoName").text);
		// Prices use a dot as the thousands separator: 5000 credits minus 4.750 leaves the 250
		// checked below.
		Assert.Equal("4.750 Credits", Game.Find<GUIText>("InfoAmount").text);
		Player.Click("ButtonYes");
		Player.Wait(1);
		Assert.Equal(250, gPlayer.Current.Credits);
		Assert.Equal(1, gSkillReg.GetSkillLevel(SkillNames.ReinforcedChassie));
		Assert.Equal("Lv.1", Skill("Reinforced Chassie").SkillLevel.text);
		Assert.Equal("Next Level: 5.250 Credits", Skill("Reinforced Chassie").SellInfo.text);
		// Buying closes the info panel.
		Assert.Null(GameObject.Find("InfoName"));

		ScrollToAndLeave("field_mTraining", () => Player.Key("Escape"));
	}

	[Fact]
	public void PassiveAndTopLevelSkillsOpenNothingAndTooFewCreditsShowWhatIsMissing()
	{
		Game.Start();
		gPlayer.setCarOwned(CarName.Civic86);
		gPlayer.setCarOwned(CarName.GMK2);
		gSkillReg.SetSkillLevel(SkillNames.LargeTank, 10);
		gPlayer.MoneyAdd(100);
		Player.Click("Agree");
		Player.Wait(8);
		Player.Click("ButtonSkilltable");
		Player.Wait(6);
		Assert.Equal("Current: 3%", Skill("Owner's Benefit").CurrentBonus.text);
		// With Large Tank seeded at level 10, its field shows the maximum text instead of a next
		// price.
		Assert.Equal("Maximum level reached.", Skill("Large Tank").SellInfo.text);

		// Clicking these two fields opens no info panel at all.
		Player.Click("field_ownersBenefit(Clone)");
		Player.Click("field_largeTank(Clone)");
		Assert.Null(GameObject.Find("InfoName"));
		Player.Click("field_reinforcedChassie(Clone)");
		Assert.Equal("4.650 Credits", Game.Find<GUIText>("InfoAmount").text);
		// With 100 credits against a 4.650 price no Yes button is offered, and backing out leaves
		// both credits and level unchanged.
		Assert.Null(GameObject.Find("ButtonYes"));
		Player.Click("ButtonBack");
		Player.Wait(0.5f);
		Assert.Null(GameObject.Find("InfoName"));
		Assert.Equal(100, gPlayer.Current.Credits);
		Assert.Equal(0, gSkillReg.GetSkillLevel(SkillNames.ReinforcedChassie));
		Assert.Equal("Menu_Skills", Application.loadedLevelName);
	}

	[Fact]
	public void StatisticsShowTheSavedFiguresInTheirFormats()
	{
		Game.Start();
		// BestTime 93725 shows as 26h 2m 5s (93600 s are 26 hours, 125 s remain); TotalTimeDriven
		// 125 shows as " 2m 5s" with no hour part; 12500 total distance shows as 12.50km.
		gPlayer.Statistics.BestScore = 8150;
		gPlayer.Statistics.BestTime = 93725;
		gPlayer.Statistics.BestDistance = 9000;
		gPlayer.Statistics.TotalDistanceDriven = 12500;
		gPlayer.Statistics.TotalTimeDriven = 125;
		gPlayer.Statistics.TotalTries = 3;
		gPlayer.Statistics.TotalScore = 1234567;
		Player.Click("Agree");
		Player.Wait(8);
		Player.Click("ButtonStatistics");
		Player.Wait(6);
		// Keys every statistic row by its caption, so Single also fails if a caption appears
		// twice.
		ILookup<string, string> shown = Engine.FindAll<StatisticField>().ToLookup(f => f.Caption.text, f => f.Value.text);
		Assert.Equal("8150", shown["BEST SCORE"].Single());
		Assert.Equal("26h 2m 5s", shown["LONGEST RUN"].Single());
		Assert.Equal("9000m", shown["LONGEST DISTANCE"].Single());
		Assert.Equal("12.50km", shown["TOTAL DISTANCE COVERED"].Single());
		Assert.Equal(" 2m 5s", shown["TOTAL DRIVING TIME"].Single());
		Assert.Equal("3x", shown["ENDLESS MODE PLAYED"].Single());
		Assert.Equal("1.234.567", shown["TOTAL SCORE"].Single());
		// No mission was played, so mission earnings show zero credits.
		Assert.Equal("0 Credits", shown["EARNINGS (MISSIONS)"].Single());

		ScrollToAndLeave("TOTAL SCORE", () => Player.Click("ButtonBack"));
	}

	[Fact]
	public void CreditsScreenCountsTheCreditsAndGoesBackToTheMainMenu()
	{
		ToMenu("ButtonAbout", 1234);
		Assert.Equal("Menu_Credits", Application.loadedLevelName);
		Assert.Equal("1.234", Game.Find<GUIText>("MoneyField").text);
		Assert.StartsWith("SEAT: KIWI '87", Game.Find<GUIText>("SeatingField").text);
		Player.Click("ButtonBack");
		Player.Wait(6);
		Assert.Equal("Menu_Main", Application.loadedLevelName);
	}
}
