/*
 * Manages one road tile: it tracks the player's distance and heading relative to the tile center,
 * asks the supervisor's traffic and parking controllers for cars, and grows the road by creating
 * neighbor tiles. In dynamic mode, each frame recomputes the distance. Past 255 units the tile
 * destroys itself, and next to an active tile it starts a loading coroutine for empty neighbor
 * slots. Every load start is guarded by WorldTileManager.isLoading, which is set before the
 * coroutine starts and cleared at its end. In mission mode, a TileSpawnPoint supplies the distance
 * and creates and removes the tile, and neighbors are found by raycasts. Lightmap slot usage is
 * counted up when the tile starts and down when it is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileProperties : MonoBehaviour {
#region Classes
   
	/// <summary>
	/// A candidate neighbor prefab. A non-negative callerIndex is used directly as the TileSources
	/// index; otherwise PrefabName is resolved through gSys.TileNameToSourceId.
	/// </summary>
	[System.Serializable] 
	public class stringAndRange
	{
		public string PrefabName;
		public TileType type;
		/// <summary>
		/// Window on a 0–999 roll in chance: x is inclusive and y is exclusive, so (0,600) and
		/// (600,1000) give 60% and 40%.
		/// </summary>
		public Vector2 chanceOfThousand;
		[HideInInspector]
		public int callerIndex = -1;
	}
	#endregion

	#region Public properties
    
    /// <summary>
    /// Selects forward/back rather than left/right raycast axes. On non-vertical tiles it also
    /// triggers the intersection offset and picks which side of a new intersection links back.
    /// </summary>
    public bool IsVertical;
	public bool IsStatic;
	/// <summary>
	/// When set, new neighbors copy the Origine rotation instead of Quaternion.identity.
	/// </summary>
	public bool InheritsDirection;
	public bool canSpawnCars = true;
	public int LaneCount = 1;
	public string note;
	public TileType type;
	public Neighbors Neighbor;
	public GameObject SpawnPointNode;
	public GameObject WaypointNode;
	public ParkingPointProps Parking;
	public Renderer DetailDistanceHide;
    /// <summary>
    /// Indices into wtManager.LightMapSlot whose Usage counts this tile while it is alive. A
    /// repeated index counts twice.
    /// </summary>
    public int [] LightMapIndices = new int[1];
		
   	#region Hidden properties
		[HideInInspector]
		public Transform centerPoint;
		/// <summary>
		/// Filled in Awake by appending, so entries already present in the serialized list stay.
		/// </summary>
		public List<Transform> AllSpawnPoints;
		public List<NpcWaypoint> AllWaypoints;
		[HideInInspector]
		public TileSpawnPoint tsp; 
		[HideInInspector]
		public Vector3 pPos;
		[HideInInspector]
		public float pDist;
		[HideInInspector]
		public float pVelo;
		[HideInInspector]
		public int uniqueId;
		[HideInInspector]
		public bool activeTile;
		[HideInInspector]
		public bool inFront;
		[HideInInspector]
		public bool firstBehind;
		[HideInInspector]
		public Vector3 fixedPos = Vector3.zero;
	#endregion
	#endregion
	
	#region Private properties
	private bool staticStartedUp = true; 
	/// <summary>
	/// Inclusive distance bands: each ready frame inside 150–220 asks for a traffic car, and parked
	/// cars are asked for only inside 110–170 while the tile is ahead.
	/// </summary>
	private Range requestCarRange = new Range(){Min = 150f, Max = 220f};
    private Range requestParkRange = new Range(){Min = 110f, Max = 170f};
	private int requesterId;
	private WorldTileManager wtManager;
	private WorldTrafficControl wtc;
	private WorldParkControl wpc;
	private GamePlayHandler gp;
	#endregion

	#region Enum types
	/// <summary>
	/// Intersection uses the four-sided load and detect logic; every other value uses the straight
	/// front/rear logic.
	/// </summary>
	public enum TileType{OneDirection, TwoDirections, Intersection, Unsigned}
	#endregion
	
	#region Methods
	void Awake( ) {
		uniqueId = Random.Range(10000, 90000) + Random.Range(1000, 9999);
		// GetComponentsInChildren also returns SpawnPointNode itself. The name check drops it,
		// along with any child that shares its name.
		centerPoint = transform.FindChild("center");
        Transform[] allPoints = SpawnPointNode.GetComponentsInChildren<Transform>();
        foreach (Transform searchedSpawnObj in allPoints) {   
            if (searchedSpawnObj.name != SpawnPointNode.name) {
                AllSpawnPoints.Add(searchedSpawnObj);
            }
        }
		NpcWaypoint[] allWaypoints = WaypointNode.GetComponentsInChildren<NpcWaypoint>();
        foreach (NpcWaypoint searchedWaypointObj in allWaypoints) {
            AllWaypoints.Add(searchedWaypointObj);
        }
	}
	/// <summary>
	/// Start runs after the Supervisor components exist. Its order matters: the mode comes first,
	/// and fixedPos must be set before the first essentials update, which measures against it.
	/// </summary>
	void Start () {
       
		GameObject Supervisor = GameObject.Find("Supervisor");
        wtManager = Supervisor.GetComponent<WorldTileManager>();
        wtc = Supervisor.GetComponent<WorldTrafficControl>();
		wpc = Supervisor.GetComponent<WorldParkControl>();
		gp = Supervisor.GetComponent<GamePlayHandler>();
		// Mission games run static: the tile is never self-destroyed, and its distance comes from
		// the TileSpawnPoint.
		IsStatic = (gp.GameType == GamePlayHandler.GameTypes.Mission);
		if (!IsStatic)
			setLightmapRegister(true);
		else
			staticStartUp();
		// Recomputed here from the three per-side totals, so an inspector value for total is
		// overwritten.
		Parking.total = Parking.TotalLeft + Parking.TotalRight + Parking.TotalIntersection;
		
        fixedPos = centerPoint.position;
		
		if(!IsStatic)
       		updateDynamicEssentials();
		else
			updateStaticEssentials();
			
		// ignoreProgress is passed as true for this start-up spawn only.
		if(pDist < 100f)//if tile spawns at near station proximity start parked cars spawn.
			parkNow(true);

	}

    void Update( ) {
		if(!IsStatic)
        	dynamicProcessing();
		else
			staticProcessing();
    }
    /// <summary>
    /// No removal happens here; TileSpawnPoint calls staticRemove when the player gets far.
    /// </summary>
    void staticProcessing( ) {
		if(staticStartedUp){
			updateStaticEssentials();
			if (DetailDistanceHide) DetailDistanceHide.enabled = pDist < 150f;
			doOnActive();
		}
	}
    void dynamicProcessing( ) {
		updateDynamicEssentials();
		
		// Destroy takes effect at frame end, so the rest of this method still runs this frame.
		if(pDist > 255f){
			setLightmapRegister(false);
            Destroy(gameObject);
		}
		// The detail renderer is shown only below 150 units.
		if (DetailDistanceHide) DetailDistanceHide.enabled = pDist < 150f;
		doOnActive();

		switch(type){
			case TileType.Intersection:
			
				// An intersection loads only when at least one loaded neighbor is active and no
				// load is running. It does not check its own activeTile. The coroutine receives
				// one flag per empty slot.
				if((Neighbor.Front.Loaded && Neighbor.Front.Loaded.activeTile || Neighbor.Rear.Loaded && Neighbor.Rear.Loaded.activeTile || Neighbor.Left.Loaded && Neighbor.Left.Loaded.activeTile || Neighbor.Right.Loaded && Neighbor.Right.Loaded.activeTile) && !wtManager.isLoading){
	                if(!Neighbor.Front.Loaded || !Neighbor.Rear.Loaded || !Neighbor.Left.Loaded || !Neighbor.Right.Loaded){
	                    if(!wtManager.isLoading){
	                        wtManager.isLoading = true;
	                        StartCoroutine(loadNeighborsIntersection(!Neighbor.Front.Loaded,!Neighbor.Rear.Loaded,!Neighbor.Left.Loaded,!Neighbor.Right.Loaded));
						}
					}
				}
			break;
			
			default:
				// An active straight tile fills a missing front or rear. An inactive one extends
				// only away from an active neighbor. For example, the player is on A, and A's
				// front is B: B sees its rear A as active and its own front empty, so B loads its
				// front, keeping the road two tiles ahead.
				if(activeTile) {
                    if (!Neighbor.Front.Loaded || !Neighbor.Rear.Loaded) {
                        if (!wtManager.isLoading) {
                            wtManager.isLoading = true;
                            StartCoroutine(loadNeighborsStraight((Neighbor.Front.Loaded == null), (Neighbor.Rear.Loaded == null)));
                        }
                    }
				} else{
					if (Neighbor.Rear.Loaded && Neighbor.Rear.Loaded.activeTile && !Neighbor.Front.Loaded && !wtManager.isLoading) {
                        wtManager.isLoading = true;
                        StartCoroutine(loadNeighborsStraight(true, false));
                    } else if (Neighbor.Front.Loaded && Neighbor.Front.Loaded.activeTile && !Neighbor.Rear.Loaded && !wtManager.isLoading) {
                        wtManager.isLoading = true;
                        StartCoroutine(loadNeighborsStraight(false, true));
                    }
				}
			break;
		}
	}
    /// <summary>
    /// Example: player at (0,10,0) and center at (30,0,40) gives pDist 50, which is not active
    /// because the test is strictly below 50.
    /// </summary>
    void updateDynamicEssentials( ) {

		pPos = gp.pTrans.position;
        pDist = Vector2.Distance(new Vector2(pPos.x,pPos.z),new Vector2(fixedPos.x,fixedPos.z));
        pVelo = gp.pKmh;
        inFront = (Vector3.Dot ((fixedPos - pPos).normalized, gp.pTrans.forward) > 0);//true = before.
        activeTile = pDist < 50f;
    }
    void doOnActive( ) {
        // Car and parking requests are made only while the traffic controller reports
        // requestReady.
        if (wtc.requestReady) {
            // Below 40 km/h a car is requested every ready frame at any distance, and a second
            // request can follow if pDist is also in range.
            if (gp.pKmh < 40f)
                requestDynamicCar();
            if (requestCarRange.InsideIncl(pDist))
                requestDynamicCar();
            if (inFront && requestParkRange.InsideIncl(pDist))
                requestParkingCars();
        }
        // Comparing uniqueId means gp's current-tile fields are written once on entering the tile,
        // not every frame.
        if (activeTile && gp.tileId != uniqueId) {
            gp.currentTile = this;
            gp.tileId = uniqueId;
            gp.tileLanes = LaneCount;
        }
    }
	/// <summary>
	/// Used to render only slots in used.
	/// </summary>
	void setLightmapRegister(bool Register){
		if(Register){
			for(int i=0,len=LightMapIndices.Length;i<len;i++)
				wtManager.LightMapSlot[LightMapIndices[i]].Usage++;
		}
		else{
			for(int i=0,len=LightMapIndices.Length;i<len;i++)
				wtManager.LightMapSlot[LightMapIndices[i]].Usage--;
		}
		wtManager.recheck = true;
	}
    public void requestDynamicCar( ) {
		if (canSpawnCars) {
			// Random.Range with ints excludes the max, so any index in the list can be picked. An
			// empty list with canSpawnCars set would index out of range.
			Transform randomspawn = AllSpawnPoints[Random.Range(0,AllSpawnPoints.Count)];
			wtc.requestCarSpawn(randomspawn.position, randomspawn.rotation, randomspawn.forward);
		}
    }
    public void requestParkingCars( ) {
        // Example: total 10 with active counts 4+2+4 gives Allowed false until one side drops
        // below its total.
        Parking.Allowed = Parking.activeLeft + Parking.activeRight + Parking.activeIntersection < Parking.total && wpc.Actives < 20;//unlocks request when active cars go down	
        if(Parking.Allowed)
            parkNow(false);
    }
    /// <summary>
    /// Sends at most one request per side whose active count is below its total. The two boolean
    /// arguments tell the request apart as left, right or intersection.
    /// </summary>
    void parkNow( bool ignoreProgress ) {
        if (Parking.TotalLeft > Parking.activeLeft)
            wpc.requestParkingCar(this, Parking.Left, true, false, ignoreProgress);
        if (Parking.TotalRight > Parking.activeRight)
            wpc.requestParkingCar(this, Parking.Right, false, false, ignoreProgress);
        if (Parking.TotalIntersection > Parking.activeIntersection)
            wpc.requestParkingCar(this, Parking.Intersection, false, true, ignoreProgress);
    }

    bool neighborIsActive( ) {
        int active =
            (Neighbor.Front.Loaded && Neighbor.Front.Loaded.activeTile ? 1 : 0) +
            (Neighbor.Rear.Loaded && Neighbor.Rear.Loaded.activeTile ? 1 : 0) +
            (Neighbor.Left.Loaded && Neighbor.Left.Loaded.activeTile ? 1 : 0) +
            (Neighbor.Right.Loaded && Neighbor.Right.Loaded.activeTile ? 1 : 0);
        // True when any of the four loaded neighbors has the player within 50 units.
        return active > 0;
    }
    bool directionOk( float srcEulerAngle, float destEulerAngle, float min, float max ) {
        // DeltaAngle gives the signed shortest difference in degrees. Example: source 350 and
        // destination 10 gives 20, which passes for min 0 and max 30 because both bounds are
        // exclusive.
        float diff = Mathf.DeltaAngle(srcEulerAngle, destEulerAngle);
        return diff > min && diff < max;
    }
	
	/// <summary>
	/// Static updates
	/// </summary>
	void updateStaticEssentials( ) {
		pPos = gp.pTrans.position;
        // This is the spawn point's distance to its own fixed point, not a measurement from this
        // tile's center.
        pDist = tsp.distance;
        pVelo = gp.pKmh;
        inFront = Vector3.Dot ((fixedPos - pPos).normalized, gp.pTrans.forward) > 0;//true = before.
        activeTile = pDist < 50f;
	}
	/// <summary>
	/// Must be paired with staticRemove, which undoes the lightmap count and bumps the same
	/// updateNeighbors counter.
	/// </summary>
	public void staticStartUp(){
		setLightmapRegister(true);
		name = uniqueId.ToString();
		wtManager.updateNeighbors++;
		staticStartedUp = true;
	}
	public void staticRemove(){
		setLightmapRegister(false);
		wtManager.updateNeighbors++;
		Destroy(gameObject);
	}
	/// <summary>
	/// Detects the static neighbors.
	/// </summary>
	public void autoDetectStaticNeighbors(){
		switch(type){
			case TileType.Intersection:
				RaycastHit f;
				if(!Neighbor.Front.Loaded)
				if(Physics.Raycast(fixedPos + Vector3.forward * 60 + Vector3.up * 5, Vector3.down * 30, out f, 30) && f.collider.transform.parent && f.collider.transform.parent.GetComponent<TileProperties>()){
					Neighbor.Front.Loaded = f.collider.transform.parent.GetComponent<TileProperties>();
				}
				RaycastHit r;
				if(!Neighbor.Rear.Loaded)
				if(Physics.Raycast(fixedPos + Vector3.back * 60 + Vector3.up * 5, Vector3.down * 30, out r, 30) && r.collider.transform.parent && r.collider.transform.parent.GetComponent<TileProperties>()){
					Neighbor.Rear.Loaded = r.collider.transform.parent.GetComponent<TileProperties>();
				}
				RaycastHit l;
				if(!Neighbor.Left.Loaded)
				if(Physics.Raycast(fixedPos + Vector3.left * 60 + Vector3.up * 5, Vector3.down * 30, out l, 30) && l.collider.transform.parent && l.collider.transform.parent.GetComponent<TileProperties>()){
					Neighbor.Left.Loaded = l.collider.transform.parent.GetComponent<TileProperties>();
				}
				RaycastHit ri;
				if(!Neighbor.Right.Loaded)
				if(Physics.Raycast(fixedPos + Vector3.right * 60 + Vector3.up * 5, Vector3.down * 30, out ri, 30) && ri.collider.transform.parent && ri.collider.transform.parent.GetComponent<TileProperties>()){
					Neighbor.Right.Loaded = ri.collider.transform.parent.GetComponent<TileProperties>();
				}
			break;
			
			default:
				if(IsVertical){
					RaycastHit outer;
					if(!Neighbor.Front.Loaded )
					if(Physics.Raycast(fixedPos + Vector3.forward * 60 + Vector3.up * 5, Vector3.down * 30, out outer, 30) && outer.collider.transform.parent && outer.collider.transform.parent.GetComponent<TileProperties>()){
						Neighbor.Front.Loaded = outer.collider.transform.parent.GetComponent<TileProperties>();
					}
					RaycastHit inner;
					if(!Neighbor.Rear.Loaded)
					if(Physics.Raycast(fixedPos + Vector3.back * 60 + Vector3.up * 5, Vector3.down * 30, out inner, 30) && inner.collider.transform.parent && inner.collider.transform.parent.GetComponent<TileProperties>()){
						Neighbor.Rear.Loaded = inner.collider.transform.parent.GetComponent<TileProperties>();
					}
				}else{
					RaycastHit outer;
					if(!Neighbor.Rear.Loaded)
					if(Physics.Raycast(fixedPos + Vector3.left * 60 + Vector3.up * 5, Vector3.down * 30, out outer, 30) && outer.collider.transform.parent && outer.collider.transform.parent.GetComponent<TileProperties>()){
						Neighbor.Rear.Loaded = outer.collider.transform.parent.GetComponent<TileProperties>();
					}
					RaycastHit inner;
					if(!Neighbor.Front.Loaded)
					if(Physics.Raycast(fixedPos + Vector3.right * 60 + Vector3.up * 5, Vector3.down * 30, out inner, 30) && inner.collider.transform.parent && inner.collider.transform.parent.GetComponent<TileProperties>()){
						Neighbor.Front.Loaded = inner.collider.transform.parent.GetComponent<TileProperties>();
					}
				}
			break;
		}
	}
	/// <summary>
	/// Spawn up neighbors
	/// </summary>
    IEnumerator loadNeighborsStraight(bool front, bool rear) {
		yield return new WaitForEndOfFrame();
		
		if(front){
			int rnd = chance(Neighbor.Front.Companions);
			int sourceIndex = Neighbor.Front.Companions[rnd].callerIndex >= 0 ?
                Neighbor.Front.Companions[rnd].callerIndex : gSys.TileNameToSourceId(Neighbor.Front.Companions[rnd].PrefabName);
            // An unresolved index is retried by name once per frame, with a warning, until it
            // becomes non-negative.
            while( sourceIndex < 0 ) {
                sourceIndex = gSys.TileNameToSourceId(Neighbor.Front.Companions[rnd].PrefabName);
                Debug.LogWarning("[TileProperties]: Warning \'sourceIndex\' wrong at this frame!");
                yield return new WaitForEndOfFrame();
            }

            // Example: Origine at (100,0,0) places an intersection at (150,0,-50), so its center
            // sits 50 units off the origin point.
            Vector3 position = !IsVertical && Neighbor.Front.Companions[rnd].type == TileType.Intersection ?//lock intersection center.
                Neighbor.Front.Origine.position + -(Vector3.forward * 50) + Vector3.right * 50 : Neighbor.Front.Origine.position;
			
			GameObject tileInstance = (GameObject)Instantiate( wtManager.TileSources[sourceIndex], position, InheritsDirection ? Neighbor.Front.Origine.rotation : Quaternion.identity);
			TileProperties loadedTile = tileInstance.GetComponent<TileProperties>();
			yield return new WaitForEndOfFrame();
			loadedTile.name = loadedTile.uniqueId.ToString();
			
			// The new intersection's Left side faces a horizontal tile's front. Otherwise the new
			// tile's Rear points back here.
			if(!IsVertical && Neighbor.Front.Companions[rnd].type == TileType.Intersection){
				loadedTile.Neighbor.Left.Loaded = this;
			}else{
				loadedTile.Neighbor.Rear.Loaded = this;
			}

			Neighbor.Front.Loaded = loadedTile;
				
		}
		// Yielding between sides spreads the two instantiations over separate frames.
		yield return new WaitForEndOfFrame();
		
        if (rear) {
			
			int rnd = chance(Neighbor.Rear.Companions);
			int sourceIndex = Neighbor.Rear.Companions[rnd].callerIndex >= 0 ?
                Neighbor.Rear.Companions[rnd].callerIndex : gSys.TileNameToSourceId(Neighbor.Rear.Companions[rnd].PrefabName);
            while( sourceIndex < 0 ) {
                sourceIndex = gSys.TileNameToSourceId(Neighbor.Rear.Companions[rnd].PrefabName);
                Debug.LogWarning("[TileProperties]: Warning \'sourceIndex\' wrong at this frame!");
                yield return new WaitForEndOfFrame();
            }

            Vector3 position = !IsVertical && Neighbor.Rear.Companions[rnd].type == TileType.Intersection ?//lock intersection center.
                Neighbor.Rear.Origine.position + -(Vector3.forward * 50)  + Vector3.right * 50 : Neighbor.Rear.Origine.position;

			GameObject tileInstance = (GameObject)Instantiate( wtManager.TileSources[sourceIndex], position, InheritsDirection ? Neighbor.Rear.Origine.rotation : Quaternion.identity);
			TileProperties loadedTile = tileInstance.GetComponent<TileProperties>();
			yield return new WaitForEndOfFrame();
			
			loadedTile.name = loadedTile.uniqueId.ToString();
			
			// This mirrors the front case: an intersection links back through Right, and any other
			// tile through Front.
			if(!IsVertical && Neighbor.Rear.Companions[rnd].type == TileType.Intersection){
				loadedTile.Neighbor.Right.Loaded = this;
			}else{
				loadedTile.Neighbor.Front.Loaded = this;
			}

			Neighbor.Rear.Loaded = loadedTile;
        }
		yield return new WaitForEndOfFrame();
        // Releases the shared flag taken by dynamicProcessing, letting another tile start a load.
        wtManager.isLoading = false;
    }
	/// <summary>
	///	Spawn side neighbors
	/// </summary>
    IEnumerator loadNeighborsIntersection(bool front, bool rear, bool left, bool right) {
		
        yield return new WaitForEndOfFrame();
		
		if(front){
			int rnd = chance(Neighbor.Front.Companions);
			int sourceIndex = Neighbor.Front.Companions[rnd].callerIndex >= 0 ?
                Neighbor.Front.Companions[rnd].callerIndex : gSys.TileNameToSourceId(Neighbor.Front.Companions[rnd].PrefabName);
            while( sourceIndex < 0 ) {
                sourceIndex = gSys.TileNameToSourceId(Neighbor.Front.Companions[rnd].PrefabName);
                Debug.LogWarning("[TileProperties]: Warning \'sourceIndex\' wrong at this frame!");
                yield return new WaitForEndOfFrame();
            }

			GameObject tileInstance = (GameObject)Instantiate( wtManager.TileSources[sourceIndex], Neighbor.Front.Origine.position, InheritsDirection ? Neighbor.Front.Origine.rotation : Quaternion.identity);
			TileProperties loadedTile = tileInstance.GetComponent<TileProperties>();
			yield return new WaitForEndOfFrame();
			loadedTile.name = loadedTile.uniqueId.ToString();
			loadedTile.Neighbor.Rear.Loaded = this;
			Neighbor.Front.Loaded = loadedTile;
		}
		yield return new WaitForEndOfFrame();
		
		if(rear){
			
			int rnd = chance(Neighbor.Rear.Companions);
			int sourceIndex = Neighbor.Rear.Companions[rnd].callerIndex >= 0 ?
                Neighbor.Rear.Companions[rnd].callerIndex : gSys.TileNameToSourceId(Neighbor.Rear.Companions[rnd].PrefabName);
            while( sourceIndex < 0 ) {
                sourceIndex = gSys.TileNameToSourceId(Neighbor.Rear.Companions[rnd].PrefabName);
                Debug.LogWarning("[TileProperties]: Warning \'sourceIndex\' wrong at this frame!");
                yield return new WaitForEndOfFrame();
            }
			
			GameObject tileInstance = (GameObject)Instantiate(wtManager.TileSources[sourceIndex], Neighbor.Rear.Origine.position, InheritsDirection ? Neighbor.Rear.Origine.rotation : Quaternion.identity);
			TileProperties loadedTile = tileInstance.GetComponent<TileProperties>();
			yield return new WaitForEndOfFrame();
			loadedTile.name = loadedTile.uniqueId.ToString();
			loadedTile.Neighbor.Front.Loaded = this;
			Neighbor.Rear.Loaded = loadedTile;
		}
		yield return new WaitForEndOfFrame();
		
		if(left){
			
			int rnd = chance(Neighbor.Left.Companions);
			int sourceIndex = Neighbor.Left.Companions[rnd].callerIndex >= 0 ?
                Neighbor.Left.Companions[rnd].callerIndex : gSys.TileNameToSourceId(Neighbor.Left.Companions[rnd].PrefabName);
            while( sourceIndex < 0 ) {
                sourceIndex = gSys.TileNameToSourceId(Neighbor.Left.Companions[rnd].PrefabName);
                Debug.LogWarning("[TileProperties]: Warning \'sourceIndex\' wrong at this frame!");
                yield return new WaitForEndOfFrame();
            }

			GameObject tileInstance = (GameObject)Instantiate(wtManager.TileSources[sourceIndex], Neighbor.Left.Origine.position, InheritsDirection ? Neighbor.Left.Origine.rotation : Quaternion.identity);
			TileProperties loadedTile = tileInstance.GetComponent<TileProperties>();
			yield return new WaitForEndOfFrame();
			loadedTile.name = loadedTile.uniqueId.ToString();
			loadedTile.Neighbor.Front.Loaded = this;
			Neighbor.Left.Loaded = loadedTile;
			
		}
		yield return new WaitForEndOfFrame();
		
		if(right){
			
			int rnd = chance(Neighbor.Right.Companions);
			int sourceIndex = Neighbor.Right.Companions[rnd].callerIndex >= 0 ?
                Neighbor.Right.Companions[rnd].callerIndex : gSys.TileNameToSourceId(Neighbor.Right.Companions[rnd].PrefabName);
            while( sourceIndex < 0 ) {
                sourceIndex = gSys.TileNameToSourceId(Neighbor.Right.Companions[rnd].PrefabName);
                Debug.LogWarning("[TileProperties]: Warning \'sourceIndex\' wrong at this frame!");
                yield return new WaitForEndOfFrame();
            }

			GameObject tileInstance = (GameObject)Instantiate(wtManager.TileSources[sourceIndex], Neighbor.Right.Origine.position, InheritsDirection ? Neighbor.Right.Origine.rotation : Quaternion.identity);
			TileProperties loadedTile = tileInstance.GetComponent<TileProperties>();
			yield return new WaitForEndOfFrame();
			loadedTile.name = loadedTile.uniqueId.ToString();
			loadedTile.Neighbor.Rear.Loaded = this;
			Neighbor.Right.Loaded = loadedTile;
		}
		yield return new WaitForEndOfFrame();
        wtManager.isLoading = false;
    }
	
	/// <summary>
	/// In case of multiple spawninables, for example:
	/// 2 or more tiles are spawnable in the same direction, it will randomly choose the one.
	/// </summary>
	int chance(stringAndRange[] elements){
		if(elements.Length > 1){
			int value = Random.Range(0,1000);
			int result = 0;
			for(int i=0;i<elements.Length;i++){
				if(value >= elements[i].chanceOfThousand.x && value < elements[i].chanceOfThousand.y)
					result = i;
			}
			return result;
		}else
			return 0;
	}
	#endregion
	
	#region Classes	
	/// <summary>
	/// Loaded is null until a neighbor is loaded or detected. Because Unity overloads the null
	/// test, a destroyed neighbor reads as empty again, so its slot can be reloaded.
	/// </summary>
	[System.Serializable] 
	public class NeighborProperties
	{
		public Transform Origine;
		public stringAndRange[] Companions;
		public TileProperties Loaded;
	}
	[System.Serializable]
	public class Neighbors
	{
		public string ThemeName;
		public NeighborProperties Front;
		public NeighborProperties Rear;
		public NeighborProperties Left;
		public NeighborProperties Right;
	}
	[System.Serializable]
	public class ParkingPointProps
	{
		public int total;
		public int activeLeft;
		public int activeRight;
		public int activeIntersection;
        public bool Allowed = true;
		
		public int TotalLeft = 2;
		public int TotalRight = 2;
		public int TotalIntersection = 6;
		public Transform[] Left;
		public Transform[] Right;
		public Transform[] Intersection;
	}
	#endregion
}
