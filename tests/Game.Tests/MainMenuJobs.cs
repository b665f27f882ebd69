/*
 * Goes from the policy screen through the Loader into the main menu and checks what the menu
 * shows, the mode dialog, the settings, the Loader's own screen and the music, and the remaining
 * buttons. Music is looked up again on each use, so it reads as false once the menu music object
 * is gone.
 */
using UnityEngine;
using Xunit;

public class MainMenuJobs
{
	static MenuAudioControl Music { get { return Object.FindObjectOfType<MenuAudioControl>(); } }

	[Fact]
	public void AgreeingToThePolicyStartsTheGame()
	{
		Game.Start();
		// The info button only logs the opening of the policy page and leaves the game in the
		// start scene.
		Assert.Contains("OpenURL: http://www.google.com/intl/en/policies/privacy/partners/", Game.Logged(() => Player.Click("Info")));
		Assert.Equal("StartScene", Application.loadedLevelName);
		Player.Click("Agree");
		Assert.Equal(1, PlayerPrefs.GetInt("sys_policy_ok"));
		Assert.Equal("Loader_init", Application.loadedLevelName);
		Player.Wait(8);
		Assert.Equal("Menu_Main", Application.loadedLevelName);
	}

	[Fact]
	public void LoaderShowsItsCaptionAndProgressAndKeepsTheMenuMusicUntilAGameScene()
	{
		Game.Start();
		// Setting high quality before agreeing makes the Loader apply quality level 1.
		PlayerPrefs.SetInt("sys_HiQuality", 1);
		Player.Click("Agree");
		Player.Wait(0.5f);
		Assert.Equal("MAIN MENU", Game.Find<GUIText>("LevelNameField").text);
		Assert.StartsWith("<b>Tip:</b> ", Game.Find<GUIText>("LoadingTipText").text);
		int before = int.Parse(Game.Find<GUIText>("PercentageText").text.TrimEnd('%'));
		Player.Wait(1);
		Assert.True(int.Parse(Game.Find<GUIText>("PercentageText").text.TrimEnd('%')) > before);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		// The menu music is muted while loading, is still there in the main menu, and is gone
		// after the Loader reaches the endless scene.
		Assert.True(Music.GetComponent<AudioSource>().mute);

		Player.Wait(8);
		Assert.True(Music);
		Player.Click("ButtonStart");
		Player.Click("ButtonEndless");
		Assert.Equal("Loader", Application.loadedLevelName);
		Player.Wait(3.5f);
		Assert.False(Music);
	}

	[Fact]
	public void MainMenuCountsTheCreditsAndShowsTheSeatedCar()
	{
		Game.Start();
		gPlayer.MoneyAdd(1234);
		Player.Click("Agree");
		Player.Wait(9);
		// 1234 credits show as "1.234".
		Assert.Equal("1.234", Game.Find<GUIText>("MoneyField").text);
		Assert.StartsWith("SEAT: KIWI '87<color=#cccccc><size=20><i> (COMMON)", Game.Find<GUIText>("SeatingField").text);
		Assert.Equal("(C) 2015-2016 EXAMPLE GAMES | VERSION 1.0", Game.Find<GUIText>("Version").text);
		GarageCar car = Game.Find<GarageCar>("Civic86");
		Assert.True(car.Meshes[0].enabled);
		Assert.Equal("Civic86", Object.FindObjectOfType<MainMenu>().DisplayCar.MatBody.mainTexture.name);
	}

	[Fact]
	public void ModeDialogShowsTheEarningsAndLeadsToEndless()
	{
		Game.ToMainMenu();
		// Bargainer at level 5 produces the +20% in the dialog's tip.
		gSkillReg.SetSkillLevel(SkillNames.Bargainer, 5);
		Player.Click("ButtonStart");
		Player.Wait(1);
		GUIText tip = Game.Find<GUIText>("TipEarningsText");
		Assert.True(tip.enabled);
		Assert.Equal("ENDLESS MODE EARNINGS +20% (COMPLETE MISSION TO GET MORE)", tip.text);
		// Clicking Garage behind the open dialog does not leave the main menu.
		Player.Click("ButtonGarage");
		Assert.Equal("Menu_Main", Application.loadedLevelName);

		Player.Click("ButtonBack");
		Player.Wait(1.5f);
		Assert.False(tip.enabled);
		Assert.Null(GameObject.Find("ModeDialog(Clone)"));

		Player.Click("ButtonStart");
		Player.Click("ButtonEndless");
		Assert.Equal("CC_Endless", gSys.LoadInfo.Scene);
		Assert.Equal(4, gSys.LoadInfo.Picture);
		Assert.Equal("Loader", Application.loadedLevelName);
	}

	[Fact]
	public void SettingsAreSavedShownAndAppliedByReloading()
	{
		Game.ToMainMenu();
		Player.Click("ButtonSettings");
		// The Off button turns the music on, storing 1 and unmuting. The On button stores 0 and
		// mutes.
		Player.Click("MenuMusicOff");
		Assert.Equal(1, PlayerPrefs.GetInt("sys_MenuMusic"));
		Assert.False(Music.GetComponent<AudioSource>().mute);
		Player.Click("MenuMusicOn");
		Assert.Equal(0, PlayerPrefs.GetInt("sys_MenuMusic"));
		Assert.True(Music.GetComponent<AudioSource>().mute);
		Player.Click("ButtonBack");
		Player.Wait(1);
		Assert.Equal("Menu_Main", Application.loadedLevelName);

		Player.Click("ButtonSettings");
		// QualityLowOn switches to high quality, stored as 1. Leaving settings then reloads
		// through the Loader with the APPLY SETTINGS caption, and the menu returns at quality
		// level 1.
		Player.Click("QualityLowOn");
		Assert.Equal(1, PlayerPrefs.GetInt("sys_HiQuality"));
		Assert.True(Game.Find<GUITexture>("QualityHighOn").enabled);
		Player.Click("ButtonBack");
		Assert.Equal("Loader", Application.loadedLevelName);
		Assert.Equal("APPLY SETTINGS", gSys.LoadInfo.Caption);
		Player.Wait(8);
		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void OtherMenuButtonsLoadTheirScenesBuyOpenAndQuit()
	{
		Game.ToMainMenu();
		Player.Click("ButtonRemoveAds");
		// Remove ads requests its SKU, and with no purchase completed the ads stay on.
		Assert.Equal("remove_ads", GoogleIAB.Instance().LastSku);
		Assert.True(gSys.Info.ShowAds);
		Assert.Contains("OpenURL: http://www.example-games.example", Game.Logged(() => Player.Click("ButtonMoreGames")));
		// Escape on the main menu asks the engine to quit.
		Player.Key("Escape");
		Assert.True(Engine.QuitRequested);

		Game.ToMainMenu();
		Player.Click("ButtonStatistics");
		Assert.Equal("Loader", Application.loadedLevelName);
		Assert.Equal("Menu_Statistics", gSys.LoadInfo.Scene);
		// A tenth of a second into the Loader, it already shows the STATISTICS caption.
		Player.Wait(0.1f);
		Assert.Equal("STATISTICS", Game.Find<GUIText>("LevelNameField").text);
	}
}
