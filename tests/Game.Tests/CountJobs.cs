/*
 * Tests the endless count screen from a cached run result. ToCount starts a fresh game, runs the
 * test's setup, writes the encrypted points, time and distance, and loads the count scene through
 * the Loader. The points then count down into earnings over about six seconds, and the menu, retry
 * and video buttons act only after that.
 */
using UnityEngine;
using Xunit;

public class CountJobs
{
	// an endless run has ended as the game ends it: its result cached, the count scene through the Loader
	static void ToCount(int points, int time, int distance, System.Action saved = null)
	{
		Game.Start();
		// This runs after Game.Start has wiped the saved data, so whatever the test sets here is
		// still in place for the count.
		if (saved != null) saved();
		gSys.Cached.Points = gEncrypt.EncryptINT(points);
		gSys.Cached.Time = gEncrypt.EncryptINT(time);
		gSys.Cached.Distance = gEncrypt.EncryptINT(distance);
		gSys.LoadInfo.Scene = "Menu_Count_Endless";
		Application.LoadLevel("Loader");
		Player.Wait(4);
		Assert.Equal("Menu_Count_Endless", Application.loadedLevelName);
	}

	static string Shown(string name) { return Game.Find<GUIText>(name).text; }

	[Fact]
	public void TheRunIsWrittenToTheStatisticsAndCountedIntoEarnings()
	{
		// A best time of 500 set beforehand stays 500 after a 120 second run, while the best score
		// and best distance take the run's values.
		ToCount(10000, 120, 2000, () => gPlayer.Statistics.BestTime = 500);
		Assert.Equal(10000, gPlayer.Statistics.TotalScore);
		Assert.Equal(10000, gPlayer.Statistics.BestScore);
		Assert.Equal(120, gPlayer.Statistics.TotalTimeDriven);
		Assert.Equal(500, gPlayer.Statistics.BestTime);
		Assert.Equal(2000, gPlayer.Statistics.TotalDistanceDriven);
		Assert.Equal(2000, gPlayer.Statistics.BestDistance);
		Assert.Equal("10.000", Shown("digPoints"));
		Assert.DoesNotContain("ButtonMenu", Player.Screen());

		// After six seconds the displayed points and the cached points are both 0, and 10000
		// points have become 1212 earnings, shown with a dot as the thousands separator.
		Player.Wait(6);
		Assert.Equal("0", Shown("digPoints"));
		Assert.Equal("1.212", Shown("digEarnings"));
		Assert.Equal("1.212", Game.Find<StatisticField>("tip_balance(Clone)").Value.text);
		Assert.Equal(0, gEncrypt.DecryptINT(gSys.Cached.Points));
		Assert.Contains("texture ButtonMenu", Player.Screen());
		Assert.Contains("texture ButtonRetry", Player.Screen());
	}

	[Fact]
	public void TheVideoRaisesTheEarningsByItsFactorAndGoes()
	{
		// Owning the Civic86 raises the shown skills to 18 and the earnings to 1230. The video
		// then adds the 320 shown in its caption, giving 1550.
		ToCount(10000, 120, 2000, () => gPlayer.setCarOwned(CarName.Civic86));
		Assert.Equal("18", Shown("digSkills"));
		Assert.DoesNotContain("ButtonVAd", Player.Screen());
		Player.Wait(6);
		Assert.Equal("1.230", Shown("digEarnings"));
		Assert.Equal("Earnings: +320", Shown("vaInfo"));
		Assert.Contains("[Ads]: video shown (nothing to see): Finished", Game.Logged(() => Player.Click("ButtonVAd")));
		Player.Wait(3);
		Assert.Equal("1.550", Shown("digEarnings"));
		Assert.Null(GameObject.Find("ButtonVAd"));
		Assert.Null(GameObject.Find("vaInfo"));
	}

	[Fact]
	public void MenuAndRetryPayTheEarningsAndLeadOn()
	{
		// With 100 credits to start, Menu pays the 1212 earned, which leaves 1312 credits.
		ToCount(10000, 120, 2000, () => gPlayer.MoneyAdd(100));
		Player.Wait(6);
		Player.Click("ButtonMenu");
		Assert.Equal(1312, gPlayer.Current.Credits);
		Assert.Equal(1212, gPlayer.Statistics.TotalEarnings);
		Assert.Equal(1212, gPlayer.Statistics.BestEarnings);
		Assert.Equal("Loader", Application.loadedLevelName);
		Player.Wait(8);
		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.Equal("1.312", Shown("MoneyField"));

		// Only the points are cached for this second count. Its 70 earnings make 1382 credits and
		// 1282 in total, and the best earnings stay at 1212.
		gSys.Cached.Points = gEncrypt.EncryptINT(1000);
		gSys.LoadInfo.Scene = "Menu_Count_Endless";
		Application.LoadLevel("Loader");
		Player.Wait(10);
		Player.Click("ButtonRetry");
		Assert.Equal(1382, gPlayer.Current.Credits);
		Assert.Equal(1282, gPlayer.Statistics.TotalEarnings);
		Assert.Equal(1212, gPlayer.Statistics.BestEarnings);
		Assert.Equal("CC_Endless", gSys.LoadInfo.Scene);
		Player.Wait(5);
		Assert.Equal("CC_Endless", Application.loadedLevelName);
	}
}
