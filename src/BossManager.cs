using UnityEngine;

// The boss state the race logs and waits on; this game has one level and no boss.
public class BossManager : MonoBehaviour {

	public static BossManager Instance;

	public bool BossIsOnScene = false;
	public int GameLevel = 1;

	public string LevelReachedLastGame {
		get { return "Level" + GameLevel; }
	}

	void Awake() {
		Instance = this;
	}
}
