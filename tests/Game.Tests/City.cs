using UnityEngine;
using Xunit;

// The endless run's city, entered as a person does from the main menu.
static class City
{
	// the seated car's prefab may be altered first, as another build of it would be
	public static GamePlayHandler Enter(System.Action<GameObject> alterCar = null)
	{
		// Each entry starts over from the main menu, so a test does not depend on the scene an
		// earlier one left.
		Game.ToMainMenu();
		// The prefab is altered before the run starts, so the car the run spawns is cloned from
		// the altered prefab.
		if (alterCar != null) alterCar(Resources.Load<GameObject>("Player/" + gCarReg.CarsByName[gPlayer.Current.Car].loadingName));
		Player.Click("ButtonStart");
		Player.Click("ButtonEndless");
		Player.Wait(4);
		Assert.Equal("CC_Endless", Application.loadedLevelName);
		return Game.Find<GamePlayHandler>("Supervisor");
	}

	public static GamePlayHandler WithoutTraffic() { return StopTraffic(Enter()); }

	// no more random traffic, so that only the cars a test puts there drive
	public static GamePlayHandler StopTraffic(GamePlayHandler gp)
	{
		WorldTrafficControl traffic = gp.GetComponent<WorldTrafficControl>();
		traffic.minCarCount = traffic.maxCarCount = 0;
		Player.Wait(0.5f); // a spawn under way comes out after 0.3 s
		foreach (NpcEngine car in Engine.FindAll<NpcEngine>()) Object.Destroy(car.gameObject);
		// Destroy takes effect at the end of the frame, so this short wait lets the old cars be
		// gone before the test goes on.
		Player.Wait(0.02f);
		return gp;
	}
}
