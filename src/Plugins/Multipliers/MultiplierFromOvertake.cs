/*
 * Builds a level multiplier from overtakes that other code reports through InputExperience. Each
 * frame the input is added, scaled by the level, and cleared; after more than 4 s without input,
 * experience drains. Levels use the same doubling thresholds as the other multipliers,
 * FinalMultiplier is half the level, and a Pointometer shows progress if one exists.
 */
using UnityEngine;

[RequireComponent(typeof(GamePlayHandler))]
public class MultiplierFromOvertake : MonoBehaviour {
	
	bool visualize;
	int Level;
	float experiencePointsTotal;
	float experienceRequired = 250;
	float experienceRequiredLast;
	float experienceAsPercentage;
	float timeWithoutOvertake;
	float timeOffset;
	
	Pointometer vis;
	
	//Multiplier of player for temp access ~ bonus
	[HideInInspector] public float FinalMultiplier;
	//Multiplier for multipliers to INPUT there multiplications
	[HideInInspector] public int InputExperience;
	
	void Start () {
		timeOffset = Time.time;
		if(FindObjectOfType<Pointometer>()){
			vis = FindObjectOfType<Pointometer>().GetComponent<Pointometer>();
		}
		visualize = vis != null;
	}
	
	void Update () {
		
		if(InputExperience > 0){
			// Example: an input of 10 at level 1 adds 10 * 1.5 * 2 = 30, capped at 128001.
			experiencePointsTotal = Mathf.Min(experiencePointsTotal + InputExperience * 1.5f * (Level + 1), 128001);
			InputExperience = 0;
			timeOffset = Time.time;
		}
		else
		{
			timeWithoutOvertake = Time.time - timeOffset;
		}
		
		if(timeWithoutOvertake > 4){
			// Drain per frame grows with idle time and level; at 5 s idle on level 0 it is 1.1.
			experiencePointsTotal = Mathf.Max(experiencePointsTotal - (timeWithoutOvertake - 3.9f) * (Level + 1) , 0);
		}
		
		// Same rule as the opposite multiplier: required doubles from 250 per level, and a drop
		// halves it and sets the floor to half the new required.
		if(experiencePointsTotal > experienceRequired){
			Level++;
			experienceRequiredLast = experienceRequired;
			experienceRequired *= 2f;
		}
		else{
			if(Level > 0 && experiencePointsTotal < experienceRequiredLast){
				Level--;
				experienceRequired *= 0.5f;
				experienceRequiredLast = experienceRequired * 0.5f;
				
			}
		}
		
		
		experienceAsPercentage = (experiencePointsTotal-experienceRequiredLast) / (experienceRequired - experienceRequiredLast);
		
		FinalMultiplier = Level * 0.5f;
		
		//Process output
		if(visualize){
			vis.setOvertakeLevel("Lv. "+ (Level < 10 ? Level.ToString() : "max"), experienceAsPercentage);
		}
	}
}
