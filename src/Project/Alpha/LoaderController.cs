/*
 * Runs the loading screen between scenes: it reads the target scene, caption and background number
 * from gSys.LoadInfo, shows a random localized tip, sets the quality level and the menu audio,
 * then loads the scene asynchronously. Start sets all of this up and begins loading at once,
 * unless the object is an initializer; in that case Update waits until something else sets
 * initialized. Each frame Update animates the icon and shows a percentage made of a time-based
 * half and a load-progress half.
 */
using UnityEngine;
using System.Collections;

public class LoaderController : MonoBehaviour
{
	/// <summary>
	/// One tip in English and German; Name only labels the entry and is never displayed.
	/// </summary>
	[System.Serializable]
	public class LoaderTipData
	{
		public string Name = string.Empty;
		public string EN = "No tip available.";
		public string DE = "Kein Tip verfügbar.";
	}

	public bool isInitializer = false;
	public Transform Icon;
	public GUIText PercentageText;
	public GUIText LevelNameField;
	public GUIText LoadingTipText;

	/// <summary>
	/// Filled by setupLoader from LoadTipCollection before a tip is picked from it.
	/// </summary>
	private LoaderTipData[] Tips = new LoaderTipData[0];
	
	/// <summary>
	/// Set from outside; only read while isInitializer is true, to release the held-back load.
	/// </summary>
	[HideInInspector] public bool initialized = false;
	
	private bool playLoop = false;
	
	/// <summary>
	/// Time of setup; the time-based half of the percentage counts from this moment.
	/// </summary>
	private float tOff;
	private float pCache;
	/// <summary>
	/// pCacheState and realState are each capped at 50, so their sum shown in PercentageText tops
	/// out at 100.
	/// </summary>
	private int pCacheState;
	private int realState;
	
	private string loadName;
	private AsyncOperation async;
	
	
	void Start ()
	{
		// Always.
		Time.timeScale = 1.0f;
		
		// Setup icon anim.
		Icon.animation["loader_icon_in"].speed = 2.0f;
		// The intro clip plays at double speed; Update switches to the loop clip once no clip is
		// playing.
		Icon.animation.Play("loader_icon_in");
		
		// Setup loader data / background.
		tOff = Time.time;
		// Runs before any loading starts, because it sets up background, tip and menu music from
		// the same LoadInfo that loadNow uses.
		setupLoader();

		// Final screen setup.
		int quality = (gSys.Info.Quality == true) ? 1 : 0;
		// The quality flag maps to level 1 when on and 0 when off; the level is only changed when
		// it differs from the current one.
		if(QualitySettings.GetQualityLevel() != quality)
			QualitySettings.SetQualityLevel(quality);
			
		// An initializer holds back loading; Update starts it once initialized turns true.
		if (isInitializer == false)
			StartCoroutine(loadNow(gSys.LoadInfo.Scene));
	}
	
	
	void Update ()
	{
		// Check for initializer.
		if (isInitializer == true && initialized == true)
		{
			// Cleared first so the load coroutine is started only once.
			isInitializer = false;
			StartCoroutine(loadNow(gSys.LoadInfo.Scene));
		}
		
		// Manage loopable animation.
		if (Icon.animation.isPlaying == false && playLoop == false)
			Icon.animation.Play("loader_icon_loop");
		
		// Manage percentage cache.
		pCacheState = Mathf.Min(Mathf.RoundToInt( ((Time.time - tOff) * 24.334f) ), 50);
		
		// Manage real percentage.
		if (async != null)
			realState = Mathf.Min(Mathf.RoundToInt(async.progress * 60.0f), 50);

		// Example: 1 s after setup the time part is round(24.334) = 24, and it reaches its cap of
		// 50 after about 2.05 s; at load progress 0.5 the real part is 30, giving 54%. While
		// activation is held back, progress stops near 0.9, which is 54 and so is capped at 50.
		PercentageText.text = pCacheState + realState + "%";
	}
	

	
	/// <summary>
	/// Coroutine that frees unused assets and resets the listener volume, then waits 1.5 s so the
	/// screen is seen before the scene load begins with activation held back.
	/// </summary>
	IEnumerator loadNow(string load)
	{
		// Free up memory manually.
		Resources.UnloadUnusedAssets();

		// Reset audio volume.
		AudioListener.volume = 1.0f;
		
		// Initial wait.
		yield return new WaitForSeconds(1.5f);
		
		// Setup load procedure.
		async = Application.LoadLevelAsync(load);
		// Held back so the new scene does not replace the loader the moment it is ready; the loop
		// below releases it.
		async.allowSceneActivation = false;
		
		// Load now until complete.
		while(async.isDone == false)
		{
			// Each pass waits two seconds before allowing activation, so the loader stays up for
			// at least about 3.5 s; the loop ends once isDone turns true after activation.
			yield return new WaitForSeconds(1.0f);
			pCache = 1.0f;
			yield return new WaitForSeconds(1.0f);
			async.allowSceneActivation = true;
		}
	}
	
	
	/// <summary>
	/// Reads gSys.LoadInfo to fill in the tips, caption, background and menu music; Picture picks
	/// the background and also decides whether menu music stays.
	/// </summary>
	private void setupLoader()
	{
		// Load tipps.
		Tips = LoadTipCollection();
		
		// Apply level caption.
		LevelNameField.text = gSys.LoadInfo.Caption;
		
		// Load background.
		switch(gSys.LoadInfo.Picture)
		{
			// Pictures 1 to 5 each choose a background, with 4 and 5 sharing one; 0 or any other
			// value gets the default.
			case 1: Instantiate(Resources.Load("UI/Loader/bg_skill")); break;
			case 2: Instantiate(Resources.Load("UI/Loader/bg_garage")); break;
			case 3: Instantiate(Resources.Load("UI/Loader/bg_missionbrowser")); break;
			case 4: Instantiate(Resources.Load("UI/Loader/bg_cc")); break;
			case 5: Instantiate(Resources.Load("UI/Loader/bg_cc")); break;
			
			default: 
				Instantiate(Resources.Load("UI/Loader/bg_default")); 
				break;
		}
		
		// Pick a random tip.
		int rnd = Random.Range(0, Tips.Length);
		// Random.Range with ints excludes the upper bound, so the index stays inside Tips; a
		// German system language shows the DE text and every other language shows EN, after a
		// rich-text bold prefix.
		LoadingTipText.text = (gSys.Info.SysLang == "German") ? "<b>Tipp:</b> " + Tips[rnd].DE : "<b>Tip:</b> " + Tips[rnd].EN;
		
		// Load and configure background music/sound.
		MenuAudioControl maud = null;
		// Looks for a menu audio object kept alive from an earlier scene.
		if (FindObjectOfType<MenuAudioControl>())
			maud = FindObjectOfType<MenuAudioControl>().GetComponent<MenuAudioControl>();
			
		// With none present, Pictures up to 3 instantiate the menu audio prefab, while 4 and 5 get
		// none.
		if (maud == null && gSys.LoadInfo.Picture <= 3)
			Instantiate(Resources.Load("UI/Loader/audioMenu"));
			
		if (maud != null)
		{
			// Mute state follows the stored MenuMusic setting.
			maud.muteMusic(!gSys.Info.MenuMusic);
			// For Pictures above 3, the existing menu music fades out and its object is removed.
			if (gSys.LoadInfo.Picture > 3)
				maud.removeMusic();
		}
	}
	
	
	/// <summary>
	/// Builds a new array of all tips on each call; the \n sequences are line breaks in the
	/// displayed tip.
	/// </summary>
	private LoaderTipData[] LoadTipCollection()
	{
		LoaderTipData[] collection = new LoaderTipData[] {
		new LoaderTipData() { Name = "skills kaufen", 
		EN = "Purchase 'Skills' to improve your car and\nraise rewards in missions and endless mode.",
		DE = "Kaufen Sie 'Skills'! Damit steigen sämt-\nliche Gewinne und Ihr Fahrzeug verbessert sich."
		},
		new LoaderTipData() { Name = "skill car owner",
		EN = "The more cars you own the higher your rewards.\nFind out more in the Skill-Menu..",
		DE = "Je mehr Autos Sie besitzen desto höher\nsteigen Ihren Einnahmen. Mehr dazu im Skill-Menü.."
		},
		new LoaderTipData() { Name = "skill worker",
		EN = "Each completed mission raises the rewards\nin the endless mode. This bonus resets daily.",
		DE = "Für jede erfüllte Mission steigen die\nGewinne im Endlos-Modus. Dieser Bonus wird\ntäglich zurückgesetzt."
		},
		new LoaderTipData() { Name = "skill pr agent",
		EN = "The Skill 'PR-Agent' enables you\nto play more than 6 missions a day.",
		DE = "Der Skill 'PR-Agent' ermöglicht Ihnen\nmehr als 6 Missionen pro Tag zu spielen."
		},
		new LoaderTipData() { Name = "auto reihenfolge kaufen",
		EN = "All cars are grouped into categories,\nand can only be bought in sequence. You\ncan however freely choose the category.",
		DE = "Fahrzeuge sind in Kategorien aufgeteilt,\nund können nur in Reihenfolge gekauft werden.\nDie Kategorie ist jedoch frei wählbar."
		},
		new LoaderTipData() { Name = "mission starten",
		EN = "To begin a mission you need to sit\nin a car from the displayed category.",
		DE = "Um eine Mission starten zu können müssen Sie in einem\nAuto sitzen das der vorgeschriebenen Kategorie angehört."
		},
		new LoaderTipData() { Name = "mission bonus car",
		EN = "You get extra rewards if you complete\na mission using the bonus car",
		DE = "Wenn Sie eine Mission mit dem angezeigten\nBonus-Auto abschliessen, werden Sie extra belohnt."
		},
		new LoaderTipData() { Name = "mission nebenziele",
		EN = "You don't have to complete the optional tasks\nof a mission, but you get rewarded if you do.",
		DE = "Nebenziele einer Mission müssen nicht erfüllt\nwerden, jedoch werden sie extra belohnt."
		},
		new LoaderTipData() { Name = "mission hauptziele",
		EN = "Read the mission objectives carefully. Once you\ncomplete an objective, a new one might appear.",
		DE = "Lesen Sie die Hauptziele einer Mission aufmerksam\ndurch. Nach Abschluss kann ein weiteres Hauptziel auftauchen."
		},
		new LoaderTipData() { Name = "mission condition",
		EN = "Pay attention to instructions displayed during a mission\n('condition'). While active you must not violate it.",
		DE = "Solange in einer Mission eine Vorschrift ('Bedingung')\nangezeigt wird, müssen Sie sich daran halten."
		},
		new LoaderTipData() { Name = "free muney",
		EN = "Need more credits? Then use the credits-multiplier\nfeature from the endless count menu.",
		DE = "Brauchen Sie mehr Geld? Machen Sie Gebrauch von der\nEinnahmenerhöhung die nach jedem Endlos-Lauf verfügbar ist."
		},
		new LoaderTipData() { Name = "panzerung",
		EN = "Upgrade the armor of your cars to stay\nalive longer. Visit the skill menu to do so.",
		DE = "Verbessern Sie die Panzerung Ihrer Autos um länger\ndurchzuhalten. Besuchen Sie dazu das Skill-Menü."
		},
		new LoaderTipData() { Name = "skill benzin",
		EN = "Upgrade the fuel tank of your car\nto raise the distance it can cover.",
		DE = "Verbessern Sie den Benzintank Ihres Autos\num mehr Strecke zurück legen zu können."
		},
		new LoaderTipData() { Name = "benzin aufladen",
		EN = "The fuel tank will automatically\nbe refilled when starting a level.",
		DE = "Der Benzintank wird mit jedem\nStart automatisch aufgefüllt."
		},
		new LoaderTipData() { Name = "spuren bonus",
		EN = "The lower the number of lanes the higher\nyour score bonus in the endless mode.",
		DE = "Strassen die weniger als vier Spuren haben\nbieten, einen erheblichen Punktezuwachs-Bonus."
		},
		new LoaderTipData() { Name = "overtake bonus",
		EN = "Overtake other cars to earn an instant point bonus. Visit the\nskill menu to enable a critical effect to improve this bonus even more.",
		DE = "Überholen Sie andere Autos knapp, um einen Bonus zu erhalten.\nDer Bonus kann im Skillmenü noch weiter verbessert werden."
		}
		
		};
		
		return collection;
	}
}
