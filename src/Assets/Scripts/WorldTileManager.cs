/*
 * Keeps the scene's lightmap slots matched to which themed lightmaps are in use. When recheck is
 * raised, Update runs reorganizeLightmaps, one run at a time. Each run loads needed but absent
 * textures from Resources into the matching LightmapSettings slot, then replaces loaded but unused
 * ones with emptyLm and unloads them. In dynamic mode, Awake registers tile prefab names in gSys
 * and resolves each neighbour companion's prefab name to an index. A positive updateNeighbors
 * makes every static spawn point regather its neighbours.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldTileManager : MonoBehaviour {

	[System.Serializable]
	public class LightSlotProps {

		/// <summary>
		/// A slot is required while Usage is above 0; this class only reads it.
		/// </summary>
		public int Usage = 0;
		public string Filename;
		[HideInInspector] public bool alreadyLoaded = false;		
		[HideInInspector] public bool isRequired = false;		
	}
	
	public bool AsStatic = true; // false = dynamic

	
	public string ThemeName;
	/// <summary>
	/// Slot i maps to LightmapSettings.lightmaps entry i, which scanConditions indexes directly, so
	/// that array needs at least as many entries as there are slots.
	/// </summary>
	public LightSlotProps[] LightMapSlot = new LightSlotProps[3];
	public GameObject[] TileSources;
	public Texture2D emptyLm;
	
	[HideInInspector] public bool recheck = true;
	[HideInInspector] public bool isLoading = false;
	[HideInInspector] public bool isStart = true;
	/// <summary>
	/// Any positive value triggers one regather pass over staticPoints, after which it is reset to
	/// 0.
	/// </summary>
	[HideInInspector] public int updateNeighbors = 0;
	[HideInInspector] public List<TileSpawnPoint> staticPoints;
	
	private bool inProgress = false;
	private bool gathering = false;
	private int loads = 0;
	private int unloads = 0;
	
	void Awake() {
		if (!AsStatic) {
			List<string> lst = new List<string>();
			foreach (GameObject go in TileSources) {
				lst.Add(go.name);
			}
			// The id list follows the order of TileSources and is stored before the loops below
			// resolve companion names through gSys.
			gSys.TileSourceIds = lst;
			
			foreach (GameObject go in TileSources) {
				TileProperties tp = go.GetComponent<TileProperties>();
				foreach (TileProperties.stringAndRange item in tp.Neighbor.Front.Companions) {
					item.callerIndex = gSys.TileNameToSourceId(item.PrefabName);
				}
				
				foreach (TileProperties.stringAndRange item in tp.Neighbor.Rear.Companions) {
					item.callerIndex = gSys.TileNameToSourceId(item.PrefabName);
				}
				
				foreach (TileProperties.stringAndRange item in tp.Neighbor.Left.Companions) {
					item.callerIndex = gSys.TileNameToSourceId(item.PrefabName);
				}
				
				foreach (TileProperties.stringAndRange item in tp.Neighbor.Right.Companions) {
					item.callerIndex = gSys.TileNameToSourceId(item.PrefabName);
				}
			}
		}
	}
	
	void Update () {
		// inProgress keeps runs from overlapping; the run itself clears both flags when it ends.
		if (recheck && !inProgress) {
			inProgress = true;
			StartCoroutine(reorganizeLightmaps());
		}
		
		if (updateNeighbors > 0) {
			
			foreach (TileSpawnPoint tsp in staticPoints) {
				tsp.regatherNeighbors();
			}
			updateNeighbors = 0;
		}
	}
	
	IEnumerator reorganizeLightmaps(){
		// The first run waits 0.5 s before scanning; later runs wait 0.1 s.
		if (isStart) {
			yield return new WaitForSeconds(0.5f);
			isStart = false;
		} else {
			yield return new WaitForSeconds(0.1f);
		}
		
		scanConditions();
		
		for (int i=0; i<LightMapSlot.Length; i++) {
			if (!LightMapSlot[i].alreadyLoaded && LightMapSlot[i].isRequired) {
				ResourceRequest request = Resources.LoadAsync("Lightmaps/"+ThemeName+"/"+LightMapSlot[i].Filename, typeof(Texture2D));
				// Yielding the request suspends the run until the asynchronous load completes.
				yield return request;
				// The array is read, changed and assigned back, because the new slot takes effect
				// only on assignment.
				LightmapData[] mapData = LightmapSettings.lightmaps;
				mapData[i] = new LightmapData();
				mapData[i].lightmapFar = request.asset as Texture2D;
				LightmapSettings.lightmaps = mapData;
				loads++;
			}
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// Rescanning after the pause picks up the newly loaded slots and any Usage changes made
		// while loading.
		scanConditions();
		
		for (int i=0; i<LightMapSlot.Length; i++) {
			if (LightMapSlot[i].alreadyLoaded && !LightMapSlot[i].isRequired) {
				LightmapData[] mapData = LightmapSettings.lightmaps;
				// The old texture is kept so it can be unloaded after its slot points at emptyLm.
				Texture2D old = mapData[i].lightmapFar;
				mapData[i] = new LightmapData();
				mapData[i].lightmapFar = emptyLm;
				LightmapSettings.lightmaps = mapData;
				unloads++;
				Resources.UnloadAsset(old);
			}
		}
		
		yield return new WaitForEndOfFrame();
		unloads = loads = 0;
		inProgress = recheck = false;
		

	}
	
	private void scanConditions() {
		for (int i=0; i<LightMapSlot.Length;i++) {
			LightMapSlot[i].isRequired = LightMapSlot[i].Usage > 0;
			// A slot counts as loaded when the current far lightmap's texture name equals its
			// Filename.
			LightMapSlot[i].alreadyLoaded = LightmapSettings.lightmaps[i].lightmapFar.name == LightMapSlot[i].Filename;
		}
	}
}
