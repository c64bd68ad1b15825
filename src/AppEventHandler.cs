using UnityEngine;
using AlleTro;

// The app's events and services: achievements by distance, sign-in, news of a new version, ads between races.
public class AppEventHandler : MonoBehaviour {

	public static AppEventHandler Instance;

	public static int[] AchievementPoints = { 500, 1000, 2500, 5000, 10000, 25000 };
	public static string[] Achievements = { "ACHIEVEMENT_1", "ACHIEVEMENT_2", "ACHIEVEMENT_3", "ACHIEVEMENT_4", "ACHIEVEMENT_5", "ACHIEVEMENT_6" };

	public static string bundleVersion = AMMSettings.VERSION_NUMBER;

	public static int RacesBetweenAds = 3;
	static int addRaces = 0;
	static float advertisingTime = 0f;

	public delegate void ApplicationDidBecameActiveEventHandler();
	public event ApplicationDidBecameActiveEventHandler OnApplicationDidBecameActive;

	void Awake() {
		Instance = this;
	}

	void OnApplicationPause(bool paused) {
		if (!paused && OnApplicationDidBecameActive != null)
			OnApplicationDidBecameActive();
	}

	// Nothing in the game records a sign-in, so this stays false.
	public static bool IsPlayerGameCenterAuthenticated() {
		return GameData.LoadPlayerConnected();
	}

	// An empty stored version is a first install, which gets no news.
	public static bool FirstTimeNewVersion() {
		string version = GameData.LoadBundleVersion();
		return version != string.Empty && version != bundleVersion;
	}

	public static void UpdateToNewVersion() {
		GameData.SaveBundleVersion(bundleVersion);
	}

	public static void ShowAdAfterNews() {
		if (!GameData.LoadNoAds()) {
			Bridge.showHZInterstitialAd("news");
			ResetAdvertisingTimer();
		}
	}

	public static void UpdateAddRaces() {
		addRaces++;
	}

	public static int GetAddRaces() {
		return addRaces;
	}

	public static void RasetAddRaces() {
		addRaces = 0;
	}

	public static void ResetAdvertisingTimer() {
		advertisingTime = Time.time;
	}
}
