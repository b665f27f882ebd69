/*
 * Runs one mission objective and an optional side condition for the player's car. Awake picks the
 * localized condition text. Start finds the mission and gameplay handlers and calls initialize,
 * which scales targets from the current car's registry entry, adds scoring components and spawns
 * zone markers. Nothing is checked until Unfreeze starts prepair, which waits for Initialized,
 * sets the condition timer base, resets damage and points, and clears Freezed. Each unfrozen
 * Update then runs one objective method chosen by Type and one condition method chosen by
 * Condition; they share index, the timer fields and the display strings, and end the run by
 * setting Freezed with isDone or hasFailed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inspector fields configure the objective; the HideInInspector fields are runtime state kept
/// public.
/// </summary>
public class Objective : MonoBehaviour {

	public ObjectiveTypes Type;
	public bool IgnoreVisuals = false;

	/// <summary>
	/// For Accelerate this is a fraction of the car's KmhLimit; initialize turns it into kmh with
	/// Mathf.Ceil, so 0.5 on a 180 kmh car gives 90.
	/// </summary>
	public float TargetSpeed = 0.5f;
	/// <summary>
	/// initialize raises this by the car's RatingPoints for the points types: 5000 with a rating of
	/// 0.2 becomes floor(5000 + 1000) = 6000.
	/// </summary>
	public int TargetPoints = 5000;
	/// <summary>
	/// Seconds the player must stay inside the parking zone below 1 kmh without interruption.
	/// </summary>
	public float ParkingTime = 3.0f;

	/// <summary>
	/// Scaled by timerFactor. It is the first leg's budget for ChainTime and the starting credit
	/// for ChainTimeAdd.
	/// </summary>
	public float ChainInitTime = 30.0f;

	/// <summary>
	/// A fraction of the car's KmhLimit, converted to kmh in initialize. SlowerAsKmh below is used
	/// as an absolute kmh value.
	/// </summary>
	public float FasterAsSpeed = 0.4f;
	public float SlowerAsKmh = 60.0f;

	public ConditionTypes Condition;
	[HideInInspector]
	public string conditionMsg = string.Empty;

	/// <summary>
	/// Set at the end of initialize. prepair polls it, so Unfreeze may be called before Start has
	/// run.
	/// </summary>
	public bool Initialized = false;
	[HideInInspector]
	public bool Freezed = true;
	[HideInInspector]
	public bool isDone = false;
	[HideInInspector]
	public bool hasFailed = false;
	[HideInInspector]
	public bool conRequireColor = false;
	[HideInInspector]
	public bool conRequireXlField = false;
	[HideInInspector]
	public float conditionValue;
	[HideInInspector]
	public string conditionText;
	[HideInInspector]
	public string objectiveValue;

	/// <summary>
	/// Ordered checkpoints; index selects the current one.
	/// </summary>
	public PlayerTriggerCheck[] Zones;
	public string DescriptionEN;
	public string DescriptionDE;

	/// <summary>
	/// True until the first chain sub-step completes. While it is set, ChainTime uses ChainInitTime
	/// rather than the zone's TimeToPass.
	/// </summary>
	private bool ZeroFirst = true;
	/// <summary>
	/// Restart flags. When false, the next timing frame records Time.time as the new start. One
	/// flag serves the objective's parking timer, the other the condition timers.
	/// </summary>
	private bool timeOffsetUpToDate;
	private bool cTimeOffsetUpToDate;
	/// <summary>
	/// Set by the chain objectives when a zone is finished and consumed by the non-separated chain
	/// conditions.
	/// </summary>
	private bool subStepDone = false;
	/// <summary>
	/// Never reset, so only the first Unfreeze call starts prepair.
	/// </summary>
	private bool unfreezing = false;
	/// <summary>
	/// Overwritten in initialize, so an inspector value has no effect.
	/// </summary>
	public bool seperateZones = false;

	[HideInInspector]
	public int index = 0;
	/// <summary>
	/// Index of the last zone (Zones.Length - 1). The progress text shows index/(length + 1).
	/// </summary>
	private int length;
	/// <summary>
	/// Points accepted so far by the opposite-lane and overtake objectives.
	/// </summary>
	private int validPoints;
	private float timeOffset;
	private float timeCache;
	private float duration;
	private float cTimeOffset;
	private float cTimeCache;
	/// <summary>
	/// Cumulative time budget for ChainTimeAdd, measured against the time since cTimeOffset.
	/// </summary>
	private float cTimeAdd;
	/// <summary>
	/// Set only for ChainTime and ChainTimeAdd; otherwise it stays 0.
	/// </summary>
	private float timerFactor;

	/// <summary>
	/// Markers are appended in zone order, but only for zones that produced one.
	/// </summary>
	public List<GameObject> borders;
	public List<GameObject> icons;

	/// <summary>
	/// pc exists for PointsDefault and PointsOpposite, op only for PointsOpposite, and ovb only for
	/// PointsOvertake.
	/// </summary>
	private GamePlayHandler gp;
	private MissionHandler mh;
	private PointsCalculation pc;
	private MultiplierFromOpposite op;
	private OnceBonusOvertake ovb;

	public enum ObjectiveTypes {ParkingOnce, ParkingChain, CollectOnce, CollectChain, Accelerate, PointsDefault, PointsOpposite, PointsOvertake};
	public enum ConditionTypes {None, BrakeForce, ChainTime, ChainTimeAdd, FasterAs, SlowerAs, NotOpposite, LifePerfect};

	/// <summary>
	/// Builds both language versions of the condition hint and keeps the German one when the system
	/// language is "German". The None case leaves conRequireXlField unchanged.
	/// </summary>
	void Awake () {
        string de = string.Empty;
        string en = string.Empty;

        switch (Condition) {
            case ConditionTypes.None:
                en = string.Empty;
                de = string.Empty;
                conRequireColor = false;
                break;

            case ConditionTypes.BrakeForce:
                en = "Use the brakes carefully.";
                de = "Bremse nicht zu stark ab.";
                conRequireColor = true;
                conRequireXlField = false;
                break;

            case ConditionTypes.ChainTime:
                en = "Reach the next checkpoint\nbefore the time expires.";
                de = "Erreiche den nächsten Check-\npunkt innerhalb der Zeit.";
                conRequireColor = true;
                conRequireXlField = true;
                break;

            case ConditionTypes.ChainTimeAdd:
                en = "Reach the next checkpoint\nbefore the time expires.";
                de = "Erreiche den nächsten Check-\npunkt innerhalb der Zeit.";
                conRequireColor = true;
                conRequireXlField = true;
                break;

						case ConditionTypes.FasterAs:
								en = "Do not drive slower than\n the limit below.";
								de = "Fahre nicht langsamer\nals unten angezeigt.";
								conRequireColor = true;
								conRequireXlField = true;
								break;

						case ConditionTypes.SlowerAs:
								en = "Stay within the below\n speed limit.";
								de = "Überschreite nicht das vor-\ngegebene Tempolimit.";
								conRequireColor = true;
								conRequireXlField = true;
								break;

						case ConditionTypes.NotOpposite:
								en = "Do not touch the\nopposite lane.";
								de = "Fahre nicht auf die\nGegenspur.";
								conRequireColor = true;
								conRequireXlField = false;
								break;

       case ConditionTypes.LifePerfect:
               en = "Do not take any\ndamage.";
               de = "Vermeide jeglichen\nSchaden.";
               conRequireColor = true;
               conRequireXlField = false;
               break;
				}

			conditionText = gSys.Info.SysLang == "German" ? de : en;
	}
	void Start () {
		// Both objects are looked up by name, so the scene must contain "Mission" and
		// "Supervisor".
		mh = GameObject.Find("Mission").GetComponent<MissionHandler>();
		gp = GameObject.Find("Supervisor").GetComponent<GamePlayHandler>();
		initialize();
	}

	public void Unfreeze() {
		if (!unfreezing) {
			StartCoroutine(prepair());
		}
	}

		/// <summary>
		/// Polls at each end of frame until initialize has finished, because the chain budget
		/// depends on timerFactor.
		/// </summary>
		private IEnumerator prepair() {
		unfreezing = true;
		while(!Initialized)
			yield return new WaitForEndOfFrame();

		if (this.Condition == ConditionTypes.ChainTimeAdd)
			{
				// Opening credit for the cumulative timer. For example, 30 s with a factor of 1.2
				// gives 36 s.
				this.cTimeAdd += ChainInitTime * timerFactor;
			if (seperateZones)
				{
					// Only zone 0's markers stay visible in the separated loop.
					HideAllVisuals ();
					UnhideVisual (0);
				}
			}
		// Fixes the condition timer's start at unfreeze time, so the chain budgets count from
		// here.
		if (!cTimeOffsetUpToDate) {
			cTimeOffset = getTimeOffset();
			cTimeOffsetUpToDate = true;
		}
		if (Condition == ConditionTypes.BrakeForce) {
			gp.pGet.forceBrakeSlider(true);
		} else {
			gp.pGet.forceBrakeSlider(false);
		}	
		// Clears damage and collected points so nothing from before the start counts.
		gp.objDamage = 0;
		if(pc)
			pc.pointsTotal = 0.0f;
		this.Freezed = false;
	}

	/// <summary>
	/// Runs both switches in the same frame. The condition therefore sees index and subStepDone
	/// exactly as the objective just left them, even on a frame where the objective finishes.
	/// </summary>
	void Update () {
	if (!Freezed){
		switch (Type) {
			case ObjectiveTypes.ParkingOnce:
				objectiveParkingOnce();
				break;

			case ObjectiveTypes.ParkingChain:
				objectiveParkingChain();
				break;
				
			case ObjectiveTypes.CollectOnce:
                    objectiveCollectOnce();
                    break;
				
			case ObjectiveTypes.CollectChain:
					objectiveCollectChain();
					break;
				
			case ObjectiveTypes.Accelerate:
					objectiveAccelerate();
					break;
				
			case ObjectiveTypes.PointsDefault:
				objectivePointsDefault();
				break;

			case ObjectiveTypes.PointsOpposite:
				objectivePointsOpposite();
				break;
				
			case ObjectiveTypes.PointsOvertake:
				objectivePointsOvertake();
				break;		
		}

		switch (Condition) {
			case ConditionTypes.BrakeForce:
					conditionBrakeForce();
					break;
				
			case ConditionTypes.ChainTime:
				if (!seperateZones)
						conditionChainTime();
				else
						conditionChainTimeSeperated();
				break;
				
			case ConditionTypes.ChainTimeAdd:
				if (!seperateZones)
					conditionChainTimeAdd();
				else
					conditionChainTimeAddSeperated();
				break;
				
			case ConditionTypes.FasterAs:
					conditionFasterAs();
					break;
				
			case ConditionTypes.SlowerAs:
					conditionSlowerAs();
					break;
				
			case ConditionTypes.NotOpposite:
					conditionNotOpposite();
					break;

            case ConditionTypes.LifePerfect:
                    conditionLifePerfect();
                    break;
				}
			}
		}

	private float getTimeOffset() {
		return Time.time;
	}

	/// <summary>
	/// The parking timer restarts whenever the player leaves zone 0 or moves at 1 kmh or faster.
	/// The first qualifying frame only records the start. With ParkingTime 3, standing still from
	/// t=10 completes the objective at t=13.
	/// </summary>
	private void objectiveParkingOnce() {
		if (Zones[0].Inside && gp.pKmh < 1.0f) { 

			if (!timeOffsetUpToDate) {
				timeOffset = getTimeOffset();
				timeOffsetUpToDate = true;
			} else {
				duration = Time.time - timeOffset;
			}
			objectiveValue = "Park for: " + (ParkingTime - duration).ToString("N1") + "sec";

		} else {
			timeOffsetUpToDate = false;
			duration = 0.0f;
			objectiveValue = index + "/" + (length + 1);
		}

		if (duration >= ParkingTime) {
			this.ClearVisuals();
			shootHint(0);
			mh.playOnce(0);
			this.isDone = this.Freezed = true;
			objectiveValue = "DONE";
		}
	}

	/// <summary>
	/// Same timing as ParkingOnce, but for the zone at index. Each finished zone advances index and
	/// sets subStepDone so chain conditions can react.
	/// </summary>
	private void objectiveParkingChain() {
		if (Zones[index].Inside && gp.pKmh < 1.0f) {
			
			if (!timeOffsetUpToDate) {
				timeOffset = getTimeOffset();
				timeOffsetUpToDate = true;
			} else {
				duration = Time.time - timeOffset;
			}
			objectiveValue = "Park for: " + (ParkingTime - duration).ToString("N1") + "sec";
			
		} else {
			timeOffsetUpToDate = false;
			duration = 0.0f;
			objectiveValue = index + "/" + (length + 1);
		}
		
		if (duration >= ParkingTime) {
				
				// More zones remain while index < length. With three zones (length 2), indices 0
				// and 1 advance and index 2 finishes.
				if (index < length){
					shootHint(index);
					mh.playOnce(1);
					index++;
					subStepDone = true;
					HideAllVisuals();
					UnhideVisual(index);
				} else {
					this.ClearVisuals();
					shootHint(index);
					mh.playOnce(0);
					this.isDone = this.Freezed = true;
					objectiveValue = "DONE";
				}
			}
		}

	/// <summary>
	/// Entering zone 0 completes the objective at any speed.
	/// </summary>
	private void objectiveCollectOnce() {
		objectiveValue = index + "/" + (length + 1);
		
       if (Zones[0].Inside)  {
            this.ClearVisuals();
            shootHint (0);
						mh.playOnce (0);
						this.isDone = this.Freezed = true;
				objectiveValue = "DONE";
        }
	}

	/// <summary>
	/// Each entry into the current zone either advances to the next one, showing only its markers,
	/// or finishes on the last.
	/// </summary>
	private void objectiveCollectChain() {
		objectiveValue = index + "/" + (length + 1);

        if (Zones[index].Inside)  {
				
						if (index < length)
						{
                shootHint (index);
							  mh.playOnce (1);
                index++;
								HideAllVisuals();
								UnhideVisual(index);
								subStepDone = true;
						}
						else
						{
							this.ClearVisuals();
              shootHint (index);
              mh.playOnce (0);
							this.isDone = this.Freezed = true;
							objectiveValue = "DONE";
						}
				}
		}

	/// <summary>
	/// Speed is judged only at the moment of entering zone 0. At or above TargetSpeed the objective
	/// succeeds; below it fails. Both paths advance index.
	/// </summary>
	private void objectiveAccelerate(){
		bool done = (gp.pKmh >= TargetSpeed);
		
		if (done) {
			objectiveValue = gSys.Info.SysLang == "German" ? "Erreiche die Zielzone." : "Drive thru the checkpoint.";
		} else 
			objectiveValue = Mathf.RoundToInt(gp.pKmh) + " / " + TargetSpeed + " kmh";
		
		if (Zones[0].Inside) {
			if (done) {
				this.ClearVisuals();
				shootHint (0);
				mh.playOnce (0);
				index++;
				this.Freezed = this.isDone = true;
				objectiveValue = "DONE";
			} else {
				this.ClearVisuals();
				index++;
				this.Freezed = this.hasFailed = true;
				objectiveValue = gSys.Info.SysLang == "German" ? "FEHLGESCHLAGEN" : "FAILED";
			}
		}
	}

	private void objectivePointsDefault() {
		int pts = pc.finalPoints;
		// The display is capped at the target. Commas from the "N0" format are replaced with dots,
		// so 6,000 shows as 6.000.
		objectiveValue = Mathf.Clamp(pts, 0, TargetPoints).ToString("N0").Replace(",",".") + " / " + TargetPoints.ToString("N0").Replace(",",".");
		
		if (pts >= TargetPoints) {
			this.ClearVisuals();
			mh.playOnce (0);
			index++;
			this.Freezed = this.isDone = true;
			objectiveValue = "DONE";
		}
	}

	/// <summary>
	/// Drains pc.pointsTotal every frame. Points count only while op.FinalMultiplier &gt; 0 and are
	/// otherwise discarded. Flooring drops the fraction of each frame's points.
	/// </summary>
	private void objectivePointsOpposite() {
		if (op.FinalMultiplier > 0.0f)
			validPoints += Mathf.FloorToInt(pc.pointsTotal);
		
			pc.pointsTotal = 0.0f;
			objectiveValue = Mathf.Clamp(validPoints, 0, TargetPoints).ToString("N0").Replace(",",".") + " / " + TargetPoints.ToString("N0").Replace(",",".");
		
		if (validPoints >= TargetPoints) {
			this.ClearVisuals();
			mh.playOnce (0);
			index++;
			this.Freezed = this.isDone = true;
			objectiveValue = "DONE";
		}
	}

	private void objectivePointsOvertake() {
		// Moves queued overtake points into validPoints and zeroes the queue so each bonus counts
		// once.
		int pts = ovb.QueuedPoints;
		if (pts > 0){
			validPoints += pts;
			ovb.QueuedPoints = 0;
		}
		
		objectiveValue = Mathf.Clamp(validPoints, 0, TargetPoints).ToString("N0").Replace(",",".") + " / " + TargetPoints.ToString("N0").Replace(",",".");
		
		if (validPoints >= TargetPoints) {
			this.ClearVisuals();
			mh.playOnce (0);
			index++;
			this.Freezed = this.isDone = true;
			objectiveValue = "DONE";
		}
	}

	/// <summary>
	/// The timer runs while brakeForceConverted &gt; 0.4 above 5 kmh. The run fails once the timer
	/// plus the current brake force exceeds 2: braking at 0.8 fails after more than 1.2 s.
	/// </summary>
	private void conditionBrakeForce() {
		float forceSmoothed = 0.0f;
		if (gp.pGet.brakeForceConverted > 0.4f && gp.pKmh > 5.0f) {
			
			if (!cTimeOffsetUpToDate) {
				cTimeOffset = getTimeOffset();
				cTimeOffsetUpToDate = true;
			} else {
				cTimeCache = Time.time - cTimeOffset;
			}
			
		} else {
			cTimeOffsetUpToDate = false;
			cTimeCache = 0.0f;
		}   
		
			// The bar reaches its 1.5 maximum after one second of hard braking.
			conditionValue = Mathf.Clamp01(cTimeCache / 1.0f) * 1.5f;
			forceSmoothed = cTimeCache + gp.pGet.brakeForceConverted;
			
		if (forceSmoothed > 2.0f) {
				gp.pGet.forceBrakeSlider(false);
				this.Freezed = this.hasFailed = true;
			}
		}

	/// <summary>
	/// The budget is not cumulative. Each completed sub-step restarts the timer, and unused time is
	/// lost. The first leg gets ChainInitTime × timerFactor; later legs get the current zone's
	/// TimeToPass × timerFactor.
	/// </summary>
	private void conditionChainTime() {
		if (subStepDone) {
			// Clearing the restart flag makes the next block take a new start time. Clearing
			// ZeroFirst switches to per-zone budgets.
			this.subStepDone = cTimeOffsetUpToDate = ZeroFirst = false;
		}
		if (!cTimeOffsetUpToDate) {
			cTimeOffset = getTimeOffset();
			cTimeOffsetUpToDate = true;
		}
		
		cTimeCache = (ZeroFirst ? ChainInitTime * timerFactor : Zones[index].TimeToPass * timerFactor) - (Time.time-cTimeOffset);
		// Uses the unscaled TimeToPass. With TimeToPass 20, the value is 0 at 10 s remaining, (1 −
		// 0.25 − 0.5) × 2 = 0.5 at 5 s, and 1 at 0.
		conditionValue = Mathf.Clamp01((1.0f - cTimeCache / Zones[index].TimeToPass - 0.5f)*2.0f);
		conditionMsg = cTimeCache.ToString("N1") + " s";

		if (cTimeCache <= 0.0f) {
				this.Freezed = this.hasFailed = true;
			}
	}

	/// <summary>
	/// Used when a points objective carries a chain timer: the zones form a loop walked by this
	/// condition rather than by the objective. Reaching the current zone restarts the timer and
	/// moves to the next zone, wrapping from the last back to 0.
	/// </summary>
	private void conditionChainTimeSeperated() {
			
			if (Zones[index].Inside)
				if (index < length){
					cTimeOffsetUpToDate = ZeroFirst = false;
                    shootHint(index);
					index++;
				} else {
					cTimeOffsetUpToDate = ZeroFirst = false;
                    shootHint(index);
                    index = 0;
				}			
			if (!cTimeOffsetUpToDate) {
				cTimeOffset = getTimeOffset();
				cTimeOffsetUpToDate = true;
			}
			cTimeCache = (ZeroFirst ? ChainInitTime * timerFactor : Zones[index].TimeToPass * timerFactor) - (Time.time-cTimeOffset);
			conditionValue = Mathf.Clamp01((1.0f - cTimeCache / Zones[index].TimeToPass - 0.5f)*2.0f);
			conditionMsg = cTimeCache.ToString("N1") + " s";
		
		if (cTimeCache <= 0.0f) {
				this.Freezed = this.hasFailed = true;
			}
		}

	/// <summary>
	/// Each completed sub-step adds the new current zone's TimeToPass × timerFactor, since the
	/// objective has already advanced index. Example: 30 s of credit, zone reached after 25 s, next
	/// TimeToPass 20: the budget becomes 50 s and 25 s remain.
	/// </summary>
	private void conditionChainTimeAdd() {
		
		if (subStepDone) {
				subStepDone = false;
				cTimeAdd += Zones[index].TimeToPass * timerFactor;
			}
		
		cTimeCache = cTimeAdd - (Time.time-cTimeOffset);
		conditionValue = Mathf.Clamp01((1.0f - cTimeCache / Zones[index].TimeToPass - 0.5f)*2.0f);
		conditionMsg = cTimeCache.ToString("N1") + " s";
		
		if (cTimeCache <= 0.0f) {
				this.Freezed = this.hasFailed = true;
			}
	}

	/// <summary>
	/// Looping form of the cumulative timer. Reaching a zone adds that zone's time before
	/// advancing; wrapping from the last zone adds zone 0's time. Afterwards only the new current
	/// zone's markers are shown.
	/// </summary>
	private void conditionChainTimeAddSeperated()	{
		
		if (Zones[index].Inside) {
			if (index < length){
                cTimeAdd += Zones[index].TimeToPass * timerFactor;
                shootHint(index); 
				index++;
			} else {
                shootHint(index); 
				index = 0;
                cTimeAdd += Zones[index].TimeToPass * timerFactor;
			}
		
		HideAllVisuals();
		UnhideVisual(index);
		}
		cTimeCache = cTimeAdd - (Time.time-cTimeOffset);
		conditionValue = Mathf.Clamp01((1.0f - cTimeCache / Zones[index].TimeToPass - 0.5f)*2.0f);
		conditionMsg = cTimeCache.ToString("N1") + " s";
		
		if (cTimeCache <= 0.0f) {
				this.Freezed = this.hasFailed = true;
			}
	}

	/// <summary>
	/// Falling below FasterAsSpeed starts a timer, and getting back above it resets the timer. The
	/// bar fills over 3 s, and the run fails after more than 4 s.
	/// </summary>
	private void conditionFasterAs() {
		if (gp.pKmh < FasterAsSpeed) {
			
			if (!cTimeOffsetUpToDate) {
				cTimeOffset = getTimeOffset();
				cTimeOffsetUpToDate = true;
			} else {
				cTimeCache = Time.time - cTimeOffset;
			}
			
		} else {
			cTimeOffsetUpToDate = false;
			cTimeCache = 0.0f;
		}   
		
		conditionValue = Mathf.Clamp01(cTimeCache / 3.0f);	
		conditionMsg = (gSys.Info.SysLang == "German" ? "Min. Kmh: " : "Min. Speed: ") + FasterAsSpeed + " kmh"; 
		
		if (cTimeCache > 4.0f) {
				this.Freezed = this.hasFailed = true;
			}
	}

	/// <summary>
	/// Mirror of conditionFasterAs for exceeding SlowerAsKmh, with the same 3 s bar and 4 s
	/// tolerance.
	/// </summary>
	private void conditionSlowerAs() {
		if (gp.pKmh > SlowerAsKmh) {
			
			if (!cTimeOffsetUpToDate) {
				cTimeOffset = getTimeOffset();
				cTimeOffsetUpToDate = true;
			} else {
				cTimeCache = Time.time - cTimeOffset;
			}
			
		} else {
			cTimeOffsetUpToDate = false;
			cTimeCache = 0.0f;
		}   
		
		conditionValue = Mathf.Clamp01(cTimeCache / 3.0f);			
		conditionMsg = (gSys.Info.SysLang == "German" ? "Fahre unter: " : "Slower as: ") + SlowerAsKmh + " kmh"; 
		
		if (cTimeCache > 4.0f) {
				this.Freezed = this.hasFailed = true;
	    }
	}

	/// <summary>
	/// The tolerance is 1.5 s of continuous opposite-lane driving. "CAUTION" appears once the bar
	/// passes 0.3, which is after 0.45 s.
	/// </summary>
	private void conditionNotOpposite() {

		if (oppositeCheck()) {
			
			if (!cTimeOffsetUpToDate) {
				cTimeOffset = getTimeOffset();
				cTimeOffsetUpToDate = true;
			} else {
				cTimeCache = Time.time - cTimeOffset;
			}
			
		} else {
			cTimeOffsetUpToDate = false;
			cTimeCache = 0.0f;
		}   
		
		conditionValue = Mathf.Clamp01(cTimeCache / 1.5f);	

		conditionMsg = conditionValue > 0.3f ? (gSys.Info.SysLang == "German" ? "ACHTUNG":"CAUTION") : "OK";

		if (cTimeCache > 1.5f) {
				this.Freezed = this.hasFailed = true;
			}
	
	}

	/// <summary>
	/// Casts a ray straight up, starting 1 m above the player and reaching 50 m. The player counts
	/// as driving against the lane when the hit collider's forward differs from the player's by
	/// more than 89°. Colliders tagged "DirCheckKept" never count.
	/// </summary>
	private bool oppositeCheck() {

		bool ret;
		RaycastHit hit;
		if (Physics.Raycast(gp.pTrans.position + (Vector3.up*1.0f), Vector3.up, out hit, 50.0f)) {
				ret = hit.collider && (Vector3.Angle(hit.collider.transform.forward, gp.pTrans.forward) > 89.0f);
		}
		else
				ret = false;
		
		return (hit.collider && hit.collider.tag != "DirCheckKept") ? ret : false;
	}

	/// <summary>
	/// Any damage since prepair zeroed objDamage fails the run immediately.
	/// </summary>
	private void conditionLifePerfect() {

		if (gp.objDamage > 0) {
			conditionValue = 1.0f;
					this.Freezed = this.hasFailed = true;
		}
	}

	/// <summary>
	/// Adds scoring components to the GamePlayHandler's object, choosing them by Type. It keeps
	/// references only to those this class reads.
	/// </summary>
	private void initialize() {

		GameObject hostScript = FindObjectOfType<GamePlayHandler>().gameObject;

		switch (Type) {
			
			case ObjectiveTypes.Accelerate:
				// Converts the fraction into kmh for the current car, rounding up.
				TargetSpeed = Mathf.Ceil(gCarReg.CarsByName[gPlayer.Current.Car].KmhLimit * TargetSpeed);
				break;


			case ObjectiveTypes.PointsDefault:
				TargetPoints = Mathf.FloorToInt(TargetPoints + (TargetPoints * gCarReg.CarsByName[gPlayer.Current.Car].RatingPoints));
				hostScript.AddComponent<MultiplierFromSpeed>();
				hostScript.AddComponent<MultiplierFromOpposite>();
				hostScript.AddComponent<MultiplierFromOvertake>();
				hostScript.AddComponent<MultiplierFromLanes>();
				hostScript.AddComponent<OnceBonusOvertake>();
				pc = hostScript.AddComponent<PointsCalculation>();
				break;

			case ObjectiveTypes.PointsOpposite:
				TargetPoints = Mathf.FloorToInt(TargetPoints + (TargetPoints * gCarReg.CarsByName[gPlayer.Current.Car].RatingPoints));
				hostScript.AddComponent<MultiplierFromSpeed>();
				op = hostScript.AddComponent<MultiplierFromOpposite>();
				hostScript.AddComponent<MultiplierFromLanes>();
				pc = hostScript.AddComponent<PointsCalculation>();
				break;
				
			case ObjectiveTypes.PointsOvertake:
				TargetPoints = Mathf.FloorToInt(TargetPoints + (TargetPoints * gCarReg.CarsByName[gPlayer.Current.Car].RatingPoints));
				ovb = hostScript.AddComponent<OnceBonusOvertake>();
				break;
		}


		// Per-car scale for all chain time budgets.
		switch (Condition) {

						case ConditionTypes.ChainTime:
								timerFactor = gCarReg.CarsByName [gPlayer.Current.Car].RatingTime;
								break;

						case ConditionTypes.ChainTimeAdd:
								timerFactor = gCarReg.CarsByName [gPlayer.Current.Car].RatingTime;
								break;
				
						case ConditionTypes.FasterAs:
								FasterAsSpeed = Mathf.Ceil (gCarReg.CarsByName[gPlayer.Current.Car].KmhLimit * FasterAsSpeed);
								break;
				}


		// True only for chain timers on points objectives. Those objectives never advance index
		// themselves, so the condition must walk the zones.
		this.seperateZones = (this.Condition == ConditionTypes.ChainTime || this.Condition == ConditionTypes.ChainTimeAdd) && 
											   (this.Type == ObjectiveTypes.PointsDefault || 
											 	this.Type == ObjectiveTypes.PointsOpposite || 
											 	this.Type == ObjectiveTypes.PointsOvertake);
		// An empty Zones array gives -1.
		this.length = Zones.Length - 1;

		if (!IgnoreVisuals && Zones.Length > 0)
			LoadVisuals();

		this.Initialized = true;
	}

	/// <summary>
	/// Gives each zone an icon chosen by its Icon type and a border chosen by its Border type, all
	/// placed at the zone's origin. Every zone also gets a BlockParking object. These are not kept
	/// in the lists, so ClearVisuals does not remove them.
	/// </summary>
	private void LoadVisuals() {

		for (int v = 0, len = Zones.Length; v < len; v++) {
			GameObject tmpIco = null;
			GameObject tmpBor = null;
			
			switch (Zones[v].Icon) {
				case PlayerTriggerCheck.IconTypes.Default:
						
					MissionDisplayTypes tmpType;
					// If the cached mission slot cannot be read, the Taxi icon is used.
					try {
						tmpType = gMissionReg.Missions[gMissionReg.ReadSlotIndex(gSys.Cached.Slot)].Type;
					}
					catch {
						tmpType = MissionDisplayTypes.Taxi;
						Debug.LogWarning("<Argument-Exception> catched @Objective.LoadVisual(). (Unable to read Mission-Cache)");
					}

					switch (tmpType) {
								case MissionDisplayTypes.Taxi:
										tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_taxi")) as GameObject;
										break;

								case MissionDisplayTypes.Pizza:
										tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_pizza")) as GameObject;
										break;

								case MissionDisplayTypes.Express:
										tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_express")) as GameObject;
										break;

								case MissionDisplayTypes.Chauffeur:
										tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_chauffeur")) as GameObject;
										break;

								case MissionDisplayTypes.Heavy:
										tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_heavy")) as GameObject;
										break;

								case MissionDisplayTypes.Training:
										tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_repair")) as GameObject;
										break;
										
								default:
										tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_taxi")) as GameObject;
										break;
								}
						break;
				
				case PlayerTriggerCheck.IconTypes.Checkpoint:
						tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_checkpoint")) as GameObject;
						break;
				
				case PlayerTriggerCheck.IconTypes.Timer:
						tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_timer")) as GameObject;
						break;
				
				case PlayerTriggerCheck.IconTypes.Briefcase:
						tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_briefcase")) as GameObject;
						break;
					
				case PlayerTriggerCheck.IconTypes.Vegetables:
						tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_vegetables")) as GameObject;
						break;

				case PlayerTriggerCheck.IconTypes.WoodnBox:
						tmpIco = Instantiate(Resources.Load<GameObject>("Marker/icon_woodenbox")) as GameObject;
						break;
				}

			if (tmpIco) {
				tmpIco.transform.parent = Zones[v].transform;
				tmpIco.transform.localPosition = Vector3.zero;
				tmpIco.transform.localRotation = Quaternion.identity;
				icons.Add(tmpIco);
			}
			switch (Zones[v].Border) {
				case PlayerTriggerCheck.BorderTypes.Automatic:
					// Automatic borders exist only for parking and collect objectives; other types
					// get none.
					if (Type == ObjectiveTypes.ParkingOnce || Type == ObjectiveTypes.ParkingChain){
						tmpBor = Instantiate(Resources.Load<GameObject>("Marker/border_parking")) as GameObject;
					} else if (Type == ObjectiveTypes.CollectOnce || Type == ObjectiveTypes.CollectChain){
						tmpBor = Instantiate(Resources.Load<GameObject>("Marker/border_checkLong")) as GameObject;
					}
						break;
				
				case PlayerTriggerCheck.BorderTypes.Parking:
						tmpBor = Instantiate(Resources.Load<GameObject>("Marker/border_parking")) as GameObject;
						break;
				
				case PlayerTriggerCheck.BorderTypes.Line:
						tmpBor = Instantiate(Resources.Load<GameObject>("Marker/border_checkLong")) as GameObject;
						break;
				
				case PlayerTriggerCheck.BorderTypes.Point:
						tmpBor = Instantiate(Resources.Load<GameObject>("Marker/border_checkpoint")) as GameObject;
						break;
				}
            if (tmpBor)
            {
                tmpBor.transform.parent = Zones[v].transform;
                tmpBor.transform.localPosition = Vector3.zero;
                tmpBor.transform.localRotation = Quaternion.identity;
                borders.Add(tmpBor);
            }
            
			
			GameObject tmpBlo = Instantiate(Resources.Load<GameObject>("Marker/BlockParking")) as GameObject;
			tmpBlo.transform.parent = Zones[v].transform;
			tmpBlo.transform.localPosition = Vector3.zero;
			tmpBlo.transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Fires the zone's finish hint. An ArgumentOutOfRangeException is logged instead of thrown.
	/// </summary>
	private void shootHint(int atIndex) {
		
		try {
			Zones[atIndex].ShootFinishHint();
		}
		catch (ArgumentOutOfRangeException) {
			Debug.LogWarning("[Objective]: 'shootHint' <IndexOutOfRangeException> catched!");
		}
		
	}

	/// <summary>
	/// Destroys the border and icon at the current index. For BrakeForce it also sets the car's
	/// brakesTime to 0.1.
	/// </summary>
	private void ClearVisuals() {
		
		try {
						Destroy (this.borders [this.index]);
						Destroy (this.icons [this.index]);
		}
		catch (ArgumentOutOfRangeException) {
						Debug.LogWarning("[Objective]: 'ClearVisuals' <IndexOutOfRangeException> catched!");
				}
		if (Condition == ConditionTypes.BrakeForce)
			gp.pGet.carControl.brakesTime = 0.1f;
    }

	/// <summary>
	/// Hides every marker by disabling its renderer; the objects stay in place.
	/// </summary>
	private void HideAllVisuals() {

				if (borders.Count > 0) {
						foreach (GameObject bor in borders)
								bor.renderer.enabled = false;
				}
				if (icons.Count > 0) {
						foreach (GameObject ico in icons)
								ico.renderer.enabled = false;
				}
		}

	/// <summary>
	/// Indices past the end of either list are ignored.
	/// </summary>
	private void UnhideVisual (int atIndex) {

				if (borders.Count > 0 && borders.Count -1 >= atIndex) {
						borders [atIndex].renderer.enabled = true;
				}
				if (icons.Count > 0 && icons.Count -1 >= atIndex) {
						icons [atIndex].renderer.enabled = true;
				}
		}
}
