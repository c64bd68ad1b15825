using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lays the road: Building blocks of blockLength along z from the save-me start, kept from
/// behindDistance behind the player to aheadDistance ahead, each filled with a pattern. A pattern is
/// a block's rows, left to right by lane, separated by spaces: '.' nothing, 'c' coin, 'o' any
/// obstacle, '0'-'9' that obstacle, 'r' a ramp, 'n' nitro, 'p' the timed pickup now due, 'v' the
/// vertical obstacle or coins now due. Prefabs are pooled, so all are made while loading.
/// </summary>
public class PatternSystem : MonoBehaviour {

	public static PatternSystem instance;

	public GameObject[] buildings;
	public GameObject[] crossBuildings;
	public GameObject[] obstacles;
	public GameObject[] ramps;
	public GameObject coin, nitro, magnet, multiply, jumpDouble, bill, magicBox, symbol, collect, verticalObstacle;

	[Space(10)]
	public float blockLength = 30f;
	public float aheadDistance = 150f;
	public float behindDistance = 30f;
	public float freeDistance = 30f;
	public int crossEvery = 6;
	public int poolSize = 4;
	public float[] verticalCoinsHeights = {0.5f, 1.5f, 2.5f};

	[Space(10)]
	public string[] patterns = {
		".c. .c. .c. ... o.o ...",
		"o.. o.. .c. .c. ..o ..o",
		"... .o. c.c c.c .o. ...",
		"... .r. ... ... c.c c.c",
		"..o p.. ... .o. ..c ..c",
		"... v.. ... o.. ... ..p",
		"ccc ... .oo ... ... r..",
	};
	public string[] tutorialPattern = {
		"... ... ... .0. ... ...",
		"... ... ... 0.. ... ...",
		"... ... ... 111 ... ...",
		"... ... ... .n. ... ...",
	};

	class Block{
		public Building building;
		public List<GameObject> items = new List<GameObject>();
	}

	Queue<Block> blocks = new Queue<Block>();
	List<GameObject> activeObstacles = new List<GameObject>();
	Dictionary<GameObject, Stack<GameObject>> free = new Dictionary<GameObject, Stack<GameObject>>();
	Dictionary<GameObject, Stack<GameObject>> home = new Dictionary<GameObject, Stack<GameObject>>();
	float[] lanes;
	float nextZ;
	int laid, tutorialRow, loadingPercent;
	bool tutorial, loadingComplete;

	void Awake(){
		instance = this;
	}

	void Start(){
		StartCoroutine(Load());
	}

	/// <summary>
	/// Makes every pool, one prefab a frame (coins ten times over), then lays the first road.
	/// </summary>
	IEnumerator Load(){
		GameController g = GameController.Instance;
		lanes = new float[]{g.GetLeftLaneX(), g.GetMiddleLaneX(), g.GetRightLaneX()};
		List<GameObject> all = new List<GameObject>(buildings);
		all.AddRange(crossBuildings);
		all.AddRange(obstacles);
		all.AddRange(ramps);
		all.AddRange(new GameObject[]{coin, nitro, magnet, multiply, jumpDouble, bill, magicBox, symbol, collect, verticalObstacle});
		for(int i = 0; i < all.Count; i++){
			if(all[i] != null){
				GameObject[] made = new GameObject[all[i] == coin ? poolSize * 10 : poolSize];
				for(int k = 0; k < made.Length; k++) made[k] = Take(all[i]);
				foreach(GameObject go in made) Give(go);
			}
			loadingPercent = (i + 1) * 100 / all.Count;
			yield return null;
		}
		ResetCounters();
		Reseted();
		loadingComplete = true;
	}

	void Update(){
		if(!loadingComplete) return;
		Controller p = GameController.Instance.GetPlayerController();
		float z = p != null ? p.transform.position.z : GameController.Instance.posStartSaveMe.z;
		while(nextZ < z + aheadDistance) Lay();
		while(blocks.Peek().building.transform.position.z + blockLength < z - behindDistance) Release(blocks.Dequeue());
	}

	public bool GetLoadingComplete(){
		return loadingComplete;
	}

	public int GetLoadingPercent(){
		return loadingPercent;
	}

	public List<GameObject> GetActiveObstacles(){
		return activeObstacles;
	}

	public void ResetCounters(){
		ResetCountersSaveMe();
		tutorial = GameController.Instance.IsDoingTutorial();
	}

	public void ResetCountersSaveMe(){
		laid = 0;
	}

	/// <summary>
	/// Takes the whole road back and lays it again from the save-me start, tutorial rows first.
	/// </summary>
	public void Reseted(){
		while(blocks.Count > 0) Release(blocks.Dequeue());
		tutorialRow = 0;
		float start = GameController.Instance.posStartSaveMe.z;
		nextZ = start - behindDistance;
		while(nextZ < start + aheadDistance) Lay();
	}

	public void TutorialDone(){
		tutorial = false;
	}

	/// <summary>
	/// Blocks before freeDistance past the start stay empty; every crossEvery-th block after them is
	/// a crossing, which carries only its own crossing items.
	/// </summary>
	void Lay(){
		bool empty = nextZ < GameController.Instance.posStartSaveMe.z + freeDistance;
		bool cross = !empty && !tutorial && crossBuildings.Length > 0 && ++laid % crossEvery == 0;
		Block bl = new Block();
		GameObject go = Take(Pick(cross ? crossBuildings : buildings));
		go.transform.position = new Vector3(0, 0, nextZ);
		bl.building = go.GetComponent<Building>();
		bl.building.Enable();
		foreach(Item it in bl.building.GetItems()) Register(it);
		string pattern = empty || cross ? null : !tutorial ? patterns[Random.Range(0, patterns.Length)]
			: tutorialRow < tutorialPattern.Length ? tutorialPattern[tutorialRow++] : null;
		if(pattern != null){
			string[] rows = pattern.Split(' ');
			for(int r = 0; r < rows.Length; r++){
				for(int l = 0; l < 3; l++) Place(rows[r][l], new Vector3(lanes[l], 0, nextZ + (r + 0.5f) * blockLength / rows.Length), bl);
			}
		}
		blocks.Enqueue(bl);
		nextZ += blockLength;
	}

	void Release(Block bl){
		foreach(GameObject go in bl.items){
			go.GetComponent<Item>().Disable();
			Give(go);
		}
		foreach(Item it in bl.building.GetItems()) it.Disable();
		bl.building.Disable();
		Give(bl.building.gameObject);
	}

	void Place(char ch, Vector3 pos, Block bl){
		GameController g = GameController.Instance;
		GameObject prefab = ch == 'c' ? coin : ch == 'o' ? Pick(obstacles) : ch == 'r' ? Pick(ramps) : ch == 'n' ? nitro
			: ch == 'p' ? Pickup() : char.IsDigit(ch) ? obstacles[ch - '0'] : null;
		// After verticalObstacleMoreTime the vertical obstacles come twice as often.
		if(ch == 'v'){
			if(g.raceTime > g.verticalObstacleIniTime && Due(ref g.verticalObstacleTime,
				g.raceTime > g.verticalObstacleMoreTime ? g.verticalObstacleMinTime / 2 : g.verticalObstacleMinTime, 100)){
				prefab = verticalObstacle;
			}
			else if(g.raceTime > g.verticalCoinsIniTime && Due(ref g.verticalCoinsTime, g.verticalCoinsMinTime, 100)){
				foreach(float h in verticalCoinsHeights) Put(coin, pos + Vector3.up * h, bl);
			}
		}
		if(prefab == null) return;
		Item it = Put(prefab, pos, bl);
		if(prefab == symbol) it.symbol = OpenSymbol();
	}

	/// <summary>
	/// The pickup due now, if any. Timers hold the race time of the last one laid: a timed power-up
	/// also waits powerupMinTime after any other, the rest pass their odds in percent.
	/// </summary>
	GameObject Pickup(){
		GameController g = GameController.Instance;
		if(g.raceTime - g.powerupTime >= g.powerupMinTime){
			GameObject p = Due(ref g.nitroTime, g.nitroMinTime, 100) ? nitro : Due(ref g.magnetTime, g.magnetMinTime, 100) ? magnet
				: Due(ref g.multTime, g.multMinTime, 100) ? multiply : Due(ref g.jumpTime, g.jumpMinTime, 100) ? jumpDouble : null;
			if(p != null){
				g.powerupTime = g.raceTime;
				return p;
			}
		}
		if(Due(ref g.billTime, g.billMinTime, g.billOdds)) return bill;
		if(Due(ref g.magicBoxTime, g.magicBoxMinTime, g.magicBoxOdds)) return magicBox;
		if(!CollectMission.instance.IsCollectMissionDone() && Due(ref g.collectTime, g.collectMinTime, g.collectOdds)) return collect;
		if(!DailyMission.instance.IsDailyMissionDone() && Due(ref g.missionSymbolTime, g.missionSymbolMinTime, 100)) return symbol;
		return null;
	}

	bool Due(ref float last, float minTime, float odds){
		float t = GameController.Instance.raceTime;
		if(t - last < minTime || Random.Range(0f, 100f) > odds) return false;
		last = t;
		return true;
	}

	/// <summary>
	/// A daily mission digit still to collect.
	/// </summary>
	string OpenSymbol(){
		DailyMission d = DailyMission.instance;
		string[] s = {d.GetSymbol1(), d.GetSymbol2(), d.GetSymbol3(), d.GetSymbol4()};
		string sym;
		do sym = s[Random.Range(0, 4)]; while(d.IsSymbolCompleted(sym));
		return sym;
	}

	/// <summary>
	/// The prefab's own position is kept as an offset from the slot, e.g. a coin's height.
	/// </summary>
	Item Put(GameObject prefab, Vector3 pos, Block bl){
		GameObject go = Take(prefab);
		go.transform.position = pos + prefab.transform.position;
		Item it = go.GetComponent<Item>();
		Register(it);
		bl.items.Add(go);
		return it;
	}

	void Register(Item it){
		it.Enable();
		if(it.typeItem >= Item.TypeItem.Obstacle) activeObstacles.Add(it.gameObject);
	}

	GameObject Pick(GameObject[] prefabs){
		return prefabs.Length > 0 ? prefabs[Random.Range(0, prefabs.Length)] : null;
	}

	GameObject Take(GameObject prefab){
		Stack<GameObject> pool;
		if(!free.TryGetValue(prefab, out pool)) free[prefab] = pool = new Stack<GameObject>();
		GameObject go = pool.Count > 0 ? pool.Pop() : Instantiate(prefab, Vector3.zero, prefab.transform.rotation) as GameObject;
		home[go] = pool;
		go.transform.rotation = prefab.transform.rotation;
		return go;
	}

	void Give(GameObject go){
		go.SetActive(false);
		home[go].Push(go);
	}
}
