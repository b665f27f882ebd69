// The mission browser (Menu_Missions) and the 30 mission scenes, built from one template: the city of a
// run on a fixed road, with the objectives the mission's type names, their zones ahead, the optionals
// for its rewards, and the HUD fields; with their prefabs: the browser's fields and dialog, the task
// fields, the markers and the navigation hints.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the mission browser's prefabs and every mission scene. MissionPrefabs runs once while
	/// Setup builds assets, so the browser's fields and dialogs, the two HUD task fields, the
	/// markers and the navigation hints exist before any scene is built. Mission then builds each
	/// mission scene: the city in mission mode on fixed spawn points, and a MissionHandler with
	/// objectives chosen by the mission's type and optionals chosen by its rewards. Objective zones
	/// and navigation points are raycast-ignoring triggers on the right lane (x = 2) at set
	/// distances along z. The handler in every mission scene points to the same two fields kept
	/// here.
	/// </summary>
	static TaskDescriptionField smallField, extendedField;

	// ---- prefabs ----

	static void MissionPrefabs()
	{
		foreach (string name in new[] { "MissionFieldEmpty", "MissionFieldDone" }) Resources.Register("UI/MissionBrowser/" + name, Art(name, 600, 120).gameObject);
		MissionBrowserField field = Script<MissionBrowserField>("MissionField");
		// Six click areas, each placed at its own spot by Texture, so no two of them overlap
		// before Stack moves them.
		field.Field = Enumerable.Range(0, 6).Select(i => Texture("ClickArea", field.transform)).ToArray();
		// One icon for each MissionDisplayTypes name, in the enum's order.
		field.Icon = Enum.GetNames(typeof(MissionDisplayTypes)).Select(type => Texture("icon_" + type, field.transform)).ToArray();
		// Fill must come before Stack, so that the placeholders it makes (such as RarTag and
		// EpicTag, used below) are also pulled onto the field's centre; the insets are set
		// afterwards.
		Fill(field);
		Stack(field);
		// Each click area covers the whole 600 by 120 field, centred like the field's background
		// art.
		foreach (GUITexture area in field.Field) area.pixelInset = new Rect(-300, -60, 600, 120);
		foreach (GUITexture art in field.Icon.Concat(new[] { field.RarTag, field.EpicTag })) art.pixelInset = new Rect(0, 0, 60, 30);
		Resources.Register("UI/MissionBrowser/MissionField", field.gameObject);

		MissionBrowserDialog dialog = Script<MissionBrowserDialog>("MissionDialog");
		// Its position is in screen fractions, so (0.5, 0.5) is the middle of the screen.
		dialog.transform.position = new Vector3(0.5f, 0.5f, 0);
		dialog.Lines = Enumerable.Range(0, 3).Select(i => Texture("Line", dialog.transform)).ToArray();
		dialog.Reasons = Enumerable.Range(0, 3).Select(i => Texture("Reason", dialog.transform)).ToArray();
		Fill(dialog);
		// Sized zeroes the scale, so the frame is 600 by 300 pixels centred on the dialog.
		Sized(dialog.Frame, new Rect(-300, -150, 600, 300));
		Resources.Register("UI/MissionBrowser/MissionDialog", dialog.gameObject);

		MissionQuitDialog quit = Script<MissionQuitDialog>("MissionQuitDialog");
		quit.transform.position = new Vector3(0.5f, 0.5f, 0);
		Fill(quit);
		Sized(quit.Frame, new Rect(-300, -150, 600, 300));
		Resources.Register("UI/Dialogs/MissionQuitDialog", quit.gameObject);

		// Heights in pixels: small lines take 50, extended ones 70.
		smallField = TaskField(TaskDescriptionField.FieldTypes.Small, 50);
		extendedField = TaskField(TaskDescriptionField.FieldTypes.Extended, 70);
		foreach (string marker in new[] { "icon_taxi", "icon_pizza", "icon_express", "icon_chauffeur", "icon_heavy", "icon_repair", "icon_checkpoint", "icon_timer",
			"icon_briefcase", "icon_vegetables", "icon_woodenbox", "border_parking", "border_checkLong", "border_checkpoint", "BlockParking" })
			Resources.Register("Marker/" + marker, Object(marker).AddComponent<MeshRenderer>().gameObject);
		foreach (string hint in new[] { "hint_straight", "hint_left", "hint_right", "hint_slow", "hint_wrong", "hint_overshoot" })
		{
			GUITexture art = Object(hint).AddComponent<GUITexture>();
			art.transform.position = new Vector3(0.45f, 0.6f, 0);
			art.transform.localScale = new Vector3(0.1f, 0.1f, 1);
			art.gameObject.AddComponent<UiShwubble>();
			art.gameObject.AddComponent<UiFade>();
			Resources.Register("UI/Navi/" + hint, art.gameObject.AddComponent<NaviHint>().gameObject);
		}
	}

	// an objective's or optional's line on the HUD: a frame hanging from the field's corner, its texts on it
	static TaskDescriptionField TaskField(TaskDescriptionField.FieldTypes type, float height)
	{
		TaskDescriptionField field = Script<TaskDescriptionField>("TaskField" + type);
		field.Type = type;
		Fill(field);
		Stack(field);
		// A y of -height makes the frame hang down from the field's corner, e.g. Rect(0, -50, 300,
		// 50) for the small field.
		field.SmallFrame.pixelInset = field.ExtFrame.pixelInset = new Rect(0, -height, 300, height);
		return field;
	}

	// ---- scenes ----

	static void MissionBrowser() { Fill(Script<MissionBrowser>("MissionBrowser")); }

	static void MissionCount()
	{
		CountMissionController count = Script<CountMissionController>("CountMissions");
		Fill(count);
		// The five values in the order the count shows them; PosFields gets one 400 by 50 field
		// for each.
		count.PosTexts = new System.Collections.Generic.List<GUIText> { count.digReward, count.digOptionals, count.digCarBonus, count.digSkills, count.digEarnings };
		count.PosFields = count.PosTexts.Select(t => Art("PosField", 400, 50)).ToList();
		count.TagEffect.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "tag" };
		// The buttons stay off the screen until the game slides them in.
		Slide(count.ButtonMenu, false);
		Slide(count.ButtonBrowser, false);
	}

	// the optionals that a mission's rewards pay for, in the order of its rewards
	static readonly Optionals.OptionalTypes[] optionalKinds = { Optionals.OptionalTypes.Timer, Optionals.OptionalTypes.LifeLimit,
		Optionals.OptionalTypes.NotOpposite, Optionals.OptionalTypes.HighspeedOnce, Optionals.OptionalTypes.SpeedLimit };

	static void Mission(MissionProperties properties)
	{
		City(GamePlayHandler.GameTypes.Mission);
		// Ten spawn points, for i from -1 to 8, at z = -100 to 800, named after the vertical
		// straight tile.
		for (int i = -1; i < 9; i++) Point("road_straight", null, new Vector3(0, 0, i * 100)).gameObject.AddComponent<TileSpawnPoint>();
		Point("_startPos", null, new Vector3(2, 0, 30));

		MissionHandler handler = Script<MissionHandler>("Mission");
		handler.Mission.StartingHint = NaviPoint.Directions.Straigth;
		handler.Mission.Objectives = Objectives(properties.Type);
		// Reward i pays for optionalKinds[i], and zero rewards are dropped, e.g. rewards {50, 0,
		// 20} give a Timer optional and a NotOpposite optional.
		handler.Mission.Optional = properties.RewardOptional.Select((reward, i) => reward > 0 ? Optional(optionalKinds[i]) : null).Where(optional => optional != null).ToArray();
		handler.FieldObjective.Origine = new Vector2(0.03f, 0.75f);
		handler.FieldCondition.Origine = new Vector2(0.03f, 0.62f);
		handler.FieldOptional.Origine = new Vector2(0.03f, 0.45f);
		handler.EmptyFieldSmall = smallField;
		handler.EmptyFieldExt = extendedField;
		Fill(handler);

		// Navigation triggers across the right lane at 100 m and 250 m.
		foreach (float z in new[] { 100f, 250f }) Trigger("navipoint", new Vector3(2, 1, z), new Vector3(4, 2, 1)).gameObject.AddComponent<NaviPoint>();
		// A forced parking spot at the right kerb, 120 m along.
		Point("parking_forced", null, new Vector3(4.8f, 0, 120)).gameObject.AddComponent<ForceParkingNpc>();
	}

	// what the mission's type says: pick up and drop off, deliveries against the clock, freight within a speed
	// limit, a points target
	static Objective[] Objectives(MissionDisplayTypes type)
	{
		switch (type)
		{
			case MissionDisplayTypes.Taxi:
			// Taxi and Chauffeur share the pick-up and drop-off zones at 150 m and 350 m;
			// Chauffeur also requires a perfect life.
			case MissionDisplayTypes.Chauffeur:
				Objective ride = Goal(Objective.ObjectiveTypes.ParkingChain, "Pick up the passenger and drop them off.", 150, 350);
				if (type == MissionDisplayTypes.Chauffeur) ride.Condition = Objective.ConditionTypes.LifePerfect;
				return new[] { ride };
			case MissionDisplayTypes.Pizza:
			case MissionDisplayTypes.Express:
				// Pizza and Express get three address zones at 200, 400 and 600 m, with a time
				// condition on the chain.
				Objective delivery = Goal(Objective.ObjectiveTypes.CollectChain, "Deliver to every address in time.", 200, 400, 600);
				delivery.Condition = Objective.ConditionTypes.ChainTime;
				return new[] { delivery };
			case MissionDisplayTypes.Heavy:
				Objective freight = Goal(Objective.ObjectiveTypes.ParkingOnce, "Bring the freight to the depot.", 300);
				freight.Condition = Objective.ConditionTypes.SlowerAs;
				return new[] { freight };
			default:
				// Any other type gets no zones, only a target of 1500 points.
				Objective training = Goal(Objective.ObjectiveTypes.PointsDefault, "Score the points of the course.");
				training.TargetPoints = 1500;
				return new[] { training };
		}
	}

	// its zones on the right lane, that far along the road
	static Objective Goal(Objective.ObjectiveTypes type, string description, params float[] zones)
	{
		Objective objective = Script<Objective>("Objective");
		objective.Type = type;
		objective.DescriptionEN = description;
		// Each zone is 4 m wide across the right lane, 8 m long and 3 m high, with its centre 1.5
		// m up.
		objective.Zones = zones.Select(z => Trigger("zone", new Vector3(2, 1.5f, z), new Vector3(4, 3, 8)).gameObject.AddComponent<PlayerTriggerCheck>()).ToArray();
		return objective;
	}

	static BoxCollider Trigger(string name, Vector3 position, Vector3 size)
	{
		BoxCollider box = Object(name).AddComponent<BoxCollider>();
		box.transform.position = position;
		box.size = size;
		box.isTrigger = true;
		// Ignore Raycast, as the underpass uses, so the cars' rays pass through these triggers.
		box.gameObject.layer = 2;
		return box;
	}

	static Optionals Optional(Optionals.OptionalTypes type)
	{
		Optionals optional = Script<Optionals>("Optional");
		optional.Type = type;
		// Every optional gets 180 seconds, whatever its type.
		optional.TimersTime = 180;
		return optional;
	}
}
