/*
 * Builds a level multiplier for driving against the traffic direction. A ray cast 50 units up from
 * half a unit above the player checks the collider's facing; after more than 1 s against it and
 * above 40 km/h, experience grows, otherwise it drains. Levels double the required experience,
 * FinalMultiplier equals the level, and a Pointometer shows the progress if one exists.
 */
using UnityEngine;

[RequireComponent(typeof(GamePlayHandler))]
public class MultiplierFromOpposite : MonoBehaviour {
	
	bool oppositeState;
	bool visualize;
	
	int oppositeLevel;
	float oppositeTreshold;
	float oppositeTime;
	float oppositeTimeDepth;
	float oppositeEpFactor;
	float oppositeEpTotal;
	float oppositeLastLevelEp;
	float oppositeLevelEpRequired = 250;
	float oppositeLevelPercentage;
	
	GamePlayHandler gp;
	Pointometer vis;
	
	[HideInInspector] public float FinalMultiplier;
	
	void Start () {
		gp = GetComponent<GamePlayHandler>();
		if(FindObjectOfType<Pointometer>()){
			vis = FindObjectOfType<Pointometer>().GetComponent<Pointometer>();
		}
		visualize = vis != null;
	}
	
	void Update () {
		if(gp.lifeOk){
			RaycastHit hit;
			if(Physics.Raycast(gp.pTrans.position + Vector3.up * 0.5f, Vector3.up, out hit, 50f)){
				// More than 89 degrees between the collider's forward and the player's counts as
				// opposite.
				oppositeState = hit.collider && Vector3.Angle(hit.collider.transform.forward, gp.pTrans.forward) > 89;
			}
			else{
				oppositeState = false;
			}
			// The timer only changes when the ray hit a collider not tagged DirCheckKept; a miss
			// leaves it as it was.
			if(hit.collider && hit.collider.tag != "DirCheckKept"){
				oppositeTreshold = oppositeState ? oppositeTreshold + Time.deltaTime : 0;
			}
		}
		else{
			oppositeState = false;
			oppositeTreshold = 0f;
		}
		
		if(gp.pKmh > 40f && oppositeTreshold > 1f){
			oppositeTimeDepth = 0f;
			oppositeTime += Time.deltaTime;
			oppositeEpFactor = gp.pKmh * 0.01f;
			// Gain per frame is the time spent opposite plus kmh/100, capped at 128001; for
			// example 1 s in at 120 km/h adds 2.2.
			oppositeEpTotal = Mathf.Min(oppositeEpTotal + oppositeTime + oppositeEpFactor, 128001);
		}
		else{
			oppositeTime = 0;
			oppositeTimeDepth += Time.deltaTime * 2;
			// Drain per frame is max(100 - kmh, 10) plus depth times level; for example 80 km/h,
			// level 2, depth 0.5 gives 20 + 1 = 21.
			oppositeEpTotal = Mathf.Max(oppositeEpTotal - Mathf.Max(100f-gp.pKmh, 10f) - oppositeTimeDepth * oppositeLevel , 0);
		}
		
		// Thresholds go 250, 500, 1000 and so on, at most one level per frame. Example of a drop:
		// level 2 has required 1000 and last 500; falling below 500 gives level 1 with required
		// 500 and last 250.
		if(oppositeEpTotal > oppositeLevelEpRequired){
			oppositeLevel++;
			oppositeLastLevelEp = oppositeLevelEpRequired;
			oppositeLevelEpRequired *= 2f;
		}
		else{
			if(oppositeLevel > 0 && oppositeEpTotal < oppositeLastLevelEp){
				oppositeLevel--;
				oppositeLevelEpRequired *= 0.5f;
				oppositeLastLevelEp = oppositeLevelEpRequired * 0.5f;
			}
		}
		// Fraction of the way from the current level's floor to the next threshold.
		oppositeLevelPercentage = (oppositeEpTotal - oppositeLastLevelEp) / (oppositeLevelEpRequired - oppositeLastLevelEp);
		FinalMultiplier = oppositeLevel;
		
		//Process output
		if(visualize){
			vis.setOppositeLevel("Lv. "+ (oppositeLevel < 10 ? oppositeLevel.ToString() : "max"), oppositeLevelPercentage);
		}
	}
}
