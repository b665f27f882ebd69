/*
 * Tracks one optional mission objective picked by Type and reports its progress and result for
 * display. Awake builds a prompt and unit in German or English and sets the starting Success,
 * ColorCapable and Violateable flags. Start stores the start time and finds the GamePlayHandler on
 * the object named "Supervisor". While Freezed is false, each Update runs the one condition method
 * for Type; it reads speed, damage or per-frame distance from that handler, builds progress in
 * valueCache and writes cleanValue and cleanMessage. Each condition ends by setting Freezed, and
 * setting Stop from outside makes the next unfrozen Update end the objective.
 */
using UnityEngine;
using System;

public class Optionals : MonoBehaviour {

    [HideInInspector]
    public bool Freezed = true;

    public enum OptionalTypes
    {
        Timer,
        SpeedLimit,
        ReachSpeedLimit,
        LifeLimit,
        LifePerfect,
        HighspeedOnce,
        HighspeedByDistance,
        HighspeedByTime,
        NotOpposite,
        OppositeByDistance,
        OppositeByTime
    };

	/// <summary>
	/// Chooses both the prompt text built in Awake and the condition method that Update calls.
	/// </summary>
	public OptionalTypes Type;
	[HideInInspector]
	public bool Violated;
	[HideInInspector]
	public bool Success;
	[HideInInspector]
	public bool ColorCapable;
	[HideInInspector]
	public bool Violateable;
    [HideInInspector]
    public bool Stop;


	// Slots
	// Type:Numbers
	public float TimersTime = 60.0f;
	public float SpeedLimit = 60;
	public int MaxLifeLost = 18;
	/// <summary>
	/// Holds a fraction until Awake turns it into an absolute km/h value, e.g. a car limit of 200
	/// times 0.8 gives 160.
	/// </summary>
	public float HighspeedSpeed = 0.8f;
	public float HighspeedDistance = 1500;
	public float HighspeedTime = 30;
	public float OppositeDistance = 1500;
	public float OppositeTime = 30;

	// Internal Helpers
	private bool timeOffsetUpToDate = false;
   /// <summary>
   /// Progress store whose meaning depends on Type: remaining seconds, highest speed seen, damage
   /// taken, or metres or seconds gathered. Its 0.1 start value is part of every sum it feeds.
   /// </summary>
   public float valueCache = 0.1f;
	/// <summary>
	/// Set to Time.time in Start; SpeedLimit reuses it as the start of the current over-limit
	/// stretch.
	/// </summary>
	private float timeOffset = 0;
	/// <summary>
	/// Elapsed time at the previous frame, so the by-time conditions add only this frame's share.
	/// </summary>
	private float timeCache = 0;
	/// <summary>
	/// In SpeedLimit, the length of the latest over-limit stretch; in the lane types, seconds spent
	/// continuously on the opposite lane.
	/// </summary>
	private float violationTime = 0;
	public float cleanValue;
	[HideInInspector]
	public string message;
	[HideInInspector]
	public string unit;
	[HideInInspector]
	public string cleanMessage;
 

	// Other
	GamePlayHandler gp;
    
    /// <summary>
    /// Init routine a bit convenient stuff
    /// </summary>
    void Awake()
    {
        // Runs before the switch, so the high-speed prompts show the absolute speed, rounded up to
        // a whole km/h.
        HighspeedSpeed = Mathf.Ceil(gCarReg.CarsByName [gPlayer.Current.Car].KmhLimit * HighspeedSpeed);
        string textEN;
        string textDE;
        string unitEN;
        string unitDE ;

        switch (Type)
        {
            case OptionalTypes.Timer:
                // For 90 seconds this yields "1m 30s"; for 60 it yields "1min", because an empty
                // seconds part selects the "min" suffix; for 45 it yields "45s".
                var timeSpan = TimeSpan.FromSeconds(TimersTime);
                var seconds = (timeSpan.Seconds > 0) ? timeSpan.Seconds + "s" : string.Empty;
                var minutes = (timeSpan.Minutes > 0) ? timeSpan.Minutes + (seconds.Length > 1 ? "m " : "min") : string.Empty;
                textEN = "Finish the mission within \n" + minutes + seconds +"."; 
                textDE = "Absolviere die Mission in-\nnerhalb von " + minutes + seconds +".";
                unitEN = "sec"; 
                unitDE = "s";
                Success = ColorCapable = Violateable = true;
                break;

            case OptionalTypes.SpeedLimit:
                textEN = "Do not drive faster than \n" + SpeedLimit + " kmh."; 
                textDE = "Fahre nicht schneller als \n" + SpeedLimit +" Kmh.";
                unitEN = "sec"; 
                unitDE = "s";
                Success = ColorCapable = Violateable = true;
                break;

            case OptionalTypes.ReachSpeedLimit:
                textEN = "Reach and keep driving at \n" + SpeedLimit + " kmh."; 
                textDE = "Erreiche und halte für kurze \nZeit " + SpeedLimit + " kmh.";
                unitEN = ""; 
                unitDE = "";
                ColorCapable = false;
                Violateable = false;
                break;

            case OptionalTypes.LifeLimit:
                textEN = "Don't take more than " + MaxLifeLost + "\n damage.";
                textDE = "Vermeide mehr als " + MaxLifeLost + "\n Schadenspunkte."; 
                unitEN = ""; 
                unitDE = "";
                Success = true;
                ColorCapable = true;
                Violateable = true;
                break;

            case OptionalTypes.LifePerfect:
                textEN = "Do not take any damage.";
                textDE = "Vermeide jeglichen Schaden."; 
                unitEN = ""; 
                unitDE = "";
                Success = true;
                Violateable = true;
                ColorCapable = false;
                break;

            /* Highspeedlimiting check */

            case OptionalTypes.HighspeedOnce:
                textEN = "Reach the car's speed\nmaximum."; 
                textDE = "Erreiche die Maximalge-\nschwindigkeit deines Autos.";
                unitEN = "";
                unitDE = "";
                ColorCapable = false;
                Violateable = false;
                break;

            case OptionalTypes.HighspeedByDistance:                
                // Distances under 1000 show in metres, larger ones in kilometres with one decimal,
                // e.g. 1500 becomes "1.5km".
                textEN = "Drive faster than " + HighspeedSpeed + " kmh\nfor " + (HighspeedDistance < 1000 ? HighspeedDistance.ToString() + "m" : (HighspeedDistance / 1000f).ToString("N1")+"km") + ".";
                textDE = "Fahre über " + (HighspeedDistance < 1000 ? HighspeedDistance.ToString() + "m" : (HighspeedDistance / 1000f).ToString("N1")+"km") + " schneller\nals " + HighspeedSpeed + " kmh.";
                unitEN = "m";
                unitDE = "m";
                ColorCapable = true;
                Violateable = false;
                break;

            case OptionalTypes.HighspeedByTime:
                textEN = "Drive " + HighspeedTime + "sec faster\nthan " + HighspeedSpeed + " kmh."; 
                textDE = "Fahre insgesamt " + HighspeedTime + "s\nschneller als " + HighspeedSpeed + " kmh."; 
                unitEN = "sec";  
                unitDE = "s";
                ColorCapable = true;
                Violateable = false;
                break;

            /* Watch out for opposite lane optionals */

            case OptionalTypes.NotOpposite:
                textEN = "Do not touch the opposite\nlane."; 
                textDE = "Fahre nicht auf die\nGegenspur.";
                unitEN = ""; 
                unitDE = "";
                Success = Violateable = ColorCapable = true;
                break;
            
            case OptionalTypes.OppositeByDistance:                
                textEN = "Drive for " + OppositeDistance + "m on the\nopposite lane."; 
                textDE = "Fahre über " + OppositeDistance + "m auf\nder Gegenspur.";
                unitEN = "m"; 
                unitDE = "m";
                ColorCapable = true;
                Violateable = false;
                break;

            case OptionalTypes.OppositeByTime:
                textEN = "Drive " + OppositeTime + "sec on the\nopposite lane."; 
                textDE = "Fahre insgesamt " + OppositeTime + "s auf\nder Gegenspur."; 
                unitEN = "sec"; 
                unitDE = "s";
                ColorCapable = true;
                Violateable = false;
                break;

            default:
                textEN = "Condition text mismatch."; 
                textDE = "Ungültige Bedingung.";  
                unitEN = ""; 
                unitDE = "";
                ColorCapable = Violateable = false;
                break;
        }   

        // Any system language other than "German" gets the English text.
        message = gSys.Info.SysLang == "German" ? textDE : textEN;
        unit = gSys.Info.SysLang == "German" ? unitDE : unitEN;
    }

	//	Shortcutcases
	void Start ()
	{
		// Looks the handler up by object name only when none was assigned; every condition method
		// reads it.
		if (!gp) {
			gp = GameObject.Find ("Supervisor").GetComponent<GamePlayHandler>();
		}
			// Shared start time for the Timer countdown and the elapsed time of both by-time
			// conditions.
			timeOffset = Time.time;

	}

	//	Routinemode on switch
	void Update () {

		// The switch has no default, so an unknown Type does nothing each frame.
		if (!Freezed) {
        switch (Type)
			{
				case OptionalTypes.Timer:
				conditionTimer();
				break;

				case OptionalTypes.SpeedLimit:
				conditionSpeedLimit();
				break;

				case OptionalTypes.ReachSpeedLimit:
				conditionReachSpeedLimit();
				break;

				case OptionalTypes.LifeLimit:
				conditionLifeLimit();
				break;

				case OptionalTypes.LifePerfect:
				conditionLifePerfect();
				break;

				/* Highspeedlimiting check */

				case OptionalTypes.HighspeedOnce:
				conditionHighspeedOnce();
				break;

				case OptionalTypes.HighspeedByDistance:
				conditionHighspeedByDistance();
				break;

				case OptionalTypes.HighspeedByTime:
				conditionHighspeedByTime();
				break;

				/* Watch out for opposite lane optionals */
				
				case OptionalTypes.NotOpposite:
				conditionNotOpposite();
				break;
				
				case OptionalTypes.OppositeByDistance:
				conditionOppositeByDistance();
				break;
				
				case OptionalTypes.OppositeByTime:
				conditionOppositeByTime();
				break;
			}
			
		}
	}

	/*
	 * Timer Function
	 */

	float getTimeOffset(){
		return Time.time;
	}

	void conditionTimer ()
	{
		// Remaining seconds.
		valueCache = TimersTime - (Time.time - timeOffset);
		// Maps elapsed share onto -1..1: with 60 s and 15 s gone, valueCache is 45 and cleanValue
		// is (1 - 0.75 - 0.5) * 2 = -0.5; at expiry it reaches 1.
		cleanValue = (1 - (valueCache / TimersTime) - 0.5f) * 2;

		TimeSpan t = TimeSpan.FromSeconds(valueCache);
		cleanMessage = t.Minutes+"m "+t.Seconds+"s";

		// Stop is checked after this, so on a frame where both hold, the Stop branch sets the
		// final message and Success.
		if (valueCache <= 0) {
			Success = false;
			cleanMessage = gSys.Info.SysLang == "German" ? "Zeit abgelaufen" : "Timer Failed";
			this.Violated = true;
			Freezed = true;
			}

        if (Stop){
            cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
            Success = true;
            Freezed = true;
        }
	}

	/*
	* Speed limit
	*/
	
	void conditionSpeedLimit ()
	{
		var kmh = gp.pKmh;

		// The first over-limit frame only records when the stretch began; later frames measure it.
		// Dropping back only clears the flag, so violationTime keeps the last stretch's length
		// until a new stretch overwrites it.
		if (kmh > SpeedLimit) {
			if (timeOffsetUpToDate == false) {
				timeOffset = getTimeOffset ();
				timeOffsetUpToDate = true;
			} else {
				violationTime = Time.time - timeOffset;
			}
		} else
			timeOffsetUpToDate = false;

		// Gives 0 at 75% of the limit and 1 at the limit: with a limit of 60, 54 km/h gives 0.6
		// and "SLOW DOWN", 50 km/h gives about 0.33 and "MIND THE LIMIT".
		var cleanValueCache = (((kmh / SpeedLimit) - 0.75f) * 4);
		cleanValue = cleanValueCache;
		if (cleanValueCache < 0.3f) cleanMessage = "SPEED OK";
		else if (cleanValueCache < 0.6f)  cleanMessage = "MIND THE LIMIT";
		else cleanMessage = "SLOW DOWN";
			
		// Fails on one continuous stretch over the limit lasting more than 3 seconds.
		if (violationTime > 3) {
			Success = false;
			cleanMessage = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
			Violated = true;
			Freezed = true;
			}

        if (Stop){
            cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
            Success = true;
            Freezed = true;
        }
	}
	
	/*
	 * Reach speed limit
	*/
	
	void conditionReachSpeedLimit ()
	{
		//Reach the limit
		if (valueCache < gp.pKmh) {
			// Keeps the highest speed seen; a single frame above SpeedLimit is enough to succeed.
			valueCache = gp.pKmh;
		}

		if (valueCache > SpeedLimit){
			cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
			Success = true;
			Freezed = true;
		}

        // Checked after the success test, so Stop decides the outcome when both hold in the same
        // frame.
        if (Stop){
            Success = false;
            cleanMessage = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
            Violated = true;
            Freezed = true;
        }
	}

	/*
	 * Life Limit
	*/
	
	void conditionLifeLimit ()
	{
		// Takes the damage waiting in the shared handler and zeroes it, so each hit is counted
		// once.
		if (gp.optDamage > 0){
			valueCache += gp.optDamage;
			gp.optDamage = 0;
		}

		// Share of the allowance used: 9 damage of 18, plus the 0.1 start, gives about 0.51, shown
		// as "9 remaining".
		cleanValue = valueCache / MaxLifeLost;
		cleanMessage = Mathf.RoundToInt(MaxLifeLost - valueCache) + (gSys.Info.SysLang == "German" ? " verbleibend" : " remaining");

		// Fails only when damage is strictly above MaxLifeLost.
		if (valueCache > MaxLifeLost) {
			Success = false;
			cleanMessage = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
			Violated = true;
			Freezed = true;
			}

        if (Stop){
            cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
            Success = true;
            Freezed = true;
        }
	}
	
	/*
	* Life Perfect
	*/
	
	void conditionLifePerfect ()
	{
		// Reads the pending damage without clearing it; any positive amount fails at once.
		if (gp.optDamage > 0) {
			Success = false;
			cleanMessage = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
			Violated = true;
			Freezed = true;
			}

        if (Stop){
            cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
            Success = true;
            Freezed = true;
        }
	}

	/*
	* Highspeed Once
	*/
	
	void conditionHighspeedOnce ()
	{
		if (valueCache < gp.pKmh)
			valueCache = gp.pKmh;

		// Compares the highest speed seen against the player's maxKmh and needs to be strictly
		// above it.
		if (valueCache > gp.pGet.maxKmh) {
			cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
			Success = true;
			Freezed = true;
			}

        if (Stop){
            Success = false;
            cleanMessage = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
            Violated = true;
            Freezed = true;
        }
	}

	/*
	* Highspeed By Distance
	*/
	
	void conditionHighspeedByDistance ()
	{
       // Adds this frame's distance only on frames faster than the absolute HighspeedSpeed set in
       // Awake.
       valueCache += gp.pKmh > HighspeedSpeed ? gp.distThisFrame : 0;
       cleanMessage = (HighspeedDistance - valueCache).ToString("N0") + " m";

		if (valueCache >= HighspeedDistance) {
			cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
			Success = true;
			Freezed = true;
			}

        if (Stop){
            Success = false;
            cleanMessage = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
            Violated = true;
            Freezed = true;
        }
	}

	/*
	* Highspeed By Time
	*/
	
	void conditionHighspeedByTime ()
	{
		// The change in elapsed time from the last frame is this frame's length, e.g. 10.00 minus
		// 9.98 adds 0.02 s when fast. timeCache updates every frame, so slow frames are never
		// counted later.
		var elapsed = Time.time - timeOffset;
		valueCache += gp.pKmh > HighspeedSpeed ? elapsed - timeCache : 0;
		timeCache = elapsed;		
		cleanMessage = (HighspeedTime - valueCache).ToString("N0") + " sec";
		
		if (valueCache >= HighspeedTime) {
			cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
			Success = true;
			Freezed = true;
			}

        if (Stop){
            Success = false;
            cleanMessage = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
            Violated = true;
            Freezed = true;
        }
	}

	/*
	* not Opposite
	*/
	
	void conditionNotOpposite ()
	{
		// oppositeCheck updates violationTime; more than 1.5 s in a row on the opposite lane
		// fails.
		oppositeCheck ();
		
		if (violationTime > 1.5f) {
            Success = false;
            Violated = true;
            Freezed = true;
        }

		// Fill level from 0 to 1 over those 1.5 s; "CAUTION" shows above 0.3, about 0.45 s in.
		cleanValue = violationTime / 1.5f;
		cleanMessage = cleanValue > 0.3f ? gSys.Info.SysLang == "German" ? "ACHTUNG" : "CAUTION" : "OK";

		// Also catches exactly 1.5 s and sets the failure text, which the check above leaves
		// unset.
		if (cleanValue >= 1) {
            Success = false;
            cleanMessage = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
            Violated = true;
            Freezed = true;
            }

        if (Stop){
            cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
            Success = true;
            Freezed = true;
        }
	}
	
	/*
	* OppositeByDistance
	*/
	
	void conditionOppositeByDistance ()
	{
		oppositeCheck ();		
		// Distance counts only while the lane check reports the player on the opposite lane.
		valueCache += violationTime > 0 ? gp.distThisFrame : 0;
		cleanMessage = (OppositeDistance - valueCache).ToString("N0") + " m";

        if (valueCache >= OppositeDistance) {
            cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
            Success = true;
            Freezed = true;
        }

		if (Stop){
            Success = false;
            cleanMessage = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
            Violated = true;
            Freezed = true;
        }
    }
	
	/*
	* OppositeByTime
	*/
	
	void conditionOppositeByTime ()
	{
		oppositeCheck ();		
		var elapsed = Time.time - timeOffset;
		// Works like the high-speed time count, but gated by the lane check; success needs
		// strictly more than OppositeTime.
		valueCache += violationTime > 0 ? elapsed - timeCache : 0;
		timeCache = elapsed;		
		cleanMessage = (OppositeTime - valueCache).ToString("N1") + " sec";

        if (valueCache > OppositeTime) {
            cleanMessage = gSys.Info.SysLang == "German" ? "ERFOLGREICH" : "SUCCESS";
            Success = true;
            Freezed = true;
		}

        if (Stop){
            Success = false;
            cleanMessage = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
            Violated = true;
            Freezed = true;
        }
	}

	/*
	* Helper DIR Check
	*/

	void oppositeCheck(){
		
		bool opposite;
		RaycastHit hit;

        // Casts up to 50 units straight up from one unit above the player to find a marker
        // collider overhead.
        if (Physics.Raycast(gp.pTrans.position + Vector3.up * 1, Vector3.up, out hit, 50f))
        {
            // The player counts as opposite when the marker's forward axis is more than 89 degrees
            // from the player's, e.g. facing the reverse way.
            opposite = hit.collider && Vector3.Angle(hit.collider.transform.forward, gp.pTrans.forward) > 89;
        }
        else
        {
            opposite = false;
        }

		// With no hit, hit.collider is null, so a missing marker, a marker tagged "DirCheckKept",
		// or a kept direction all reset the count; only consecutive opposite frames add up.
		if (hit.collider && hit.collider.tag != "DirCheckKept") {
			if (opposite) {
				violationTime += Time.deltaTime;
			}else
				violationTime = 0;
		}else violationTime = 0;
	}
}
