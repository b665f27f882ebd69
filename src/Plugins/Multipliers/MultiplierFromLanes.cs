/*
 * Gives a multiplier that grows as the road gets narrower: above 60 km/h it follows the current
 * tile's lane count but holds the last count while on an intersection; at or below 60 km/h the
 * count is set to 100, which maps to 0.
 */
using UnityEngine;

[RequireComponent(typeof(GamePlayHandler))]
public class MultiplierFromLanes : MonoBehaviour {
	
	bool keepActualLanes;
	int actualLaneCount = 100;
	GamePlayHandler gp;
	
	public float FinalMultiplier;
	
	void Start(){
		gp = GetComponent<GamePlayHandler>();
	}
	
	void Update(){
		if(gp.pKmh > 60f){
			keepActualLanes = gp.currentTile && gp.currentTile.type == TileProperties.TileType.Intersection;
			if(!keepActualLanes){ actualLaneCount = gp.tileLanes; }
		}
		else{
			keepActualLanes = false;
			actualLaneCount = 100;
		}
		FinalMultiplier = conversionTable(actualLaneCount);
	}
	
	int conversionTable(int laneCount){
		// 4 or more lanes give 0, 3 give 3, 2 give 6, and 1 or 0 give 10.
		if(laneCount >= 4) return 0;
		else if(laneCount == 3) return 3;
		else if(laneCount == 2) return 6;
		else return 10;
	}
	
}
