/*
 * Runs one endless-runner race from its intro animation to game over, as a scene-wide singleton
 * that other components reach through Instance. Play drives the intro and then calls StartPlaying,
 * which runs TutorialInit and then InitGame; InitGame starts the UpdateGame coroutine, which each
 * frame adds score distance, raises speed, spawns random and XL enemies and drives the tutorial
 * arrows. SaveMe revives the player mid-race, while EndPlaying and ResetGame close a race and
 * reset timers, enemies and persisted counters. Tutorial progress lives in tutorialSteps,
 * tutorialStep and the inStep flags, and TutorialStepDone accepts only the next pending step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Start and Update also run in the editor, so the gameplay paths are gated by the gameplay flag,
/// which only StartPlaying sets in play mode.
/// </summary>
[ExecuteInEditMode]
public class GameController : MonoBehaviour
{
	/// <summary>
	/// Ordered tutorial steps: TutorialStepDone only accepts them in array order, and the array
	/// index is what tutorialStep counts.
	/// </summary>
	public TutorialStep[] tutorialSteps;
	/// <summary>
	/// Blink phase for the shield step: it rises by 0.08 per call while the hint is shown and falls
	/// by 0.2 while it is hidden.
	/// </summary>
	private float tutorialBlinkCont = 0f;
	public GameObject tutorialColliders;
	/// <summary>
	/// Set by BeginningStep1 and BeginningStep2; while tutorialStep is 1 or 2 and the matching flag
	/// is false, step completions are ignored and the hint is hidden.
	/// </summary>
	private bool inStep1 = false;
	private bool inStep2 = false;
	/// <summary>
	/// Police-hit total saved when the tutorial starts; during the tutorial, random enemies spawn
	/// only while the mission counter still equals it.
	/// </summary>
	private int policeHitsBeforeTutorialStart;
	/// <summary>
	/// Race time at which the last tutorial step completed, used to delay the next hint by 0.5 s
	/// and the enemy spawn by 1 s.
	/// </summary>
	private float tutorialStepDoneTime;
	/// <summary>
	/// Index of the next tutorial step; TutorialInit sets it to 9999999 when no tutorial runs, so
	/// every step-index comparison passes.
	/// </summary>
	[HideInInspector] public int tutorialStep;

	[Space(10)]
	public CameraFollow cameraFol;
	
	/// <summary>
	/// Counts time only while gameplay is true; difficultTime stops counting while a boss is on
	/// scene.
	/// </summary>
	[Space(10)][HideInInspector] public float raceTime;
	[HideInInspector] public float difficultTime;
	/// <summary>
	/// Distance the car must cover between speed increases; with the defaults, every 300 units adds
	/// 0.5 up to a cap of 20.
	/// </summary>
	public float speedAddEveryDistance = 300;
	public float speedAdd = 0.5f;
	public float speedMax = 20;
	public float speedLessSideHit = 2.7f;
	/// <summary>
	/// Number of speed increases applied this race, reset by EndPlaying.
	/// </summary>
	[HideInInspector] public int countAddSpeed;

	[Space(10)]
	public float nitroTimeFactor = 1;
	public float magnetTimeFactor = 1;
	public float multScoreTimeFactor = 1;

	[Space(10)]
	public int impulseSpeed = 7;
	public int impulseTime = 10;
	public int shieldHits = 1;
	public int shieldTime = 30;
	public int fullMultiplyValue = 5; //Score multiplier factor

	[Space(10)]
	public float saveMeTime = 3f;
	public float resumeTime = 3f;

	[Space(10)]
	public float scoreMax = 1000000000f;
	public int consumibleItemsMax = 9999;

	[Space(10)]
	public float scoreAddObs = 50f;
	public float scoreAddEnemy = 500f;
	public float scoreAddEnemyXL = 1000f;
	public float scoreAddItem = 100f;
	public float scoreAddRamp = 50f;
	public float scoreAddRampBus = 100f;
	public float scoreAddFall = 100f;

	[Space(10)]
	public int coinsAddEnemy = 5;
	public int coinsAddEnemyXL = 20;

	private bool gameplay = false;
	[HideInInspector] public Controller player;
	[HideInInspector] public ControllerEnemyFollow enemyFollow;
	[HideInInspector] public List<ControllerEnemyRandom> enemyRandom;
	[HideInInspector] public ControllerEnemyRandom enemyRandomXL;
	/// <summary>
	/// Parking position for random enemies while they are not running.
	/// </summary>
	private Vector3 posStartEnemies = new Vector3(0f, 100f, -100f);
	
	private bool initialized = false;
    
    public Vector3 posStart;
    public Vector3 posStartSaveMe;

	[Space(10)]
    public float newEnemyOdds = 4;
    public float enemyXLtimeMin = 45;
    public float enemyXLtimeMax = 60;
	public float enemyXLodds = 5;
	public float enemyFollowDistanceDefault;
	public float enemyFollowDistanceSmall;
	private float enemyFollowDistance;

	[Space(10)]
	public float[] moreEnemiesTimeMin;
	public float[] moreEnemiesTimeMax;
	private float moreEnemiesTime;
	/// <summary>
	/// Race time at which the current enemy wave ends and the allowed count toggles.
	/// </summary>
	private float waveEnemiesTime;
	[Space(10)]
	public float waveEnemiesDurationMin = 30f;
	public float waveEnemiesDurationMax = 60f;
	/// <summary>
	/// Set once the ramp-up phase ends; until InitGame clears it, the allowed count alternates
	/// between the maximum and one less.
	/// </summary>
	private bool enemyWaves;
	/// <summary>
	/// How many entries of enemyRandom, from index 0, may be tried for a spawn; enemyRandom must
	/// hold at least this many controllers.
	/// </summary>
	private int numEnemies;
	/// <summary>
	/// Time.time of the last successful spawn; new spawns need at least 2 s since this.
	/// </summary>
	private float newEnemyTime;
	/// <summary>
	/// Time.time of the last XL spawn, or of InitEnemyRandom, used for the XL minimum and maximum
	/// gaps.
	/// </summary>
	private float enemyXLtime;
	public float enemyStayDuration =  1; //Seconds to stay overlapped with player
	public float enemyStayTime = 60; //(Minutes) Seconds to start checking Stay stage. Make it a little more than waves minimal time plus max stay time.

	[Space(10)]
	public bool nearCrossStop = true;
	public float nearCrossDistBefore = 15;
	public float nearCrossDistAfter;

    private float percentCount = 0;
    private float distanceCheck = 0;
	
	private bool enemyRandInitialized = false;
	/// <summary>
	/// Seconds of race time before random enemies are enabled.
	/// </summary>
	private float initEnemyRandomTime = 2f;
    
    //Entities Odds
    public float missionSymbolMinTime = 15; //SEGUNDOS
    [HideInInspector] public float missionSymbolTime;
    
    public float magicBoxMinTime = 60;
    public float magicBoxOdds = 5;
	[HideInInspector] public float magicBoxTime;
	[HideInInspector] public float collectTime;
	public float collectMinTime = 60f;
	public float collectOdds = 5f;
	[HideInInspector] public int magicBoxCount = 0;
    
    public float billMinTime = 60;
    public float billOdds = 5;
    [HideInInspector] public float billTime;

    public float powerupMinTime = 10; //For temporal powerup destroy
    [HideInInspector] public float powerupTime;
    
    public float nitroMinTime = 60; //SEGUNDOS
    [HideInInspector] public float nitroTime;
    
    public float magnetMinTime = 45; //SEGUNDOS
    [HideInInspector] public float magnetTime;
  
	public float multMinTime = 45; //SEGUNDOS
	[HideInInspector] public float multTime;

	[HideInInspector] public float jumpMinTime = 60; //SEGUNDOS
	[HideInInspector] public float jumpTime;
    
    [HideInInspector] public bool firstPlay;
    [HideInInspector] public bool saveMeUsed;

    [HideInInspector] public bool coinsx2;
    [HideInInspector] public bool noAds;

	[Space(10)]
    public float verticalObstacleMinTime = 15; //SEGUNDOS
	public float verticalObstacleIniTime = 60; //SEGUNDOS
	public float verticalObstacleMoreTime = 180; //SEGUNDOS
	[HideInInspector] public float verticalObstacleTime;
    
    public float verticalCoinsMinTime = 60; //SEGUNDOS
	public float verticalCoinsIniTime = 60; //SEGUNDOS
	[HideInInspector] public float verticalCoinsTime;

	[Space(10)] public int selectPlayer;
    
    [Space(10)]
    public CrossStop[] crossStops;

    /// <summary>
    /// Four x positions bounding the three lanes, built once in Start by InitCrossBorders.
    /// </summary>
    private float[] crossBorders;
    
    [Space(10)]
    public AnimationClip itemBwClip;
    public AnimationClip itemFwClip;

    /// <summary>
    /// Set in Awake; other components read every shared setting and controller through it.
    /// </summary>
    public static GameController Instance;

    [Space(10)]
    public GameObject cloudParticles;
    public GameObject billParticles;
    public GameObject roadParticles;
    public GameObject newspaperParticles;
    public GameObject dustParticles;
    public GameObject rainParticles;
    public GameObject snowParticles;
    public GameObject lightningParticles;

	[Space(10)] private bool pauseSaveMe;
	/// <summary>
	/// Holds an absolute Time.time deadline for the revive countdown, not a duration.
	/// </summary>
	private float waitTimeSM = 0;

	private bool wasUpdatedLastFrame = false;
	/// <summary>
	/// Toggled after each shown ad, so end-of-race ads alternate between interstitial and video.
	/// </summary>
	private bool isVideoAd = false;

    #region EventHandlers

    
    public delegate void TutorialStartEventHandler();
	/// <summary>
	/// Initialized with an empty delegate so it can be raised without a null check;
	/// OnPlayerUsedSaveMe and OnGameFinished have no default and are checked before raising.
	/// </summary>
	public event TutorialStartEventHandler OnTutorialStart = delegate(){};

	public delegate void PlayerUsedSaveMeEventHandler();
	public event PlayerUsedSaveMeEventHandler OnPlayerUsedSaveMe;

	public delegate void GameFinishedEventHandler();
	public event GameFinishedEventHandler OnGameFinished;


	public delegate void TutorialFinishedEventHandler();
	public event TutorialFinishedEventHandler OnTutorialFinished = delegate(){};

	public delegate void StartRaceEventHandler();
	public event StartRaceEventHandler OnPlay = delegate(){};

	#endregion
    
    /// <summary>
    /// Assigns the singleton in Awake, before Start runs on scene objects, and hides the bill, road
    /// and dust particles until a race sets them up.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Instance.billParticles.SetActive(false);
        Instance.roadParticles.SetActive(false);
        Instance.dustParticles.SetActive(false);
    }

	/// <summary>
	/// Loads persisted flags and tutorial state, then builds the lane borders; enemyFollowDistance
	/// gets the default until InitGame picks one per car.
	/// </summary>
	void Start ()
    {
		firstPlay = GameData.LoadFirstPlay();
        saveMeUsed = GameData.LoadUsedSaveMe();
		tutorial = GameData.LoadTutorial();
		enemyFollowDistance = enemyFollowDistanceDefault;
		
		cloudParticles.SetActive(false);

		// A first-time player is granted three impulses, three shields and three full multipliers.
		if (firstPlay)
		{
			GameData.SaveImpulses(3);
			GameData.SaveShields(3);
			GameData.SaveFullMultiplys(3);
		}

        coinsx2 = GameData.LoadCoinsx2();
        noAds = GameData.LoadNoAds();

		InitCrossBorders();
	}

    /// <summary>
    /// Entry point at the end of the Play intro; it does nothing outside play mode because the
    /// component also runs in the editor.
    /// </summary>
    public void StartPlaying()
    {
        if (Application.isPlaying)
        {
			// Persists a lifetime race counter, incremented before any gameplay state is set.
			int playerRaces = PlayerPrefs.GetInt("Races", 0);
			PlayerPrefs.SetInt("Races", playerRaces + 1);
			
			PlayerPrefs.Save();

			gameplay = true;

			// The tutorial state must be set before InitGame starts UpdateGame, which reads
			// tutorialStep on its first pass.
			TutorialInit();

            InitGame();
        }
    }
    
    /// <summary>
    /// Mirrors the shared pause flag onto the weather emitters and the gameplay sounds; it reads
    /// the flag, so the flag must already be changed when this is called.
    /// </summary>
    public void OnPause()
    {
        if (GameAttribute.gameAttribute.pause)
        {
            snowParticles.GetComponent<EllipsoidParticleEmitter>().emit = false;
            rainParticles.GetComponent<EllipsoidParticleEmitter>().emit = false;
        }
        else
        {
            snowParticles.GetComponent<EllipsoidParticleEmitter>().emit = true;
            rainParticles.GetComponent<EllipsoidParticleEmitter>().emit = true;
        }

        if (GameAttribute.gameAttribute.pause)
        {
            SoundManager.Instance.PauseGameplaySounds();
        }
        else
        {
            SoundManager.Instance.ResumeGameplaySounds();
        }
    }

    /// <summary>
    /// Ends gameplay: UpdateGame leaves its loop on its next pass once gameplay is false, and
    /// timers, speed progress and attributes return to their start values.
    /// </summary>
    public void EndPlaying()
    {
        if (this.OnGameFinished != null)
        {
            this.OnGameFinished();
        }

        gameplay = false;
        initialized = false;

		InitTimes();
		GameAttribute.gameAttribute.Reset();
		GameAttribute.gameAttribute.pause = false;

        DisableEnemies();

		GUIController.instance.StopPlaying();

		countAddSpeed = 0;
		distanceCheck = 0f;

		cloudParticles.SetActive(false);
	}
	
	/// <summary>
	/// Advances the race and difficulty clocks, and while the revive countdown is paused it moves
	/// the deadline later by the same time.
	/// </summary>
	void Update ()
	{
		if (gameplay)
		{
			raceTime += Time.deltaTime;
		}

		if (gameplay && !BossManager.Instance.BossIsOnScene)
		{
			difficultTime += Time.deltaTime;
		}

		// The deadline moves as paused time passes: a deadline of 103 s paused for 2 s becomes 105
		// s, so the countdown resumes where it stopped.
		if (pauseSaveMe)
		{
			waitTimeSM += Time.deltaTime;
		}
	}

	public bool IsInitialized()
	{
		return initialized;
	}

	/// <summary>
	/// Prepares one race: timers, the enemy count ramp, camera distance per car, particles, player,
	/// follower enemy and attributes, then starts UpdateGame and raises OnPlay.
	/// </summary>
	private void InitGame ()
	{
		InitTimes();

		// The first threshold for gaining a second random enemy comes from entry 0 of the time
		// tables.
		moreEnemiesTime = Random.Range(moreEnemiesTimeMin[0], moreEnemiesTimeMax[0]);
		if (EnemyManager.Instance.MaxRandomEnemies > 0)
		{
			numEnemies = 1;
		}
		else
		{
			numEnemies = 0; // Metrobus does not have any random enemy in city, but can appear in stadium stage.
		}

		enemyWaves = false;

		// Cars flagged cameraNearer get the short camera and the short follower distance, which
		// GetEnemyFollowDistance returns.
		if (ShopCharacter.instance.players[ShopCharacter.instance.GetSelectedCar()].cameraNearer)
		{
			CameraFollow.instace.SetDistance(CameraFollow.instace.distanceSmall);
			enemyFollowDistance = enemyFollowDistanceSmall;
		}
		else
		{
			CameraFollow.instace.SetDistance(CameraFollow.instace.distanceDefault);
			enemyFollowDistance = enemyFollowDistanceDefault;
		}
		
		InitParticles();

		InitPlayer();
        
        InitEnemyFollow();

		enemyRandomXL = EnemyManager.Instance.SpecialEnemy;

		GameAttribute.gameAttribute.Init();
        
        initialized = true;

		// Random enemies stay off until UpdateGame calls InitEnemyRandom after
		// initEnemyRandomTime.
		enemyRandInitialized = false;

		StartCoroutine (UpdateGame ());

		OnPlay();
	}

    /// <summary>
    /// Zeroes the race clocks and sets each spawn timer to minus two thirds of its minimum time;
    /// with the default bill minimum of 60, billTime starts at -40.
    /// </summary>
    private void InitTimes()
    {
        raceTime = 0;
		difficultTime = 0;

        billTime = -billMinTime/1.5f;
        
        magnetTime = -magnetMinTime/1.5f;
        
        multTime = -multMinTime/1.5f;
        
        jumpTime = -jumpMinTime/1.5f;
        
        powerupTime = -powerupMinTime/1.5f;
        
        nitroTime = -nitroMinTime/1.5f;
        
        missionSymbolTime = -missionSymbolMinTime/1.5f;
        
        magicBoxTime = -magicBoxMinTime/1.5f;
        magicBoxCount = 0;

		collectTime = -collectMinTime/1.5f;
        
        verticalObstacleTime = -verticalObstacleMinTime/1.5f;
        
        verticalCoinsTime = -verticalCoinsMinTime/1.5f;
    }

	private void InitParticles()
	{
		cloudParticles.SetActive(false);
		billParticles.SetActive(false);
		roadParticles.SetActive(false);
		dustParticles.SetActive(false);
	}

    /// <summary>
    /// Resolves the selected car's Controller and hands its object to the spawn checker before
    /// initializing it.
    /// </summary>
    private void InitPlayer()
    {
		selectPlayer = GameData.LoadSelectPlayer();
        player = ShopCharacter.instance.GetPlayer().GetComponent<Controller>();
		ColliderSpawnCheck.instance.SetPlayer (player.gameObject);
		GetPlayerController().InitPlayer();
    }
    
    private void InitCamera()
    {
        cameraFol.Init(ShopCharacter.instance.GetPlayer().transform);
    }
    
    /// <summary>
    /// The follower enemy starts running right away, unlike random enemies, which are deferred.
    /// </summary>
    private void InitEnemyFollow()
    {
		enemyFollow = EnemyManager.Instance.FollowerEnemy;
        enemyFollow.Enable();
		StartCoroutine(enemyFollow.Run());
    }
    
    /// <summary>
    /// Rebuilds enemyRandom from the manager's list in list order, so index 0 is the one the
    /// tutorial arrows track; each enemy is parked and enabled, and the XL clock restarts.
    /// </summary>
    private void InitEnemyRandom()
    {
		//per car initialization
		enemyRandom.Clear();
		foreach (GameObject er in EnemyManager.Instance.GetAllRandomEnemies()) {
			ControllerEnemyRandom erc = er.GetComponent<ControllerEnemyRandom>();
			enemyRandom.Add (erc);
			erc.transform.position = posStartEnemies;
			erc.Enable();
		}
		
		enemyRandomXL = EnemyManager.Instance.SpecialEnemy;
		enemyRandomXL.transform.position = posStartEnemies;
		enemyRandomXL.Enable();

		enemyXLtime = Time.time;
	}

	/// <summary>
	/// Like InitEnemyRandom but without enabling anything or restarting the XL clock; SaveMe uses
	/// it to clear the road after a crash.
	/// </summary>
	private void ResetEnemies() {
		//per car initialization
		enemyFollow.transform.position = new Vector3(100, 1000, 100); // follower enemy moves from above
		enemyRandom.Clear();
		foreach (GameObject er in EnemyManager.Instance.GetAllRandomEnemies()) {
			ControllerEnemyRandom erc = er.GetComponent<ControllerEnemyRandom>();
			enemyRandom.Add (erc);
			erc.transform.position = posStartEnemies;
		}

		enemyRandomXL = EnemyManager.Instance.SpecialEnemy;
		enemyRandomXL.transform.position = posStartEnemies;
	}

	/// <summary>
	/// Adds to the owned count and persists it at once; GotShield and GotFullMultiply follow the
	/// same pattern.
	/// </summary>
	public void GotImpulse(int amount)
	{
		ShopCharacter.instance.SetImpulsesOwned(ShopCharacter.instance.GetImpulsesOwned() + amount);
		GameData.SaveImpulses(ShopCharacter.instance.GetImpulsesOwned());
		GameData.SaveToDisk();
	}

	public void GotShield(int amount)
	{
		ShopCharacter.instance.SetShieldsOwned(ShopCharacter.instance.GetShieldsOwned() + amount);
		GameData.SaveShields(ShopCharacter.instance.GetShieldsOwned());
		GameData.SaveToDisk();
	}

	public void GotFullMultiply(int amount)
	{
		ShopCharacter.instance.SetFullMultiplysOwned(ShopCharacter.instance.GetFullMultiplysOwned() + amount);
		GameData.SaveFullMultiplys(ShopCharacter.instance.GetFullMultiplysOwned());
		GameData.SaveToDisk();
	}

	/// <summary>
	/// Per-frame race loop, active while gameplay is true; the work runs only when patterns are
	/// loaded, the game is not paused, it is playing and life is above zero.
	/// </summary>
	IEnumerator UpdateGame()
	{
		while (gameplay)
		{
			if (PatternSystem.instance.GetLoadingComplete())
			{
				if (!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying)
				{
					if (GameAttribute.gameAttribute.life > 0)
					{
						// Random enemies start once the race is past 2 s; in the tutorial they
						// also wait until the enemy step is reached and 1 s has passed since the
						// last step.
						if (!enemyRandInitialized)
						{
							if (Instance.raceTime > initEnemyRandomTime)
							{
								if (!IsDoingTutorial() || (tutorialStep >= GetTutorialStepInd("enemy") && (raceTime - tutorialStepDoneTime) > 1)) {
									InitEnemyRandom();
									enemyRandInitialized = true;
								}
							}
						}

						TutorialUpdateGUI();

						// No score distance accrues during the tutorial, though speed and enemies
						// still update.
						if (!IsDoingTutorial())
						{
							UpdateDistance();
						}

						UpdateSpeed();
						UpdateEnemies();
						UpdateParticles();
					}
				}
			}

			// Chooses the yield by time scale, as the other coroutines here do.
			if (Time.timeScale == 0)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Adds score distance for this frame: the mission reward factor times the multiplier when
	/// active, times fullMultiplyValue when active, times speed and frame time; factor 1, full
	/// multiplier 5, speed 10 and a 0.02 s frame add 1.
	/// </summary>
	private void UpdateDistance()
	{
		float updDistance = Missions.instance.GetScoreMultiplyReward ();
		if (Instance.GetPlayerController().IsMultiplyActive())
		{
			updDistance *= GameAttribute.gameAttribute.multiplyValue;
		}
		if (Instance.GetPlayerController().IsFullMultiplyActive()) {
			updDistance *= Instance.fullMultiplyValue;
		}
		updDistance *= GameAttribute.gameAttribute.speed * Time.deltaTime;
		if (GameAttribute.gameAttribute.distance + updDistance < scoreMax) {
			GameAttribute.gameAttribute.distance += updDistance;
			Missions.instance.AddDistance (updDistance);
		}
		// Check achievements
		for (int i = GameData.LoadPlayerAchievements (); i < AppEventHandler.AchievementPoints.Length; i++) {
			// Achievement thresholds are checked from the saved index upward; each one reached is
			// unlocked when the player is signed in and the saved index moves past it, so it is
			// not checked again.
			if (GameAttribute.gameAttribute.distance  >= AppEventHandler.AchievementPoints [i]) {
				if (AppEventHandler.IsPlayerGameCenterAuthenticated ()) {
					AlleTro.Bridge.UnlockAchievement (AppEventHandler.Achievements [i]);
				}
				GameData.SavePlayerAchievements (i + 1);
			}
		}
		wasUpdatedLastFrame = ! wasUpdatedLastFrame;
	}

	/// <summary>
	/// Adds speed in steps by distance covered, not by time; the leftover distance beyond the
	/// threshold is dropped when distanceCheck goes back to zero.
	/// </summary>
	private void UpdateSpeed()
	{
		distanceCheck += GameAttribute.gameAttribute.speed * Time.deltaTime;
		if (distanceCheck >= speedAddEveryDistance)
		{
			// An increase is skipped, not deferred, when it would pass the cap, when a side hit
			// has not yet recovered, or during the tutorial; at speed 19.5 the next step reaches
			// 20, and the one after is skipped.
			if (GameAttribute.gameAttribute.speed + speedAdd <= speedMax
				&& GameAttribute.gameAttribute.SideHitRestored()
				&& !IsDoingTutorial())
			{
				GameAttribute.gameAttribute.speed += speedAdd;
				countAddSpeed ++;
			}
			// Speed above the cap is cut back to it unless a sprint or impulse is active.
			if (GameAttribute.gameAttribute.speed >= speedMax 
				&& !Instance.GetPlayerController().IsSprintActive()
				&& !Instance.GetPlayerController().IsImpulseActive())
			{
				GameAttribute.gameAttribute.speed = speedMax;
			}
			distanceCheck = 0f;
		}
	}

	/// <summary>
	/// Makes at most one spawn attempt per frame, with no spawns while a boss is on scene.
	/// </summary>
	private void UpdateEnemies()
	{
		if (BossManager.Instance.BossIsOnScene)
		{
			return;
		}

		// An attempt needs random enemies enabled, at least 2 s since the last spawn and a roll
		// under newEnemyOdds; Random.Range(0, 100) yields 0 to 99, so the default 4 gives a 4 in
		// 100 chance per frame.
		if (enemyRandInitialized && Instance.raceTime > initEnemyRandomTime + 0.1f &&
		    Time.time - newEnemyTime > 2 && Random.Range (0, 100) < newEnemyOdds) {
			
			//LA N OCURRE CON TRANSITION_INITIAL procesa 2 seguidos, va a tener que buscar solo un lane libre
			if (!Instance.IsDoingTutorial () || Missions.instance.PoliceHits == policeHitsBeforeTutorialStart) {
				// The allowed count grows only on attempts, so the ramp and wave timers advance
				// only when a roll succeeds.
				int numEnemiesX = 0;
				bool enemyInitialized = false;

				//If numEnemies <= MORE_ENEMIES_TIME and numEnemies < this car enemies maximum
				if (numEnemies <= moreEnemiesTimeMin.Length && numEnemies < EnemyManager.Instance.MaxRandomEnemies && !enemyWaves) {
					//and if race time is greater than appropriate time
					if (raceTime > moreEnemiesTime) {
						// Each time race time passes the threshold, the count grows and the next
						// threshold is drawn from the next table entry; once the tables run out,
						// the last threshold stays.
						if (numEnemies < moreEnemiesTimeMin.Length) {
							//Assign new more more enemies time
							moreEnemiesTime = Random.Range(moreEnemiesTimeMin [numEnemies], moreEnemiesTimeMax [numEnemies]);
						}
						//increase max random of numEnemies
						numEnemies++;
					}
				//Else if already reached maximum amount of enemies on screen
				} else {
					// Wave mode starts when the count reaches the car's maximum or the tables run
					// out, with the first window 30 to 60 s long by default.
					if (!enemyWaves) { //if enemy waves timer was not initialized
						enemyWaves = true;
						waveEnemiesTime = raceTime + Random.Range(waveEnemiesDurationMin,waveEnemiesDurationMax);
					}
					if (raceTime > waveEnemiesTime) { //if enemy waives time passed
						// Waves toggle the count: with a maximum of 3, it drops to 2 for a
						// half-length window of 15 to 30 s, then goes back to 3 for a full window.
						if (numEnemies >= EnemyManager.Instance.MaxRandomEnemies) { //if its a new wave
							numEnemies = EnemyManager.Instance.MaxRandomEnemies - 1;
							waveEnemiesTime = raceTime + Random.Range (waveEnemiesDurationMin / 2, waveEnemiesDurationMax / 2);
						} else { //if current wave's max quantity reached
							numEnemies++;
							waveEnemiesTime = raceTime + Random.Range(waveEnemiesDurationMin, waveEnemiesDurationMax);
						}
					}
				}

					// An XL spawn is forced after enemyXLtimeMax seconds and possible by odds
					// after enemyXLtimeMin; when it runs, the regular spawn below is skipped this
					// frame.
					if (Time.time - enemyXLtime > enemyXLtimeMax) {
						if (enemyRandomXL.isAvailable() && enemyRandomXL.Run())
						{
							enemyInitialized = true;
							newEnemyTime = Time.time;
							enemyXLtime = Time.time;
						}
					}
					else if (Time.time - enemyXLtime > enemyXLtimeMin && Random.Range(0, 100) < enemyXLodds) {
						if (enemyRandomXL.isAvailable() && enemyRandomXL.Run())
						{
							enemyInitialized = true;
							newEnemyTime = Time.time;
							enemyXLtime = Time.time;
						}
					}
				
				// Tries indices 0 to numEnemies-1 in order and stops at the first enemy that is
				// available and starts running.
				for (; numEnemiesX < numEnemies && !enemyInitialized; numEnemiesX++)
				{
					ControllerEnemyRandom er = enemyRandom[numEnemiesX];
					if (er.isAvailable())
					{
						if (er.Run())
						{
							enemyInitialized = true;
							newEnemyTime = Time.time;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Keeps the cloud particles 90 units ahead of the camera on the z axis.
	/// </summary>
	private void UpdateParticles()
	{
		cloudParticles.transform.position = new Vector3(cloudParticles.transform.position.x, cloudParticles.transform.position.y, CameraFollow.instace.transform.position.z + 90);
	}

	/// <summary>
	/// Starts the revive countdown; Update pushes this deadline later while PauseSaveMeCountDown is
	/// in effect.
	/// </summary>
	public void SetWaitTimeSaveMe()
	{
		waitTimeSM = Time.time + saveMeTime;
	}

	public float GetWaitTimeSaveMe()
	{
		return waitTimeSM;
	}

	/// <summary>
	/// Clears the countdown and stops its sound; PauseSaveMeCountDown and ResumeSaveMeCountDown
	/// only toggle the pause flag and the sound.
	/// </summary>
	public void ResetSaveMe()
	{
		waitTimeSM = 0;
		pauseSaveMe = false;
		SoundManager.Instance.Stop("SaveMe");
	}

	public void PauseSaveMeCountDown()
	{
		pauseSaveMe = true;
		SoundManager.Instance.Pause("SaveMe");
	}

	public void ResumeSaveMeCountDown()
	{
		pauseSaveMe = false;
		SoundManager.Instance.Play("SaveMe");
	}

	/// <summary>
	/// Revives the player mid-race: it stops the death coroutine, charges or restarts the tutorial,
	/// resets attributes, scene, camera and enemies, then restarts the player and follower
	/// coroutines.
	/// </summary>
	public void SaveMe()
	{
		Instance.GetPlayerController().StopCoroutine("Dead");

		// A crash during the tutorial restarts the tutorial steps instead of using up a revive.
		if (IsDoingTutorial())
		{
			TutorialInit();
		}
		else
		{
			GUIController.instance.EnablePauseBtt();
			// The first revive is only recorded, persistently; later ones raise saveMeCount, which
			// raises GetSaveMeCost.
			if (!saveMeUsed)
			{
				saveMeUsed = true;

				GameData.SaveUsedSaveMe(true);
				GameData.SaveToDisk();
			}
			else
			{
				GameAttribute.gameAttribute.saveMeCount ++;
			}

			Missions.Instance.OnPlayerUsesSaveMe();

			SoundManager.Instance.Play("BuyClick");
		}

		// The attribute reset must come before speed is restored below.
		GameAttribute.gameAttribute.ResetAttributesSaveMe();
		GameAttribute.gameAttribute.ResetSceneElements();

		CameraFollow.instace.Reset();
		StopRandomEnemies();
		ResetEnemies();

		GameAttribute.gameAttribute.ResetController();
		GameAttribute.gameAttribute.speed = GameAttribute.gameAttribute.GetSpeedWithoutEffects ();
		GetPlayerController().UpdateAnimationSpeed (1);

		// The player and follower loops are restarted on their own components, so they run on
		// those objects.
		Instance.GetPlayerController ().StartCoroutine (GetPlayerController ().UpdateAction ());
		Instance.GetPlayerController ().StartCoroutine (Instance.GetPlayerController ().Flashing ());

		GetEnemyFollowController ().StartCoroutine (GetEnemyFollowController ().UpdateAction ());
		
		if (this.OnPlayerUsedSaveMe != null)
		{
			this.OnPlayerUsedSaveMe();
		}
	}

	/// <summary>
	/// The first revive ever costs 0; afterwards it costs saveMeCount + 1, so 1 with no revives yet
	/// counted and 2 after one.
	/// </summary>
	public int GetSaveMeCost()
	{
			if (saveMeUsed)
			{
				return GameAttribute.gameAttribute.saveMeCount + 1;
			}

		return 0;
	}

	/// <summary>
	/// Closes a race: it stops and disables the player, saves the race, starts the end screen, and
	/// on phones may show an ad after a 0.5 s wait.
	/// </summary>
	public IEnumerator ResetGame()
	{
		if (this.OnGameFinished != null)
		{
			this.OnGameFinished();
		}

		// isPlaying is cleared first so UpdateGame stops its per-frame work while the end screen
		// runs.
		GameAttribute.gameAttribute.isPlaying = false;
		SettingMaterial.instance.ResetCurve ();
		GetPlayerController().StopAllCoroutines();
		GetPlayerController().enabled = false;

		GameData.SaveRace ();
		GameData.SaveToDisk ();
		GUIController.instance.StartCoroutine (GUIController.instance.EndRace ());

		pauseSaveMe = false;

		AppEventHandler.UpdateAddRaces ();

        GameData.DisableFirstTimeUseBehaviourIfNecessary();

		// An ad is shown only after the configured number of races, only on iOS and Android, and
		// only when ads were not removed; showing one resets the ad timer and race counter.
		if (AppEventHandler.GetAddRaces () >= AppEventHandler.RacesBetweenAds) {
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
			    Application.platform == RuntimePlatform.Android) {
				if (!noAds) {
					if (Time.timeScale == 0)
					{
						yield return new WaitForFixedUpdate();
					}

					yield return new WaitForSeconds(0.5f);

					if (Time.timeScale == 0)
					{
						yield return new WaitForFixedUpdate();
					}

						if (!isVideoAd) {
							AlleTro.Bridge.showHZInterstitialAd("score-menu");
						} else {
							AlleTro.Bridge.showHZVideoAd("score-menu");
						}
						AlleTro.Bridge.logEventGoogleAnalytics("Ads", "Show Video","score-menu");
						AppEventHandler.ResetAdvertisingTimer ();
						AppEventHandler.RasetAddRaces ();
						isVideoAd = !isVideoAd;
				}
			}
		}
	}

	/// <summary>
	/// The follower is checked before use; the random enemies and the XL enemy are handled by
	/// DisableRandomEnemies.
	/// </summary>
	public void DisableEnemies()
	{
		if (GetEnemyFollowController())
			GetEnemyFollowController().Disable();

		DisableRandomEnemies();
	}

	/// <summary>
	/// Disables every tracked random enemy and the XL enemy if one is set.
	/// </summary>
	public void DisableRandomEnemies()
	{
		for (int ind = 0; ind < enemyRandom.Count; ind++)
		{
			enemyRandom[ind].Disable();
		}

		if (enemyRandomXL != null)
		{
			enemyRandomXL.Disable();
		}
	}

	/// <summary>
	/// Stops the random and XL enemies without disabling them, so ResetEnemies can park them for
	/// reuse.
	/// </summary>
	public void StopRandomEnemies()
	{
		for (int ind = 0; ind < enemyRandom.Count; ind++)
		{
			enemyRandom[ind].Stop();
		}
		
		enemyRandomXL.Stop();
	}

    //GET-SET

	public List<ControllerEnemyRandom> GetEnemyRandomController()
	{
		return enemyRandom;
	}

	public ControllerEnemyRandom GetEnemyRandomControllerXL()
	{
		return enemyRandomXL;
	}

	public ControllerEnemyFollow GetEnemyFollowController()
    {
        return enemyFollow;
    }

    public Controller GetPlayerController()
    {
        return player;
    }

	/// <summary>
	/// With the tutorial pending, it resets every step to not done, hides the hints, records the
	/// police-hit baseline and turns the tutorial colliders on; otherwise it turns them off and
	/// marks the tutorial finished through tutorialStep.
	/// </summary>
	public void TutorialInit()
	{
		if (tutorial)
		{
			OnTutorialStart();

			GUIController.instance.EnableTutorial();
			GUIController.instance.DisableTutorialBack();
			GUIController.instance.DisableTutorialText();

			// Saved so UpdateEnemies can hold random spawns until the player's hit count changes.
			policeHitsBeforeTutorialStart = GameData.LoadTotalPoliceHits();

			tutorialStep = 0;
			tutorialStepDoneTime = 0f;
			foreach(TutorialStep step in tutorialSteps)
			{
				step.SetDone(false);
				if (step.gui != null)
				{
					step.gui.SetActive(false);
				}
			}
			inStep1 = false;
			inStep2 = false;
			foreach(Transform tutoCollider in tutorialColliders.transform)
			{
				tutoCollider.gameObject.SetActive(true);
			}
		}
		else
		{
			tutorialStep = 9999999;
			GUIController.instance.DisableTutorial();
            
			foreach(Transform tutoCollider in tutorialColliders.transform)
			{
				tutoCollider.gameObject.SetActive(false);
			}

			AlleTro.Bridge.logEventGoogleAnalytics("Game", "Level1","Start");
		}
	}
    
	/// <summary>
	/// Hides every step hint and the shared tutorial background and text.
	/// </summary>
	public void TutorialHide()
	{
		foreach (TutorialStep step in tutorialSteps)
		{
			if (step.gui != null)
			{
				step.gui.SetActive(false);
			}
		}
		GUIController.instance.DisableTutorialBack();
		GUIController.instance.DisableTutorialText();
	}
    
	public enum TutorialGuiMovementDirection
	{
		Up,
		Down,
		Left,
		Right
	}
    
	/// <summary>
	/// Horizontal start and wrap point, in anchor units, for the sliding tutorial arrows; the
	/// vertical value plays the same role for the jump arrow.
	/// </summary>
	[HideInInspector] public int tutorialGUIoffsetHorizontal = 350;
	public int tutorialGUIoffsetVertical = 180;
	private bool tutorialBlink = true;
	/// <summary>
	/// Shows only the first step that is not done and hides done steps and later ones; when every
	/// step is done or the tutorial is off, it clears the background and text.
	/// </summary>
	private void TutorialUpdateGUI()
	{
		if (tutorialStep < tutorialSteps.Length)
		{
			bool stepShown = false;
			foreach (TutorialStep step in tutorialSteps)
			{
				if (step.IsDone())
				{
					if (step.gui != null)
					{
						step.gui.SetActive(false);
					}
				}
				else
				{
					if (stepShown)
					{
						if (step.gui != null)
						{
							step.gui.SetActive(false);
						}
					}
					else
					{
						stepShown = true;
						TutorialGUIStep(step);
					}
				}
			}
			if(!stepShown)
			{
				GUIController.instance.DisableTutorialBack();
				GUIController.instance.DisableTutorialText();
			}
		}
		else
		{
			GUIController.instance.DisableTutorialBack();
			GUIController.instance.DisableTutorialText();
		}
	}

	/// <summary>
	/// Positions, animates and shows one step's hint, and blocks or enables player input around the
	/// enemy steps and the opening steps.
	/// </summary>
	private void TutorialGUIStep(TutorialStep step)
	{
		Debug.Log("ALEX: " + step.GetId());
		bool movement = false;
		bool shield = false;
		TutorialGuiMovementDirection dir = TutorialGuiMovementDirection.Up;
		// Enemy and nitro hints appear only while the first random enemy runs and is not reaching
		// the player; the arrow sits on the enemy's side of the player and slides toward it.
		if (step.GetId() == "enemy" || step.GetId() == "nitro")
		{
			if (enemyRandInitialized && enemyRandom[0].IsRunning() && 
				!enemyRandom[0].IsReachingPlayer() &&
				step.gui != null)
			{
				player.EnableInput();

				UISprite uiSprite = step.gui.GetComponent<UISprite>();

				if (enemyRandom[0].transform.position.x > GetPlayerController().transform.position.x)
				{
					// Anchors are set only when the hint first appears, so sliding from earlier
					// frames is not undone.
					if (!step.gui.activeSelf)
					{
						uiSprite.leftAnchor.absolute =  -tutorialGUIoffsetHorizontal;
						uiSprite.rightAnchor.absolute = -tutorialGUIoffsetHorizontal + uiSprite.width;
					}
					uiSprite.flip = UIBasicSprite.Flip.Horizontally;
					dir = TutorialGuiMovementDirection.Right;
				}
				else
				{
					if (!step.gui.activeSelf)
					{
						uiSprite.leftAnchor.absolute =  tutorialGUIoffsetHorizontal - uiSprite.width;
						uiSprite.rightAnchor.absolute = tutorialGUIoffsetHorizontal;
					}
					uiSprite.flip = UIBasicSprite.Flip.Nothing;
					dir = TutorialGuiMovementDirection.Left;
				}
				step.gui.SetActive(true);

				GUIController.instance.EnableTutorialBack();
				GUIController.instance.EnableTutorialText(step.text);
				movement = true;
			}
			else
			{
				// Input stays blocked until the enemy is on screen, so the player cannot act
				// before the hint.
				player.BlockInput();
				step.gui.SetActive(false);

				GUIController.instance.DisableTutorialBack();
				GUIController.instance.DisableTutorialText();
			}
		}
		else if (tutorialStep == 1 && !inStep1 || tutorialStep == 2 && !inStep2)
		{
			Debug.Log("ALEX: " + tutorialStep + " - inStep1: " + inStep1 + ", inStep2: " + inStep2);
			// Before the opening sequence of step 1 or 2 has begun, nothing is shown, and at step
			// 2 input is also blocked.
			if (tutorialStep == 2 && !inStep2)
			{
				player.BlockInput();
			}

			step.gui.SetActive(false);

			GUIController.instance.DisableTutorialBack();
			GUIController.instance.DisableTutorialText();
		}
		else
		{
			// Every other hint waits 0.5 s after the previous step completes before it appears.
			if (Instance.raceTime - tutorialStepDoneTime > 0.5f && step.gui != null) 
			{
				UISprite uiSprite = step.gui.GetComponent<UISprite>();
				if (step.GetId() == "left")
				{
					if (!step.gui.activeSelf)
					{
						uiSprite.leftAnchor.absolute = tutorialGUIoffsetHorizontal - uiSprite.width;
						uiSprite.rightAnchor.absolute = tutorialGUIoffsetHorizontal;
					}
					dir = TutorialGuiMovementDirection.Left;
					movement = true;
				}
				else if (step.GetId() == "right")
				{
					if (!step.gui.activeSelf)
					{
						uiSprite.leftAnchor.absolute = -tutorialGUIoffsetHorizontal;
						uiSprite.rightAnchor.absolute = -tutorialGUIoffsetHorizontal + uiSprite.width;
					}
					dir = TutorialGuiMovementDirection.Right;
					movement = true;
				}
				else if (step.GetId() == "jump")
				{
					Debug.Log("ALEX: JUMP");
					player.EnableInput();

					if (!step.gui.activeSelf)
					{
						uiSprite.bottomAnchor.absolute = -tutorialGUIoffsetVertical;
						uiSprite.topAnchor.absolute = -tutorialGUIoffsetVertical + uiSprite.height;
					}
					dir = TutorialGuiMovementDirection.Up;
					movement = true;
				}
				else if (step.GetId() == "shield")
				{
					shield = true;
				}
				else if (step.GetId() == "roll")
				{
					dir = TutorialGuiMovementDirection.Down;
					movement = true;
				}
				step.gui.SetActive(true);

				GUIController.instance.EnableTutorialBack();
				GUIController.instance.EnableTutorialText(step.text);
			}
			else
			{
				GUIController.instance.DisableTutorialBack();
				GUIController.instance.DisableTutorialText();
			}
		}

		// Arrows slide 5 units per call and jump back to their start once past the far offset; the
		// jump arrow moves 2 units per call.
		if (movement && step.gui != null)
		{
			UISprite uiSprite = step.gui.GetComponent<UISprite>();
			if (dir == TutorialGuiMovementDirection.Left)
			{
				// With an offset of 350 and a sprite 100 wide, the left arrow starts at 250 and
				// slides left until its left edge passes -350, then restarts at 250.
				if (uiSprite.leftAnchor.absolute < -tutorialGUIoffsetHorizontal)
				{
					uiSprite.leftAnchor.absolute =  tutorialGUIoffsetHorizontal - uiSprite.width;
					uiSprite.rightAnchor.absolute = tutorialGUIoffsetHorizontal;
				}
				else
				{
					uiSprite.leftAnchor.absolute 	-= 5;
					uiSprite.rightAnchor.absolute 	-= 5;
				}
			}
			else if (dir == TutorialGuiMovementDirection.Right)
			{
				if (uiSprite.leftAnchor.absolute > tutorialGUIoffsetHorizontal - uiSprite.width)
				{
					uiSprite.leftAnchor.absolute =  -tutorialGUIoffsetHorizontal;
					uiSprite.rightAnchor.absolute = -tutorialGUIoffsetHorizontal + uiSprite.width;
				}
				else
				{
					uiSprite.leftAnchor.absolute 	+= 5;
					uiSprite.rightAnchor.absolute 	+= 5;
				}
			}
			else if (dir == TutorialGuiMovementDirection.Up)
			{
				if (uiSprite.bottomAnchor.absolute > -105)
				{
					uiSprite.bottomAnchor.absolute =  -tutorialGUIoffsetVertical;
					uiSprite.topAnchor.absolute = -tutorialGUIoffsetVertical + uiSprite.height;
				}
				else
				{
					uiSprite.bottomAnchor.absolute 	+= 2;
					uiSprite.topAnchor.absolute 	+= 2;
				}
			}
			else if (dir == TutorialGuiMovementDirection.Down)
			{
				if (uiSprite.leftAnchor.absolute > tutorialGUIoffsetVertical - uiSprite.width)
				{
					uiSprite.leftAnchor.absolute =  -tutorialGUIoffsetVertical;
					uiSprite.rightAnchor.absolute = -tutorialGUIoffsetVertical + uiSprite.width;
				}
				else
				{
					uiSprite.leftAnchor.absolute 	+= 5;
					uiSprite.rightAnchor.absolute 	+= 5;
				}
			}
		}

		// Blinks the shield hint: from 0, about fourteen calls shown while the counter climbs past
		// 1, then about seven hidden while it drops to 0 or below.
		if (shield && step.gui != null)
		{
			if (tutorialBlink)
			{
				step.gui.SetActive(true);
				
				if (tutorialBlinkCont < 1)
				{
					tutorialBlinkCont += 0.08f;
				}
				else
				{
					tutorialBlink = false;
				}
			}
			else
			{
				step.gui.SetActive(false);
				
				if (tutorialBlinkCont > 0)
				{
					tutorialBlinkCont -= 0.2f;
				}
				else
				{
					tutorialBlink = true;
				}
			}
		}
	}

	/// <summary>
	/// Marks a step done only when it is the first step not yet done; a call for any other step
	/// returns without change, and input is always enabled first.
	/// </summary>
	public void TutorialStepDone(string idStepDone, string label)
	{
		player.EnableInput();

		if (tutorialStep < tutorialSteps.Length)
		{
			int i = 0;
			bool breakIt = false;
			// Done steps are skipped, so with steps left, right and jump and left done, a call for
			// jump hits the pending right step and returns, while a call for right sets
			// tutorialStep to 2.
			while (i < tutorialSteps.Length && !breakIt)
			{
				if (tutorialSteps[i].GetId() == idStepDone && !tutorialSteps[i].IsDone())
				{
					// At step 1 or 2, a completion is ignored until BeginningStep1 or
					// BeginningStep2 has set its flag.
					if (tutorialStep == 1 && !inStep1 ||
					    tutorialStep == 2 && !inStep2)
					{
						return;
					}
					
					breakIt = true;
					tutorialSteps[i].SetDone(true);
					tutorialStep = i + 1;
					tutorialStepDoneTime = Instance.raceTime;
					AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step" + tutorialStep.ToString(), label);//GA
				}
				else if (tutorialSteps[i].GetId() != idStepDone && !tutorialSteps[i].IsDone())
				{
					return;
				}
				i++;
			}

			// After the last step, EndTutorial is started by name, so StopCoroutine with that name
			// can stop it.
			if (tutorialStep >= tutorialSteps.Length)
			{
				StartCoroutine("EndTutorial");
			}
		}
	}

	/// <summary>
	/// Finishes the tutorial after a 3 s delay and after any pause ends, then persists the tutorial
	/// and first-play flags as off and notifies patterns, GUI and listeners.
	/// </summary>
	public IEnumerator EndTutorial()
	{
		foreach (TutorialStep step in tutorialSteps)
		{
			if (step.gui != null)
			{
				step.gui.SetActive(false);
			}
		}

		if (Time.timeScale == 0)
		{
			yield return new WaitForFixedUpdate();
		}

		yield return new WaitForSeconds(3);

		if (Time.timeScale == 0)
		{
			yield return new WaitForFixedUpdate();
		}

		while (GameAttribute.gameAttribute.pause)
		{
			if (Time.timeScale == 0)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return 0;
			}
		}
		
		tutorial = false;
		GameData.SaveTutorial(false);

		firstPlay = false;
		GameData.SaveFirstPlay(false);
		
		GameData.SaveToDisk();
		
		PatternSystem.instance.TutorialDone();
		
		GUIController.instance.DisableTutorial();
		GUIController.instance.EnableGo();
		GUIController.instance.OnTutorialFinished();
		
		this.OnTutorialFinished();

		AlleTro.Bridge.logEventGoogleAnalytics("Game", "Level1","Start1stTime");
	}
    
    /// <summary>
    /// Matches on the step id; the -1 for a missing id makes a check such as tutorialStep &gt;=
    /// index pass.
    /// </summary>
    public int GetTutorialStepInd(string id)
    {
        for (int i = 0; i < tutorialSteps.Length; i++)
        {
            if (tutorialSteps[i].id_NeverChange == id)
            {
                return i;
            }
        }

        return -1;
    }

	public void BeginningStep1()
	{
		inStep1 = true;
	}

	public void BeginningStep2()
	{
		inStep2 = true;
	}

	public bool PassedBeginningStep1()
	{
		return inStep1;
	}
	
	public bool PassedBeginningStep2()
	{
		return inStep2;
	}

	/// <summary>
	/// Loaded in Start and cleared only by EndTutorial; TutorialReset turns it back on and persists
	/// it.
	/// </summary>
	private bool tutorial;

	public void TutorialReset()
	{
		tutorial = true;
		GameData.SaveTutorial(true);
	}

	public bool IsDoingTutorial()
	{
		return tutorial;
	}

	public bool IsPlaying()
	{
		return gameplay;
	}

	/// <summary>
	/// Total speed gained this race; 4 increases of 0.5 add 2.
	/// </summary>
	public float GetSpeedTotalInc()
	{
		return speedAdd * countAddSpeed;
	}

	/// <summary>
	/// Lanes are centered at -1.8, 0 and 1.8, each 1.8 wide.
	/// </summary>
	public float GetLeftLaneX()
	{
		return -1.8f;
	}

	public float GetMiddleLaneX()
	{
		return 0f;
	}

	public float GetRightLaneX()
	{
		return 1.8f;
	}

	public float GetSizeLaneX()
	{
		return 1.8f;
	}

	/// <summary>
	/// Builds the three lane edges outward from the left lane: -1.8 - 0.9 = -2.7, then -0.9, 0.9
	/// and 2.7.
	/// </summary>
	private void InitCrossBorders()
	{
		crossBorders = new float[4];
		
		crossBorders[0] = GetLeftLaneX() - GetSizeLaneX() / 2;
		crossBorders[1] = crossBorders[0] + GetSizeLaneX();
		crossBorders[2] = crossBorders[1] + GetSizeLaneX();
		crossBorders[3] = crossBorders[2] + GetSizeLaneX();
	}

	public float[] GetCrossBorders()
	{
		return crossBorders;
	}

	public float GetEnemyFollowDistance()
	{
		return enemyFollowDistance;
	}

	/// <summary>
	/// One tutorial step as set in the inspector; its done flag is private and not serialized, so
	/// it resets whenever TutorialInit runs.
	/// </summary>
	[System.Serializable]
	public class TutorialStep
	{
		public string id_NeverChange;
		public GameObject gui;
		public string text;
		private bool done = false;

		public TutorialStep()
		{

		}

		public string GetId()
		{
			return id_NeverChange;
		}

		public void SetDone(bool d)
		{
			done = d;
		}

		public bool IsDone()
		{
			return done;
		}
	}


	/// <summary>
	/// Holds two integers per entry, set in the inspector.
	/// </summary>
	[System.Serializable]
	public class CrossStop
	{
		public int[] stop = new int[2];
	}

	#region New Stage Transition
	/// <summary>
	/// Intro before the race: it hides the other cars, plays the start animation, walks the
	/// follower enemy up to the player and both forward together, hands the camera over, then calls
	/// StartPlaying.
	/// </summary>
	public IEnumerator Play()
	{
		if (Time.timeScale == 0)
		{
			yield return new WaitForFixedUpdate();
		}
		else
		{
			yield return 0;
		}

		SettingMaterial.instance.SnowMoving ();
		SettingMaterial.instance.StartCoroutine (SettingMaterial.instance.SmoothStartWeather());

		GUIController.instance.StartPlaying();
		ShopCharacter.instance.StartAnimation();
		SoundManager.Instance.Play("EnemyIntro");

		float animIniTime = Time.time;
		// Timings are fractions of the camera's intro clip length.
		float animLength = CameraFollow.instace.transform.GetComponent<Animation>().GetClip("Ini").length;
		const float delta = 0.017f;

		foreach (ShopCharacter.CharacterData cd in ShopCharacter.instance.players
			) {
			GameObject player = cd.player;

			if (player != ShopCharacter.instance.players[ShopCharacter.instance.GetSelectedCar()].player)
			{
				player.SetActive(false);
			}
		}

		ShopCharacter.instance.ShowBuildingsBehind ();

		// Waits until two fifths of the clip has played before the enemy moves in.
		while (Time.time - animIniTime < animLength / 2.5f)
		{
			if (Time.timeScale == 0)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return 0;
			}
		}

		ShopCharacter.instance.StartEnemyAnimation ();
		GameObject pl = ShopCharacter.instance.players [ShopCharacter.instance.GetSelectedCar ()].player;
		GameObject en = ShopCharacter.instance.enemyFollow;
		// A fixed per-frame step: 0.017 times the starter speed, applied each frame without
		// Time.deltaTime.
		float dist = delta * GameAttribute.gameAttribute.starterSpeed;
		float diffPos = 8;

		pl.GetComponent<Controller>().EnablePilot();
		ShopCharacter.instance.DisableSkinDommy ();

		// The enemy advances alone until the z gap to the player is 8 units or less.
		while (Mathf.Abs (pl.transform.position.z - en.transform.position.z) > diffPos)
		{
			if (Time.timeScale == 0)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return 0;
			}

			en.transform.position += new Vector3(0, 0, dist);
		}

		while (Time.time - animIniTime < animLength - 0.01f) //ini's player acceleration in 1sec, and 0.01s of pause.
		{
			if (Time.timeScale == 0)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return 0;
			}

			// While the gap is over 4, the player moves only part of a step, (8 - gap) / 8 of it;
			// at a gap of 6 the player moves a quarter step while the enemy moves a full one,
			// changing the gap by three quarters of a step.
			if (Mathf.Abs (pl.transform.position.z - en.transform.position.z) > diffPos/2) 
			{
				float timeDelta = (diffPos - Mathf.Abs (pl.transform.position.z - en.transform.position.z)) / diffPos;
				pl.transform.position += new Vector3(0, 0, Mathf.Lerp (0, dist, timeDelta));
			} else {
				pl.transform.position += new Vector3(0, 0, dist);
			}

			en.transform.position += new Vector3(0, 0, dist);
		}

		SoundManager.Instance.Play("InitSkid");
		SoundManager.Instance.Play("InitSkidBang");

		ShopCharacter.instance.EndEnemyAnimation ();
		ShopCharacter.instance.EndAnimation();

		InitCamera ();

		// Both cars keep moving until the camera faces forward, so the race starts with the cars
		// in motion.
		while (!CameraFollow.instace.IsLookingForward())
		{
			if (Time.timeScale == 0)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return 0;
			}

			if (Mathf.Abs (pl.transform.position.z - en.transform.position.z) > diffPos/2) 
			{
				float timeDelta = (diffPos - Mathf.Abs (pl.transform.position.z - en.transform.position.z)) / diffPos;
				pl.transform.position += new Vector3(0, 0, Mathf.Lerp (0, dist, timeDelta));
			} else {
				pl.transform.position += new Vector3(0, 0, dist);
			}

			en.transform.position += new Vector3(0, 0, dist);
		}

		// The pause and consumable buttons appear only when no tutorial is pending.
		if (!GameData.LoadTutorial()) {
			GUIController.instance.EnablePauseBtt ();
			GUIController.instance.ShowConsumiblesBtt ();
		}

		StartPlaying();
	}

	/// <summary>
	/// True while playing, not paused, patterns are loaded and life is above zero.
	/// </summary>
	public bool PlayerIsRunning()
	{
		return GameAttribute.gameAttribute.life > 0 && PlayerIsOnGameplay ();
	}

	public bool PlayerIsOnGameplay()
	{
		return !GameAttribute.gameAttribute.pause && 
			GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete ();
	}
	#endregion
}
