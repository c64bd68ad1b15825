/*
 * Holds one race's state as a scene singleton: speed, lives, side-hit charge, distance, coins,
 * bills and the play and pause flags, plus starter values that resets copy back. Init starts a
 * race. StartSideHitCounter runs a coroutine that counts two timers down during unpaused play,
 * gives speed back when the slow timer ends, and stops the follower enemy when it exits. Pause and
 * Resume freeze and restore every controller's animation, ScoreAdd turns score into distance
 * through multipliers, and Reset clears controllers, patterns and all coroutines started here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameAttribute : MonoBehaviour {
	public static GameAttribute gameAttribute;

	/// <summary>
	/// ResetAttributes copies these starter values into the current fields declared below, which
	/// change during a race.
	/// </summary>
	public float starterSpeed = 5.0f;
	public float starterLife = 1.0f;
	public float starterSideHit = 1.0f;
	public float sideHitMax = 2.0f;
	public float starterSideHitCounterReset = 20.0f;
	public float starterSideHitCounterSlow = 5.0f;

	public float speed = 5.0f; // Velocidad actual
	[HideInInspector] public float life = 3.0f; // Vidas actuales
	[HideInInspector] public float sideHit = 2.0f; // Unidades actuales que puedo golpear de lado
	[HideInInspector] public float sideHitCounterReset = 20.0f;
	[HideInInspector] public float sideHitCounterSlow = 5.0f;

	/// <summary>
	/// Set in Start to half of starterSideHitCounterReset, so 20 gives 10. It is the reset timer
	/// for a race's first counter and is also read by StarterFirstSideHitDone.
	/// </summary>
	[HideInInspector] public float starterFirstSideHitCounterReset;
	[HideInInspector] public float distance; // Distancia recorrida
	[HideInInspector] public int coin; // Monedas recogidas
	[HideInInspector] public int bill; // Billetes recogidos
	[HideInInspector] public bool isPlaying; // Se puede estar jugando y no estar en pausa, no estar en pausa no significa que estas jugando
	[HideInInspector] public bool pause; // Juego en pausa
	[HideInInspector] public bool suspended; // Juego suspendido, al destruirse la escena se usa
	[HideInInspector] public bool ageless; // Sin daño
	[HideInInspector] public bool deleyDetect; // Retraso en la detección
	[HideInInspector] public float multiplyValue = 2; // Multiplicador
	[HideInInspector] public int saveMeCount; // Conteliza la cantidad de veces que se usó saveMe
	[HideInInspector] public bool firstTimeHitCounter; // Primera vez que se activa el hit counter
	/// <summary>
	/// Set once the counter coroutine has added its restoreSpeed, so that speed is given back only
	/// once per counter run.
	/// </summary>
	private bool speedRestored; // Indica si el hit counter ya se recupero

	public static GameAttribute Instance { // Singleton
		get {
			// Falls back to the GameSingleton object when Awake has not yet run on this component.
			if (gameAttribute == null) {
				gameAttribute = GameObject.Find("GameSingleton").GetComponent<GameAttribute>();
			}
			return gameAttribute;
		}
	}

	// Default
	void Awake () {
		gameAttribute = this;
	}

	void Start() {
		starterFirstSideHitCounterReset = starterSideHitCounterReset / 2;
	}
	
	public void Init() {
		// Missions, the GUI and the pattern counters are prepared before attributes are reset. The
		// first side-hit counter starts last, when life and the timers already hold their starter
		// values.
		Missions.instance.SetMissionGroupRace(Missions.instance.GetMissionGroup());
		GUIController.instance.UpdateInfoMissions(false);
		PatternSystem.instance.ResetCounters();
		ResetAttributes();
		StartSideHitCounter(0, true);
	}

	public void ActiveShakeCamera() {
		CameraFollow.instace.ActiveShake();
	}

	public void StartSideHitCounter(float restoreSpeed, bool firstTime) {
		firstTimeHitCounter = firstTime;
		// The follower's run is started on this component, so Reset's StopAllCoroutines ends it
		// too.
		StartCoroutine (GameController.Instance.GetEnemyFollowController ().Run ());
		// In the tutorial, the reset timer takes what is left of the slow timer, read before that
		// timer is restored below. Right after ResetAttributes that is starterSideHitCounterSlow,
		// which is 5 by default.
		if (GameController.Instance.IsDoingTutorial()) {
			sideHitCounterReset = sideHitCounterSlow; 
		} else if (firstTime) {
			sideHitCounterReset = starterFirstSideHitCounterReset;
		} else {
			sideHitCounterReset = starterSideHitCounterReset;
		}
		sideHitCounterSlow = starterSideHitCounterSlow;
		StartCoroutine (UpdateSideHitCounter(restoreSpeed));
	}

	IEnumerator UpdateSideHitCounter(float restoreSpeed) {
		speedRestored = false;

		// The loop ends when both timers have run out, when no life is left, or when side hits are
		// back at the maximum.
		while ((sideHitCounterReset > 0 || sideHitCounterSlow > 0) && life > 0 && SideHitRestored() == false) {
			// Timers tick only while playing and unpaused, so time spent paused does not count.
			if (!gameAttribute.pause && gameAttribute.isPlaying) {
				sideHitCounterReset -= Time.deltaTime;
				sideHitCounterSlow -= Time.deltaTime;
			}
			
			// Example: with restoreSpeed 2 and a slow timer of 5, speed rises by 2 after 5 seconds
			// of play, while the reset timer may keep running.
			if (!speedRestored && sideHitCounterSlow <= 0) {
				speed += restoreSpeed;
				speedRestored = true;
			}

			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate ();
			} else {
				yield return null;
			}
		}

		// Paro el contador del GameEnemyFollow
		GameController.Instance.GetEnemyFollowController ().Stop ();
		
		// Restore
		if (SideHitRestored () && !speedRestored) {
			// This runs when the loop ended because side hits were restored before the slow timer
			// ran out. A restoreSpeed of 0 leaves the speed unchanged either way.
			speed += restoreSpeed;
			speedRestored = true;
		}
	}

	// Public

	public void RestoreSideHit () {
		sideHit = sideHitMax;
	}
	
	public bool SideHitRestored() {
		// Exact equality holds after RestoreSideHit, which copies sideHitMax.
		return sideHit == sideHitMax;
	}

	public bool SideHitSpeedRestored() {
		return speedRestored;
	}

	public bool StarterFirstSideHitDone () {
		// True once the race time passes the shorter first-run reset timer, for example after 10
		// seconds with the default of 20.
		return GameController.Instance.raceTime > starterFirstSideHitCounterReset;
	}
	
	public delegate void PauseStateChangedEventHandler();
    public event PauseStateChangedEventHandler OnPauseStateChanged;
	
	public void Pause() {
		// Animation speed 0 freezes the player, the follower, each random enemy and the XL enemy.
		// Resume gives each one back its own GetAnimationSpeed value.
		GameController.Instance.GetPlayerController().Animation(0);
		GameController.Instance.GetPlayerController ().particles.PauseNitro ();
		GameController.Instance.GetEnemyFollowController().Animation(0);

		List<ControllerEnemyRandom> enemyRandomList = GameController.Instance.GetEnemyRandomController();
		foreach (ControllerEnemyRandom controllerEnemyRandom in enemyRandomList) {
			controllerEnemyRandom.Animation(0);
		}

		GameController.Instance.GetEnemyRandomControllerXL().Animation(0);
		SoundManager.Instance.PlayPauseMusic ();
		pause = true;
	}
	
	public void Resume() {
		GameController.Instance.GetPlayerController().Animation(GameController.Instance.GetPlayerController().GetAnimationSpeed ());
		GameController.Instance.GetPlayerController ().particles.ResumeNitro ();
		GameController.Instance.GetEnemyFollowController().Animation(GameController.Instance.GetEnemyFollowController().GetAnimationSpeed());
		List<ControllerEnemyRandom> enemyRandomList = GameController.Instance.GetEnemyRandomController();
		foreach (ControllerEnemyRandom controllerEnemyRandom in enemyRandomList) {
			controllerEnemyRandom.Animation(controllerEnemyRandom.GetAnimationSpeed ());
		}
		GameController.Instance.GetEnemyRandomControllerXL().Animation(GameController.Instance.GetEnemyRandomControllerXL().GetAnimationSpeed ());
		SoundManager.Instance.StopPauseMusic ();
		pause = false;
	}

	public void Reset() {
		PatternSystem.instance.ResetCounters ();
		ResetSceneElements ();
		if (CameraFollow.instace != null) {
			CameraFollow.instace.Reset();
		}
		ResetController ();
		if (GameController.Instance.GetPlayerController () != null) {
			GameController.Instance.GetPlayerController ().EndFullMultiply ();
		}
		// This also stops the side-hit counter and the follower run started in
		// StartSideHitCounter, so the counter's closing Stop call is skipped.
		StopAllCoroutines (); // Para que no quede el loop de mission waiting
	}

	/// <summary>
	/// Sets everything back for a fresh race, including distance, coins, bills and the save-me
	/// count, and marks the game as playing.
	/// </summary>
	public void ResetAttributes() {
		speed = starterSpeed;
		distance = 0;
		coin = 0;
		bill = 0;
		life = starterLife;
		saveMeCount = 0;
		sideHit = starterSideHit;
		sideHitCounterReset = starterSideHitCounterReset;
		sideHitCounterSlow = starterSideHitCounterSlow;
		pause = false;
		suspended = false;
		deleyDetect = false;
		ageless = false;
		isPlaying = true;
		Missions.instance.ResetMissionAttributes (); // Sin resetar la misión diaria
	}

	/// <summary>
	/// Revives the player within the same race. Life, side hits and flags go back to starter
	/// values, while speed, distance, coins and saveMeCount are kept. The counter restarts as a
	/// first run with no speed to give back.
	/// </summary>
	public void ResetAttributesSaveMe() {
		life = starterLife;
		sideHit = starterSideHit;
		StartSideHitCounter(0, true);
		pause = false;
		suspended = false;
		deleyDetect = false;
		ageless = false;
		isPlaying = true; //Esta en tru ya que es el resume
		PatternSystem.instance.ResetCountersSaveMe ();
	}

	public void ResetSceneElements() {
		PatternSystem.instance.Reseted ();
	}

	public void ResetController() {
		if (GameController.Instance.GetPlayerController () != null) {
			GameController.Instance.GetPlayerController().Reset();
			// Power-up timers are cleared after the player's own Reset, so no effect carries into
			// the next run.
			GameController.Instance.GetPlayerController().timeJump = 0.0f;
			GameController.Instance.GetPlayerController().timeMagnet = 0.0f;
			GameController.Instance.GetPlayerController().timeMultiply = 0.0f;
			GameController.Instance.GetPlayerController().timeSprint = 0.0f;
			GameController.Instance.GetPlayerController().timeImpulse = 0.0f;
			GameController.Instance.GetPlayerController().DisablePhysics();
			GameController.Instance.GetPlayerController().particles.DisableAll();
		}
		if (GameController.Instance.GetEnemyFollowController () != null) {
			GameController.Instance.GetEnemyFollowController().Reset();
			GameController.Instance.GetEnemyFollowController().DisablePhysics();
		}
		SoundManager.Instance.FadeOut("Nitro",0.5f);
	}

	// Default

	public float GetSpeedWithoutEffects() {
		// Example: starterSpeed 5 plus a total increase of 12, with speedMax 15, gives 15.
		float velocity = starterSpeed + GameController.Instance.GetSpeedTotalInc();
		if (velocity > GameController.Instance.speedMax) {
			velocity = GameController.Instance.speedMax;
		}
		return velocity;
	}
	
	public void ScoreAdd(float addScore, string text) { // Aumenta la distancia
		// Nothing is scored during the tutorial.
		if (!GameController.Instance.IsDoingTutorial()) {
			float multiply = Missions.instance.GetScoreMultiplyReward();

			if (GameController.Instance.GetPlayerController().IsMultiplyActive()) {
				// Multipliers stack. With a mission reward of 1.5 and the multiply power-up
				// active, 10 raw points become 10 times 1.5 times 2, which is 30.
				multiply *= multiplyValue;
			}

			if (GameController.Instance.GetPlayerController().IsFullMultiplyActive()) {
				multiply *= GameController.Instance.fullMultiplyValue;
			}

			// The scaled amount is appended to the caller's text, which becomes the floating
			// label.
			text = text + string.Empty + addScore * multiply;
			float totalToAdd = addScore * multiply;
			// An addition that would reach scoreMax is dropped whole, not capped, and then neither
			// the missions nor the floating text are updated.
			if (distance + totalToAdd < GameController.Instance.scoreMax) {
				distance += totalToAdd;
				Missions.instance.AddDistance(totalToAdd);
				GUIController.instance.TextAdd(text, false);
			}
		}
	}

	// Methods for GameTutorial
	public void SlowSpeedTutorial() {
		// Lowers speed by 0.5 but never below 0, so 5 becomes 4.5, while 0.5 or less becomes 0.
		float min = 0;
		float newSpeed = 0.5f;
		if ((speed - newSpeed) > min) {
			speed -= newSpeed;
		} else {
			speed = min;
		}
	}

	public void NormalSpeedTutorial() {
		// Sets speed back to starterSpeed, not to the speed from before SlowSpeedTutorial.
		speed = starterSpeed;
	}

}
