/*
 * Builds a level multiplier from speed while the throttle is held. Fast driving with throttle adds
 * experience through getSpeedBonusFactor; releasing the throttle or going under 60 km/h drains it
 * in proportion to the total. The per-frame value is smoothed before it is applied, levels use the
 * doubling thresholds, FinalMultiplier is half the level, and a Pointometer shows progress if one
 * exists.
 */
using UnityEngine;

[RequireComponent(typeof(GamePlayHandler))]
public class MultiplierFromSpeed : MonoBehaviour {
	
	bool visualize;
	GamePlayHandler gp;
	int Level;
	float experiencePoints;
	float experiencePointsTotal;
	float experienceRequired = 250;
	float experienceRequiredLast;
	float experienceAsPercentage;
	
	Pointometer vis;
	
	//Multiplier of player for temp access ~ bonus
	[HideInInspector] public float FinalMultiplier;
	
	void Start () {
		gp = GetComponent<GamePlayHandler>();
		if(FindObjectOfType<Pointometer>()){
			vis = FindObjectOfType<Pointometer>().GetComponent<Pointometer>();
		}
		visualize = vis != null;
	}
	
	void Update () {

		float currentExp = gp.pGet.throttleConverted < 0.15f ? -1f : getSpeedBonusFactor(gp.pKmh);
		// Any negative value, including the factor itself below 60 km/h, is replaced by a drain of
		// 0.1% of the total per level step; for example a total of 500 at level 1 gives -1.
		if(currentExp < 0){
			currentExp = experiencePointsTotal * -0.001f * (Level + 1);
		}
		// Exponential smoothing: each frame keeps 90% of the old value and takes 10% of the new,
		// so sudden speed changes ramp in over several frames.
		experiencePoints = experiencePoints * 0.9f + currentExp * 0.1f;
		float refreshExp = experiencePoints * 100f * Time.deltaTime;
		experiencePointsTotal = Mathf.Clamp(experiencePointsTotal + refreshExp, 0f, 128001);
		
		//increase (not over max!) or decrease level if experience is exceeded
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
			vis.setSpeedLevel("Lv. "+ (Level < 10 ? Level.ToString() : "max"), experienceAsPercentage);
		}
	}
	
	/// <summary>
	/// Below 60 km/h it is linear from -1 to 0 (30 gives -0.5); from 60 up it is (kmh/60)^4, so 120
	/// gives 16.
	/// </summary>
	public static float getSpeedBonusFactor(float kmh){
		
		if(kmh < 60){
			return (-1) + kmh/60 * 1;
		}
		else{
			return Mathf.Pow(kmh / 60,4);
		}
	}
}
