/*
 * Steps through a chain of objectives without any HUD. Start unfreezes the first objective and all
 * optionals and, after 1.5 s, spawns the initial navigation hint. Each Update mirrors the current
 * objective's failure into hasFailed, advances step when it is done, and after the last step stops
 * every optional, sets hasFinished and stores each optional's outcome in
 * gSys.Cached.OptionalsDone.
 */
using UnityEngine;
using System.Collections;

public class MissionTree : MonoBehaviour {
	
	public string MissionName = "- type in the 'gMissionReg' name -";
	public NaviPoint.Directions InitialHint;
	
	public Objective[] Objectives;
	public Optionals[] Optional;
	
	[HideInInspector] public bool stepDone;
	[HideInInspector] public bool subStepDone;
	
	[HideInInspector] public bool hasFinished;
	[HideInInspector] public bool hasFailed;
	
	[HideInInspector] public int step;
	[HideInInspector] public int lastStep;
	
	void Start () {
		if(Objectives.Length > 0){
			Objectives[0].Unfreeze();
			step = 0;
			lastStep = Objectives.Length - 1;
		}
		
		foreach(Optionals opt in Optional){
			opt.Freezed = false;
		}
		
		StartCoroutine(delayedHint());
	}
	
	IEnumerator delayedHint(){
		yield return new WaitForSeconds(1.5f);
		// Only straight, left and right are valid starting hints; any other direction just logs a
		// warning.
		switch(InitialHint){
			case NaviPoint.Directions.Straigth:
				Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_straight"));
			break;
			case NaviPoint.Directions.TurnLeft:
				Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_left"));
			break;
			case NaviPoint.Directions.TurnRight:
				Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_right"));
			break;
			default:
				Debug.LogWarning("[MissionTree '"+name+"']: Try to shoot a invalid NaviHint case! ('"+InitialHint.ToString()+"' can not be a InitialHint).");
			break;
		}
	}
	
	void Update () {
		//if failure was true...
		hasFailed = Objectives[step].hasFailed;
		if(!hasFailed){
			//if success was true...
			if(!hasFinished){
				stepDone = Objectives[step].isDone;
				//...then if current tree is done...
				if(stepDone){
					//...and if it's not at the end...
					if(step < lastStep){
						// subStepDone is raised here but never cleared in this class.
						subStepDone = true;
						step++;
						Objectives[step].Unfreeze();
					}
					else{
						//otherwise set try to success and...
						foreach(Optionals opt in Optional){
							opt.Stop = true;
						}
						// Once set, the outer check skips all later processing, so the optional
						// outcomes are stored only once.
						hasFinished = true;
						
						//...save all optional states
						try{
							int index = 0;
							// Same rule as the HUD handler: sized by OptionalRewards, and more
							// optionals than rewards falls back to a one-element array.
							gSys.Cached.OptionalsDone = new bool[gSys.Cached.OptionalRewards.Length];
							foreach(Optionals opt in Optional){
								if(opt.Violated && !opt.Success){
									gSys.Cached.OptionalsDone[index] = false;
									Debug.Log("[Optionals]: <"+opt.Type+"> has been failed.");
								}
								else{
									gSys.Cached.OptionalsDone[index] = true;
									Debug.Log("[Optionals]: <"+opt.Type+"> has been successful.");
								}
								index++;
							}
						}catch{
							gSys.Cached.OptionalsDone = new bool[1];
						}
					}
					stepDone = false;
				}
			}
		}
	}
}
