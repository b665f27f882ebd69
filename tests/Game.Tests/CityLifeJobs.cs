/*
 * Tests of the endless city's traffic, traffic lights, parked cars, police cars and blinkers. Each
 * test enters the city from the main menu through City and then lets game time pass with
 * Player.Wait. Most tests clear the random traffic first, and several place the cars they need
 * from the traffic control's prefabs at set distances ahead of gp.pTrans, so positions are
 * compared along z relative to the player. Every throttle set through Input.SetAxis is put back to
 * 0 in a finally block, so a wait that throws leaves no input held.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CityLifeJobs
{
	static WorldTrafficControl Traffic(GamePlayHandler gp) { return gp.GetComponent<WorldTrafficControl>(); }

	// the intersection's traffic lights, put up with the first stopper 80 m ahead of the start
	static TrafficLightControl LightsAhead(GamePlayHandler gp, bool cycling)
	{
		GameObject crossing = gp.GetComponent<WorldTileManager>().TileSources.First(t => t.name == "road_intersection");
		// Instantiate clones the whole subtree, triggers and lamps included, and the copy lands at
		// x 0, 92 m ahead of the player.
		GameObject lights = (GameObject)Object.Instantiate(crossing.transform.FindChild("road/trafficlights").gameObject, new Vector3(0, 0, gp.pTrans.position.z + 92), Quaternion.identity);
		// The engine gives a disabled control no Start or Update, so with cycling false the lights
		// keep whatever state the test sets.
		lights.GetComponent<TrafficLightControl>().enabled = cycling;
		return lights.GetComponent<TrafficLightControl>();
	}

	[Fact]
	public void TrafficSpawnsWithinItsLimitAndDrivesAlongTheLanes()
	{
		GamePlayHandler gp = City.Enter();
		Input.SetAxis("Vertical", 0.4f);
		try { Player.Wait(8); } finally { Input.SetAxis("Vertical", 0); }
		NpcDefault[] cars = Engine.FindAll<NpcDefault>().ToArray();
		Assert.NotEmpty(cars);
		// The control's own count may be higher than the cars found here, because FindAll leaves
		// out disabled and destroyed ones, but it must not pass the limit.
		Assert.InRange(Traffic(gp).activeNpcs, cars.Length, Traffic(gp).allowedCars);
		Assert.Equal(6, Traffic(gp).allowedCars);
		Vector3[] before = cars.Select(c => c.transform.position).ToArray();
		Player.Wait(1);
		// Cars destroyed in the meantime compare false and are skipped. Moving more than 3 m in 1
		// s means at least one car ran faster than 10.8 km/h.
		Assert.Contains(cars, c => c && Vector3.Distance(before[System.Array.IndexOf(cars, c)], c.transform.position) > 3);
		// near the player, where the tiles stand: far to the side a car may be left on a tile that is gone
		Assert.All(cars.Where(c => c && Vector3.Distance(c.transform.position, gp.pTrans.position) < 150), c => Assert.InRange(FromLanes(c.transform.position), 0, 2));
	}

	// how far a point is from the nearest stretch between two linked waypoints, drawn on by 6 m at each end
	// across the gap to the next tile's chain
	static float FromLanes(Vector3 p)
	{
		return Engine.FindAll<NpcWaypoint>().Where(w => w.NextChainLink).Min(w =>
		{
			Vector3 a = w.transform.position, ab = w.NextChainLink.transform.position - a;
			float reach = 6 / ab.magnitude;
			// The projection is clamped in units of the stretch: for a 20 m stretch reach is 0.3,
			// so the nearest point can lie from 6 m before a to 6 m past the next link. Min throws
			// if no waypoint has a link.
			return Vector3.Distance(p, a + ab * Mathf.Clamp(Vector3.Dot(p - a, ab) / Vector3.Dot(ab, ab), -reach, 1 + reach));
		});
	}

	[Fact]
	public void TheSpawnLimitFollowsTheLanes()
	{
		GamePlayHandler gp = City.Enter();
		// Each row maps lanes to the limit (1 lane gives 4 cars, 3 give 9, 6 give 14), read one
		// frame after the change.
		foreach (int[] row in new[] { new[] { 1, 4 }, new[] { 3, 9 }, new[] { 6, 14 } })
		{
			gp.tileLanes = row[0];
			Player.Wait(0.02f);
			Assert.Equal(row[1], Traffic(gp).allowedCars);
		}
		// Once the count is at the limit, a frame later no new spawn is requested.
		Traffic(gp).activeNpcs = Traffic(gp).allowedCars;
		Player.Wait(0.02f);
		Assert.False(Traffic(gp).requestReady);
	}

	[Fact]
	public void EachCrossingCyclesItsDirectionsAndSetsTheStoppers()
	{
		GamePlayHandler gp = City.WithoutTraffic();
		TrafficLightControl control = LightsAhead(gp, true);
		Player.Wait(5);
		// Which direction stops first is not fixed, so whichever group is stopped after 5 s is
		// taken as the first.
		TrafficLight[] first = control.vLight[0].stop ? control.vLight : control.hLight, second = first == control.vLight ? control.hLight : control.vLight;
		// A stopper's trigger sits on layer 11 while it stops cars and on layer 2 while it lets
		// them pass.
		Assert.All(first, l => Assert.True(l.stop && l.transform.FindChild("trigger").gameObject.layer == 11));
		Assert.All(second, l => Assert.True(!l.stop && l.transform.FindChild("trigger").gameObject.layer == 2 && l.LightChipsGreen[0].enabled));
		// 23 s later, 28 s in, the two groups have swapped.
		Player.Wait(23);
		Assert.All(first, l => Assert.False(l.stop));
		Assert.All(second, l => Assert.True(l.stop && l.LightChipsRed[0].enabled));
	}

	[Fact]
	public void ACarStopsAtARedStopperAndGoesOnGreen()
	{
		GamePlayHandler gp = City.WithoutTraffic();
		TrafficLight light = LightsAhead(gp, false).vLight[0];
		light.State = TrafficLight.States.Stop;
		NpcDefault car = ((GameObject)Object.Instantiate(Traffic(gp).availableCars[0].Prefabs[0], gp.pTrans.position + new Vector3(0, 0.5f, 30), Quaternion.identity)).GetComponent<NpcDefault>();
		Player.Wait(10);
		Assert.True(car.iWaitForLight);
		// Starting 30 m ahead, the car must halt nearly still between 60 and 78 m ahead, short of
		// the lights placed at 92 m.
		Assert.InRange(car.transform.position.z - gp.pTrans.position.z, 60, 78);
		Assert.True(car.myKmh < 1);
		light.State = TrafficLight.States.Go;
		Player.Wait(10);
		Assert.True(car.transform.position.z - gp.pTrans.position.z > 82);
	}

	[Fact]
	public void ParkedCarsFillTheBaysAheadAndLeaveFarBehind()
	{
		GamePlayHandler gp = City.WithoutTraffic();
		NpcParker[] parked = Engine.FindAll<NpcParker>().ToArray();
		Assert.NotEmpty(parked);
		Transform[] bays = Engine.FindAll<TileProperties>().SelectMany(t => t.Parking.Left.Concat(t.Parking.Right).Concat(t.Parking.Intersection)).ToArray();
		Assert.All(parked, p => Assert.Contains(bays, b => Vector3.Distance(b.position, p.transform.position) < 0.6f));
		TileProperties first = gp.currentTile;
		// Cars within 50 m along z of the first tile count as parked on it, and their number must
		// match the tile's active bays.
		NpcParker[] onFirst = parked.Where(p => Mathf.Abs(p.transform.position.z - first.fixedPos.z) < 50).ToArray();
		Assert.Equal(onFirst.Length, first.Parking.activeLeft + first.Parking.activeRight);
		Input.SetAxis("Vertical", 1);
		try { Player.Wait(12); } finally { Input.SetAxis("Vertical", 0); }
		// After 12 s at full throttle the tile still exists, but its parked cars are destroyed and
		// its counts are back to 0.
		Assert.True(first);
		Assert.All(onFirst, p => Assert.False(p));
		Assert.Equal(0, first.Parking.activeLeft + first.Parking.activeRight);
	}

	[Fact]
	public void SpeedingBringsAPoliceCarNearbyIntoPursuit()
	{
		GamePlayHandler gp = City.WithoutTraffic();
		WorldPoliceControl police = gp.GetComponent<WorldPoliceControl>();
		// The police car is placed 170 m ahead and 4 m to the side, turned to face the player.
		// After 1 s of standing still there is no violation.
		NpcPolice cop = ((GameObject)Object.Instantiate(Traffic(gp).availableCars[1].Prefabs[0], gp.pTrans.position + new Vector3(-4, 0.5f, 170), Quaternion.Euler(0, 180, 0))).GetComponent<NpcPolice>();
		Player.Wait(1);
		Assert.False(police.Violation);
		Assert.Equal(NpcPolice.TaskCollection.Normal, cop.Task);
		Input.SetAxis("Vertical", 1);
		try { Player.Wait(6); } finally { Input.SetAxis("Vertical", 0); }
		Assert.True(police.Violation);
		Assert.Equal(NpcPolice.TaskCollection.Pursue, cop.Task);
		Assert.Equal(1, police.Pursuer);
		Assert.NotEqual(NpcPoliceFx.Mode.Off, cop.GetComponent<NpcPoliceFx>().mode);
		Assert.True(cop.GetComponent<NpcPoliceFx>().SirenLeft.renderer.enabled);

		police.Violation = false; // cleared while the car pursues: it leaves the count
		Player.Wait(0.02f);
		Assert.Equal(NpcPolice.TaskCollection.Normal, cop.Task);
		Assert.Equal(0, police.Pursuer);
	}

	[Fact]
	public void APoliceCarFacingTheStoppedOffenderComesOnSlowly()
	{
		GamePlayHandler gp = City.WithoutTraffic();
		// No speeding is needed here: touchedPoliceCar alone makes this car, 45 m ahead and facing
		// the player, pursue, and it must close in at 5 to 12 km/h.
		NpcPolice cop = ((GameObject)Object.Instantiate(Traffic(gp).availableCars[1].Prefabs[0], gp.pTrans.position + new Vector3(0, 0.5f, 45), Quaternion.Euler(0, 179, 0))).GetComponent<NpcPolice>();
		gp.pGet.touchedPoliceCar = true;
		Player.Wait(5);
		Assert.Equal(NpcPolice.TaskCollection.Pursue, cop.Task);
		Assert.InRange(cop.GetComponent<NpcEngine>().Kmh, 5, 12);
	}

	[Fact]
	public void ABlinkerSwitchedToTheOtherSideBlinksThatSideAlone()
	{
		GamePlayHandler gp = City.WithoutTraffic();
		NpcFx fx = ((GameObject)Object.Instantiate(Traffic(gp).availableCars[0].Prefabs[0], gp.pTrans.position + new Vector3(0, 0.5f, 30), Quaternion.identity)).GetComponent<NpcFx>();
		fx.BlinkMode = NpcFx.BlinkModes.Left;
		Player.Wait(0.3f);
		Assert.True(fx.BlinkerLeft.enabled);
		fx.BlinkMode = NpcFx.BlinkModes.Right;
		bool left = false, right = false;
		// For 2 s after the switch, sampled every 0.1 s, the left lamp must never light and the
		// right one must light at least once.
		for (int i = 0; i < 20; i++)
		{
			Player.Wait(0.1f);
			left |= fx.BlinkerLeft.enabled;
			right |= fx.BlinkerRight.enabled;
		}
		Assert.False(left);
		Assert.True(right);
	}

}
