/*
 * Runs one driving session. Awake spawns the player car, and each frame the class then tracks
 * distance, time, damage and, in Endless only, fuel, and drives fog, reverb and the tachometer
 * from the car's state. It also decides when the run ends. checkOnLevelEnd sets initiateQuitting
 * once and starts a quit coroutine. That coroutine may start a death or empty-fuel effect
 * coroutine and waits on allowQuitting before it hands results on and loads the "Loader" scene.
 * On-screen texts are queued in Messages and released one at a time per queue by
 * throwMessageManager. Start depends on pTrans and pGet, which Awake sets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GamePlayHandler:MonoBehaviour
{
	/// <summary>
	/// Racing has no branch in Update's Escape switch or in checkOnLevelEnd, so this class opens no
	/// pause menu and ends no run for it.
	/// </summary>
	public enum GameTypes
	{
		Endless = 0,
		Mission = 1,
		Racing = 2
	}
	
	public GameTypes GameType;
	/// <summary>
	/// When non-empty, this replaces the car registry lookup as the prefab name loaded from
	/// Resources under "Player/".
	/// </summary>
	public string LoadOverride = string.Empty;
	[HideInInspector]
	public bool driveOnSidewalk;
	[HideInInspector]
	public int tileId;
	[HideInInspector]
	public int lastTileId;
	[HideInInspector]
	public int tileLanes;
	[HideInInspector]
	public int objDamage;
	[HideInInspector]
	public int optDamage;
	[HideInInspector]
	public float pKmh;
	[HideInInspector]
	public float distThisFrame;
	/// <summary>
	/// RawTimeCovered counts seconds since Start, RawTimeDriven counts only seconds spent above 30
	/// km/h, and RawDistanceCovered is the floored total distance.
	/// </summary>
	public int RawTimeCovered;
	public int RawTimeDriven;
	public int RawDistanceCovered;
	[HideInInspector]
	public Transform pTrans;
	[HideInInspector]
	public TileProperties currentTile;
	[HideInInspector]
	public CarBehavior pGet;
	[HideInInspector]
	public bool TryFailed;
	[HideInInspector]
	public bool TrySucceed;
	[HideInInspector]
	public bool Paused;
	/// <summary>
	/// Not computed in this class; quitGameEndless and quitGameEndlessImmediate cache it as the
	/// run's points.
	/// </summary>
	[HideInInspector]
	public int resultingPoint;
	/// <summary>
	/// depthFac is 0..1 and comes from updateFog; revTranslate holds the last factor applied to the
	/// reverb filter.
	/// </summary>
	public float depthFac;
	public float revTranslate;
	public float revFac;
	public Color FogDefault = new Color (0.60784f, 0.83137f, 1f, 1f);
	public Color FogUnderground = new Color (0.2549f, 0.23921f, 0.18039f, 1f);
	public Range FogDepthTrans = new Range(){ Min = 1, Max = 6 };
	public MessageProperties Messages;
	[HideInInspector]
	public bool lifeOk = true;
	private bool fuelOk = true;
	private bool lastOnSidewalkState;
	/// <summary>
	/// Gate between an effect coroutine and the quit coroutine waiting on it.
	/// </summary>
	private bool allowQuitting;
	/// <summary>
	/// Makes the end sequence start once, and blocks the Escape pause menus after it has begun.
	/// </summary>
	private bool initiateQuitting;
	private bool fuelWarned;
	private bool lifeWarned;
	private float distTotal;
	private float timeOffset;
	private float timeLast;
	private float timeDriven;
	/// <summary>
	/// fuelCurrent is always recomputed as fuelTotal minus the idle and active parts and is never
	/// decremented in place.
	/// </summary>
	private float fuelTotal;
	private float fuelCurrent;
	private float fuelIdleConsume;
	private float fuelActiveConsum;
	/// <summary>
	/// Time of the last active-consumption sample; it starts at 0, so the first frame samples at
	/// once.
	/// </summary>
	private float fuelConsumeTrigger;
	private float fuelTOff;
	/// <summary>
	/// Used only when the scene has no "_startPos" object.
	/// </summary>
	private Vector3 startPoint = new Vector3 (9.52f, 1.9f, 52.69f);
	private Quaternion startRot = Quaternion.identity;
	private Vector3 lastPos;
	private Tachometer Tacho;
	private GameMusicControl gmc;
	/// <summary>
	/// Entries whose fac feeds reverbOverrideFactor; cleanUpAreas drops destroyed ones.
	/// </summary>
	public List<ReverbArea> RevAreas = new List<ReverbArea> ();
	private AudioReverbFilter revb;
	
	private void Awake ()
	{
		Object.Instantiate (Resources.Load ("UI/Global/fadeInFx"));
		Resources.UnloadUnusedAssets ();
		GameObject startObj = GameObject.Find ("_startPos");
		Transform t = startObj ? startObj.transform : null;
		
		// Any exception from the name lookup or from instantiating a missing prefab lands in the
		// catch. The catch sends the game back to the main menu through the Loader scene and
		// returns before the player lookups below.
		try
		{
			Object.Instantiate (Resources.Load<GameObject> ("Player/" + ((this.LoadOverride.Length > 0) ? this.LoadOverride : gCarReg.CarsByName [gPlayer.Current.Car].loadingName)), t ? t.position : this.startPoint, t ? t.rotation : this.startRot);
		}
		catch
		{
			Debug.LogWarning ("[GamePlayHandler]: <ArgumentExeption> catched! Unable to load " + "'" + ((this.LoadOverride.Length > 0) ? this.LoadOverride : gCarReg.CarsByName [gPlayer.Current.Car].loadingName) + "'.");
			gSys.LoadInfo.Scene = "Menu_Main";
			Application.LoadLevel ("Loader");
			return;
		}
		
		// The spawned root is found by tag, and its child "Car" carries the CarBehavior that the
		// rest of the class reads.
		GameObject.FindGameObjectWithTag ("Player").name = "Player";
		this.pTrans = GameObject.FindGameObjectWithTag ("Player").transform.FindChild ("Car").transform;
		this.pGet = this.pTrans.GetComponent<CarBehavior> ();
		
		// Endless counts a try as soon as the car spawns.
		if (this.GameType == GameTypes.Endless)
		{
			gPlayer.Statistics.TotalTries++;
		}
	}
	
	private void Start ()
	{
		// The quit paths set AudioListener.volume to 0 and may leave timeScale changed before a
		// scene change, so both are restored here.
		AudioListener.volume = 1;
		Time.timeScale = 1;
		RenderSettings.fogStartDistance = 50f;
		RenderSettings.fogEndDistance = 245f;
		
		if (gSys.Info.ShowAds)
		{
			InterstitialManager.Prepare ("YOUR_AD_UNIT_ID", null);
			InterstitialManager.LoadAd ();
		}
		
		// Seeding lastPos and timeLast makes the first frame add no distance and no driven time.
		this.lastPos = this.pTrans.position;
		this.timeOffset = this.fuelTOff = Time.time;
		this.timeLast = Time.time - this.timeOffset;
		this.fuelTotal = this.fuelCurrent = this.pGet.FuelPool;
		this.gmc = Object.FindObjectOfType<GameMusicControl> ();
		this.Tacho = Object.FindObjectOfType<Tachometer> ().GetComponent<Tachometer> ();
		this.revb = Object.FindObjectOfType<Camera> ().GetComponent<AudioReverbFilter> ();
	}
	
	private void Update ()
	{
		// Order matters: updateDefaults refreshes pKmh first, and updateFog sets the depthFac that
		// updateReverb reads. durability and fuelConsumption set lifeOk and fuelOk before
		// checkOnLevelEnd reads them, and messages queued earlier in the frame are released by
		// throwMessageManager.
		this.updateDefaults ();
		this.updateFog ();
		this.updateReverb ();
		this.updateTacho ();
		this.durability();
		
		// Outside Endless fuelConsumption never runs, so fuelOk stays true and fuelCurrent keeps
		// its starting value.
		if (this.GameType == GameTypes.Endless)
		{
			this.fuelConsumption ();
		}
		
		this.checkOnSidewalk();
		this.checkOnLevelEnd();
		this.throwMessageManager ();
		
		// Opens the mode's pause prefab only if not already paused or quitting; Paused is not
		// cleared in this class.
		if (Input.GetKeyUp (KeyCode.Escape))
		{
			switch (this.GameType)
			{
			case GameTypes.Endless:
				if (!this.Paused && !this.initiateQuitting)
				{
					this.Paused = true;
					Object.Instantiate (Resources.Load ("UI/Pause/PauseEndless"));
				}
				
				break;
				
			case GameTypes.Mission:
				if (!this.Paused && !this.initiateQuitting)
				{
					this.Paused = true;
					Object.Instantiate (Resources.Load ("UI/Pause/PauseMission"));
				}
				
				break;
			}
		}
	}
	
	private void updateDefaults ()
	{
		this.pKmh = this.pGet.kmh;
		// Moving from (0,0,0) to (3,0,4) adds 5 to distTotal for that frame.
		this.distTotal += this.distThisFrame = Vector3.Distance (this.lastPos, this.pTrans.position);
		this.lastPos = this.pTrans.position;
		this.RawDistanceCovered = Mathf.FloorToInt (this.distTotal);
		float t = Time.time - this.timeOffset;
		// At 40 km/h, a frame at t = 10.00 after one at 9.98 adds 0.02 s to timeDriven; at 30 km/h
		// or below nothing is added.
		this.timeDriven += (this.pKmh > 30) ? (t - this.timeLast) : 0f;
		this.timeLast = t;
		this.RawTimeCovered = Mathf.FloorToInt (t);
		this.RawTimeDriven = Mathf.FloorToInt (this.timeDriven);
	}
	
	private void updateFog ()
	{
		// The height is negated and clamped, so y = -2 gives 2 and any height above ground gives
		// 0; depthFac then blends between the two fog colours.
		this.depthFac = this.FogDepthTrans.EvaluateInv (Mathf.Clamp (this.pTrans.position.y * -1f, 0f, 6f));
		Color c = Color.Lerp (this.FogDefault, this.FogUnderground, this.depthFac);
		RenderSettings.fogColor = c;
	}
	
	private void updateReverb ()
	{
		this.revFac = this.reverbOverrideFactor ();
		
		// Hysteresis: the filter turns off at 0 or below and on only above 0.1, so a factor
		// between 0 and 0.1 keeps the current state.
		if (this.revFac <= 0 && this.revb.enabled)
		{
			this.revb.enabled = false;
		}
		else if (this.revFac > 0.1f && !this.revb.enabled)
		{
			this.revb.enabled = true;
		}
		
		// Parameters are rewritten only when the factor changes. Each one lerps from its first
		// value at 0 to its second at 1; for example, 0.5 gives a decayTime of 1.905.
		if (this.revFac != this.revTranslate)
		{
			this.revTranslate = this.revFac;
			this.revb.roomHF = this.revb.room = Mathf.Lerp (-10000, -1000, this.revTranslate);
			this.revb.decayTime = Mathf.Lerp (1, 2.81f, this.revTranslate);
			this.revb.decayHFRatio = Mathf.Lerp (1, .14f, this.revTranslate);
			this.revb.reflectionsLevel = Mathf.Lerp (-2602, 429, this.revTranslate);
			this.revb.reverbLevel = Mathf.Lerp (200, 1023, this.revTranslate);
			this.revb.reverbDelay = Mathf.Lerp (0.011f, 0.021f, this.revTranslate);
			this.revb.diffusion = Mathf.Lerp (0f, 80f, this.revTranslate);
			this.revb.density = Mathf.Lerp (0f, 60f, this.revTranslate);
		}
	}
	
	private float reverbOverrideFactor ()
	{
		// Linq Max throws on an empty list, hence the count check; the result is the larger of the
		// depth and area factors.
		float areaFac = (this.RevAreas.Count > 0) ? this.RevAreas.Max (a => a.fac) : 0f;
		return Mathf.Max (this.depthFac, areaFac);
	}
	
	public void cleanUpAreas ()
	{
		// The predicate uses UnityEngine.Object's bool conversion, which drops null and destroyed
		// entries; the list is replaced, not edited.
		this.RevAreas = new List<ReverbArea> (this.RevAreas.Where (l => l));
	}
	
	private void updateTacho ()
	{
		this.Tacho.SetSpeed (this.pGet.kmh);
		// The distance is scaled by 0.001, so 1500 units shows as 1.5.
		this.Tacho.SetDistance (this.distTotal * .001f);
		this.Tacho.SetLife (this.pGet.LifePool);
		this.Tacho.SetFuel (this.fuelCurrent);
	}
	
	private void durability ()
	{
		// incomingDamage acts as an inbox on the car; it is applied once and zeroed below so the
		// next frame does not subtract it again.
		if (this.pGet.incomingDamage > 0)
		{
			this.optDamage = (this.objDamage = this.pGet.incomingDamage);
			this.pGet.LifePool -= this.pGet.incomingDamage;
			this.throwOutDamage (this.pGet.incomingDamage);
			
			if (this.pGet.incomingDamage >= 60)
			{
				this.gmc.PlaySound (12);
			}
			
			this.pGet.incomingDamage = 0;
		}
		
		// Warns once per run when LifePool reaches 10 or below.
		if (!this.lifeWarned && this.pGet.LifePool <= 10)
		{
			this.gmc.PlaySound (11);
			this.throwOutMessage ((gSys.Info.SysLang == "German") ? "Panzerung gering!" : "Armor low!", false, false);
			this.lifeWarned = true;
		}
		
		// With LifePool 25 and damage 40 the result is -15, which is clamped to 0, so lifeOk
		// becomes false.
		this.pGet.LifePool = Mathf.Max (this.pGet.LifePool, 0);
		this.lifeOk = this.pGet.LifePool > 0f;
	}
	
	private void fuelConsumption ()
	{
		// Idle use is recomputed from elapsed time, not accumulated; after 100 s it is 0.33.
		this.fuelIdleConsume = (Time.time - this.fuelTOff) * 0.0033f;
		
		// Active use is sampled at most every 0.1 s, so frame rate does not change its rate. With
		// rpmConverted 1, torqueConverted 1 and 100 km/h, one sample adds (0.45 + 0.55 + 0.4) *
		// 0.012 = 0.0168.
		if (Time.time - this.fuelConsumeTrigger > 0.1f)
		{
			this.fuelConsumeTrigger = Time.time;
			this.fuelActiveConsum += (this.pGet.rpmConverted * 0.45f + this.pGet.torqueConverted * 0.55f + Mathf.Max ((this.pKmh - 60f) * 0.01f, 0f)) * 0.012f;
		}
		
		this.fuelCurrent = Mathf.Max (this.fuelTotal - this.fuelIdleConsume - this.fuelActiveConsum, 0f);
		
		if (!this.fuelWarned && this.fuelCurrent < 1f)
		{
			this.gmc.PlaySound (11);
			this.throwOutMessage ((gSys.Info.SysLang == "German") ? "Benzin knapp!" : "Fuel low!", false, false);
			this.fuelWarned = true;
		}
		
		this.fuelOk = this.fuelCurrent > 0f;
	}
	
	private void checkOnSidewalk ()
	{
		if (this.lifeOk)
		{
			RaycastHit hit;
			
			// The ray starts half a unit above the car's pivot and reaches 10 units down; only a
			// hit tagged "Sidewalk" sets the flag.
			if (Physics.Raycast (this.pTrans.position + Vector3.up * 0.5f, Vector3.down, out hit, 10f))
			{
				this.driveOnSidewalk = hit.collider && hit.collider.tag == "Sidewalk";
			}
			else
			{
				this.driveOnSidewalk = false;
			}
			
			// Messages appear only on a change of state and only in Endless; lastOnSidewalkState
			// starts false, so the first sidewalk contact shows the OFF message.
			if (this.lastOnSidewalkState != this.driveOnSidewalk)
			{
				if (this.driveOnSidewalk && this.GameType == GameTypes.Endless)
				{
					this.throwOutMessage ((gSys.Info.SysLang == "German") ? "Punkte AUS" : "Earn points OFF", false, false);
				}
				else if (this.GameType == GameTypes.Endless)
				{
					this.throwOutMessage ((gSys.Info.SysLang == "German") ? "Punkte AN" : "Earn points ON", true, false);
				}
				
				this.lastOnSidewalkState = this.driveOnSidewalk;
			}
		}
		else
		{
			// Once life is gone the flag is forced false, and lastOnSidewalkState is left as it
			// was.
			this.driveOnSidewalk = false;
		}
	}
	
	private void checkOnLevelEnd ()
	{
		switch (this.GameType)
		{
		case GameTypes.Endless:
			if (!this.lifeOk || !this.fuelOk)
			{
				if (!this.initiateQuitting)
				{
					this.initiateQuitting = true;
					this.StartCoroutine (this.quitGameEndless ());
				}
			}
			
			break;
			
		case GameTypes.Mission:
			if (!this.initiateQuitting)
			{
				// TryFailed and TrySucceed are set outside this class; if success and death
				// coincide, the success path wins.
				if (this.TryFailed || this.TrySucceed || !this.lifeOk || !this.fuelOk)
				{
					this.initiateQuitting = true;
					if (this.TrySucceed)
					{
						this.StartCoroutine (this.quitGameMissionSuccess ());
					}
					else
					{
						this.StartCoroutine (this.quitGameMissionFail ());
					}
				}
			}
			
			break;
		}
	}
	
	private IEnumerator quitGameEndless ()
	{
		// StartCoroutine runs the effect coroutine up to its first yield at once, so allowQuitting
		// is already false when the loop below checks it.
		if (!this.lifeOk)
		{
			this.StartCoroutine (this.quitByKilledFx ());
		}
		else if (!this.fuelOk)
		{
			this.StartCoroutine (this.quitByFuelFx ());
		}
		else
		{
			this.allowQuitting = true;
		}
		
		while (!this.allowQuitting)
		{
			yield return new WaitForEndOfFrame ();
		}
		
		// WaitForSeconds uses scaled time, so after the kill effect slows time to 0.2 this wait
		// lasts about 5 real seconds.
		yield return new WaitForSeconds (1f);
		
		if (gSys.Info.ShowAds)
		{
			InterstitialManager.OpenInterstitial ();
		}
		
		// Results are encrypted into gSys.Cached for the count scene; time is rounded up, so 12.3
		// s becomes 13.
		gSys.Cached.Points = gEncrypt.EncryptINT (this.resultingPoint);
		gSys.Cached.Time = gEncrypt.EncryptINT (Mathf.CeilToInt (this.timeDriven));
		gSys.Cached.Distance = gEncrypt.EncryptINT (Mathf.CeilToInt (this.RawDistanceCovered));
		Time.timeScale = 1;
		AudioListener.volume = 0;
		gSys.LoadInfo.Caption = (gSys.Info.SysLang == "German") ? "PUNKTE AUSWERTEN" : "COUNTING SCORE";
		gSys.LoadInfo.Picture = 5;
		gSys.LoadInfo.Scene = "Menu_Count_Endless";
		Application.LoadLevel ("Loader");
	}
	
	/// <summary>
	/// Caches the same results as quitGameEndless but skips the effects and delays, and does not
	/// set initiateQuitting.
	/// </summary>
	public void quitGameEndlessImmediate ()
	{
		if (gSys.Info.ShowAds)
		{
			InterstitialManager.OpenInterstitial ();
		}
		
		gSys.Cached.Points = gEncrypt.EncryptINT (this.resultingPoint);
		gSys.Cached.Time = gEncrypt.EncryptINT (Mathf.CeilToInt (this.timeDriven));
		gSys.Cached.Distance = gEncrypt.EncryptINT (Mathf.CeilToInt (this.RawDistanceCovered));
		Time.timeScale = 1;
		AudioListener.volume = 0;
		gSys.LoadInfo.Caption = (gSys.Info.SysLang == "German") ? "PUNKTE ZÄHLEN" : "COUNTING POINTS";
		gSys.LoadInfo.Picture = 5;
		gSys.LoadInfo.Scene = "Menu_Count_Endless";
		Application.LoadLevel ("Loader");
	}
	
	private IEnumerator quitGameMissionSuccess ()
	{
		float lerp = 0f;
		
		// lerp grows with scaled deltaTime, so the ramp from 1 toward 0.3 slows down as timeScale
		// falls.
		while (lerp < 1f)
		{
			lerp += Time.deltaTime * 0.5f;
			Time.timeScale = Mathf.Lerp (1f, 0.3f, lerp);
			yield return new WaitForEndOfFrame ();
		}
		
		Time.timeScale = 0.3f;
		yield return new WaitForSeconds (0.1f);
		
		if (gSys.Info.ShowAds)
		{
			InterstitialManager.OpenInterstitial ();
		}
		
		Time.timeScale = 1;
		AudioListener.volume = 0;
		// Mission runs add distance and time to the player's totals instead of caching a score.
		gPlayer.Statistics.TotalDistanceDriven += this.RawDistanceCovered;
		gPlayer.Statistics.TotalTimeDriven += Mathf.CeilToInt (this.timeDriven);
		gSys.LoadInfo.Scene = "Menu_Count_Missions";
		gSys.LoadInfo.Caption = (gSys.Info.SysLang == "German") ? "MISSION ERFOLGREICH" : "MISSION COMPLETE";
		gSys.LoadInfo.Picture = 5;
		Application.LoadLevel ("Loader");
	}
	
	private IEnumerator quitGameMissionFail ()
	{
		// True only when the failure came from TryFailed without death or empty fuel; that path
		// plays sound 0, marks the car out of fuel and waits 3 s instead of 1.
		bool byCondition = false;
		
		if (!this.lifeOk)
		{
			this.StartCoroutine (this.quitByKilledFx ());
		}
		else if (!this.fuelOk)
		{
			this.StartCoroutine (this.quitByFuelFx ());
		}
		else
		{
			this.allowQuitting = true;
			this.gmc.PlaySound (0);
			this.pGet.outaFuel = byCondition = true;
		}
		
		while (!this.allowQuitting)
		{
			yield return new WaitForEndOfFrame ();
		}
		
		if (byCondition)
		{
			yield return new WaitForSeconds (3f);
		}
		else
		{
			yield return new WaitForSeconds (1f);
		}
		
		if (gSys.Info.ShowAds)
		{
			InterstitialManager.OpenInterstitial ();
		}
		
		Time.timeScale = 1;
		AudioListener.volume = 0;
		gPlayer.Statistics.TotalDistanceDriven += this.RawDistanceCovered;
		gPlayer.Statistics.TotalTimeDriven += Mathf.CeilToInt (this.timeDriven);
		// A failed mission ends in the PauseMissionFail prefab, not in a scene load.
		this.Paused = true;
		Object.Instantiate (Resources.Load ("UI/Pause/PauseMissionFail"));
	}
	
	private IEnumerator quitByKilledFx ()
	{
		this.allowQuitting = false;
		this.pGet.died = true;
		this.gmc.dampVolumeNow (3f);
		CameraController cam = Object.FindObjectOfType<CameraController> ().GetComponent<CameraController> ();
		Environment env = Object.FindObjectOfType<Environment> ().GetComponent<Environment> ();
		env.reference = cam.transform;
		
		// The static camera sits within ±1.5 of the car horizontally, at height -4 if the car is
		// below -3 and at 6 otherwise.
		cam.switchToStatic (new Vector3 (this.pTrans.position.x + Random.Range (-1.5f, 1.5f), ((this.pTrans.position.y < -3f) ? -4f : 6f), this.pTrans.position.z + Random.Range (-1.5f, 1.5f)), Vector3.zero, true, 10f);
		 
		GameObject go = Object.Instantiate (Resources.Load ("Effects/killFx"), this.pTrans.position + Vector3.up, this.pTrans.rotation) as GameObject;
		go.transform.parent = this.pTrans;
		float t = 0f;
		float tOffset = Time.unscaledTime;
		
		// Unscaled time is used because this loop changes timeScale itself; over about one real
		// second time slows to 0.2, and Lerp clamps t past 1.
		while (t <= 1f)
		{
			t = Time.unscaledTime - tOffset;
			Time.timeScale = Mathf.Lerp (1f, 0.2f, t);
			yield return new WaitForEndOfFrame ();
		}
		
		this.allowQuitting = true;
	}
	
	private IEnumerator quitByFuelFx ()
	{
		this.allowQuitting = false;
		this.gmc.dampVolumeNow (3);
		this.gmc.PlaySound (10);
		this.throwOutMessage ((gSys.Info.SysLang == "German") ? "Benzin leer!" : "Fuel empty!", false, false);
		this.pGet.outaFuel = true;
		
		// pKmh keeps updating in updateDefaults, so this waits until the car slows to 10 km/h or
		// below, or is destroyed.
		while (this.pKmh > 10 && this.lifeOk)
		{
			yield return new WaitForEndOfFrame ();
		}
		
		this.allowQuitting = true;
	}
	
	private void throwOutDamage (int Value)
	{
		// Damage text is thrown at once at the car's damagePoint and not queued; the -1 x scale
		// mirrors the text, and parenting makes it follow the car.
		GameObject go = new GameObject ("dmgMsg");
		go.transform.position = this.pGet.damagePoint;
		go.transform.localScale = new Vector3 (-1, 1, 1);
		go.AddComponent<MeshRenderer>();
		go.renderer.material = this.Messages.Font.material;
		go.AddComponent<TextMesh> ();
		go.AddComponent<Animation> ();
		go.animation.playAutomatically = false;
		go.animation.AddClip (this.Messages.AnimDamage, this.Messages.AnimDamage.name);
		go.animation.clip = this.Messages.AnimDamage;
		TextMesh tm = go.GetComponent<TextMesh> ();
		tm.characterSize = .15f;
		tm.anchor = TextAnchor.LowerCenter;
		tm.alignment = TextAlignment.Center;
		tm.color = new Color (1, .0f, .15f);
		tm.font = this.Messages.Font;
		tm.text = "-" + Value + ((gSys.Info.SysLang == "German") ? " Schaden" : " Durability");
		tm.transform.parent = this.pTrans;
		ThrowMessage tmComp = go.AddComponent<ThrowMessage> ();
		tmComp.throwNow (false);
		this.gmc.PlaySound (2);
	}
	
	public void throwOutMessage (string msg, bool bonus, bool critical = false)
	{ 
		GameObject go = new GameObject ("msg");
		go.transform.position = this.pTrans.position;
		go.transform.localScale = new Vector3 (-1, 1, 1);
		go.AddComponent<MeshRenderer>();
		go.renderer.material = this.Messages.Font.material;
		// The renderer stays hidden until throwMessageManager releases the message; critical
		// messages get " Critical" appended, bonus ones are green and the rest red.
		go.renderer.enabled = false;
		go.AddComponent<TextMesh> ();
		go.AddComponent<Animation> ();
		go.animation.playAutomatically = false;
		
		if (critical)
		{
			go.animation.AddClip (this.Messages.AnimCritical, this.Messages.AnimCritical.name);
			go.animation.clip = this.Messages.AnimCritical;
		}
		else
		{
			go.animation.AddClip (this.Messages.AnimRegular, this.Messages.AnimRegular.name);
			go.animation.clip = this.Messages.AnimRegular;
		}
		
		TextMesh tm = go.GetComponent<TextMesh> ();
		tm.characterSize = .1f;
		tm.anchor = TextAnchor.LowerCenter;
		tm.alignment = TextAlignment.Center;
		tm.color = (bonus) ? Color.green : new Color (1, .0f, .15f);
		tm.font = this.Messages.Font;
		tm.text = msg + ((critical) ? " Critical" : string.Empty);
		tm.transform.parent = this.pTrans;
		ThrowMessage tmComp = go.AddComponent<ThrowMessage> ();
		
		if (critical)
		{
			this.Messages.criticalQueue.Add (tmComp);
		}
		else
		{
			this.Messages.regularQueue.Add (tmComp);
		}
	}
	
	private void throwMessageManager ()
	{
		// The two queues are independent, so a regular and a critical message can go out in the
		// same frame; each queue then waits out its own cooldown.
		if (this.Messages.regularQueue.Count > 0 && this.Messages.canPostRegular)
		{
			this.Messages.regularQueue [0].throwNow (false);
			this.Messages.regularQueue.RemoveAt (0);
			this.gmc.PlaySound (2);
			this.StartCoroutine (this.messageRgCooldown ());
		}
		
		if (this.Messages.criticalQueue.Count > 0 && this.Messages.canPostCritical)
		{
			this.Messages.criticalQueue [0].throwNow (true);
			this.Messages.criticalQueue.RemoveAt (0);
			this.gmc.PlaySound (2);
			this.StartCoroutine (this.messageCcCooldown ());
		}
	}
	
	private IEnumerator messageRgCooldown ()
	{
		this.Messages.canPostRegular = false;
		// WaitForSeconds is scaled, so cooldowns last longer in real time while time is slowed.
		yield return new WaitForSeconds (0.3f);
		this.Messages.canPostRegular = true;
	}
	
	private IEnumerator messageCcCooldown ()
	{
		this.Messages.canPostCritical = false;
		yield return new WaitForSeconds (0.6f);
		this.Messages.canPostCritical = true;
	}
	
	[System.Serializable]
	public class MessageProperties
	{
		public Font Font;
		public AnimationClip AnimDamage;
		public AnimationClip AnimRegular;
		public AnimationClip AnimCritical;
		[HideInInspector]
		public List<ThrowMessage> regularQueue;
		[HideInInspector]
		public List<ThrowMessage> criticalQueue;
		[HideInInspector]
		public bool canPostRegular = true;
		[HideInInspector]
		public bool canPostCritical = true;
	}
}
