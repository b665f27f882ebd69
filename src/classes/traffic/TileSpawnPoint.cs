/*
 * Mission-mode anchor that creates and removes one static tile based on the player's distance.
 * Start resolves TileName, which defaults to the object's name, to an index in TileSources; if
 * none matches, it sets the next scene to the main menu and loads "Loader". The tile's distance is
 * measured from a point 50 units along forward for vertical prefabs and along right otherwise.
 */
using UnityEngine;

public class TileSpawnPoint : MonoBehaviour {
	
	[HideInInspector]
	public float distance;
	[HideInInspector]
	public int AssociatedIndex = -1;
	public string TileName = string.Empty;
	private Vector3 fixedPoint = Vector3.zero;
	[HideInInspector]
	public TileProperties Tile;
	private WorldTileManager wtManager;
	private GamePlayHandler gp;
	
	void Start () {
		
		GameObject Supervisor = GameObject.Find("Supervisor");
        wtManager = Supervisor.GetComponent<WorldTileManager>();
		gp = Supervisor.GetComponent<GamePlayHandler>();
		
		if(TileName == string.Empty)
			TileName = gameObject.name;
		
		for(int i = 0, len = wtManager.TileSources.Length; i < len ; i++){
			if(wtManager.TileSources[i].name == TileName)
				AssociatedIndex = i;
		}
		if(AssociatedIndex < 0){
            Debug.LogError("UNABLE TO FIND \'AssociatedIndex\' @ TileSpawnPoint.Start()");
			gSys.LoadInfo.Scene = "Menu_Main";
            Application.LoadLevel("Loader");
            return;
        }
		wtManager.staticPoints.Add(this);
		bool vertical = wtManager.TileSources[AssociatedIndex].GetComponent<TileProperties>().IsVertical;
		
		fixedPoint = transform.position + (vertical ? transform.forward : transform.right) * 50f;
		showFixedPos(fixedPoint);
	}
	
	void Update () {
		distance = Vector2.Distance(new Vector2(gp.pTrans.position.x, gp.pTrans.position.z),new Vector2(fixedPoint.x, fixedPoint.z));
		if(!Tile){
			// Creating below 225 and removing above 250 leaves a gap, so a player hovering near
			// one threshold does not repeatedly spawn and remove the tile.
			if(distance < 225f)
				callTile();
		}else if(distance > 250f){
			removeTile();
		}
	}
	void callTile(){
		GameObject PreTile = (GameObject)Instantiate(wtManager.TileSources[AssociatedIndex], transform.position, Quaternion.identity);
		Tile = PreTile.GetComponent<TileProperties>();
		// Set right after Instantiate, before the tile's Start, which reads distance through it.
		Tile.tsp = this;
	}
	void removeTile(){
		Tile.staticRemove();
		Tile = null;
	}
	
	public void regatherNeighbors(){
		if(Tile){
			Tile.autoDetectStaticNeighbors();
		}
	}
	void showFixedPos(Vector3 pos){
		GameObject ins = new GameObject("fixedPoint");
		ins.transform.parent = transform;
		ins.transform.position = pos;
	}
}
