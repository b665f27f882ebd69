// The city's scene (CC_Endless) and its prefabs: road tiles, the player's cars, the HUD, the music
// and the pause menu, built as the menus are: the scripts on objects named as the code finds them,
// blank placeholders for art, boxes where the code casts its rays.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static GameObject[] tiles, parked;
	static WorldTrafficControl.CarParam[] traffic;

	// ---- prefabs ----

	static void CityPrefabs()
	{
		foreach (CarName name in gCarReg.CarsByName.Keys) Resources.Register("Player/" + gCarReg.CarsByName[name].loadingName, PlayerCar(name));
		foreach (string effect in new[] { "exhaustFx", "scrapeFx" }) Resources.Register("Effects/" + effect, Object(effect).AddComponent<ParticleSystem>().gameObject);
		Resources.Register("Music/_empty_node", Object("_empty_node").AddComponent<AudioSource>().gameObject);
		foreach (string track in new[] { "bed", "mix_1", "mix_2" })
		{
			AudioSource music = Object(track).AddComponent<AudioSource>();
			music.clip = new AudioClip { name = track, length = 60 };
			Resources.Register("Music/" + track, music.gameObject);
		}

		PauseMenu("PauseEndless", PauseMenuController.MenuTypes.EndlessPause);
		PauseMenu("PauseMission", PauseMenuController.MenuTypes.MissionPause);
		PauseMenu("PauseMissionFail", PauseMenuController.MenuTypes.MissionFail);

		tiles = new[] { StraightTile("road_straight", true), StraightTile("road_straight_h", false), Intersection() };
		traffic = new[] { new WorldTrafficControl.CarParam { Name = "sedan", Prefabs = new[] { Civilian() }, chance = new Vector2(0, 850) },
			new WorldTrafficControl.CarParam { Name = "police", Prefabs = new[] { Police() }, chance = new Vector2(850, 1000) } };
		parked = new[] { Parked() };
	}

	static void PauseMenu(string name, PauseMenuController.MenuTypes type)
	{
		PauseMenuController pause = Script<PauseMenuController>(name);
		pause.Type = type;
		pause.Captions = new[] { Texture("CaptionPause", pause.transform), Texture("CaptionFail", pause.transform) };
		Prefab("UI/Pause/" + name, pause);
	}

	// a car as the game spawns it: the root tagged Player, its body "Car" with the plug-in's parts
	static GameObject PlayerCar(CarName name)
	{
		GameObject root = Object(gCarReg.CarsByName[name].loadingName);
		root.tag = "Player";
		GameObject car = Object("Car", root.transform);
		car.tag = "PlayerCollider";
		car.AddComponent<Rigidbody>().mass = 1200;
		BoxCollider box = car.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.9f, 0);
		box.size = new Vector3(1.8f, 1.1f, 4.2f);
		car.AddComponent<CarDynamics>();
		car.AddComponent<AxisCarController>();
		car.AddComponent<MobileCarController>().enabled = false; // the touch controller, off while the axes drive
		car.AddComponent<Drivetrain>();
		Wheel[] wheels = new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" }.Select((w, i) => Object(w, car.transform).AddComponent<Wheel>()).ToArray();
		for (int i = 0; i < 4; i++) wheels[i].transform.localPosition = WheelAt(i, 0.34f);
		Axles axles = car.AddComponent<Axles>();
		axles.frontAxle = new Axle { leftWheel = wheels[0], rightWheel = wheels[1] };
		axles.rearAxle = new Axle { leftWheel = wheels[2], rightWheel = wheels[3] };
		axles.allWheels = wheels;
		Object("Body", car.transform).AddComponent<MeshRenderer>();
		Object("camTarget", car.transform);
		CarBehavior behavior = car.AddComponent<CarBehavior>();
		behavior.MyCarName = name;
		behavior.forcePoints = wheels.Select(w => w.transform).ToArray();
		behavior.lightFx.headlights = Object("headlights", car.transform);
		behavior.lightFx.headlightGlow = new[] { -0.7f, 0.7f }.Select(x => Flare(behavior.lightFx.headlights.transform.parent, new Vector3(x, 0.7f, 2.15f))).ToArray();
		Fill(behavior);
		CarSoundController sound = car.AddComponent<CarSoundController>();
		Fill(sound);
		sound.allSources = car.GetComponentsInChildren<AudioSource>();
		return root;
	}

	// a headlight's flare, seen from ahead and fading as it turns away from the camera
	static wsCarGlow Flare(Transform car, Vector3 position)
	{
		wsCarGlow flare = Point("flare", car, position).gameObject.AddComponent<wsCarGlow>();
		flare.gameObject.AddComponent<MeshRenderer>();
		flare.AutoDisabling.DisableType = wsCarGlow.AutoDisablingParam.Type.Fade;
		flare.Intensity.changeType = wsCarGlow.IntensityParam.Type.Fade;
		return flare;
	}

	static BoxCollider Box(string name, Transform parent, Vector3 center, Vector3 size, string tag = "Untagged")
	{
		GameObject go = Object(name, parent);
		go.transform.localPosition = center;
		go.tag = tag;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	static Transform Point(string name, Transform parent, Vector3 position, float yaw = 0)
	{
		Transform point = Object(name, parent).transform;
		point.localPosition = position;
		point.localRotation = Quaternion.Euler(0, yaw, 0);
		return point;
	}

	static TileProperties.stringAndRange Companion(string prefab, int from, int to)
	{
		TileProperties.TileType type = prefab == "road_intersection" ? TileProperties.TileType.Intersection : TileProperties.TileType.TwoDirections;
		return new TileProperties.stringAndRange { PrefabName = prefab, type = type, chanceOfThousand = new Vector2(from, to) };
	}

	// a tile of 100 m by 100 m, its object at the middle of its rear edge (its left edge when it runs along x),
	// with its ground and one lightmap; what lies on its road goes into the child "road" at its centre, turned as
	// the tile runs; the next tile along starts 50 m ahead of the centre, the one behind 150 m back
	static Transform Tile(string name, TileProperties.TileType type, int lightmap, bool vertical, out TileProperties tile)
	{
		tile = Script<TileProperties>(name);
		tile.type = type;
		tile.LaneCount = 2;
		tile.IsVertical = vertical;
		tile.LightMapIndices = new[] { lightmap };
		Vector3 centre = vertical ? new Vector3(0, 0, 50) : new Vector3(50, 0, 0);
		Point("center", tile.transform, centre);
		Box("collider_base", tile.transform, centre + new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), "Ground");
		Transform road = Point("road", tile.transform, centre, vertical ? 0 : 90);
		tile.SpawnPointNode = Object("spawnpoints", road);
		tile.WaypointNode = Object("waypoints", road);
		tile.Neighbor.Front.Origine = Point("front", road, new Vector3(0, 0, 50));
		tile.Neighbor.Rear.Origine = Point("rear", road, new Vector3(0, 0, -150));
		return road;
	}

	// waypoints linked in a chain, each facing the next, all marked with the way the chain is entered (along z
	// or not), so that only cars coming that way take it; a blinker order on the first is undone on the last
	static NpcWaypoint[] Chain(Transform road, NpcWaypoint.FxOrders order, params Vector3[] points)
	{
		NpcWaypoint[] chain = points.Select(p => Point("wp", road.FindChild("waypoints"), p).gameObject.AddComponent<NpcWaypoint>()).ToArray();
		for (int i = 0; i < chain.Length; i++)
		{
			Vector3 ahead = i + 1 < chain.Length ? points[i + 1] - points[i] : points[i] - points[i - 1];
			chain[i].transform.localRotation = Quaternion.LookRotation(ahead);
			chain[i].Vertical = Mathf.Abs(chain[0].transform.forward.z) > Mathf.Abs(chain[0].transform.forward.x);
			if (i > 0) { chain[i].LastChainLink = chain[i - 1]; chain[i - 1].NextChainLink = chain[i]; }
		}
		chain[0].FxOrder = order;
		if (order != NpcWaypoint.FxOrders.None) chain[chain.Length - 1].FxOrder = NpcWaypoint.FxOrders.DisableBlinker;
		return chain;
	}

	// in the road's own frame: x across (the right lane at +2), z along
	static Transform[] Points(string name, Transform road, float yaw, params Vector3[] positions)
	{
		return positions.Select(p => Point(name, road, p, yaw)).ToArray();
	}

	// two lanes, the right one driving forward (a box high above each tells the lane's direction), sidewalks,
	// buildings, parking bays at the kerbs, an underpass
	static GameObject StraightTile(string name, bool vertical)
	{
		TileProperties tile;
		Transform road = Tile(name, TileProperties.TileType.TwoDirections, 0, vertical, out tile);
		tile.Neighbor.Front.Companions = tile.Neighbor.Rear.Companions = vertical
			? new[] { Companion("road_straight", 0, 700), Companion("road_intersection", 700, 1000) }
			: new[] { Companion("road_straight_h", 0, 700), Companion("road_intersection", 700, 1000) };
		foreach (int side in new[] { -1, 1 })
		{
			Box("sidewalk", road, new Vector3(side * 7, 0.075f, 0), new Vector3(3, 0.15f, 100), "Sidewalk");
			Box("building", road, new Vector3(side * 29.25f, 10, 0), new Vector3(41.5f, 20, 100));
		}
		Box("lane_forward", road, new Vector3(2, 10, 0), new Vector3(4, 0.1f, 100));
		Box("lane_back", road, new Vector3(-2, 10, 0), new Vector3(4, 0.1f, 100)).transform.localRotation = Quaternion.Euler(0, 180, 0);
		Points("spawn", tile.SpawnPointNode.transform, 0, new Vector3(2, 0, -30), new Vector3(2, 0, 20));
		Points("spawn", tile.SpawnPointNode.transform, 180, new Vector3(-2, 0, 30), new Vector3(-2, 0, -20));
		Chain(road, NpcWaypoint.FxOrders.None, new Vector3(2, 0, -45), new Vector3(2, 0, -15), new Vector3(2, 0, 15), new Vector3(2, 0, 45));
		Chain(road, NpcWaypoint.FxOrders.None, new Vector3(-2, 0, 45), new Vector3(-2, 0, 15), new Vector3(-2, 0, -15), new Vector3(-2, 0, -45));
		tile.Parking.Left = Points("park_left", road, 180, new Vector3(-4.8f, 0, -25), new Vector3(-4.8f, 0, 25));
		tile.Parking.Right = Points("park_right", road, 0, new Vector3(4.8f, 0, -35), new Vector3(4.8f, 0, 5), new Vector3(4.8f, 0, 35));
		BoxCollider underpass = Box("underpass", road, new Vector3(0, 2, 30), new Vector3(12, 4, 10));
		underpass.isTrigger = true;
		underpass.gameObject.layer = 2; // Ignore Raycast: no car's scan sees it
		underpass.gameObject.AddComponent<ReverbArea>().fac = 0.7f;
		Point("lamp", road, new Vector3(6, 6, -20)).gameObject.AddComponent<MeshRenderer>().gameObject.AddComponent<wsSceneGlow>().DisableType = wsSceneGlow.DisableTypeCollection.Fade;
		Point("glowpoint", road, new Vector3(-6, 4, 10)).gameObject.AddComponent<MeshRenderer>().gameObject.AddComponent<GlowPointAnimator>();
		Point("billboard", road, new Vector3(-8.4f, 5, 0)).gameObject.AddComponent<AnimateUvOffset>();
		return tile.gameObject;
	}

	// a crossing with roads to all four sides, sidewalks and buildings in its corners, and traffic lights;
	// each approach goes on straight or turns right into the crossing road's lane; the direction check keeps its count here
	static GameObject Intersection()
	{
		TileProperties tile;
		Transform road = Tile("road_intersection", TileProperties.TileType.Intersection, 1, true, out tile);
		tile.Neighbor.Left.Origine = Point("left", road, new Vector3(-150, 0, 0));
		tile.Neighbor.Right.Origine = Point("right", road, new Vector3(50, 0, 0));
		tile.Neighbor.Front.Companions = tile.Neighbor.Rear.Companions = new[] { Companion("road_straight", 0, 1000) };
		tile.Neighbor.Left.Companions = tile.Neighbor.Right.Companions = new[] { Companion("road_straight_h", 0, 1000) };
		foreach (Vector2 corner in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(1, 1) })
		{
			Box("sidewalk", road, new Vector3(corner.x * 28.5f, 0.075f, corner.y * 28.5f), new Vector3(43, 0.15f, 43), "Sidewalk");
			Box("building", road, new Vector3(corner.x * 29.25f, 10, corner.y * 29.25f), new Vector3(41.5f, 20, 41.5f));
		}
		Box("dircheck", road, new Vector3(0, 10, 0), new Vector3(100, 0.1f, 100), "DirCheckKept");
		TrafficLightControl control = Object("trafficlights", road).AddComponent<TrafficLightControl>();
		TrafficLight[] lights = new TrafficLight[4];
		List<Transform> parking = new List<Transform>();
		for (int i = 0; i < 4; i++)
		{
			Quaternion turn = Quaternion.Euler(0, i * 90, 0); // the approach from the rear, turned to each side
			Points("spawn", tile.SpawnPointNode.transform, i * 90, turn * new Vector3(2, 0, -40));
			NpcWaypoint[] straight = Chain(road, NpcWaypoint.FxOrders.None, turn * new Vector3(2, 0, -45), turn * new Vector3(2, 0, -15), turn * new Vector3(2, 0, 15), turn * new Vector3(2, 0, 45));
			Chain(road, NpcWaypoint.FxOrders.BlinkRight, turn * new Vector3(2, 0, -45), turn * new Vector3(2, 0, -15), turn * new Vector3(4, 0, -6), turn * new Vector3(9, 0, -2));
			parking.AddRange(Points("park", road, i * 90 + 180, turn * new Vector3(-4.8f, 0, -35), turn * new Vector3(-4.8f, 0, -25)));
			lights[i] = TrafficLightAt(control.transform, turn * new Vector3(6, 0, -12), i * 90);
			if (i == 0)
			{
				WpClearZone zone = Box("clearzone", road, Vector3.zero, new Vector3(8, 3, 8)).gameObject.AddComponent<WpClearZone>();
				zone.GetComponent<BoxCollider>().isTrigger = true;
				zone.gameObject.layer = 2;
				zone.connectedWp = straight[2];
			}
		}
		control.vLight = new[] { lights[0], lights[2] };
		control.hLight = new[] { lights[1], lights[3] };
		tile.Parking.Intersection = parking.ToArray();
		return tile.gameObject;
	}

	// a light at the kerb of an approach, its stopper across the lane before the crossing, facing the traffic's way
	static TrafficLight TrafficLightAt(Transform parent, Vector3 position, float yaw)
	{
		TrafficLight light = Point("light", parent, position, yaw).gameObject.AddComponent<TrafficLight>();
		light.LightChipsRed = new Renderer[] { Object("red", light.transform).AddComponent<MeshRenderer>() };
		light.LightChipsYellow = new Renderer[] { Object("yellow", light.transform).AddComponent<MeshRenderer>() };
		light.LightChipsGreen = new Renderer[] { Object("green", light.transform).AddComponent<MeshRenderer>() };
		BoxCollider stopper = Box("trigger", light.transform, new Vector3(-4, 1, 0), new Vector3(4, 2, 1), "Stopper");
		stopper.isTrigger = true;
		return light;
	}

	// a car's wheel by its number (front left, front right, rear left, rear right) at a height
	static Vector3 WheelAt(int i, float height) { return new Vector3(i % 2 == 0 ? -0.8f : 0.8f, height, i < 2 ? 1.3f : -1.3f); }

	// ---- NPC cars ----

	// a car body of the city: a Rigidbody on four wheel colliders, its box on the child "body", the front rays
	static NpcEngine NpcCar(string name)
	{
		NpcEngine engine = Script<NpcEngine>(name);
		engine.rigidbody.mass = 1200;
		Box("body", engine.transform, new Vector3(0, 0.95f, 0), new Vector3(1.8f, 1.1f, 4.2f));
		NpcWheel[] wheels = new[] { "wheelFL", "wheelFR", "wheelRL", "wheelRR" }.Select(w => Object(w, engine.transform).AddComponent<NpcWheel>()).ToArray();
		for (int i = 0; i < 4; i++)
		{
			wheels[i].transform.localPosition = WheelAt(i, 0.5f);
			wheels[i].GetComponent<WheelCollider>().radius = 0.35f;
			wheels[i].Model = Object("model", wheels[i].transform).transform;
		}
		engine.Wheels = new NpcEngine.NpcWheels { Fl = wheels[0], Fr = wheels[1], Rl = wheels[2], Rr = wheels[3] };
		engine.EngineStats.TorqueAtVelo = new AnimationCurve(new Keyframe(0, 600), new Keyframe(80, 300), new Keyframe(160, 0));
		engine.EngineStats.SpeedAngle = new AnimationCurve(new Keyframe(0, 35), new Keyframe(100, 10));
		engine.EngineStats.BrakePower = 1200;
		Point("navi", engine.transform, Vector3.zero);
		Point("waypoint", engine.transform, Vector3.zero);
		Point("rayFL", engine.transform, new Vector3(-0.7f, 0.8f, 2.3f));
		Point("rayFM", engine.transform, new Vector3(0, 0.8f, 2.3f));
		Point("rayFR", engine.transform, new Vector3(0.7f, 0.8f, 2.3f));
		Point("rayCenter", engine.transform, new Vector3(0, 1, 0));
		Fill(engine.gameObject.AddComponent<NpcFx>());
		return engine;
	}

	// civilian traffic: its scans see cars and red stoppers
	static GameObject Civilian()
	{
		NpcEngine car = NpcCar("npc_sedan");
		NpcDefault ai = car.gameObject.AddComponent<NpcDefault>();
		ai.castAgainst = (1 << 0) | (1 << 11);
		Fill(car.gameObject.AddComponent<NpcSound>());
		return car.gameObject;
	}

	static GameObject Police()
	{
		NpcEngine car = NpcCar("npc_police");
		NpcPolice police = car.gameObject.AddComponent<NpcPolice>();
		police.Navi.Point = car.transform.FindChild("navi");
		police.Navi.rayPointF = car.transform.FindChild("rayFM");
		police.Navi.rayPointFL = car.transform.FindChild("rayFL");
		police.Navi.rayPointFR = car.transform.FindChild("rayFR");
		police.Navi.rayPointC = car.transform.FindChild("rayCenter");
		Fill(police);
		NpcPoliceFx fx = car.gameObject.AddComponent<NpcPoliceFx>();
		fx.SirenLeft = Object("sirenLeft", car.transform).AddComponent<MeshRenderer>().transform;
		fx.SirenRight = Object("sirenRight", car.transform).AddComponent<MeshRenderer>().transform;
		Fill(fx);
		foreach (string clip in new[] { "police_siren_slow", "police_siren_fast" }) fx.Control.AddClip(new AnimationClip { name = clip }, clip);
		return car.gameObject;
	}

	static GameObject Parked()
	{
		NpcParker parked = Script<NpcParker>("npc_parked");
		Box("body", parked.transform, new Vector3(0, 0.95f, 0), new Vector3(1.8f, 1.1f, 4.2f));
		Object("model", parked.transform).AddComponent<MeshRenderer>();
		Fill(parked);
		return parked.gameObject;
	}

	// ---- the scene ----

	// the city of a run: the supervisor with the game's rules, the camera, the HUD, the music
	static GamePlayHandler City(GamePlayHandler.GameTypes type)
	{
		GamePlayHandler gp = Script<GamePlayHandler>("Supervisor");
		gp.GameType = type;
		GameObject supervisor = gp.gameObject;
		WorldTileManager world = supervisor.AddComponent<WorldTileManager>();
		world.AsStatic = type == GamePlayHandler.GameTypes.Mission;
		world.ThemeName = "CentralCity";
		world.TileSources = tiles;
		world.LightMapSlot = Enumerable.Range(0, 3).Select(i => new WorldTileManager.LightSlotProps { Filename = "lm_" + i }).ToArray();
		supervisor.AddComponent<WorldTrafficControl>().availableCars = traffic;
		supervisor.AddComponent<WorldParkControl>().availableCars = parked;
		supervisor.AddComponent<WorldPoliceControl>();
		Fill(gp);
		Fill(world);
		LightmapSettings.lightmaps = world.LightMapSlot.Select(s => new LightmapData { lightmapFar = world.emptyLm }).ToArray();

		GameObject cam = Object("cam");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioReverbFilter>();
		cam.AddComponent<CameraController>();

		Tachometer tacho = Script<Tachometer>("Tachometer");
		tacho.EdgeDistPx = new Vector2(20, 20);
		Fill(tacho);
		Sized(tacho.TachoBase, new Rect(-300, -200, 300, 200));
		Pointometer points = Script<Pointometer>("Pointometer");
		Fill(points);
		Sized(points.PointBase, new Rect(0, -160, 300, 160));

		GameMusicControl music = Script<GameMusicControl>("GameMusicControl");
		music.BaseNode.LoadName = "bed";
		music.MixNodes = new[] { "mix_1", "mix_2" }.Select(n => new GameMusicControl.AudioNodeData { LoadName = n }).ToArray();
		Fill(Script<Environment>("Environment"));
		return gp;
	}

	// the base of a HUD: art of that pixel size at its object
	static void Sized(GUITexture art, Rect inset)
	{
		art.transform.localPosition = Vector3.zero;
		art.transform.localScale = Vector3.zero;
		art.pixelInset = inset;
	}

	static void Endless()
	{
		GamePlayHandler gp = City(GamePlayHandler.GameTypes.Endless);
		foreach (System.Type score in new[] { typeof(PointsCalculation), typeof(MultiplierFromSpeed), typeof(MultiplierFromLanes), typeof(MultiplierFromOpposite),
			typeof(MultiplierFromOvertake), typeof(OnceBonusOvertake), typeof(OnceBonusDistance), typeof(OnceBonusTime) })
			gp.gameObject.AddComponent(score);
		GameObject first = (GameObject)UnityEngine.Object.Instantiate(tiles[0]);
		Point("_startPos", first.transform, new Vector3(2, 0, 30));
		Object("spawnPos");
	}
}
