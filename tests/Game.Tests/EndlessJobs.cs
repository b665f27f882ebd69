/*
 * Plays endless mode in a city without traffic. The tests cover speed, distance and points, the
 * sidewalk rule, running out of fuel, crashes, tile streaming, pause, the camera, car sound setups
 * and the multipliers. Drive holds the throttle for a set time and releases it in finally. Shown
 * reads a GUI number after removing its thousands dots. Tests that change shared registry data put
 * it back in finally.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessJobs
{
	// the run's own rules, in a city without traffic
	static GamePlayHandler ToEndless() { return City.WithoutTraffic(); }

	/// <summary>
	/// Removing the dots turns "1.234" into 1234 before it is parsed with the invariant culture.
	/// </summary>
	static float Shown(string name) { return float.Parse(Game.Find<GUIText>(name).text.Replace(".", ""), System.Globalization.CultureInfo.InvariantCulture); }

	static void Drive(float seconds)
	{
		Input.SetAxis("Vertical", 1);
		try { Player.Wait(seconds); } finally { Input.SetAxis("Vertical", 0); }
	}

	[Fact]
	public void DrivingGainsSpeedUpToTheCapDistanceAndPointsAndTheCameraFollows()
	{
		GamePlayHandler gp = ToEndless();
		Assert.Equal(0, Shown("Speed"));
		// Entering the run counts as one try.
		Assert.Equal(1, gPlayer.Statistics.TotalTries);
		Input.SetAxis("Vertical", 1);
		Player.Wait(12);
		// Twelve seconds of throttle reach the cap, which reads 88 to 93 on the speed display.
		Assert.InRange(Shown("Speed"), 88, 93);
		Assert.True(gp.pTrans.GetComponent<Drivetrain>().gear > 2);
		Assert.True(gp.RawDistanceCovered > 180 && gp.RawTimeDriven > 6);
		// The distance display shows the raw distance divided by 1000, to two decimal places.
		Assert.Equal(gp.RawDistanceCovered / 1000f, float.Parse(Game.Find<GUIText>("Distance").text, System.Globalization.CultureInfo.InvariantCulture), 2);
		Assert.True(Shown("Points") > gp.RawDistanceCovered * 0.1f);
		Assert.True(float.Parse(Game.Find<GUIText>("Multiplier").text, System.Globalization.CultureInfo.InvariantCulture) >= 7);
		Transform cam = GameObject.Find("cam").transform;
		Assert.InRange(Vector3.Distance(cam.position, gp.pTrans.position), 4, 9);
		// The camera stays 4 to 9 units from the car and behind it on z.
		Assert.True(cam.position.z < gp.pTrans.position.z);
		Assert.True(Object.FindObjectOfType<GameMusicControl>().gameObject.GetComponentInChildren<AudioSource>().isPlaying);

		gp.pTrans.position += Vector3.right * 5; // onto the sidewalk
		Player.Wait(0.5f);
		Assert.True(gp.driveOnSidewalk);
		Assert.Contains("message Earn points OFF", Player.Screen());
		// With points off on the sidewalk, the points are unchanged a second later.
		float points = Shown("Points");
		Player.Wait(1);
		Assert.Equal(points, Shown("Points"));
		Input.SetAxis("Vertical", 0);
	}

	[Fact]
	public void ARunEndsWhenTheFuelIsGoneAndHandsItsResultToTheCount()
	{
		int capacity = gCarReg.CarsByName[CarName.Civic86].FuelCapacity;
		// A fuel capacity of 1 makes the run end within the test. The original capacity is put
		// back in finally because the registry is shared.
		gCarReg.CarsByName[CarName.Civic86].FuelCapacity = 1;
		try
		{
			GamePlayHandler gp = ToEndless();
			Input.SetAxis("Vertical", 1);
			string seen = "";
			// This makes up to 40 half-second waits, about 20 seconds, and stops as soon as the
			// run's scene is left. The screens are joined so that brief fuel messages are still
			// caught.
			for (int i = 0; i < 40 && Application.loadedLevelName == "CC_Endless"; i++) { Player.Wait(0.5f); seen += Player.Screen(); }
			Assert.Contains("message Fuel low!", seen);
			Assert.Contains("message Fuel empty!", seen);
			Assert.Equal("Loader", Application.loadedLevelName);
			Assert.Equal("Menu_Count_Endless", gSys.LoadInfo.Scene);
			Assert.Equal("COUNTING SCORE", gSys.LoadInfo.Caption);
			Assert.True(gEncrypt.DecryptINT(gSys.Cached.Distance) > 100);
			Assert.True(gEncrypt.DecryptINT(gSys.Cached.Time) > 4);
			Assert.True(gEncrypt.DecryptINT(gSys.Cached.Points) > 10);
			// The run that ended this way is still the only try counted.
			Assert.Equal(1, gPlayer.Statistics.TotalTries);
		}
		finally
		{
			Input.SetAxis("Vertical", 0);
			gCarReg.CarsByName[CarName.Civic86].FuelCapacity = capacity;
		}
	}

	[Fact]
	public void HittingABoxCostsArmourAndStopsTheCar()
	{
		GamePlayHandler gp = ToEndless();
		GameObject wall = new GameObject("wall");
		// The 3 by 2 by 1 box stands 4.5 ahead of the car and 1 up, so 2.5 seconds of throttle
		// reach it.
		wall.transform.position = gp.pTrans.position + new Vector3(0, 1, 4.5f);
		wall.AddComponent<BoxCollider>().size = new Vector3(3, 2, 1);
		Drive(2.5f);
		Player.Wait(0.5f);
		Assert.InRange(gp.pGet.LifePool, 1, 19);
		// The car ends more than 2 short of the box's centre with between 1 and 19 armour left,
		// and the Life text shows that value.
		Assert.True(gp.pTrans.position.z < wall.transform.position.z - 2);
		Assert.Matches("message -[0-9]+ Durability", Player.Screen());
		Assert.Equal(gp.pGet.LifePool.ToString(), Game.Find<GUIText>("Life").text);
	}

	[Fact]
	public void TilesAppearAheadAndGoBehind()
	{
		GamePlayHandler gp = ToEndless();
		TileProperties first = gp.currentTile;
		Assert.True(first);
		Drive(16);
		System.Collections.Generic.List<TileProperties> tiles = Engine.FindAll<TileProperties>();
		// The first tile has been destroyed, which Unity's object-to-bool conversion reports as
		// false.
		Assert.False(first);
		Assert.NotEqual(first, gp.currentTile);
		Assert.Contains(tiles, t => t.fixedPos.z > gp.pTrans.position.z + 50);
		// Every remaining tile lies within 256 of the car, and at least one lies more than 50
		// ahead.
		Assert.All(tiles, t => Assert.True(Vector3.Distance(t.fixedPos, gp.pTrans.position) <= 256));
		Assert.Equal("lm_" + gp.currentTile.LightMapIndices[0], LightmapSettings.lightmaps[gp.currentTile.LightMapIndices[0]].lightmapFar.name);
	}

	[Fact]
	public void PauseStopsTimeResumeGoesOnAndExitCountsTheRun()
	{
		GamePlayHandler gp = ToEndless();
		Drive(3);
		Player.Key("Escape");
		Player.Wait(0.5f);
		// Pausing sets the time scale and the listener volume to 0, and the car stays where it
		// stopped.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, AudioListener.volume);
		Vector3 stopped = gp.pTrans.position;
		Player.Wait(1);
		Assert.Equal(stopped, gp.pTrans.position);
		Player.Click("ButtonResume");
		Player.Wait(1.5f);
		Assert.Equal(1, Time.timeScale);
		Assert.False(gp.Paused);
		Assert.Null(GameObject.Find("PauseEndless(Clone)"));

		Player.Key("Escape");
		Player.Wait(1.5f);
		Player.Click("ButtonExit");
		Assert.Equal("Loader", Application.loadedLevelName);
		Assert.Equal("Menu_Count_Endless", gSys.LoadInfo.Scene);
		// Exiting from pause sends the distance driven so far to the count through the Loader.
		Assert.Equal(gp.RawDistanceCovered, gEncrypt.DecryptINT(gSys.Cached.Distance));
		Assert.True(gp.RawDistanceCovered > 10);
	}

	[Fact]
	public void ACarWithoutAStartSoundOrWithoutItsSoundControllerStartsAndDrives()
	{
		// City.Enter takes an action that changes the car before the run; here it clears the start
		// clip. The engine sound still plays unmuted.
		GamePlayHandler gp = City.Enter(car => car.GetComponentInChildren<CarSoundController>().StartEngine.Clip = null);
		CarSoundController sound = gp.pTrans.GetComponent<CarSoundController>();
		Assert.True(sound.On.Source.isPlaying && !sound.On.Source.mute);

		// Even with no sound controller at all, two seconds of driving log no exception and the
		// car passes 10 km/h.
		gp = City.Enter(car => Object.Destroy(car.GetComponentInChildren<CarSoundController>()));
		Assert.Null(gp.pTrans.GetComponent<CarSoundController>());
		Assert.DoesNotContain("Exception", Game.Logged(() => Drive(2)));
		Assert.True(gp.pGet.kmh > 10);
	}

	[Fact]
	public void AStaticViewOnceReleasedGivesTheCameraBackToTheCar()
	{
		GamePlayHandler gp = ToEndless();
		CameraController cam = Game.Find<CameraController>("cam");
		cam.switchToStatic(gp.pTrans.position + new Vector3(1, 6, 1), Vector3.zero, true, 1); // as a crash shows the car
		Player.Wait(0.5f);
		// The static view changes the field of view. Two seconds later the field of view is back
		// to the default and the camera is back at its following distance.
		Assert.NotEqual(cam.DefaultValues.Fov, cam.camera.fieldOfView);
		Player.Wait(2);
		Assert.Equal(cam.DefaultValues.Fov, cam.camera.fieldOfView);
		Assert.InRange(Vector3.Distance(cam.transform.position, gp.pTrans.position), 4, 9);
	}

	[Fact]
	public void SpeedBonusAndLanesGiveTheirMultipliers()
	{
		// The speed factor is -0.5 at 30 and 16 at 120.
		Assert.Equal(-0.5f, MultiplierFromSpeed.getSpeedBonusFactor(30), 4);
		Assert.Equal(16f, MultiplierFromSpeed.getSpeedBonusFactor(120), 4);

		GamePlayHandler gp = ToEndless();
		MultiplierFromLanes lanes = gp.GetComponent<MultiplierFromLanes>();
		Player.Wait(0.1f);
		// Standing still gives no lane multiplier.
		Assert.Equal(0, lanes.FinalMultiplier);
		Input.SetAxis("Vertical", 1);
		try
		{
			Player.Wait(4.5f); // above 60 km/h, still on the first tile, a straight one
			Assert.Equal(6, lanes.FinalMultiplier);
			// Each row sets the tile's lane count and the multiplier it must give: 1 lane gives
			// 10, 3 lanes give 3, and 4 lanes give 0.
			foreach (int[] row in new[] { new[] { 1, 10 }, new[] { 3, 3 }, new[] { 4, 0 } })
			{
				gp.tileLanes = row[0];
				Player.Wait(0.1f);
				Assert.Equal(row[1], lanes.FinalMultiplier);
			}
		}
		finally { Input.SetAxis("Vertical", 0); }
	}
}
