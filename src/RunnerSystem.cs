/*
 * Keeps lane items and scenery spawned a fixed distance ahead of the runner and returns them to
 * their pools once they fall behind. Init resets the state and starts two coroutines. One walks
 * pattern object lists from PatternManager and places each item at the pattern's start Z plus its
 * stored offset. The other lays randomly chosen backdrop pieces end to end, using each piece's
 * BackdropInfo size. Both compare their last placed Z with _curPosZ, which the caller keeps
 * current through UpdateCurPos. Every spawned transform goes into _onlineObjects, which Despawn
 * scans every two seconds and which a scene change rewrites with pieces from the new scene's pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class RunnerSystem : MonoBehaviour {

	//debug
	class DebugPatternInfo {
		/// <summary>
		/// Pattern name plus the Z span it was placed over; GetCurLaneName treats startPosZ as
		/// inclusive and endPosZ as exclusive.
		/// </summary>
		public string name;
		public float startPosZ;
		public float endPosZ;
		public DebugPatternInfo(string _name, float _start, float _end) {
			this.name = _name;
			this.startPosZ = _start;
			this.endPosZ = _end;
		}
	}
	
	/// <summary>
	/// Assigned in Start, so it stays null until this component's Start has run;
	/// GetLaneObjectFromPool reads it.
	/// </summary>
	public static RunnerSystem instance;

	/// <summary>
	/// Chooses which backdrop name list, option list and pool new pieces come from.
	/// </summary>
	public SceneType curSceneType;
	/// <summary>
	/// Holds the type before the last SetSceneType, so replaced pieces go back to the pool they
	/// were spawned from.
	/// </summary>
	private SceneType preSceneType;

	/// <summary>
	/// True while the lane coroutine is still filling the minAhead window, false once it has caught
	/// up.
	/// </summary>
	public bool isSpawning;

	public Vector3 floorStartPos = new Vector3(0,0,-4);

	/// <summary>
	/// Both coroutines keep placing until their last placed Z is at least this far beyond _curPosZ.
	/// </summary>
	public float minAhead = 64.0f;
	public float despawnTime = 2.0f;
	/// <summary>
	/// Distance behind the runner after which obstacle and power-up objects are despawned.
	/// </summary>
	public float despawnDistance = 30.0f;
	public float despawnCionDistance = 30.0f;
	public float dispawnOtherDistance = 30.0f;
	/// <summary>
	/// Distance behind the runner for every listed object that lacks the obstacle and power-up
	/// prefixes.
	/// </summary>
	public float backdropDespawnDistance = 50.0f;

	/// <summary>
	/// The first lane pattern starts at this Z, which leaves the opening stretch free of lane
	/// objects; GetCurLaneName also ignores positions up to it.
	/// </summary>
	public float bufferDistance = 30.0f;

	private PatternManager patternManager;
	// One generator for every pick, so picks made within the same clock tick still differ.
	private static System.Random random = new System.Random();

	// pos info
	private float _curPosZ;
	/// <summary>
	/// Start Z of the pattern being placed; it moves forward by the pattern size only after all of
	/// its entries are used.
	/// </summary>
	private float _lastLanePatternPosZ;
	/// <summary>
	/// Z of the last lane object placed; the ahead check uses this rather than the pattern end.
	/// </summary>
	private float _lastLaneObjectPosZ;

	/// <summary>
	/// A null list tells the loop to fetch a new pattern. The index persists across frames, so one
	/// pattern can be placed over several passes.
	/// </summary>
	private List<PatternSource.ObjectInfo> _curLaneObjectInfoList;
	private int _curLaneObjIdx;
	private int _curLaneCount;
	private float _curLanePsrcSize;

	/// <summary>
	/// Z at which the next backdrop piece begins.
	/// </summary>
	private float _lastBackdropPatternPosZ;

	/// <summary>
	/// Set by SetSceneType and cleared by the backdrop coroutine after it swaps the scenery, so the
	/// swap runs inside that loop.
	/// </summary>
	private bool replaceSceneTrigger;

	/// <summary>
	/// Each name list is built from the option list beside it, so index i refers to the same prefab
	/// in both; GetRandomBackdropFromPool relies on this.
	/// </summary>
	private List<PrefabPool> backdropPrefabPools_;
	private List<string> backdropSetA_;

	private List<PrefabPool> ht_backdropPools_;
	private List<string> ht_backdropSetA_;

	private List<PrefabPool> caihong_backdropPools_;
	private List<string> caihong_backdropSetA_;

	private Queue<DebugPatternInfo> _debugInfoQueue = new Queue<DebugPatternInfo>();
	/// <summary>
	/// All lane and backdrop transforms currently taken from pools. Despawn and the scene swap sort
	/// entries by name: those with obstacle or power-up prefixes, and the rest.
	/// </summary>
	private List<Transform> _onlineObjects;

	void Start() {
		instance = this;
	}

	/// <summary>
	/// Can be called again to restart a run. It first cancels the repeating Despawn and stops both
	/// coroutines so that no second copy runs. If PatternManager is not ready it logs an error and
	/// returns before starting anything.
	/// </summary>
	public void Init() {

		CancelInvoke();
		StopAllCoroutines();

		patternManager = PatternManager.instance;
		if (patternManager == null) {
			Debug.LogError("ObstaclePool and PatterManager must init before RunnerSystem init!");
			return;
		}
		
		_curLaneObjIdx = 0;
		_curLaneCount = 0;
		_curLanePsrcSize = 0;
		_curLaneObjectInfoList = null;

		if (_onlineObjects != null) {
			_onlineObjects.Clear();
		} else {
			_onlineObjects = new List<Transform>();
		}

		// pos info
		_curPosZ = floorStartPos.z;
		// With the defaults, the first pattern starts at 30 while the runner is at -4. The gap of
		// 34 is below minAhead (64), so lane spawning begins at once.
		_lastLanePatternPosZ = bufferDistance;
		_lastLaneObjectPosZ = bufferDistance;
		StartCoroutine(SpawnLaneObjects());

		
		// backdrop
		InitBackdropSet();
		InitHutongBackdropSet();
		InitCaihongBackdropSet();
		// Scenery starts at the floor start rather than the buffer, so it covers the track from
		// the first frame.
		_lastBackdropPatternPosZ = floorStartPos.z;
		StartCoroutine(SpawnBackdropObjects());
		
		// despawn
		InvokeRepeating("Despawn", 2.0f, 2.0f);		

		// StartCoroutine runs the backdrop loop up to its first yield, so the opening pieces are
		// already placed under the previous scene type. The trigger makes the next pass replace
		// them with reward pieces.
		if (GameAttribute.instance.isRewardScene) {
			SetSceneType(SceneType.tReward);
		}
	}

	/// <summary>
	/// Only records the change; the backdrop coroutine performs the swap on its next pass.
	/// </summary>
	public void SetSceneType(SceneType type) {
		preSceneType = curSceneType;
		curSceneType = type;
		replaceSceneTrigger = true;
	}
	
	/*==============================================================*/
	public void UpdateCurPos(float posZ) {
		_curPosZ = posZ;
	}

	/// <summary>
	/// Places at most one lane object per frame and yields after each one. It stops partway through
	/// a pattern once far enough ahead and resumes from the saved index later.
	/// </summary>
	private IEnumerator SpawnLaneObjects() {
		while(true) {
			if (_lastLaneObjectPosZ - _curPosZ < minAhead) {
				isSpawning = true;
				
				//get pattern file
				if (_curLaneObjectInfoList == null) {
					PatternSource pattern = patternManager.GetNextLanePatterSource();
					// Leaving the loop ends the coroutine; lane spawning resumes only after Init
					// is called again.
					if (pattern == null) {
						break;
					}
					_curLaneObjectInfoList = pattern.objectInfoList;
					_curLaneObjIdx = 0;					
					_curLaneCount = _curLaneObjectInfoList.Count;
					_curLanePsrcSize = pattern.size;

					//debug info 
					_debugInfoQueue.Enqueue(new DebugPatternInfo(pattern.name, _lastLanePatternPosZ, _lastLanePatternPosZ + _curLanePsrcSize));
					//debug info
					
				}

				// Pattern positions are relative to the pattern start; for example, a start of 94
				// and an offset z of 12 place the object at 106.
				Vector3 startPos = new Vector3(0, 0, _lastLanePatternPosZ);
				while(_curLaneObjIdx < _curLaneCount) {
					PatternSource.ObjectInfo objInfo = _curLaneObjectInfoList[_curLaneObjIdx];
					// Floor entries are consumed without spawning anything, but each one still
					// costs a frame.
					if (objInfo.type.Equals(StringConstUtil.FloorName)) {
						//floor 不用加入到对象池
						_curLaneObjIdx++;
						yield return 0;
						continue;
					} else {
						//直接使用对象池对象					
						Transform trans = GetLaneObjectFromPool(objInfo.type);
						// A null result (unmatched type or an excluded power-up) is skipped, and
						// _lastLaneObjectPosZ stays where it was.
						if (trans != null) {
							trans.position = objInfo.position + startPos;
							trans.rotation = objInfo.rotation;
							trans.localScale = objInfo.localScale;
							
							if (objInfo.type.IndexOf(StringConstUtil.PowerupPrefix) >= 0) {
								var powerupObj = trans.GetComponent<PowerupObject>();
								if (powerupObj != null) {
									powerupObj.SetEffectPosition();
								}
							}

							_lastLaneObjectPosZ = trans.position.z;
							_onlineObjects.Add(trans);
						}
						
						_curLaneObjIdx++;
						if (_lastLaneObjectPosZ - _curPosZ >= minAhead) {
							break;
						}
					}
					yield return 0;
				}
				
				// For example, a pattern starting at 30 with size 60 moves the next pattern's
				// start to 90.
				if (_curLaneObjIdx >= _curLaneCount) {
					//clear pattern list
					_lastLanePatternPosZ += _curLanePsrcSize;
					_curLaneObjectInfoList = null;
				}

			} else {
				isSpawning = false;
				yield return 0;
			}
		}
	}
	

	/// <summary>
	/// While behind, it places pieces without yielding, so a whole gap is filled in one frame; once
	/// caught up it yields each frame. A pending scene swap is handled at the top of each pass,
	/// before new pieces are placed.
	/// </summary>
	private IEnumerator SpawnBackdropObjects() {
		while(true) {

			if (replaceSceneTrigger) {
				ReplaceOnlineBackdropWhenSceneChanged();
				replaceSceneTrigger = false;
			}

			if (_lastBackdropPatternPosZ - _curPosZ < minAhead) {

				//backdrop是列表保存，与obstacle等不同
				Transform trans = GetRandomBackdropFromPool();
				if (curSceneType == SceneType.tCity || curSceneType == SceneType.tReward) {
					trans.position = new Vector3(0, -0.08f, _lastBackdropPatternPosZ);
				}
				else if (curSceneType == SceneType.tHutong) {
					trans.position = new Vector3(0, 0.1f, _lastBackdropPatternPosZ);
				}
				
				BackdropInfo bdInfo = trans.GetComponent<BackdropInfo>();
				// For example, a piece placed at 0 with size 20 sets the next start to 20; every
				// backdrop prefab needs a BackdropInfo.
				_lastBackdropPatternPosZ += bdInfo.size;					
								
				_onlineObjects.Add(trans);
			} else {
				yield return 0;
			}
		}
	}


	/// <summary>
	/// Does nothing while paused or after game over. It collects matches first and removes them
	/// afterwards, so removal never shifts entries during the indexed scan.
	/// </summary>
	private void Despawn() {
		if (GameManager.instance.isPause || GameManager.instance.isGameOver) {
			return;
		}

		List<Transform> delList = new List<Transform>();
		List<Transform> backdropDelList = new List<Transform>();

		for (int i = 0, len = _onlineObjects.Count; i < len; i++) {
			Transform trans = _onlineObjects[i];
			float posZ = trans.position.z;
			if (trans.name.IndexOf(StringConstUtil.ObstaclePrefix) >= 0 || trans.name.IndexOf(StringConstUtil.PowerupPrefix) >= 0) {
				if (_curPosZ - posZ > despawnDistance) {
					delList.Add(trans);
				}
			} else {
				//是否是backdrop
				if (_curPosZ - posZ > backdropDespawnDistance) {
					backdropDelList.Add(trans);
				}
			}
		}
		

		for (int i = 0; i < delList.Count; i++) {
			Transform trans = delList[i];
			//despawn
			if (PoolManager.Pools[StringConstUtil.ObstaclePoolName].IsSpawned(trans)) {
				PoolManager.Pools[StringConstUtil.ObstaclePoolName].Despawn(trans);
			}
			if (PoolManager.Pools[StringConstUtil.CoinPoolName].IsSpawned(trans)) {
				PoolManager.Pools[StringConstUtil.CoinPoolName].Despawn(trans);
			}
			if (PoolManager.Pools[StringConstUtil.PowerupPoolName].IsSpawned(trans)) {
				PoolManager.Pools[StringConstUtil.PowerupPoolName].Despawn(trans);
			}
			
			_onlineObjects.Remove(trans);
		}		
		

		for (int i = 0; i < backdropDelList.Count; i++) {			
			Transform trans = backdropDelList[i];
			//despawn
			string poolName = GetPoolNameWithSceneType(curSceneType);
			if (PoolManager.Pools[poolName].IsSpawned(trans)) {
				PoolManager.Pools[poolName].Despawn(trans);
			}
			_onlineObjects.Remove(trans);
		}
	}


	//当地图切换时, 将未despawn的城市地图采用新地图替代
	private void ReplaceOnlineBackdropWhenSceneChanged() {
		List<Transform> delList = new List<Transform>();
		List<Transform> backdropDelList = new List<Transform>();
		
		for (int i = 0, len = _onlineObjects.Count; i < len; i++) {
			Transform trans = _onlineObjects[i];
			if (trans.name.IndexOf(StringConstUtil.ObstaclePrefix) >= 0 || trans.name.IndexOf(StringConstUtil.PowerupPrefix) >= 0) {
				continue;
			} else {
				backdropDelList.Add(trans);
			}
		}

		float shift = 0;
		for (int i = 0; i < backdropDelList.Count; i++) {			
			Transform trans = backdropDelList[i];
			BackdropInfo bdInfo = trans.GetComponent<BackdropInfo>();

			//替换
			Transform transNew = GetRandomBackdropFromPool();
			BackdropInfo newBdInfo = transNew.GetComponent<BackdropInfo>();

			transNew.position = new Vector3(0, curSceneType == SceneType.tHutong ? 0.1f : -0.08f, trans.position.z);
			_lastBackdropPatternPosZ -= (bdInfo.size - newBdInfo.size);
			if (i>0) {
				// Each new piece moves back by the size lost by the pieces before it: after old
				// sizes 20 and 30 replaced by 15, the third new piece sits 5 + 15 = 20 before the
				// old piece's Z.
				transNew.position = new Vector3(0, transNew.position.y, trans.position.z - shift);
			}
			shift += bdInfo.size - newBdInfo.size;
			// The new name has neither lane prefix, so Despawn still treats the piece as backdrop.
			transNew.name = "replaced"+i;

			_onlineObjects.Add(transNew);

			//despawn
			string poolName = GetPoolNameWithSceneType(preSceneType);
			if (PoolManager.Pools[poolName].IsSpawned(trans)) {
				PoolManager.Pools[poolName].Despawn(trans);
			}
			_onlineObjects.Remove(trans);
		}
	}

	/// <summary>
	/// Maps a pattern type to a pool by name. The coin name goes to the coin pool and the spawner
	/// name to a random power-up. Other power-up names go to the power-up pool, except two that
	/// yield null. Obstacle names go to the obstacle pool, and anything else yields null.
	/// </summary>
	private Transform GetLaneObjectFromPool(string name) {
		if (name.Equals(StringConstUtil.CoinName)) {
			return PoolManager.Pools[StringConstUtil.CoinPoolName].Spawn(name);
		} else if (name.Equals(StringConstUtil.SpawnerName)) {
			return GetRandomPowerup();
		} else if (name.IndexOf(StringConstUtil.PowerupPrefix) >= 0) {
			if (name.Equals(StringConstUtil.LvmaoziName) 
				|| name.Equals(StringConstUtil.DaliwanName)) {
				return null;
			} else {
				return PoolManager.Pools[StringConstUtil.PowerupPoolName].Spawn(name);
			}
		} else if (name.IndexOf(StringConstUtil.ObstaclePrefix) >= 0) {
			//针对tHutong的特殊处理
			if (name == "O_Liandian") {
					// In the hutong scene this obstacle spawns its hutong variant, which must
					// exist in the obstacle pool.
					if (Application.isPlaying && instance.curSceneType == SceneType.tHutong) {
						name = "O_Liandian_hutong";
					}
			}
			

			return PoolManager.Pools[StringConstUtil.ObstaclePoolName].Spawn(name);
		}
		return null;
	}
	
	//获取随机的道具
	private Transform GetRandomPowerup() {
		SpawnPool spawnPool = PoolManager.Pools[StringConstUtil.PowerupPoolName];
		if (spawnPool == null) {
			return null;
		}
		
		List<PrefabPool> perfabPoolList = spawnPool._perPrefabPoolOptions;
		int count = perfabPoolList.Count;
		if (count <= 0) { 
			return null;
		}
		int idx = random.Next(0, count);
		Transform prefeb = perfabPoolList[idx].prefab;
			
		return PoolManager.Pools[StringConstUtil.PowerupPoolName].Spawn(prefeb);
	}


	private void InitBackdropSet() {
		// Requires the pool to be registered already; the name list copies the option order.
		backdropPrefabPools_ = PoolManager.Pools[StringConstUtil.BackdropPoolName]._perPrefabPoolOptions;
		backdropSetA_ = new List<string>();
		for (int i = 0, len = backdropPrefabPools_.Count; i < len; i++) {
			backdropSetA_.Add(backdropPrefabPools_[i].prefab.name);
		}
	}

	private void InitHutongBackdropSet() {
		ht_backdropPools_ = PoolManager.Pools[StringConstUtil.ht_BackdropPoolName]._perPrefabPoolOptions;
		ht_backdropSetA_ = new List<string>();
		for (int i = 0, len = ht_backdropPools_.Count; i < len; i++) {
			ht_backdropSetA_.Add(ht_backdropPools_[i].prefab.name);
		}
	}

	private void InitCaihongBackdropSet() {
		caihong_backdropPools_ = PoolManager.Pools[StringConstUtil.caihong_BackdropPoolName]._perPrefabPoolOptions;
		caihong_backdropSetA_ = new List<string>();
		for (int i = 0, len = caihong_backdropPools_.Count; i < len; i++) {
			caihong_backdropSetA_.Add(caihong_backdropPools_[i].prefab.name);
		}
	}
	

	//暂时随机backdrop
	private Transform GetRandomBackdropFromPool() {
		List<string> curBackdropA;		
		switch (curSceneType) {
			case SceneType.tCity:
				curBackdropA = backdropSetA_;
				break;
			case SceneType.tHutong:
				curBackdropA = ht_backdropSetA_;
				break;
			case SceneType.tReward:
				curBackdropA = caihong_backdropSetA_;
				break;
			default:
				curBackdropA = backdropSetA_;
				break;
		}

		int idx = random.Next(0, curBackdropA.Count);

		Transform perfab;
		switch (curSceneType) {
			case SceneType.tCity:
				perfab = backdropPrefabPools_[idx].prefab;
				break;
			case SceneType.tHutong:
				perfab = ht_backdropPools_[idx].prefab;
				break;
			case SceneType.tReward:
				perfab = caihong_backdropPools_[idx].prefab;
				break;
			default:
				perfab =  backdropPrefabPools_[idx].prefab;
				break;
		}

		return PoolManager.Pools[GetPoolNameWithSceneType(curSceneType)].Spawn(perfab);
	}

	/// <summary>
	/// Unknown types fall back to the city pool, matching the defaults in
	/// GetRandomBackdropFromPool.
	/// </summary>
	private string GetPoolNameWithSceneType(SceneType type) {
		string poolName;
		switch (type) {
			case SceneType.tCity:
				poolName = StringConstUtil.BackdropPoolName;
				break;
			case SceneType.tHutong:
				poolName = StringConstUtil.ht_BackdropPoolName;
				break;
			case SceneType.tReward:
				poolName = StringConstUtil.caihong_BackdropPoolName;
				break;
			default:
				poolName = StringConstUtil.BackdropPoolName;
				break;
		}
		return poolName;
	}




	//test
	public string GetCurLaneName() {
		//不要在初始阶段计算
		if (_curPosZ > bufferDistance) {
			// Drops front entries until one contains _curPosZ. For example, with [30,90) and
			// [90,150) queued, Z = 100 drops the first and returns the second's name; if none
			// match, the result is null.
			while (_debugInfoQueue.Count > 0) {
				DebugPatternInfo info = _debugInfoQueue.Peek();
				if (_curPosZ >= info.startPosZ && _curPosZ < info.endPosZ) {
					return info.name;
				} else {
					_debugInfoQueue.Dequeue();
				}
			}
		}

		return null;
	}


	/// <summary>
	/// Stops both spawning coroutines, while the repeating Despawn keeps running, then despawns
	/// lane objects in a coroutine.
	/// </summary>
	public void Clear() {
		StopAllCoroutines();
		StartCoroutine(ClearOnlineObjs());
	}

	private IEnumerator ClearOnlineObjs() {
		// Checks each transform against all three lane pools, as Despawn does.
		for (int i = 0, len = _onlineObjects.Count; i < len; i++) {
			Transform trans = _onlineObjects[i];
			//despawn
			if (PoolManager.Pools[StringConstUtil.ObstaclePoolName].IsSpawned(trans)) {
				PoolManager.Pools[StringConstUtil.ObstaclePoolName].Despawn(trans);
			}
			if (PoolManager.Pools[StringConstUtil.CoinPoolName].IsSpawned(trans)) {
				PoolManager.Pools[StringConstUtil.CoinPoolName].Despawn(trans);
			}
			if (PoolManager.Pools[StringConstUtil.PowerupPoolName].IsSpawned(trans)) {
				PoolManager.Pools[StringConstUtil.PowerupPoolName].Despawn(trans);
			}
		}

		yield return new WaitForSeconds(0.01f);
	}


}
