// The city's scene (CC_Endless) and its prefabs: road tiles, the player's cars, the HUD, the music
// and the pause menu, built as the menus are: the scripts on objects named as the code finds them,
// blank placeholders for art, boxes where the code casts its rays.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static GameObject[] tiles;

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

		PauseMenuController pause = Script<PauseMenuController>("PauseEndless");
		pause.Captions = new[] { Texture("CaptionPause", pause.transform), Texture("CaptionFail", pause.transform) };
		Prefab("UI/Pause/PauseEndless", pause);

		tiles = new[] { StraightTile(), Intersection() };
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
		car.AddComponent<Drivetrain>();
		Wheel[] wheels = new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" }.Select((w, i) => Object(w, car.transform).AddComponent<Wheel>()).ToArray();
		for (int i = 0; i < 4; i++) wheels[i].transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.34f, i < 2 ? 1.3f : -1.3f);
		Axles axles = car.AddComponent<Axles>();
		axles.frontAxle = new Axle { leftWheel = wheels[0], rightWheel = wheels[1] };
		axles.rearAxle = new Axle { leftWheel = wheels[2], rightWheel = wheels[3] };
		axles.allWheels = wheels;
		Object("Body", car.transform).AddComponent<MeshRenderer>();
		Object("camTarget", car.transform);
		CarBehavior behavior = car.AddComponent<CarBehavior>();
		behavior.MyCarName = name;
		behavior.forcePoints = wheels.Select(w => w.transform).ToArray();
		Fill(behavior);
		CarSoundController sound = car.AddComponent<CarSoundController>();
		Fill(sound);
		sound.allSources = car.GetComponentsInChildren<AudioSource>();
		return root;
	}

	static BoxCollider Box(string name, Transform tile, Vector3 center, Vector3 size, string tag = "Untagged")
	{
		GameObject go = Object(name, tile);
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

	static TileProperties.stringAndRange[] Companions(bool withIntersection)
	{
		if (!withIntersection) return new[] { new TileProperties.stringAndRange { PrefabName = "road_straight", type = TileProperties.TileType.TwoDirections, chanceOfThousand = new Vector2(0, 1000) } };
		return new[] { Companions(false)[0], new TileProperties.stringAndRange { PrefabName = "road_intersection", type = TileProperties.TileType.Intersection, chanceOfThousand = new Vector2(700, 1000) } };
	}

	// a tile of 100 m by 100 m centred on its object: ground, spawn points, neighbours' origins, one lightmap
	static TileProperties Tile(string name, TileProperties.TileType type, int lightmap)
	{
		TileProperties tile = Script<TileProperties>(name);
		tile.type = type;
		tile.LaneCount = 2;
		tile.IsVertical = tile.InheritsDirection = true;
		tile.LightMapIndices = new[] { lightmap };
		Object("center", tile.transform);
		Box("collider_base", tile.transform, new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
		tile.SpawnPointNode = Object("spawnpoints", tile.transform);
		Point("spawn_1", tile.SpawnPointNode.transform, new Vector3(2, 0, -30));
		Point("spawn_2", tile.SpawnPointNode.transform, new Vector3(-2, 0, 30), 180);
		tile.WaypointNode = Object("waypoints", tile.transform);
		tile.Neighbor.Front.Origine = Point("front", tile.transform, new Vector3(0, 0, 100));
		tile.Neighbor.Rear.Origine = Point("rear", tile.transform, new Vector3(0, 0, -100));
		return tile;
	}

	// two lanes, the right one driving forward (a box high above each tells the lane's direction), sidewalks,
	// buildings, an underpass
	static GameObject StraightTile()
	{
		TileProperties tile = Tile("road_straight", TileProperties.TileType.TwoDirections, 0);
		tile.Neighbor.Front.Companions = tile.Neighbor.Rear.Companions = Companions(true);
		foreach (int side in new[] { -1, 1 })
		{
			Box("sidewalk", tile.transform, new Vector3(side * 7, 0.075f, 0), new Vector3(3, 0.15f, 100), "Sidewalk");
			Box("building", tile.transform, new Vector3(side * 29.25f, 10, 0), new Vector3(41.5f, 20, 100));
		}
		Box("lane_forward", tile.transform, new Vector3(2, 10, 0), new Vector3(4, 0.1f, 100));
		Box("lane_back", tile.transform, new Vector3(-2, 10, 0), new Vector3(4, 0.1f, 100)).transform.localRotation = Quaternion.Euler(0, 180, 0);
		BoxCollider underpass = Box("underpass", tile.transform, new Vector3(0, 2, 30), new Vector3(12, 4, 10));
		underpass.isTrigger = true;
		underpass.gameObject.AddComponent<ReverbArea>().fac = 0.7f;
		return tile.gameObject;
	}

	// a crossing with roads to all four sides, sidewalks and buildings in its corners; the direction check keeps its count here
	static GameObject Intersection()
	{
		TileProperties tile = Tile("road_intersection", TileProperties.TileType.Intersection, 1);
		tile.Neighbor.Left.Origine = Point("left", tile.transform, new Vector3(-100, 0, 0), 90);
		tile.Neighbor.Right.Origine = Point("right", tile.transform, new Vector3(100, 0, 0), 90);
		foreach (TileProperties.NeighborProperties side in new[] { tile.Neighbor.Front, tile.Neighbor.Rear, tile.Neighbor.Left, tile.Neighbor.Right })
			side.Companions = Companions(false);
		foreach (Vector2 corner in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(1, 1) })
		{
			Box("sidewalk", tile.transform, new Vector3(corner.x * 28.5f, 0.075f, corner.y * 28.5f), new Vector3(43, 0.15f, 43), "Sidewalk");
			Box("building", tile.transform, new Vector3(corner.x * 29.25f, 10, corner.y * 29.25f), new Vector3(41.5f, 20, 41.5f));
		}
		Box("dircheck", tile.transform, new Vector3(0, 10, 0), new Vector3(100, 0.1f, 100), "DirCheckKept");
		return tile.gameObject;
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
		WorldTrafficControl traffic = supervisor.AddComponent<WorldTrafficControl>();
		traffic.minCarCount = traffic.maxCarCount = 0; // no NPC cars yet
		supervisor.AddComponent<WorldParkControl>();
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
		Point("_startPos", first.transform, new Vector3(2, 0, -20));
	}
}
