// The scenes and prefabs that the game's code names, built with the fewest objects its scripts look up:
// the scripts on objects named as the code finds them, a blank placeholder for each reference field
// left empty (named after the field), GUI elements each on their own spot of the screen.
// Scene and prefab files are not written; art is not made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// spot is the next free screen slot; sceneSpots is the first slot left after the prefabs, and
	/// every scene starts counting from there
	/// </summary>
	static int spot, sceneSpots;

	public static readonly List<string> Names = new List<string> { "StartScene", "Loader_init", "Loader", "Menu_Main", "Menu_Garage", "Menu_Skills",
		"Menu_Statistics", "Menu_Credits", "Menu_Missions", "CC_Endless", "Menu_Count_Endless", "Menu_Count_Missions" };

	// ---- prefabs ----

	public static void Setup()
	{
		spot = 0;
		// the fixed menu scenes come first, then one scene per registered mission under its
		// internal name
		Application.Levels = Names.Concat(gMissionReg.Missions.Select(m => m.InternalSceneName)).ToList();
		Engine.SceneBuilder = Build;
		// set for the whole prefab build and cleared in finally, so an exception still clears the
		// flag
		Engine.BuildingAssets = true;
		try
		{
			MenuAudioControl audio = Script<MenuAudioControl>("audioMenu");
			audio.gameObject.AddComponent<AudioSource>().loop = true;
			Prefab("UI/Loader/audioMenu", audio);

			UniversalDialog mode = Script<UniversalDialog>("ModeDialog");
			mode.Buttons = new[] { Button(mode, "ButtonBack", 1), Button(mode, "ButtonEndless", 2), Button(mode, "ButtonMissions", 3) };
			Prefab("UI/Dialogs/ModeDialog", mode);

			UniversalDialog settings = Script<UniversalDialog>("Settings");
			settings.Buttons = new[] { Button(settings, "ButtonBack", 1) };
			settings.Switches = new[] { Switch(settings, "MenuMusic", 9), Switch(settings, "GameMusic", 10), Switch(settings, "QualityLow", 11), Switch(settings, "QualityHigh", 12) };
			Prefab("UI/Dialogs/Settings", settings);

			UniversalDialog purchase = Dialog("Credits_Purchase");
			purchase.Buttons = new[] { Button(purchase, "ButtonYes", 6), Button(purchase, "ButtonBack", 1) };
			UniversalDialog invalid = Dialog("Credits_PurchaseInvalid");
			invalid.Buttons = new[] { Button(invalid, "ButtonBack", 1) };

			SkillField skill = Script<SkillField>("SkillBrowserField");
			skill.CirclesSolid = Enumerable.Range(1, 5).Select(i => Texture("CircleSolid" + i, skill.transform)).ToArray();
			skill.CirclesGlow = Enumerable.Range(1, 5).Select(i => Texture("CircleGlow" + i, skill.transform)).ToArray();
			Fill(skill);
			Stack(skill);
			skill.CircleBlank.pixelInset = new Rect(0, 0, 40, 40);
			Resources.Register("UI/Skill/SkillBrowserField", skill.gameObject);
			Resources.Register("UI/Skill/field_empty", Art("field_empty", 600, 150).gameObject);
			foreach (SkillStruct s in gSkillReg.Skills.Values) Resources.Register("UI/Skill/" + s.FieldFileName, Art(s.FieldFileName, 600, 150).gameObject);

			foreach (string name in new[] { "caption_records", "caption_general", "field_empty" }) Resources.Register("UI/Statistics/" + name, Art(name, 600, 100).gameObject);
			foreach (string name in new[] { "field_record", "field_general" }) Resources.Register("UI/Statistics/" + name, Statistic(name));
			Resources.Register("UI/CountEndless/tip_balance", Statistic("tip_balance"));

			CityPrefabs();
			MissionPrefabs();
			Resources.Register("UI/Fonts/DebugFont", Resources.Blank("DebugFont", typeof(Font)));

			foreach (CarClass car in gCarReg.CarsByName.Values)
			{
				GarageCar model = Script<GarageCar>(car.loadingName);
				model.CarsName = gCarReg.CarsByName.First(c => c.Value == car).Key;
				model.Meshes = new[] { Object("Body", model.transform).AddComponent<MeshRenderer>() };
				Resources.Register("PlayerMenu/" + car.loadingName, model.gameObject);
			}
		}
		finally { Engine.BuildingAssets = false; }
		// recorded only after every prefab has taken its slots, so scene elements never share a
		// slot with them
		sceneSpots = spot;
	}

	static void Prefab(string path, Component root) { Fill(root); Resources.Register(path, root.gameObject); }

	static UniversalDialog.Button Button(UniversalDialog dialog, string name, int respond)
	{
		return new UniversalDialog.Button { Respond = respond, Texture = Texture(name, dialog.transform) };
	}

	static UniversalDialog.Switch Switch(UniversalDialog dialog, string name, int id)
	{
		GUITexture[] states = States(name, dialog.transform);
		// States returns the on state first, then the off state
		return new UniversalDialog.Switch { Id = id, StateOn = states[0], StateOff = states[1] };
	}

	// a purchase dialog, shown at the middle of the screen, with its three info texts
	static UniversalDialog Dialog(string name)
	{
		UniversalDialog dialog = Script<UniversalDialog>(name);
		dialog.transform.position = new Vector3(0.5f, 0.5f, 0);
		// Infos are in this order: name, amount, note
		dialog.Infos = new[] { Text("InfoName", dialog.transform), Text("InfoAmount", dialog.transform), Text("InfoNote", dialog.transform) };
		Resources.Register("UI/Dialogs/" + name, dialog.gameObject);
		return dialog;
	}

	// ---- scenes ----

	static void Build(string name)
	{
		// every scene starts at the same slot, so slots from an earlier build are reused
		spot = sceneSpots;
		Console.WriteLine("[Player]: scene " + name);
		switch (name)
		{
			case "StartScene":
				Fill(Script<PolicyController>("PolicyController"));
				break;
			case "Loader_init":
			case "Loader":
				LoaderController loader = Script<LoaderController>("Loader");
				loader.isInitializer = name == "Loader_init";
				Animation icon = Object("Icon").AddComponent<Animation>();
				icon.AddClip(new AnimationClip { name = "loader_icon_in" }, "loader_icon_in");
				icon.AddClip(new AnimationClip { name = "loader_icon_loop" }, "loader_icon_loop");
				loader.Icon = icon.transform;
				Fill(loader);
				if (loader.isInitializer) Script<LoaderInitializer>("Initializer").Loader = loader;
				break;
			case "Menu_Main":
				MainMenu menu = Script<MainMenu>("MainMenu");
				menu.VersionCode = "1.0";
				Fill(menu);
				Fade(menu.TipEarnings);
				Fade(menu.TipEarningsText);
				break;
			case "Menu_Garage":
				GarageController garage = Script<UiClickManager>("Garage").gameObject.AddComponent<GarageController>();
				Fill(garage, null, 0); // the UI apart from the garage's object, which turns to its camera target
				garage.ButtonView.StateOn.transform.position = NextSpot(); // on and off are clicked in one Update: apart
				GarageInfoField info = garage.InfoField;
				info.transform.position = new Vector3(0.02f, 0.35f, 0);
				foreach (GarageInfoField.FieldComponents field in new[] { info.Name, info.Speed, info.Life, info.Fuel, info.Price }) Fade(field.Out);
				Fade(info.OwnedField);
				garage.ButtonHidePresentation = new[] { garage.ButtonFwd, garage.ButtonRvs, garage.ButtonMenu }.Select(b => Slide(b, true)).ToArray();
				garage.SwitchHidePresention = new[] { garage.CatCommon, garage.CatMuscle, garage.CatWide, garage.CatSport, garage.CatLuxus, garage.CatCargo };
				garage.CatCommon.SetState(true);
				Slide(garage.ButtonBuyCredits, false);
				Slide(garage.ButtonBuyIab, false);
				garage.ButtonSeat.StateOn.GetComponent<UiShwubble>().AutomaticStart = garage.ButtonSeat.StateOff.GetComponent<UiShwubble>().AutomaticStart = false;
				break;
			case "CC_Endless":
				Endless();
				break;
			case "Menu_Count_Endless":
				CountEndlessController count = Script<CountEndlessController>("CountEndless");
				Fill(count);
				count.PosTexts = new List<GUIText> { count.digPoints, count.digTime, count.digDistance, count.digSkills, count.digEarnings };
				count.PosFields = count.PosTexts.Select(t => Art("PosField", 400, 50)).ToList();
				Slide(count.ButtonMenu, false);
				Slide(count.ButtonRetry, false);
				Fade(count.ButtonVAd);
				Fade(count.vaInfo);
				Script<AudioSource>("CountMusic").gameObject.AddComponent<GetAudioData>();
				break;
			case "Menu_Missions":
				MissionBrowser();
				break;
			case "Menu_Count_Missions":
				MissionCount();
				break;
			case "Menu_Skills":
				Fill(Script<UiClickManager>("SkillMenu").gameObject.AddComponent<SkillMenuController>());
				break;
			case "Menu_Statistics":
				Fill(Script<UiClickManager>("StatisticsMenu").gameObject.AddComponent<StatisticsMenuController>());
				break;
			case "Menu_Credits":
				Fill(Script<UiClickManager>("Credits").gameObject.AddComponent<CreditsController>());
				break;
			default:
				// any name that is not a fixed scene is looked up among the missions; an unknown
				// name only logs and builds nothing
				MissionProperties mission = gMissionReg.Missions.FirstOrDefault(m => m.InternalSceneName == name);
				if (mission != null) { Mission(mission); break; }
				Console.WriteLine("[Player]: scene '" + name + "' is not built yet");
				break;
		}
		// runs after every scene; it only acts when the scene has an object named MoneyField
		GameObject money = GameObject.Find("MoneyField"); // reads 0 until the menu counts the credits
		if (money) money.GetComponent<GUIText>().text = "0";
	}

	// a hidden element that its UiFade shows and hides
	static void Fade(Behaviour element)
	{
		UiFade fade = element.gameObject.AddComponent<UiFade>();
		fade.AutomaticStart = false;
		fade.FadeEqualActive = true;
		// starts hidden and does not fade in by itself
		element.enabled = false;
	}

	/// <summary>The editor's part: the game's component of that name on a new object in the loaded scene, filled
	/// as the prefabs are; an empty array of a component type gets the scene's objects of that type.</summary>
	public static Component Add(string name)
	{
		// a full type name looked up in the game's assembly only; a missing or non-component type
		// logs and returns null
		Type type = typeof(MainMenu).Assembly.GetType(name);
		if (type == null || !typeof(Component).IsAssignableFrom(type)) { Console.WriteLine("no component named '" + name + "'"); return null; }
		Engine.BuildingAssets = true;
		Component made;
		try
		{
			made = Script<Component>(name, type);
			Fill(made);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type element = f.FieldType.GetElementType();
				// only component arrays left empty by Fill are filled; a non-empty array is kept
				// as it is
				if (element == null || !typeof(Component).IsAssignableFrom(element) || ((Array)f.GetValue(made)).Length > 0) continue;
				// Engine.FindAll<T> is generic, so the call has to go through reflection on the
				// element type
				IList found = (IList)typeof(Engine).GetMethod("FindAll").MakeGenericMethod(element).Invoke(null, null);
				Array all = Array.CreateInstance(element, found.Count);
				found.CopyTo(all, 0);
				f.SetValue(made, all);
			}
		}
		finally { Engine.BuildingAssets = false; }
		// returns the matching component of a copy of the built object, not the object that was
		// built
		return ((GameObject)UnityEngine.Object.Instantiate(made.gameObject)).GetComponent(type);
	}

	// slides in from the left of the screen: at once if shown, else when the game says
	static UiShwubble Slide(Behaviour element, bool shown)
	{
		UiShwubble slide = element.gameObject.AddComponent<UiShwubble>();
		// starts half a screen to the left
		slide.StartPosition = -0.5f;
		slide.AutomaticStart = shown;
		return slide;
	}

	// blank art of a size in pixels, centred on its object, as a list's fields are
	static GUITexture Art(string name, float width, float height)
	{
		GUITexture art = Object(name).AddComponent<GUITexture>();
		// with zero scale the texture's screen size comes only from pixelInset, so the art is
		// exactly width by height pixels
		art.transform.localScale = Vector3.zero;
		art.pixelInset = new Rect(-width / 2, -height / 2, width, height);
		return art;
	}

	// a caption and its value on a field
	static GameObject Statistic(string name)
	{
		StatisticField field = Art(name, 600, 100).gameObject.AddComponent<StatisticField>();
		Fill(field);
		Stack(field);
		return field.gameObject;
	}

	// the parts of a list's field sit on its centre; their pixel insets and offsets place them
	static void Stack(Component field)
	{
		foreach (GUIElement part in field.gameObject.GetComponentsInChildren<GUIElement>())
			if (part.transform != field.transform) { part.transform.localPosition = Vector3.zero; part.transform.localScale = Vector3.zero; }
	}

	// ---- building blocks ----

	// a child stands at its parent, turned as it is
	static GameObject Object(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent == null) return go;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	static T Script<T>(string name) where T : Component { return Object(name).AddComponent<T>(); }
	static T Script<T>(string name, Type type) where T : Component { return (T)Object(name).AddComponent(type); }

	static Vector3 NextSpot()
	{
		int i = spot++;
		// 8 columns 0.125 wide and 16 rows 0.0625 high, starting at 0.95; slot 10 gives (0.25,
		// 0.8875). After 128 slots the positions repeat
		return new Vector3((i % 8) * 0.125f, 0.95f - (i / 8 % 16) * 0.0625f, 0);
	}

	static GUITexture Texture(string name, Transform parent)
	{
		GUITexture t = Object(name, parent).AddComponent<GUITexture>();
		t.transform.position = NextSpot();
		// 12% of the screen wide and 5% high
		t.transform.localScale = new Vector3(0.12f, 0.05f, 1);
		return t;
	}

	static GUIText Text(string name, Transform parent)
	{
		GUIText text = Object(name, parent).AddComponent<GUIText>();
		text.transform.position = NextSpot();
		text.fontSize = 24;
		text.font = (Font)Resources.Blank("Font", typeof(Font));
		return text;
	}

	// both states of a switch share one spot
	static GUITexture[] States(string name, Transform parent)
	{
		// the off state still takes a slot of its own before it is moved onto the on state's spot
		GUITexture on = Texture(name + "On", parent), off = Texture(name + "Off", parent);
		off.transform.position = on.transform.position;
		return new[] { on, off };
	}

	/// <summary>Gives each empty reference field of the component a blank placeholder named after the field.</summary>
	static void Fill(Component target) { Fill(target, target.transform, 0); }

	// the fields of a serialized class inside are named after it: "Name" + "Out"
	static void Fill(object target, Transform root, int depth, string prefix = "")
	{
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type type = f.FieldType;
			object value = f.GetValue(target);
			// the Unity object test counts a destroyed reference as empty too; fields marked
			// HideInInspector are never filled
			if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !(value as UnityEngine.Object) && !f.IsDefined(typeof(HideInInspector), false))
				f.SetValue(target, Placeholder(prefix + f.Name, type, root, depth));
			else if (value != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == typeof(MainMenu).Assembly && depth < 4)
				Fill(value, root, depth + 1, f.Name);
		}
	}

	static UnityEngine.Object Placeholder(string name, Type type, Transform root, int depth)
	{
		if (type == typeof(GUITexture)) return Texture(name, root);
		if (type == typeof(GUIText)) return Text(name, root);
		// both states slide in on their own, and the button starts in the off state once both
		// states are assigned
		if (type == typeof(UiSwitchButton))
		{
			UiSwitchButton button = Object(name, root).AddComponent<UiSwitchButton>();
			GUITexture[] states = States(name, button.transform);
			button.StateOn = states[0];
			button.StateOff = states[1];
			Slide(button.StateOn, true);
			Slide(button.StateOff, true);
			button.SetState(false);
			return button;
		}
		// a bare GameObject field gets an object with a renderer
		if (type == typeof(GameObject)) return Object(name, root).AddComponent<MeshRenderer>().gameObject; // a light, a shadow: art
		if (type == typeof(Transform)) return Object(name, root).transform;
		if (typeof(Component).IsAssignableFrom(type))
		{
			Component c = Object(name, root).AddComponent(type);
			// the same depth cap stops components whose fields refer to each other from recursing
			// forever
			if (c is MonoBehaviour && depth < 4) Fill(c, c.transform, depth + 1);
			return c;
		}
		// anything that is not a scene object gets a blank resource of that type
		return Resources.Blank(name, type);
	}
}
