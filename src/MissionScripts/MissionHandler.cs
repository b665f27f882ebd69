/*
 * Runs a mission's chain of objectives each frame and shows it on HUD panels. Start unfreezes the
 * first objective, slides the objective and optional panels in, and starts coroutines that build
 * the objective field, build the optional fields and spawn the starting navigation hint. Each
 * Update first calls MissionProcessing, which copies the current objective's failure and
 * completion into GamePlayHandler's TryFailed and TrySucceed and advances step. When it advances,
 * it raises subStepDone, and Update answers by restarting rebuildObjective, which slides out and
 * destroys the old fields before making new ones. Field contents are refreshed only while the
 * active flags are set, and the build coroutines set those flags last; all shwubble moves share
 * one counter that staggers moves running at the same time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionHandler : MonoBehaviour {
	
	/// <summary>
	/// step indexes Objectives and lastStep is its last valid index; both are set in Start and only
	/// MissionProcessing changes step.
	/// </summary>
	public MissionData Mission;
	public FieldElementProperties FieldObjective;
	public FieldElementProperties FieldCondition;
	public FieldElementProperties FieldOptional;
	public TaskDescriptionField EmptyFieldSmall;
	public TaskDescriptionField EmptyFieldExt;
	
	private bool objectiveIsActive;
	private bool conditionIsActive;
	private bool optionalIsActive;
	/// <summary>
	/// Lets shootNaviHint start one hint coroutine at a time; shootNaviHintNow sets it back to true
	/// when it ends.
	/// </summary>
	private bool naviHintIsReady = true;
	
	private bool nearFinalZone;
	private int optionalCount;
	/// <summary>
	/// Counts shwubble coroutines still running; each new one waits 0.25 s for every other one
	/// already counted, so panel moves play one after another.
	/// </summary>
	private int shwubbling;
	private int lastZoneIndex;
	
	/// <summary>
	/// optionalHeight is the optional panel's current y; Update eases it toward 0.75 minus
	/// optionalHeightAdd, which is the room the condition field takes (0.18, 0.22, or 0 with no
	/// condition).
	/// </summary>
	private float optionalHeight;
	private float optionalHeightAdd;
	
	private float distToFinalZone;
	/// <summary>
	/// The overshoot hint spawns only while the distance to the zone is within 10 to 60 inclusive.
	/// </summary>
	private Range RangeToFinalZone = new Range{Min = 10f,Max = 60f};
	private Transform finalZone;
	/// <summary>
	/// While this hint object exists, nearCheck spawns no further overshoot hint.
	/// </summary>
	private NaviHint hint;
	
	private Objective currentObjective;
	private GamePlayHandler gp;
	private GameMusicControl gmc;
	
	[System.Serializable]
	public class MissionData{
		public NaviPoint.Directions StartingHint;
		public Objective[] Objectives;
		public Optionals[] Optional;
		[HideInInspector] public bool stepDone;
		[HideInInspector] public bool subStepDone;
		[HideInInspector] public int step;
		[HideInInspector] public int lastStep;
	}
	
	[System.Serializable]
	public class FieldElementProperties{
		public GUITexture Headline;
		public Transform Mover;
		public Vector2 Origine;
		[HideInInspector] public List<TaskDescriptionField> Container;
	}
	
	void Start(){
		gp = GameObject.Find("Supervisor").GetComponent<GamePlayHandler>();
		gmc = FindObjectOfType(typeof(GameMusicControl)) as GameMusicControl;
		
		// With no objectives, step and lastStep keep their defaults.
		if(Mission.Objectives.Length > 0){
			Mission.Objectives[0].Unfreeze();
			Mission.step = 0;
			Mission.lastStep = Mission.Objectives.Length - 1;
		}
		
		foreach(Optionals opt in Mission.Optional){
			opt.Freezed = false;
		}
		
		// Every panel starts off screen at x = -0.5; the condition panel is slid to Origine only
		// when an objective has a condition.
		FieldObjective.Mover.position = new Vector3(-0.5f,FieldObjective.Origine.y);
		FieldCondition.Mover.position = new Vector3(-0.5f,FieldCondition.Origine.y);
		FieldOptional.Mover.position = new Vector3(-0.5f,FieldOptional.Origine.y);
		optionalHeight = 0.75f;
		
		StartCoroutine(shwubble(FieldObjective.Mover,FieldObjective.Origine, false));
		StartCoroutine(shwubble(FieldOptional.Mover,FieldOptional.Origine, false));
		StartCoroutine(rebuildObjective());
		StartCoroutine(buildOptionals());
		// Passing true delays the hint by 1.5 s and skips the 0.5 s cooldown that follows a hint
		// started by shootNaviHint.
		StartCoroutine(shootNaviHintNow(Mission.StartingHint, true));
	}
	
	void Update () {
		MissionProcessing();
		
		if(objectiveIsActive){
			// rebuildObjective adds Container[0] before it sets objectiveIsActive, so this index
			// is only reached once the field exists.
			FieldObjective.Container[0].SetMessageValue( currentObjective.objectiveValue );			
			if(currentObjective.isDone){
				FieldObjective.Container[0].SetAsSuccess();
			}
		}
		
		if(Mission.subStepDone){
			// Clearing the active flags stops Update from writing into fields that
			// rebuildObjective is about to slide out and destroy.
			objectiveIsActive = conditionIsActive = Mission.subStepDone = false;
			StartCoroutine(rebuildObjective());
		}
		
		if(conditionIsActive){
			if(currentObjective.hasFailed){
				FieldCondition.Container[0].SetAsFail();
			}
			else{
				FieldCondition.Container[0].SetPercentage(currentObjective.conditionValue);
				FieldCondition.Container[0].SetMessageValue(currentObjective.conditionMsg);
			}
		}
		
		if(optionalIsActive){
			updateOptionals();
			// Example: with a small condition field the target is 0.75 - 0.18 = 0.57; Lerp by
			// deltaTime*2 closes part of the remaining gap each frame.
			float moveUp = 0.75f - optionalHeightAdd;
			optionalHeight = Mathf.Lerp(optionalHeight,moveUp,Time.deltaTime*2.0f);
			FieldOptional.Mover.position = new Vector3(0.03f,optionalHeight,0);
		}
		
		if(currentObjective && currentObjective.Zones.Length > 0 && !currentObjective.seperateZones){
			nearCheck();
		}
	}
	
	void nearCheck(){
		// For example, with 3 zones an index of 5 becomes 2.
		int index = Mathf.Clamp(currentObjective.index, 0, currentObjective.Zones.Length - 1);	//catch a - 1 index
		distToFinalZone = Vector3.Distance(gp.pTrans.position, currentObjective.Zones[index].transform.position );
		// nearFinalZone latches: once the player is within 50 units it stays true and finalZone
		// stays fixed until it is reset below or by rebuildObjective.
		if(!nearFinalZone){
			nearFinalZone = distToFinalZone < 50;
			finalZone = currentObjective.Zones[index].transform;
		}
		//reset if track went somewere new
		if(index != lastZoneIndex || currentObjective.isDone){
			lastZoneIndex = index;
			nearFinalZone = false;
		 }
		//instantiate hint (if)
		if(nearFinalZone && !isInFront(finalZone.position, gp.pTrans) && RangeToFinalZone.InsideIncl(distToFinalZone) && !hint){
			hint = Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_overshoot")) as NaviHint;
		}
	}
	
	void MissionProcessing(){
		//if failure was true...
		gp.TryFailed = Mission.Objectives[Mission.step].hasFailed;
		// This runs on every frame while failed: optionals stay frozen, every optional field is
		// marked failed and the optional refresh stops.
		if(gp.TryFailed){
			foreach(Optionals opt in Mission.Optional){
				opt.Freezed = true;
			}
			
			foreach(TaskDescriptionField field in FieldOptional.Container){
				field.SetAsFail();
			}
			optionalIsActive = false;
		}
		
		//if none of the above..
		if(!gp.TryFailed && !gp.TrySucceed){
			Mission.stepDone = Mission.Objectives[Mission.step].isDone;
			//...then if current tree is done...
			if(Mission.stepDone){
				//...and if it's not at the end...
				if(Mission.step < Mission.lastStep){
					// subStepDone tells Update to rebuild the fields for the new step; the next
					// objective is unfrozen right away.
					Mission.subStepDone = true;
					Mission.step++;
					Mission.Objectives[Mission.step].Unfreeze();
				}
				else{
					//otherwise set try to success and...
					foreach(Optionals opt in Mission.Optional){
						opt.Stop = true;
					}
					gp.TrySucceed = true;
					playOnce(4);
					
					if(conditionIsActive){
						FieldCondition.Container[0].SetAsSuccess();
					}
					
					//...save all optional states
					try{
						int index = 0;
						// OptionalsDone is sized by OptionalRewards and filled in the same order
						// as Mission.Optional; an optional counts as done unless it was violated
						// without success. With more optionals than rewards the write throws, and
						// the catch leaves a one-element array.
						gSys.Cached.OptionalsDone = new bool[gSys.Cached.OptionalRewards.Length];
						foreach(Optionals opt in Mission.Optional){
							if(opt.Violated && !opt.Success){
								gSys.Cached.OptionalsDone[index] = false;
							}
							else{
								gSys.Cached.OptionalsDone[index] = true;
							}
							index++;
						}
					}catch{
						gSys.Cached.OptionalsDone = new bool[1];
					}
				}
				Mission.stepDone = false;
			}
		}
	}
	
	/// <summary>
	/// For step 0 it only builds; later steps first slide the old condition field and its panel
	/// out, then the objective field, waiting 0.15 + 0.4 + 0.5 s, then destroy both and clear the
	/// containers.
	/// </summary>
	IEnumerator rebuildObjective(){
		if(Mission.step > 0){
			//get container lengths
			int oCount = FieldObjective.Container.Count;
			int cCount = FieldCondition.Container.Count;
			// Resetting this lets the optional panel rise again while no condition field is shown.
			optionalHeightAdd = 0f;
			
			if(cCount > 0){
				StartCoroutine(shwubble(FieldCondition.Container[0].transform,new Vector2(-0.5f,-0.03f),true));
				yield return new WaitForSeconds(0.15f);
				StartCoroutine(shwubble(FieldCondition.Mover.transform,
				new Vector2(-0.5f,FieldCondition.Origine.y),false));
			}
			
			yield return new WaitForSeconds(0.4f);
			
			if(oCount > 0){
				StartCoroutine(shwubble(FieldObjective.Container[0].transform,new Vector2(-0.5f,-0.03f),true));
			}
			yield return new WaitForSeconds(0.5f);
			
			//...start removing
			if(oCount > 0){
				Destroy(FieldObjective.Container[0].gameObject);
				FieldObjective.Container.Clear();
			}
			if(cCount > 0){
				Destroy(FieldCondition.Container[0].gameObject);
				FieldCondition.Container.Clear();
			}
		}
		
		currentObjective = Mission.Objectives[Mission.step];
		//objective field
		TaskDescriptionField newField = Instantiate(EmptyFieldSmall) as TaskDescriptionField;
		newField.transform.parent = FieldObjective.Mover;
		// New fields start at local x = -0.5 and shwubble slides them to x = 0.
		newField.transform.localPosition = new Vector3(-0.5f,-0.03f,1);
		FieldObjective.Container.Add(newField);
		string msg = "";
		// Only "German" picks the German text; any other language gets the English one.
		if(gSys.Info.SysLang == "German"){
			msg = currentObjective.DescriptionDE;
		}
		else{
			msg = currentObjective.DescriptionEN;
		}
		FieldObjective.Container[0].SetMessageDescription(msg, false);

		StartCoroutine(shwubble(FieldObjective.Container[0].transform,new Vector2(0,-0.03f),true));
		
		//conditional display
		if(currentObjective.Condition != Objective.ConditionTypes.None){
			StartCoroutine(shwubble(FieldCondition.Mover.transform,FieldCondition.Origine, false));
			optionalHeightAdd = currentObjective.conRequireXlField ? 0.22f : 0.18f;
			
			yield return new WaitForSeconds(0.3f);
			//condition field
			TaskDescriptionField newConditionField;
			if(currentObjective.conRequireXlField){
				newConditionField = Instantiate(EmptyFieldExt) as TaskDescriptionField;
				newConditionField.useColorize = currentObjective.conRequireColor;
			}else{
				newConditionField = Instantiate(EmptyFieldSmall) as TaskDescriptionField;
				newConditionField.useColorize = currentObjective.conRequireColor;
			}
			newConditionField.transform.parent = FieldCondition.Mover;
			newConditionField.transform.localPosition = new Vector3(-0.5f,-0.03f,1);
			FieldCondition.Container.Add(newConditionField);
			string conditionMsg = currentObjective.conditionText;
			FieldCondition.Container[0].SetMessageDescription(conditionMsg, false);
			StartCoroutine(shwubble(FieldCondition.Container[0].transform,new Vector2(0,-0.03f), true));
			// Set only after the field is in the container, so Update's Container[0] access finds
			// it.
			conditionIsActive = true;
		}
		
		objectiveIsActive = true;
		// Clears the zone latch so nearCheck judges the new objective's zone from scratch.
		nearFinalZone = false;
	}
	
	/// <summary>
	/// Waits to the end of the first frame, then builds one field per optional, stacked downward
	/// and slid in from x = -0.5.
	/// </summary>
	IEnumerator buildOptionals(){
		Optionals[] opt = Mission.Optional;
		yield return new WaitForEndOfFrame();
		for(int index = 0, max = opt.Length; index < max; ++index){
			TaskDescriptionField field;
			
			//instantiate first
			if(opt[index].ColorCapable){
				field = Instantiate(EmptyFieldExt) as TaskDescriptionField;
				field.useColorize = true;
			}else{
				field = Instantiate(EmptyFieldSmall) as TaskDescriptionField;
			}
			
			//determine position by last field
			bool xl;
			// The spacing uses the previous optional's ColorCapable (the first uses its own):
			// 0.135 per index if it is set, else 0.12. Example: index 2 after a ColorCapable
			// optional gives -(0.03 + 0.27) = -0.30.
			if(index > 0){ xl = opt[index - 1].ColorCapable; }
			else{ 		   xl = opt[index].ColorCapable; }
			
			field.transform.parent = FieldOptional.Mover;
			float height = -(0.03f + ( xl ? 0.135f : 0.12f) * index);
			field.transform.localPosition = new Vector3(-0.5f,height,1);
			FieldOptional.Container.Add(field);
			string msg = opt[index].message;
			
			//set
			FieldOptional.Container[index].SetMessageDescription(msg, false);
			StartCoroutine(shwubble(FieldOptional.Container[index].transform,new Vector2(0,height), true));	
		}
		// Tells updateOptionals how many fields it may index.
		optionalCount = opt.Length;
		yield return new WaitForSeconds(0.5f); //wait shwubble end and then start
		optionalIsActive = true;
	}
	
	void updateOptionals(){
		for(int index = 0; index < optionalCount; ++index){
			FieldOptional.Container[index].SetPercentage(Mission.Optional[index].cleanValue);
			FieldOptional.Container[index].SetMessageValue(Mission.Optional[index].cleanMessage);
			// A violateable optional is marked failed when violated without success (sound 3); any
			// other optional is marked successful once it succeeds (sound 2). Stop, set on mission
			// success, forces a final mark.
			if(!FieldOptional.Container[index].Frozen){
				
				if(Mission.Optional[index].Violateable){
					if(!Mission.Optional[index].Success && Mission.Optional[index].Violated){
						FieldOptional.Container[index].SetAsFail();
						playOnce(3);
					}
				}
				else{
					if(Mission.Optional[index].Success){
						FieldOptional.Container[index].SetAsSuccess();
						playOnce(2);
					}
				}
				
				if(Mission.Optional[index].Stop){
					if(Mission.Optional[index].Success){
						FieldOptional.Container[index].SetAsSuccess();
					}
					else{
						FieldOptional.Container[index].SetAsFail();
					}
				}
			}
		}
	}
	
	void shootNaviHint(NaviPoint.Directions direction){
		// Requests made while the previous hint coroutine is still running are dropped.
		if(naviHintIsReady){
			StartCoroutine(shootNaviHintNow(direction, false));
			naviHintIsReady = false;
		}
	}
	
	IEnumerator shootNaviHintNow(NaviPoint.Directions direction, bool waitBefore){
		if(waitBefore){
			yield return new WaitForSeconds(1.5f);
		}
		// Directions not listed here spawn nothing.
		switch(direction){
			case NaviPoint.Directions.Straigth:
				Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_straight"));
			break;
			case NaviPoint.Directions.TurnLeft:
				Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_left"));
			break;
			case NaviPoint.Directions.TurnRight:
				Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_right"));
			break;
			case NaviPoint.Directions.SlowDown:
				Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_slow"));
			break;
		}
		
		if(!waitBefore){
			yield return new WaitForSeconds(0.5f);
		}
		naviHintIsReady = true;
	}
	
	/// <summary>
	/// True when source lies in the half-space ahead of dest; a point exactly at 90 degrees counts
	/// as behind.
	/// </summary>
	bool isInFront(Vector3 source, Transform dest){
		return Vector3.Dot((source - dest.position).normalized, dest.forward) > 0;
	}
	
	/// <summary>
	/// Moves element from where it is to (target.x, target.y, 1), with z always 1, in world or
	/// local space. The loop ends early if the element is destroyed.
	/// </summary>
	IEnumerator shwubble(Transform element,Vector2 target,bool local){
		shwubbling++;
		if(shwubbling > 1){
			// Example: as the third move running at once it waits (3 - 1) * 0.25 = 0.5 s.
			yield return new WaitForSeconds((shwubbling - 1) * 0.25f);
		}
		
		float timeStamp = Time.time;
		float lerp = 0;
		Vector3 refVec = (local ? element.localPosition : element.position);
		while(lerp < 1 && element){
			// lerp reaches 1 after 1 / 2.25 ≈ 0.44 s; Vector3.Lerp clamps larger values, so the
			// last step lands on the target.
			lerp = (Time.time-timeStamp) * 2.25f;
			if(local){
				element.localPosition = Vector3.Lerp(refVec,new Vector3(target.x,target.y,1.0f),lerp);
			}
			else{
				element.position = Vector3.Lerp(refVec,new Vector3(target.x,target.y,1.0f),lerp);
			}
			yield return new WaitForEndOfFrame();
		}
		shwubbling--;
	}
	
	/// <summary>
	/// Maps event codes to sounds: 4 is played on mission success, 3 on an optional failing, 2 on
	/// an optional succeeding; codes 0, 1 and 4 damp the music first.
	/// </summary>
	public void playOnce(int audioType){
		switch(audioType)
		{
		case 0:
			gmc.dampVolumeNow(3);
			gmc.PlaySound(5);
			break;
		case 1:
			gmc.dampVolumeNow(3);
			gmc.PlaySound(6);
			break;
		case 2:
			gmc.PlaySound(7);
			break;
			
		case 3:
			gmc.PlaySound(8);
			break;
		case 4:
			gmc.dampVolumeNow(4);
			gmc.PlaySound(1);
			break;
			
		}
	}
}
