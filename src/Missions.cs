/*
 * Tracks player missions loaded from the first localization source: each term whose description
 * reads as key,amount becomes a mission, and missions are handled in consecutive groups of three.
 * Progress lives in two dictionaries, one cleared for each race and one holding totals across
 * races, seeded from GameData. Gameplay code feeds them through the Add and On methods. Each
 * frame, Update checks the unfinished missions of the current group against those counters or
 * against shop upgrade levels, saves reached ones as done in GameData, and advances to the next
 * group once none are pending, raising events for the UI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;


public class Missions : MonoBehaviour {

	public delegate void MissionCompletedEventHandler (int missionIndex);
	public delegate void MissionGroupCompletedEventHandler ();
	/// <summary>
	/// Fires every frame for each mission in the active group that GameData marks done, not only at
	/// the moment it completes.
	/// </summary>
	public event MissionCompletedEventHandler OnMissionCompleted;
	/// <summary>
	/// Fires after GroupCompleted has advanced the group and reset the per-race counters.
	/// </summary>
	public event MissionGroupCompletedEventHandler OnMissionGroupCompleted;

    public const string distKey = "DISTANCE";
    public const string coinsKey = "COIN";
    public const string billsKey = "BILL";
    public const string policeHitsKey = "POLICE_HIT";
    public const string nitroKey = "NITRO";
    public const string magnetKey = "MAGNET";
    public const string multScoreKey = "MULT_SCORE";
    public const string saveMeKey = "SAVE_ME";
    public const string rampKey = "RAMP";
    public const string useCarKey = "USE_CAR";

    //keys for missions during the multiple race periods
    public const string totalDistKey = "TOTAL_DISTANCE";
	public const string totalPoliceHitsKey = "TOTAL_POLICE_HIT";
	public const string totalFullMultiplysKey = "USE_FULLMULTIPLY";
	public const string totalMagicBoxKey = "USE_MAGIC_BOX";
	public const string totalImpulsesKey = "USE_IMPULSE";
	public const string totalShieldsKey = "USE_SHIELD";

	/// <summary>
	/// Totals across races, keyed by the total* constants and loaded from GameData.
	/// </summary>
	private Dictionary<string, float> missionsProgress;
	/// <summary>
	/// Counters for the current race only, zeroed by ResetMissionAttributes.
	/// </summary>
	private Dictionary<string, float> oneRaceMissionsProgress;
	/// <summary>
	/// Keys reported by IsOneActionMission; none of them has a counter in either dictionary.
	/// </summary>
	private List<string> oneActionMissions;

	private List<MissionData> missions;
	/// <summary>
	/// Term names kept index for index with missions and read by GetKey.
	/// </summary>
	private List<string> missionTerms;

	private int missionGroup = 0;
	/// <summary>
	/// Group size: group n covers missions 3n to 3n+2.
	/// </summary>
	private int nMissionsInGroup = 3;
	private int scoreMultiply = 1;
	private int missionGroupRace = 0;
	/// <summary>
	/// Number of full groups, set by ImportMissions.
	/// </summary>
	private int maxMissionGroup;
	private LanguageSource source;

    public static Missions instance;

    public static Missions Instance
    {
        get
        {
            // Falls back to the component on the GameController object when this is read before
            // Awake has set instance.
            if (instance == null)
                instance = GameObject.Find("GameController").GetComponent<Missions>();
            return instance;
        }
    }

	void Awake () {
        instance = this;

		// Seeded here so the counters exist before Start runs; StartMissionAttributes reloads the
		// same values.
		this.missionsProgress = new Dictionary<string, float> {
			{totalDistKey, GameData.LoadTotalDistance() },
			{totalPoliceHitsKey, GameData.LoadTotalPoliceHits() },
			{totalFullMultiplysKey, GameData.LoadTotalFullMultiplys() },
			{totalMagicBoxKey, GameData.LoadTotalMagicBoxes() },
			{totalImpulsesKey, GameData.LoadTotalImpulses() },
			{totalShieldsKey, GameData.LoadTotalShields() }
		};

		this.oneRaceMissionsProgress = new Dictionary<string, float> {
			{distKey, 0.0f},
			{coinsKey, 0.0f},
			{billsKey,0.0f },
			{policeHitsKey, 0.0f},
			{saveMeKey, 0.0f},
			{rampKey, 0.0f}
		};

		this.oneActionMissions = new List<string> { nitroKey, magnetKey, multScoreKey, useCarKey };
	}

	void Start () {
		this.source = LocalizationManager.Sources [0];
		// Rebuilds the missions whenever the source is refreshed; OnDestroy removes the handler.
		this.source.Event_OnSourceUpdateFromGoogle += ImportMissions;
		this.ImportMissions (source);
		this.StartMissionAttributes ();
	}

	void OnDestroy () {
		if (this.source != null)
			this.source.Event_OnSourceUpdateFromGoogle -= ImportMissions;
	}

	private void StartMissionAttributes() {
		this.missionsProgress [totalDistKey] = GameData.LoadTotalDistance();
		this.missionsProgress [totalPoliceHitsKey] = GameData.LoadTotalPoliceHits();
		this.missionsProgress [totalFullMultiplysKey] = GameData.LoadTotalFullMultiplys();
		this.missionsProgress [totalMagicBoxKey] = GameData.LoadTotalMagicBoxes();
		this.missionsProgress [totalImpulsesKey] = GameData.LoadTotalImpulses();
		this.missionsProgress [totalShieldsKey] = GameData.LoadTotalShields();

		ResetMissionAttributes ();
	}

	public void ResetMissionAttributes() {
		// Copies the keys first, because assigning through the indexer while enumerating Keys
		// would invalidate the enumerator.
		List<string> completionMissionKeys = new List<string> (this.oneRaceMissionsProgress.Keys);
		foreach (string ccKey in completionMissionKeys) {
			this.oneRaceMissionsProgress [ccKey] = 0.0f;
		}
	}

	/// <summary>
	/// Rebuilds missions and missionTerms from scratch. A description that does not split into
	/// exactly two comma parts is skipped silently, and one with a non-integer amount is skipped
	/// with a warning; for example, "COIN,500" becomes a COIN mission with target 500.
	/// </summary>
	void ImportMissions (LanguageSource source) 
	{
		missions = new List<MissionData>();
		missionTerms = new List<string>();
		List<string> terms = source.GetTermsList();
		foreach (string term in terms)
		{
			string[] termData = source.GetTermData(term).Description.Split(',');
			if (termData.Length == 2)
			{
				int amount;
				bool result = int.TryParse(termData[1], out amount);
				if (result)
				{
					missions.Add(new MissionData(termData[0], amount));
					missionTerms.Add(term);
				}
				else
				{
					Debug.LogWarning ("Error parsing a term of I2");
				}
			}
		}
		// Integer division: 10 missions give 3 groups, and AllMissionsDone turns true once group
		// index 2 is finished, so Update never reaches the tenth.
		this.maxMissionGroup = missions.Count / this.nMissionsInGroup;
	}

	void Update () {
		// Checks run only after the pattern system has loaded, while groups remain, and outside
		// the tutorial.
		if (PatternSystem.instance.GetLoadingComplete () && !this.AllMissionsDone () && !GameController.Instance.IsDoingTutorial())
        {
			int minIndex = this.GetFirstMissionInGroup();
			int maxIndex = minIndex + nMissionsInGroup;

			if (maxIndex > missions.Count)
            {
				maxIndex = missions.Count;
			}

			// Becomes true when any mission in the group is still unfinished.
			bool anyPending = false;
			for (int n = minIndex; n < maxIndex; n++) 
            {
				MissionData mission = missions[n];
				// Completion is read from GameData, so a mission saved as done in an earlier frame
				// or session counts as finished here.
				if (!GameData.LoadMissionDone(n))
                {
					anyPending = true;

					// During a race, the per-race counters and the selected car are tested;
					// otherwise the upgrade-level missions are tested against shop data.
					if (GameController.Instance.IsPlaying()) {
						this.CheckOneRaceMission(mission.key, mission.amount, n);
						if (mission.key == Missions.useCarKey)
							CheckUseCarMission (mission.amount, n);
					} else
                    {
						if (mission.key == nitroKey)
							this.CheckNitroMission(mission.amount, n);
						if (mission.key == magnetKey)
							this.CheckMagnetMission(mission.amount, n);
						if (mission.key == multScoreKey)
							this.CheckMultScoreMission(mission.amount, n);
					}

					// Totals across races are tested in both states.
					this.CheckMultipleRacesMission(mission.key, mission.amount, n);
				}
                else {
					if (this.OnMissionCompleted != null) {
						this.OnMissionCompleted (n);
					}
				}
			}

			// A mission saved as done during this pass still set anyPending, so the group advances
			// on a later frame at the earliest.
			if (!anyPending)
				this.GroupCompleted(); 

		}
	}

	/// <summary>
	/// Moves to the next group and raises the score reward multiplier by one, for example from 1 to
	/// 2 after the first group; the UI response depends on whether a race is in progress.
	/// </summary>
	private void GroupCompleted() {
		this.missionGroup++;
		this.scoreMultiply++;
		if (GameController.Instance.IsPlaying ()) {
			GUIController.instance.UpdateMissions ();
			SoundManager.Instance.Play ("BuyClick");
		} else {
			GUIController.instance.StartCoroutine (GUIController.instance.ChangeMissionGroup());
		}
		GUIController.instance.ShowRewardHud (false, true, false);
		GUIController.instance.ShowScoreReward ();
		// Clears the per-race counters so the new group's one-race missions start from zero.
		this.ResetMissionAttributes ();
		if (this.OnMissionGroupCompleted != null) {
			this.OnMissionGroupCompleted ();
		}
	}

	private void CheckOneRaceMission(string missionKey, int missionObjective, int missionIndex) {
		// Keys without a per-race counter are ignored, so any mission key can be passed in.
		if (this.oneRaceMissionsProgress.ContainsKey(missionKey) && this.oneRaceMissionsProgress[missionKey] >= missionObjective) {
			GameData.SaveMissionDone(missionIndex, true);
		}
	}

	private void CheckMultipleRacesMission(string missionKey, int missionObjective, int missionIndex) {
		if (this.missionsProgress.ContainsKey (missionKey) && this.missionsProgress [missionKey] >= missionObjective) {
			GameData.SaveMissionDone (missionIndex, true);
			// Progress toward this total restarts at zero after completion, and the zero is saved,
			// so a later mission with the same key needs its full amount again.
			this.missionsProgress [missionKey] = 0;
			GameData.SaveMultipleRacesMissionProgress (missionKey, (int)this.missionsProgress [missionKey]);
			GameData.SaveToDisk ();
		}
	}

	/// <summary>
	/// Done as soon as any character in the shop has reached the required nitro level; the magnet
	/// and score-multiplier checks below work the same way.
	/// </summary>
	void CheckNitroMission(int amount, int numMission) {
		foreach (ShopCharacter.CharacterData character in ShopCharacter.instance.players) {
			if (character.nitroLevel >= amount) {
				GameData.SaveMissionDone (numMission, true);
				return;
			}
		}
	}

	void CheckMagnetMission(int amount, int numMission) {
		foreach(ShopCharacter.CharacterData character in ShopCharacter.instance.players) {
			if (character.magnetLevel >= amount) {
				GameData.SaveMissionDone (numMission, true);
				return;
			}
		}
	}

	void CheckMultScoreMission(int amount, int numMission) {
		foreach(ShopCharacter.CharacterData character in ShopCharacter.instance.players) {
			if (character.multScoreLevel >= amount) {
				GameData.SaveMissionDone (numMission, true);
				return;
			}
		}
	}

	void CheckUseCarMission(int ncar, int numMission) {
		// Here the amount is an index into the shop's players list, and the mission completes when
		// that entry's player is the one selected.
		if (ShopCharacter.instance.GetPlayer() == ShopCharacter.instance.players[ncar].player) {
			GameData.SaveMissionDone (numMission, true);
		}
	}

	public int GetScoreMultiplyReward() {
		return this.scoreMultiply;
	}

	public int GetMissionGroup() {
		return this.missionGroup;
	}

	public void SetMissionGroupRace(int n) {
		this.missionGroupRace = n;
	}

	public int GetMissionGroupRace() {
		return this.missionGroupRace;
	}


	public int GetFirstMissionInGroup() {
		// For example, group 2 starts at mission 6.
		return this.missionGroup * this.nMissionsInGroup;
	}

	public int GetNumMissionsInGroup() {
		return nMissionsInGroup;
	}

	public bool AllMissionsDone() {
		// True once missionGroup reaches the count of full groups.
		return this.missionGroup >= maxMissionGroup;
	}

	public string GetKey(int numMission) {
		// The term of the mission at that index, whatever other terms stand between.
		return missionTerms [numMission];
	}

	public LanguageSource GetLanguageSource () {
		// Resolves the source on demand, so callers work even before Start has run.
		if (this.source == null) {
			this.source = LocalizationManager.Sources [0];
		}
		return this.source;
	}

	/// <summary>
	/// Uses the same index range as Update and returns true only for an unfinished mission with
	/// this key in the current group.
	/// </summary>
	public bool IsMissionKeyActive(string key) {
		int minIndex = this.GetFirstMissionInGroup();
		int maxIndex = minIndex + nMissionsInGroup;

		if (maxIndex > missions.Count)
		{
			maxIndex = missions.Count;
		}

		for (int n = minIndex; n < maxIndex; n++) 
		{
			MissionData mission = missions[n];
			if (mission.key == key && !GameData.LoadMissionDone(n))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Clears every mission's done flag in GameData and returns to the first group.
	/// </summary>
	public void ResetMissions() {
		for (int i = 0; i < missions.Count; i++) {
			missionGroup = 0;
			GameData.SaveMissionDone (i, false);
		}
	}

	public void AddDistance(float distance)
	{
		// Distance feeds both the race counter and the running total.
		oneRaceMissionsProgress [distKey] += distance;
		this.missionsProgress [totalDistKey] += distance;
	}

	public void AddCoins(float coins)
	{
		oneRaceMissionsProgress [coinsKey] += coins;
	}

	public void AddBills(float bills)
	{
		oneRaceMissionsProgress [billsKey] += bills;
	}

	public void OnPoliceHit() {
		oneRaceMissionsProgress [policeHitsKey] += 1;
		this.missionsProgress [totalPoliceHitsKey] += 1;
	}

	public float PoliceHits {
		get { return this.missionsProgress[totalPoliceHitsKey]; }
		// Overwrites the total that Update compares against for police-hit missions.
		set { this.missionsProgress[totalPoliceHitsKey] = value; }
	}

	public void OnPlayerUsesSaveMe() {
		this.oneRaceMissionsProgress [saveMeKey] += 1;
	}

	public void OnPlayerJumpsRamp () {
		this.oneRaceMissionsProgress [rampKey] += 1;
	}

	public void OnPlayerUsesFullMultiply() {
		this.missionsProgress [totalFullMultiplysKey] += 1;
	}

	public void OnPlayerGetsMagicBox() {
		this.missionsProgress [totalMagicBoxKey] += 1;
	}

	public void OnPlayerUsesImpulse() {
		this.missionsProgress [totalImpulsesKey] += 1;
	}

	public void OnPlayerUsesShield() {
		this.missionsProgress [totalShieldsKey] += 1;
	}

	public int TotalMagicBoxesObtained {
		get { return (int)this.missionsProgress [totalMagicBoxKey]; }
	}

	public float GetMissionProgress(int missionIndex)
	{
		// Returns 0 until missions have been imported.
		if (missions == null)
			return 0f;
		return this.getProgressOf (missions[missionIndex].key);
	}

	/// <summary>
	/// Per-race counters take precedence over totals, and values are truncated to whole numbers, so
	/// 12.7 reads as 12.
	/// </summary>
	private int getProgressOf(string missionKey) {
		if (this.oneRaceMissionsProgress.ContainsKey (missionKey))
			return (int)this.oneRaceMissionsProgress [missionKey];
		if (this.missionsProgress.ContainsKey (missionKey))
			return (int)this.missionsProgress [missionKey];
		return 0;
	}

	public float GetMultipleRacesMissionProgress(string missionKey) {
		// Throws KeyNotFoundException for any key other than the total* constants.
		return this.missionsProgress [missionKey];
	}

	public int GetMissionObjective(int missionIndex)
	{
		if (missions != null)
			return missions[missionIndex].amount;
		return 0;
	}

	public bool IsMissionDone (int missionIndex)
	{
		return GameData.LoadMissionDone(missionIndex);
	}

	public bool IsOneRaceMission (int missionIndex) {
		// Before import, every mission is reported as one-race; afterwards, only keys that have a
		// per-race counter qualify.
		if (missions == null)
			return true;
		foreach (string key in oneRaceMissionsProgress.Keys) {
			if (key == missions [missionIndex].key)
				return true;
		}
		return false;
	}

	public bool IsOneActionMission(int missionIndex) {
		if (missions == null)
			return true;
		return this.oneActionMissions.Contains (missions [missionIndex].key);
	}

	[System.Serializable]
	public class MissionData
	{
		public string key;
		public int amount;

		public MissionData(string k, int n)
		{
			key = k;
			amount = n;
		}
	}

}
