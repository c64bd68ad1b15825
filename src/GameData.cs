/*
 * Keeps the player's progress and settings in Unity PlayerPrefs through paired static Save and
 * Load methods that share a string key, and some of those keys are built from an index or id
 * argument. Flags are stored as the strings "True" or "False" and read back with bool.Parse,
 * timestamps are stored as UtcNow tick counts held in strings, and mission flags are stored as 1
 * or 0 ints. Most setters only change the prefs held in memory; a value reaches storage when
 * SaveToDisk or one of the few setters that call PlayerPrefs.Save runs. SaveRace is the
 * end-of-race entry point: it adds the race totals held in GameAttribute to the stored balances,
 * mission totals and high score. Three static fields hold per-session state that is never written
 * to prefs.
 */
using UnityEngine;

/// <summary>
/// All members are static and are called as GameData.Method, and none of them reads instance state.
/// </summary>
public class GameData : MonoBehaviour
{
    /// <summary>
    /// These three fields are set and read only through their Save and Load methods below and are
    /// never put into PlayerPrefs, so they start at these values each time the app process starts.
    /// </summary>
    static bool buyingNutsFromSaveMe = false;
    static bool showingLeaderboard = false;
    static string packageToBuy = string.Empty;

    /// <summary>
    /// Writes every pending PlayerPrefs change to storage. Setters in this class that don't call it
    /// leave their values held in memory until this method or another PlayerPrefs.Save runs.
    /// </summary>
    public static void SaveToDisk()
    {
        PlayerPrefs.Save();
    }

    public static void SaveRace()
    {
        // The stored balances are read first so the race earnings in GameAttribute are added on
        // top of them. For example, 500 stored plus 40 earned saves 540.
        int PlayerCoinStart = GameData.LoadCoin();
        int PlayerBillStart = GameData.LoadBill();
        GameData.SaveCoin (GameAttribute.gameAttribute.coin + PlayerCoinStart);
        // The analytics event is sent only when the race earned coins. Its label carries the
        // earned amount, and its value is the new balance, re-read after the write.
        if(GameAttribute.gameAttribute.coin > 0)
            AlleTro.Bridge.logEventGoogleAnalytics("CoinsBalanceChange", "Gameplay+" + GameAttribute.gameAttribute.coin, GameData.LoadCoin().ToString());
        // Bills are added to the stored balance the same way, but no analytics event is sent for
        // them.
        GameData.SaveBill (GameAttribute.gameAttribute.bill + PlayerBillStart);
        // Mission totals are copied from the Missions singleton before the high score check, as
        // described at SaveMissionsAttributes.
        SaveMissionsAttributes ();
        int Highscore = GameData.LoadHighScore ();
        // A fractional distance is compared against the stored int, but the saved value is
        // truncated. So 1234.7 against a stored 1234 passes the test and writes 1234 again.
        if (GameAttribute.gameAttribute.distance > Highscore) {
            GameData.SaveHighScore ((int)GameAttribute.gameAttribute.distance);
            // The score is reported only for a player authenticated with the platform game center.
            // The reported value is re-read from prefs, so it is the truncated one.
            if (AppEventHandler.IsPlayerGameCenterAuthenticated()){
                AlleTro.Bridge.reportScore (GameData.LoadHighScore(), "YOUR_LEADERBOARD_ID");
            }
        }
    }

    public static void SaveCoin(int coin)
    {
        PlayerPrefs.SetInt("Coin", coin);
    }
    public static int LoadCoin()
    {
        // When the key is missing, this literal default is returned rather than zero, so a fresh
        // profile reads this balance until SaveCoin first runs.
        return PlayerPrefs.GetInt("Coin", 99999936);
    }

    public static void SaveBill(int bill)
    {
        PlayerPrefs.SetInt("Bill", bill);
    }
    public static int LoadBill()
    {
        // Follows the same pattern as LoadCoin, with its own nonzero default for a missing key.
        return PlayerPrefs.GetInt("Bill", 99993636);
    }
    public static void SaveHighScore(int score)
    {
        PlayerPrefs.SetInt("Highscore", score);
    }
    public static int LoadHighScore()
    {
        return PlayerPrefs.GetInt("Highscore", 0);
    }

    /// <summary>
    /// Upgrade levels are kept per car index; for example, nplayer 2 writes the key Nitro_2. Each
    /// car therefore keeps its own Nitro, Magnet and MultScore levels, and every level starts at 0.
    /// </summary>
    public static void SaveNitroLevel(int level, int nplayer)
    {
        PlayerPrefs.SetInt("Nitro_" + nplayer, level);
    }
    public static int LoadNitroLevel(int nplayer)
    {
        return PlayerPrefs.GetInt("Nitro_" + nplayer, 0);
    }
    public static void SaveMagnetLevel(int level, int nplayer)
    {
        PlayerPrefs.SetInt("Magnet_" + nplayer, level);
    }
    public static int LoadMagnetLevel(int nplayer)
    {
        return PlayerPrefs.GetInt("Magnet_" + nplayer, 0);
    }
    public static void SaveMultScoreLevel(int level, int nplayer)
    {
        PlayerPrefs.SetInt("MultScore_" + nplayer, level);
    }
    public static int LoadMultScoreLevel(int nplayer)
    {
        return PlayerPrefs.GetInt("MultScore_" + nplayer, 0);
    }

    /// <summary>
    /// These are counts of owned consumables, defaulting to 0. The setters overwrite rather than
    /// add, so callers must pass the new total.
    /// </summary>
    public static void SaveShields(int owned)
    {
        PlayerPrefs.SetInt("Shield", owned);
    }
    public static int LoadShields()
    {
        return PlayerPrefs.GetInt("Shield", 0);
    }
    public static void SaveFullMultiplys(int owned)
    {
        PlayerPrefs.SetInt("FullMultiply", owned);
    }
    public static int LoadFullMultiplys()
    {
        return PlayerPrefs.GetInt("FullMultiply", 0);
    }
    public static void SaveImpulses(int owned)
    {
        PlayerPrefs.SetInt("Impulse", owned);
    }
    public static int LoadImpulses()
    {
        return PlayerPrefs.GetInt("Impulse", 0);
    }

    public static void SavePrevIconCrossPromotion(string id)
    {
        PlayerPrefs.SetString("PrevIcon", id);
    }
    public static string LoadPrevIconCrossPromotion()
    {
        // Returns "Down" when nothing has been saved yet.
        return PlayerPrefs.GetString("PrevIcon", "Down");
    }


    public static void SaveUrlIconUpCrossPromotion(string id)
    {
        PlayerPrefs.SetString("IconUpURL", id);
    }
    public static string LoadUrlIconUpCrossPromotion()
    {
        // With no default given, PlayerPrefs returns an empty string for a missing key, and the
        // other cross-promotion URL and name loaders behave the same way.
        return PlayerPrefs.GetString("IconUpURL");
    }

    public static void SaveUrlIconDownCrossPromotion(string id)
    {
        PlayerPrefs.SetString("IconDownURL", id);
    }
    public static string LoadUrlIconDownCrossPromotion()
    {
        return PlayerPrefs.GetString("IconDownURL");
    }

    public static void SaveNameIconUpCrossPromotion(string name)
    {
        PlayerPrefs.SetString("IconUpName", name);
    }
    public static string LoadNameIconUpCrossPromotion()
    {
        return PlayerPrefs.GetString("IconUpName");
    }

    public static void SaveNameIconDownCrossPromotion(string name)
    {
        PlayerPrefs.SetString("IconDownName", name);
    }
    public static string LoadNameIconDownCrossPromotion()
    {
        return PlayerPrefs.GetString("IconDownName");
    }

    public static void SaveCheckTimeCrossPromotion(float hours)
    {
        PlayerPrefs.SetFloat("TimeCrossPromotion", hours);
    }
    public static float LoadCheckTimeCrossPromotion()
    {
        // Returns 0 when no hours value has been saved.
        return PlayerPrefs.GetFloat("TimeCrossPromotion");
    }

    /// <summary>
    /// The flag is stored as the text "True" or "False", the form that bool.Parse in the matching
    /// loader accepts. The other string-backed flags in this class use the same encoding.
    /// </summary>
    public static void SaveSound(bool isEnabled)
    {
        if (isEnabled)
        {
            PlayerPrefs.SetString("Sound", "True");
        }
        else
        {
            PlayerPrefs.SetString("Sound", "False");
        }
    }
    public static bool LoadSound()
    {
        // Sound defaults to on. If the stored string is anything other than true or false
        // (case-insensitive), bool.Parse throws a FormatException.
        return bool.Parse(PlayerPrefs.GetString("Sound", "True"));
    }

    public static void SaveSelectPlayer(int ind)
    {
        PlayerPrefs.SetInt("SelectPlayer", ind);
    }
    public static int LoadSelectPlayer()
    {
        return PlayerPrefs.GetInt("SelectPlayer", 0);
    }
    public static void SaveSelectSkin(int ind)
    {
        PlayerPrefs.SetInt("SelectSkin", ind);
    }
    public static int LoadSelectSkin()
    {
        return PlayerPrefs.GetInt("SelectSkin", 0);
    }

    public static void SaveNoAds(bool isUnlocked)
    {
        if (isUnlocked)
        {
            PlayerPrefs.SetString("NoAds", "True");
        }
        else
        {
            PlayerPrefs.SetString("NoAds", "False");
        }
    }
    public static bool LoadNoAds()
    {
        return bool.Parse(PlayerPrefs.GetString("NoAds", "False"));
    }

    public static void SaveCoinsx2(bool isUnlocked)
    {
        if (isUnlocked)
        {
            PlayerPrefs.SetString("Coinsx2", "True");
        }
        else
        {
            PlayerPrefs.SetString("Coinsx2", "False");
        }
    }
    public static bool LoadCoinsx2()
    {
        return bool.Parse(PlayerPrefs.GetString("Coinsx2", "False"));
    }

    public static void SaveTutorial(bool isEnabled)
    {
        if (isEnabled)
        {
            PlayerPrefs.SetString("Tutorial", "True");
        }
        else
        {
            PlayerPrefs.SetString("Tutorial", "False");
        }
    }
    public static bool LoadTutorial()
    {
        // The tutorial defaults to enabled. IsFirstLoad and IsFirstLaunch also read this flag.
        return bool.Parse(PlayerPrefs.GetString("Tutorial", "True"));
    }

    /// <summary>
    /// Each car index gets its own key; for example, i = 3 writes Player_3. An index that was never
    /// saved reads as locked.
    /// </summary>
    public static void SaveUnlockCar(bool isEnabled, int i)
    {
        if (isEnabled)
        {
            PlayerPrefs.SetString("Player_" + i, "True");
        }
        else
        {
            PlayerPrefs.SetString("Player_" + i, "False");
        }
    }
    public static bool LoadUnlockCar(int i)
    {
		return bool.Parse(PlayerPrefs.GetString("Player_" + i, "False"));
    }

    /// <summary>
    /// Uses a separate key family, PlayerBox_i, which is independent of the Player_i keys.
    /// </summary>
    public static void SaveUnlockCarBox(bool isEnabled, int i)
    {
        if (isEnabled)
        {
            PlayerPrefs.SetString("PlayerBox_" + i, "True");
        }
        else
        {
            PlayerPrefs.SetString("PlayerBox_" + i, "False");
        }
    }
    public static bool LoadUnlockCarBox(int i)
    {
		return bool.Parse(PlayerPrefs.GetString("PlayerBox_" + i, "False"));
    }

    /// <summary>
    /// A single switch that is independent of the per-index Player_ keys. Setting it does not write
    /// those keys.
    /// </summary>
    public static void SaveUnlockAllCars(bool isEnabled)
    {
        if (isEnabled)
        {
            PlayerPrefs.SetString("AllPlayers", "True");
        }
        else
        {
            PlayerPrefs.SetString("AllPlayers", "False");
        }
    }
    public static bool LoadUnlockAllCars()
    {
		return bool.Parse(PlayerPrefs.GetString("AllPlayers", "False"));
    }


    public static void SaveUnlockSkin(bool isEnabled, int i)
    {
        if (isEnabled)
        {
            PlayerPrefs.SetString("Skin_" + i, "True");
        }
        else
        {
            PlayerPrefs.SetString("Skin_" + i, "False");
        }
    }
    public static bool LoadUnlockSkin(int i)
    {
		return bool.Parse(PlayerPrefs.GetString("Skin_" + i, "False"));
    }

    public static void SaveUnlockSkinBox(bool isEnabled, int i)
    {
        if (isEnabled)
        {
            PlayerPrefs.SetString("SkinBox_" + i, "True");
        }
        else
        {
            PlayerPrefs.SetString("SkinBox_" + i, "False");
        }
    }
    public static bool LoadUnlockSkinBox(int i)
    {
		return bool.Parse(PlayerPrefs.GetString("SkinBox_" + i, "False"));
    }
	
	/// <summary>
	/// The id is used as the whole key, so it must not match any of the fixed keys in this class.
	/// Unlike most setters, this one writes to disk immediately.
	/// </summary>
	public static void SavePackUnlocked(string packDataId, bool isUnlocked)
	{
		PlayerPrefs.SetString(packDataId, isUnlocked? "True": "False");
		PlayerPrefs.Save ();
	}
	
	public static bool IsPackUnlocked(string packDataId)
	{
		// false.ToString() yields "False", so a pack that was never saved reads as locked.
		return bool.Parse( PlayerPrefs.GetString(packDataId, false.ToString()) );
	}

	public static void SaveCharacterPackUnlocked(string skinId, bool isUnlocked)
	{
		// Character packs use the SkinPack_ prefix, the same prefix IsSkinPackUnlocked reads, so
		// the two method names refer to one stored flag.
		SavePackUnlocked("SkinPack_" + skinId, isUnlocked);
	}
	
	public static bool IsSkinPackUnlocked(string skinId)
	{
		return IsPackUnlocked("SkinPack_" + skinId);
	}

	public static void SaveVehiclePackUnlocked(string vehicleId, bool isUnlocked)
	{
		SavePackUnlocked("VehiclePack_" + vehicleId, isUnlocked);
	}

	public static bool IsVehiclePackUnlocked(string vehicleId)
	{
		return IsPackUnlocked("VehiclePack_" + vehicleId);
	}

    public static void SaveUnlockAllSkins(bool isEnabled)
    {
        if (isEnabled)
        {
            PlayerPrefs.SetString("AllSkins", "True");
        }
        else
        {
            PlayerPrefs.SetString("AllSkins", "False");
        }
    }
    public static bool LoadUnlockAllSkins()
    {
		return bool.Parse(PlayerPrefs.GetString("AllSkins", "False"));
    }

    public static void SaveFirstPlay(bool isFirstTime)
    {
        if (isFirstTime)
        {
            PlayerPrefs.SetString("FirstPlay", "True");
        }
        else
        {
            PlayerPrefs.SetString("FirstPlay", "False");
        }
    }
    public static bool LoadFirstPlay()
    {
        // FirstPlay defaults to true and stays true until SaveFirstPlay(false) is called. It is
        // separate from the IsFirstTimeUse key used further down.
        return bool.Parse(PlayerPrefs.GetString("FirstPlay", "True"));
    }

    public static void SaveUsedSaveMe(bool used)
    {
        if (used)
        {
            PlayerPrefs.SetString("UsedSaveMe", "True");
        }
        else
        {
            PlayerPrefs.SetString("UsedSaveMe", "False");
        }
    }
    public static bool LoadUsedSaveMe()
    {
        return bool.Parse(PlayerPrefs.GetString("UsedSaveMe", "False"));
    }

    public static void SavePlayerConnected(bool isPlayerConnected)
    {
        PlayerPrefs.SetString("PlayerConnected", isPlayerConnected? "True":"False");
    }
    public static bool LoadPlayerConnected()
    {
        return bool.Parse(PlayerPrefs.GetString("PlayerConnected", "False"));
    }

    public static void SavePlayerConnectionAttemps(int playerConnectionAttemps)
    {
        PlayerPrefs.SetInt("PlayerConnectionAttemps", playerConnectionAttemps);
    }
    public static int LoadPlayerConnectionAttemps()
    {
        return PlayerPrefs.GetInt("PlayerConnectionAttemps", 0);
    }

    public static void SavePlayerAchievements(int achievements)
    {
        PlayerPrefs.SetInt("PlayerAchievements", achievements);
    }
    public static int LoadPlayerAchievements()
    {
        return PlayerPrefs.GetInt("PlayerAchievements", 0);
    }

    public static void SaveShowingLeaderboard(bool isShowingLeaderboard)
    {
        // The value is held only in the static field, not in PlayerPrefs, so it resets to false on
        // the next app start.
        showingLeaderboard = isShowingLeaderboard;
    }
    public static bool LoadShowingLeaderboard()
    {
        return showingLeaderboard;
    }

    public static void SaveNumReward(int nreward)
    {
        PlayerPrefs.SetInt("NumReward", nreward);
    }
    public static int LoadNumReward()
    {
        // Returns 0 when no value has been stored.
        return PlayerPrefs.GetInt("NumReward");
    }

    /// <summary>
    /// PlayerPrefs has no setter for long values, so the UTC tick count (in 100-nanosecond units)
    /// is stored as a decimal string.
    /// </summary>
    public static void SaveTimeDailyReward()
    {
        long ticks = System.DateTime.UtcNow.Ticks;
        PlayerPrefs.SetString("DailyRewardTime", ticks + string.Empty);
    }
    public static long LoadTimeDailyReward()
    {
        string timestr = PlayerPrefs.GetString("DailyRewardTime", string.Empty);
        // A missing key returns -1 to mark "never set". A stored string that is not a number makes
        // long.Parse throw.
        return (timestr == string.Empty) ? -1L : long.Parse(timestr);
    }

    public static void SaveTimeCrossPromotion()
    {
        long ticks = System.DateTime.UtcNow.Ticks;
        PlayerPrefs.SetString("LastCrossPromotionTime", ticks + string.Empty);
    }
    public static long LoadTimeCrossPromotion()
    {
        string timestr = PlayerPrefs.GetString("LastCrossPromotionTime", string.Empty);
        return (timestr == string.Empty) ? -1L : long.Parse(timestr);
    }

    public static void SaveBuyingNutsFromSaveMe(bool isBuyingNuts)
    {
        buyingNutsFromSaveMe = isBuyingNuts;
    }
    public static bool LoadBuyingNutsFromSaveMe()
    {
        return buyingNutsFromSaveMe;
    }

    public static void SavePackageToBuy(string package)
    {
        packageToBuy = package;
    }
    public static string LoadPackageToBuy()
    {
        return packageToBuy;
    }

    public static void SaveMissionDone(int numMission, bool done)
    {
        // The flag is stored as an int, 1 for done and 0 for not done. The loader treats only 1 as
        // done, so any other stored number reads as false.
        int d = (done ? 1 : 0);
        PlayerPrefs.SetInt("Mission" + numMission, d);
    }
    public static bool LoadMissionDone(int numMission)
    {
        return PlayerPrefs.GetInt("Mission" + numMission, 0) == 1;
    }

    /// <summary>
    /// Copies the Missions singleton's cross-race progress for five keys into prefs. Each value is
    /// cast to int, which drops any fraction, and each key string matches the one read by the
    /// corresponding LoadTotal method.
    /// </summary>
    public static void SaveMissionsAttributes()
    {
        SaveTotalDistance((int)Missions.Instance.GetMultipleRacesMissionProgress("TOTAL_DISTANCE"));
        SaveTotalPoliceHits((int)Missions.Instance.GetMultipleRacesMissionProgress("TOTAL_POLICE_HIT"));
        SaveTotalFullMultiplys((int)Missions.Instance.GetMultipleRacesMissionProgress("USE_FULLMULTIPLY"));
        SaveTotalImpulses((int)Missions.Instance.GetMultipleRacesMissionProgress("USE_IMPULSE"));
        SaveTotalShields((int)Missions.Instance.GetMultipleRacesMissionProgress("USE_SHIELD"));
    }

    /// <summary>
    /// Writes under whatever key the caller passes. Passing a mission key such as TOTAL_DISTANCE
    /// overwrites the same slot that the SaveTotal methods use.
    /// </summary>
    public static void SaveMultipleRacesMissionProgress(string missionKey, int progress)
    {
        PlayerPrefs.SetInt(missionKey, progress);
    }

    public static void SaveTotalDistance(int dist)
    {
        PlayerPrefs.SetInt("TOTAL_DISTANCE", dist);
    }
    public static int LoadTotalDistance()
    {
        return PlayerPrefs.GetInt("TOTAL_DISTANCE", 0);
    }

    public static void SaveTotalPoliceHits(int hits)
    {
        PlayerPrefs.SetInt("TOTAL_POLICE_HIT", hits);
    }
    public static int LoadTotalPoliceHits()
    {
        return PlayerPrefs.GetInt("TOTAL_POLICE_HIT", 0);
    }

    public static void SaveTotalFullMultiplys(int amount)
    {
        PlayerPrefs.SetInt("USE_FULLMULTIPLY", amount);
    }
    public static int LoadTotalFullMultiplys()
    {
        return PlayerPrefs.GetInt("USE_FULLMULTIPLY", 0);
    }

    /// <summary>
    /// USE_MAGIC_BOX is written only through SaveTotalMagicBoxes; SaveMissionsAttributes does not
    /// copy it.
    /// </summary>
    public static int LoadTotalMagicBoxes()
    {
        return PlayerPrefs.GetInt("USE_MAGIC_BOX", 0);    
    }

    public static void SaveTotalMagicBoxes(int amount)
    {
        PlayerPrefs.SetInt("USE_MAGIC_BOX", amount);    
    }

    public static void SaveTotalImpulses(int amount)
    {
        PlayerPrefs.SetInt("USE_IMPULSE", amount);
    }
    public static int LoadTotalImpulses()
    {
        return PlayerPrefs.GetInt("USE_IMPULSE", 0);
    }

    public static void SaveTotalShields(int amount)
    {
        PlayerPrefs.SetInt("USE_SHIELD", amount);
    }
    public static int LoadTotalShields()
    {
        return PlayerPrefs.GetInt("USE_SHIELD", 0);
    }

    public static void SaveBundleVersion(string version)
    {
        PlayerPrefs.SetString("BundleVersion", version);
    }
    public static string LoadBundleVersion()
    {
        // Returns an empty string when no version has been recorded.
        return PlayerPrefs.GetString("BundleVersion", string.Empty);
    }

    public static void SaveDailyMissionRewardDone(bool isDone)
    {
        if (isDone)
        {
            PlayerPrefs.SetString("DailyMissionRewardDone", "True");
        }
        else
        {
            PlayerPrefs.SetString("DailyMissionRewardDone", "False");
        }
    }
    public static bool LoadDailyMissionRewardDone()
    {
        return bool.Parse(PlayerPrefs.GetString("DailyMissionRewardDone", "False"));
    }

    /// <summary>
    /// Unlike SaveTimeDailyReward, this method takes its time value from the caller. The value is
    /// stored as a decimal string and reads back as -1 when absent.
    /// </summary>
    public static void SaveTimeDailyMission(long time)
    {
        PlayerPrefs.SetString("DailyMissionTime", time + string.Empty);
    }
    public static long LoadTimeDailyMission()
    {
        string timestr = PlayerPrefs.GetString("DailyMissionTime", string.Empty);
        return (timestr == string.Empty) ? -1L : long.Parse(timestr);
    }
    public static void SaveDailyMissionReward(int i)
    {
        PlayerPrefs.SetInt("DailyMissionReward", i);
    }
    public static int LoadDailyMissionReward()
    {
        return PlayerPrefs.GetInt("DailyMissionReward");
    }

    public static void SaveDailyMissionSymbol1(string symbol)
    {
        PlayerPrefs.SetString("DailyMissionSymbol1", symbol);
    }
    public static string LoadDailyMissionSymbol1()
    {
        // Each of the four symbol slots defaults to the string "0" when unset.
        return PlayerPrefs.GetString("DailyMissionSymbol1", "0");
    }
    public static void SaveDailyMissionSymbol2(string symbol)
    {
        PlayerPrefs.SetString("DailyMissionSymbol2", symbol);
    }
    public static string LoadDailyMissionSymbol2()
    {
        return PlayerPrefs.GetString("DailyMissionSymbol2", "0");
    }
    public static void SaveDailyMissionSymbol3(string symbol)
    {
        PlayerPrefs.SetString("DailyMissionSymbol3", symbol);
    }
    public static string LoadDailyMissionSymbol3()
    {
        return PlayerPrefs.GetString("DailyMissionSymbol3", "0");
    }
    public static void SaveDailyMissionSymbol4(string symbol)
    {
        PlayerPrefs.SetString("DailyMissionSymbol4", symbol);
    }
    public static string LoadDailyMissionSymbol4()
    {
        return PlayerPrefs.GetString("DailyMissionSymbol4", "0");
    }

    /// <summary>
    /// Each of the four symbol slots has its own done flag on its own key, and every flag defaults
    /// to false.
    /// </summary>
    public static void SaveDailyMissionSymbolDone1(bool isDone)
    {
        if (isDone)
        {
            PlayerPrefs.SetString("DailyMissionSymbolDone1", "True");
        }
        else
        {
            PlayerPrefs.SetString("DailyMissionSymbolDone1", "False");
        }
    }
    public static bool LoadDailyMissionSymbolDone1()
    {
        return bool.Parse(PlayerPrefs.GetString("DailyMissionSymbolDone1", "False"));
    }
    public static void SaveDailyMissionSymbolDone2(bool isDone)
    {
        if (isDone)
        {
            PlayerPrefs.SetString("DailyMissionSymbolDone2", "True");
        }
        else
        {
            PlayerPrefs.SetString("DailyMissionSymbolDone2", "False");
        }
    }
    public static bool LoadDailyMissionSymbolDone2()
    {
        return bool.Parse(PlayerPrefs.GetString("DailyMissionSymbolDone2", "False"));
    }
    public static void SaveDailyMissionSymbolDone3(bool isDone)
    {
        if (isDone)
        {
            PlayerPrefs.SetString("DailyMissionSymbolDone3", "True");
        }
        else
        {
            PlayerPrefs.SetString("DailyMissionSymbolDone3", "False");
        }
    }
    public static bool LoadDailyMissionSymbolDone3()
    {
        return bool.Parse(PlayerPrefs.GetString("DailyMissionSymbolDone3", "False"));
    }
    public static void SaveDailyMissionSymbolDone4(bool isDone)
    {
        if (isDone)
        {
            PlayerPrefs.SetString("DailyMissionSymbolDone4", "True");
        }
        else
        {
            PlayerPrefs.SetString("DailyMissionSymbolDone4", "False");
        }
    }
    public static bool LoadDailyMissionSymbolDone4()
    {
        return bool.Parse(PlayerPrefs.GetString("DailyMissionSymbolDone4", "False"));
    }

    public static void SaveCollectMission(int i)
    {
        PlayerPrefs.SetInt("CollectMission", i);
    }
    public static int LoadCollectMission()
    {
        // Returns 0 when unset, as the other loaders without an explicit int default do.
        return PlayerPrefs.GetInt("CollectMission");
    }

    public static void SaveCollectAmount(int i)
    {
        PlayerPrefs.SetInt("CollectAmount", i);
        // Writes to disk immediately, unlike the other collect-mission setters, so the collected
        // amount is stored even if nothing else saves afterwards.
        PlayerPrefs.Save();
    }
    public static int LoadCollectAmount()
    {
        return PlayerPrefs.GetInt("CollectAmount");
    }

    /// <summary>
    /// Stores the caller-supplied time as text, and the loader returns -1 when it is absent, as
    /// with the daily mission time.
    /// </summary>
    public static void SaveTimeCollectMission(long time)
    {
        PlayerPrefs.SetString("CollectMissionTime", time + string.Empty);
    }
    public static long LoadTimeCollectMission()
    {
        string timestr = PlayerPrefs.GetString("CollectMissionTime", string.Empty);
        return (timestr == string.Empty) ? -1L : long.Parse(timestr);
    }

    public static void SaveCollectMissionRewardDone(bool isDone)
    {
        if (isDone)
        {
            PlayerPrefs.SetString("CollectMissionRewardDone", "True");
        }
        else
        {
            PlayerPrefs.SetString("CollectMissionRewardDone", "False");
        }
    }
    public static bool LoadCollectMissionRewardDone()
    {
        return bool.Parse(PlayerPrefs.GetString("CollectMissionRewardDone", "False"));
    }

    /// <summary>
    /// Each collect mission, numbered 1 to 3, has its own success flag on its own key, and each
    /// flag defaults to false.
    /// </summary>
    public static void SaveCollectMission1Succeed(bool isDone)
    {
        if (isDone)
        {
            PlayerPrefs.SetString("CollectMission1Succeed", "True");
        }
        else
        {
            PlayerPrefs.SetString("CollectMission1Succeed", "False");
        }
    }
    public static bool LoadCollectMission1Succeed()
    {
        return bool.Parse(PlayerPrefs.GetString("CollectMission1Succeed", "False"));
    }

    public static void SaveCollectMission2Succeed(bool isDone)
    {
        if (isDone)
        {
            PlayerPrefs.SetString("CollectMission2Succeed", "True");
        }
        else
        {
            PlayerPrefs.SetString("CollectMission2Succeed", "False");
        }
    }
    public static bool LoadCollectMission2Succeed()
    {
        return bool.Parse(PlayerPrefs.GetString("CollectMission2Succeed", "False"));
    }

    public static void SaveCollectMission3Succeed(bool isDone)
    {
        if (isDone)
        {
            PlayerPrefs.SetString("CollectMission3Succeed", "True");
        }
        else
        {
            PlayerPrefs.SetString("CollectMission3Succeed", "False");
        }
    }
    public static bool LoadCollectMission3Succeed()
    {
        return bool.Parse(PlayerPrefs.GetString("CollectMission3Succeed", "False"));
    }

    public static void SavePack(int i)
    {
        PlayerPrefs.SetInt("Pack", i);
    }
    public static int LoadPack()
    {
        return PlayerPrefs.GetInt("Pack", 0);
    }

    public static void SocialNetworkRewardClaimed(string socialNetworkName, bool enabled)
    {
        // The key is the network name followed by "Button"; for example, a name N is stored under
        // NButton. A network that was never claimed reads as false.
        PlayerPrefs.SetString(socialNetworkName + "Button", enabled ? "True" : "False");
    }

    public static bool IsSocialNetworkRewardClaimed(string socialNetworkName)
    {
        return bool.Parse(PlayerPrefs.GetString(socialNetworkName + "Button", "False"));
    }

    public static void SaveFreeBoxCount(int i)
    {
        PlayerPrefs.SetInt("FreeBoxCount", i);
    }
    public static int LoadFreeBoxCount()
    {
        // Returns 0 when no count has been stored.
        return PlayerPrefs.GetInt("FreeBoxCount");
    }

    public static void SaveFreeBoxUsedTime()
    {
        long ticks = System.DateTime.UtcNow.Ticks;
        PlayerPrefs.SetString("FreeBoxUsedTime", ticks + string.Empty);
    }
    public static long LoadFreeBoxUsedTime()
    {
        string timestr = PlayerPrefs.GetString("FreeBoxUsedTime", string.Empty);
        // Unlike the daily reward and mission loaders, the free box times read as 0 rather than -1
        // when they were never saved.
        return (timestr == string.Empty) ? 0L : long.Parse(timestr);
    }

    public static void SaveFreeBoxResetTime()
    {
        long ticks = System.DateTime.UtcNow.Ticks;
        PlayerPrefs.SetString("FreeBoxResetTime", ticks + string.Empty);
    }
    public static long LoadFreeBoxResetTime()
    {
        string timestr = PlayerPrefs.GetString("FreeBoxResetTime", string.Empty);
        return (timestr == string.Empty) ? 0L : long.Parse(timestr);
    }

    /// <summary>
    /// Reads the IsFirstTimeUse marker without changing it. It returns true only when the key was
    /// never written (read as -1) and the tutorial is still enabled, so it returns false once
    /// IsFirstTimeUse or IsFirstLaunch has run.
    /// </summary>
    public static bool IsFirstLoad()
    {
        int isFirstTimeUse = PlayerPrefs.GetInt("IsFirstTimeUse", -1);
        return isFirstTimeUse == -1 && LoadTutorial();
    }

    /// <summary>
    /// The first call writes 1, saves to disk and returns true. Later calls keep returning true
    /// while the marker stays 1, and they return false only after it becomes 0, for example through
    /// DisableFirstTimeUseBehaviourIfNecessary.
    /// </summary>
    public static bool IsFirstTimeUse()
    {
        int isFirstTimeUse = PlayerPrefs.GetInt("IsFirstTimeUse", -1);
        if (isFirstTimeUse == -1)
        {
            PlayerPrefs.SetInt("IsFirstTimeUse", 1);
            SaveToDisk();
        }

        return isFirstTimeUse == -1 || isFirstTimeUse == 1;
    }

    /// <summary>
    /// Writes the same marker as IsFirstTimeUse, but returns true only on the call that finds the
    /// marker absent, and then only if the tutorial is enabled. Calling either of these methods
    /// first makes this one return false.
    /// </summary>
    public static bool IsFirstLaunch()
    {
        int isFirstTimeUse = PlayerPrefs.GetInt("IsFirstTimeUse", -1);
        if (isFirstTimeUse == -1)
        {
            PlayerPrefs.SetInt("IsFirstTimeUse", 1);
            SaveToDisk();
        }

        return isFirstTimeUse == -1 && LoadTutorial();
    }

    /// <summary>
    /// Once the marker is set to 0, IsFirstTimeUse returns false from then on. GetInt without a
    /// default reads a never-written marker as 0, not 1, so a missing marker is left unset.
    /// </summary>
    public static void DisableFirstTimeUseBehaviourIfNecessary()
    {
        // if is first time use is set but tutorial was disabled
        if (PlayerPrefs.GetInt("IsFirstTimeUse") == 1 && !LoadTutorial()) {
            PlayerPrefs.SetInt("IsFirstTimeUse", 0);
            SaveToDisk();
        }
    }


    public static string UserId
    {
        get
        {
            // The id is created on first use: a read that finds no stored id generates a random
            // GUID string and stores it, and later reads return that same string. This getter does
            // not save the new id to disk.
            string uid = PlayerPrefs.GetString("UserId");
            if (string.IsNullOrEmpty(uid))
            {
                uid = System.Guid.NewGuid().ToString();
                PlayerPrefs.SetString("UserId", uid);
            }
            return uid;
        }
    }

	public static int NumberOfPurchasesOfType(ShopCharacter.PriceType priceType)
	{
		// A price type that was never bought reads as 1, not 0, so counts start at 1 and the first
		// AddPurchaseOfType makes the count 2.
		return PlayerPrefs.GetInt(purchaseTypeKey(priceType), 1);
	}

	public static int TotalPurchases
	{
		get
		{
			int totalPurchases = 0;
			// Sums the counts of every PriceType value. Because unset types count as 1, a fresh
			// profile totals the number of enum values; for example, three types with one purchase
			// of one type gives 2 + 1 + 1 = 4.
			foreach (ShopCharacter.PriceType priceType in System.Enum.GetValues(typeof(ShopCharacter.PriceType)))
			{
				totalPurchases += NumberOfPurchasesOfType(priceType);	
			}
			return totalPurchases;
		}
	}

	public static void AddPurchaseOfType(ShopCharacter.PriceType priceType)
	{
        PlayerPrefs.SetInt (purchaseTypeKey(priceType), NumberOfPurchasesOfType (priceType) + 1);
	}

	static string purchaseTypeKey(ShopCharacter.PriceType priceType)
	{
		// The key is PurchaseWith followed by the enum member name, so renaming a member separates
		// it from its stored count.
		return "PurchaseWith" + priceType.ToString();
	}

    public static void OnRecordAchieved()
    {
      // Increments the Records counter that RecordsDone reads, then saves to disk immediately.
      PlayerPrefs.SetInt("Records", (RecordsDone + 1));
      PlayerPrefs.Save();
    }

    /// <summary>
    /// Gets the number of times the player has beaten his record.
    /// </summary>
    /// <value>The records done.</value>
    public static int RecordsDone
    {
    	get { return PlayerPrefs.GetInt("Records", 0); }
    }

}
