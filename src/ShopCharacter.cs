/*
 * Runs the shop: cars and rider skins for sale, per-car upgrade levels, consumables, reward boxes,
 * free video rewards and store purchases. Awake merges saved GameData unlocks and levels into the
 * players and skins arrays and subscribes to Bridge's purchase, restore and ad events. Coin and
 * bill prices go through Pay, which saves the new balance and refreshes the HUD totals. Real-money
 * items only start a Bridge purchase; the grant comes later in OnPurchaseCompleted or Unlock. The
 * selected car and skin are read back from GameData on each call rather than held here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AlleTro;

public class ShopCharacter : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; static callers reach the last ShopCharacter to wake.
	/// </summary>
	public static ShopCharacter instance;
	public static ShopCharacter Instance { get { return instance; } }

	public enum PriceType { Coin, Buck, RealMoney }
	/// <summary>
	/// Car and Skin entries carry amount 0 in boxItems, and UseBox replaces that amount with the
	/// index of a locked car or skin.
	/// </summary>
	public enum BoxItem { Impulse, Shield, FullMultiply, Coin, Bill, Car, Skin, Superpack_Coins, Superpack_Bills }

	/// <summary>
	/// priceType defaults to Coin, the enum's first member, so entries that set only price cost
	/// coins.
	/// </summary>
	[System.Serializable]
	public class ItemPrice
	{
		public int price;
		public PriceType priceType;
	}

	[System.Serializable]
	public class ShopItem : ItemPrice
	{
		/// <summary>
		/// productId is used only when priceType is RealMoney, as the id passed to
		/// Bridge.buyProduct.
		/// </summary>
		public string name, priceText, productId;
		public bool isUnLock;
	}

	[System.Serializable]
	public class CharacterData : ShopItem
	{
		/// <summary>
		/// The car object in the scene; SelectCar activates only the selected one, and Awake
		/// records its starting pose in iniPos and iniRot.
		/// </summary>
		public GameObject player;
		public bool cameraNearer;
		/// <summary>
		/// Filled from GameData in Awake and updated by the Upgrade methods, which read the current
		/// level from GameData rather than from these fields.
		/// </summary>
		[HideInInspector] public int nitroLevel, magnetLevel, multScoreLevel;
		internal Vector3 iniPos;
		internal Quaternion iniRot;
	}

	[System.Serializable]
	public class SkinData : ShopItem
	{
		public Material material;
	}

	[System.Serializable]
	public struct BoxItemInfo
	{
		public BoxItem item;
		public int amount;
		public BoxItemInfo(BoxItem i, int a) { item = i; amount = a; }
	}

	/// <summary>
	/// A car's index here is its id in every GameData load and save, so reordering entries moves
	/// saved unlocks and levels to other cars.
	/// </summary>
	public CharacterData[] players = {
		new CharacterData { name = "Rookie", isUnLock = true },
		new CharacterData { name = "Cross", price = 2500 },
		new CharacterData { name = "Outlaw", price = 25, priceType = PriceType.Buck, cameraNearer = true },
	};
	/// <summary>
	/// A skin's index is its saved id; ApplySkin puts the selected entry's material on the pilot
	/// and the dummy.
	/// </summary>
	public SkinData[] skins = {
		new SkinData { name = "Classic", isUnLock = true },
		new SkinData { name = "Racer", price = 1500 },
		new SkinData { name = "Biker", price = 20, priceType = PriceType.Buck },
	};
	public GameObject enemyFollow, skinDommy;
	public GameObject[] buildingsBehind;
	public bool charactersWithBones = true;

	[Space(10)]
	public ItemPrice[] nitroLevels = Coins(500, 1000, 2000, 4000, 8000);
	public ItemPrice[] magnetLevels = Coins(500, 1000, 2000, 4000, 8000);
	public ItemPrice[] multScoreLevels = Coins(500, 1000, 2000, 4000, 8000);
	public ItemPrice impulse = new ItemPrice { price = 500 };
	public ItemPrice shield = new ItemPrice { price = 500 };
	public ItemPrice fullMultiply = new ItemPrice { price = 1000 };
	public ItemPrice box = new ItemPrice { price = 1000 };
	/// <summary>
	/// Indexed by the mission id that BuyMission builds as first-in-group plus place.
	/// </summary>
	public int[] missionPrice = { 5, 5, 5, 10, 10, 10, 15, 15, 15, 20, 20, 20, 25, 25, 25, 30, 30, 30, 35, 35, 35, 40, 40, 40 }; //Bills

	[Space(10)]
	public BoxItemInfo[] boxItems = {
		new BoxItemInfo(BoxItem.Impulse, 1), new BoxItemInfo(BoxItem.Impulse, 3), new BoxItemInfo(BoxItem.Shield, 1),
		new BoxItemInfo(BoxItem.Shield, 3), new BoxItemInfo(BoxItem.FullMultiply, 1), new BoxItemInfo(BoxItem.Coin, 250),
		new BoxItemInfo(BoxItem.Coin, 1000), new BoxItemInfo(BoxItem.Bill, 1), new BoxItemInfo(BoxItem.Bill, 5),
		new BoxItemInfo(BoxItem.Car, 0), new BoxItemInfo(BoxItem.Skin, 0),
		new BoxItemInfo(BoxItem.Superpack_Coins, 10000), new BoxItemInfo(BoxItem.Superpack_Bills, 50),
	};
	/// <summary>
	/// At most this many video boxes between resets; freeBoxMinutes is the wait after each one, and
	/// freeBoxResetHours is the time until the count can be cleared.
	/// </summary>
	public int maxFreeBoxes = 3;
	public float freeBoxMinutes = 60;
	public float freeBoxResetHours = 24;
	public int freeCoinsAmount = 250;

	[Space(10)]
	public int[] buyCoinsAmount = { 1000, 5000, 15000, 50000 };
	/// <summary>
	/// Paired by index with buyBucksIds in the same way.
	/// </summary>
	public int[] buyBillsAmount = { 10, 50, 150, 500 };
	public string[] buyCoinsIds = { "com.calvonia.dirtbikesurvival.coins01", "com.calvonia.dirtbikesurvival.coins02", "com.calvonia.dirtbikesurvival.coins03", "com.calvonia.dirtbikesurvival.coins04" };
	public string[] buyBucksIds = { "com.calvonia.dirtbikesurvival.bucks01", "com.calvonia.dirtbikesurvival.bucks02", "com.calvonia.dirtbikesurvival.bucks03", "com.calvonia.dirtbikesurvival.bucks04" };
	public string starterPackId = "com.calvonia.dirtbikesurvival.packstarter";
	public string noAdsId = "com.calvonia.dirtbikesurvival.noads", coinsx2Id = "com.calvonia.dirtbikesurvival.doublecoins";
	public string allSkinsId = "com.calvonia.dirtbikesurvival.pack02", allCarsId = "com.calvonia.dirtbikesurvival.pack03";
	/// <summary>
	/// Looked up by Id in GetPackWithId; starterPackId names one of these packs, and
	/// IsStarterPackUnlocked checks the flag saved when that pack is granted.
	/// </summary>
	public Purchases.Pack[] packs = {
		new Purchases.Pack { Id = "com.calvonia.dirtbikesurvival.pack_01", ImpulsesAmount = 3, ShieldsAmount = 3, MultipliersAmount = 3, BucksAmount = 50, CoinsAmount = 10000 },
		new Purchases.Pack { Id = "com.calvonia.dirtbikesurvival.packstarter", ImpulsesAmount = 1, ShieldsAmount = 1, MultipliersAmount = 1, BucksAmount = 10, CoinsAmount = 2000 },
	};

	/// <summary>
	/// True from the moment Buy starts a store purchase until EndPurchase runs on completion or
	/// failure.
	/// </summary>
	[HideInInspector] public bool buying;
	/// <summary>
	/// Names the reward the pending video grants; ShowVideo sets it and OnVideoCompleted clears it
	/// after acting on it.
	/// </summary>
	[HideInInspector] public string CurrentAffiliation;

	/// <summary>
	/// Per-race flags set by the Use methods and cleared by Init.
	/// </summary>
	bool usingImpulse, usingShield, usingFullMultiply;
	Vector3 enemyIniPos;

	/// <summary>
	/// Builds coin-priced entries, since a new ItemPrice's priceType is Coin.
	/// </summary>
	static ItemPrice[] Coins(params int[] prices)
	{
		return System.Array.ConvertAll(prices, p => new ItemPrice { price = p });
	}

	void Awake()
	{
		instance = this;
		for (int i = 0; i < players.Length; i++)
		{
			CharacterData c = players[i];
			// The |= keeps an inspector unlock and adds any of the three saved unlock kinds.
			c.isUnLock |= GameData.LoadUnlockCar(i) || GameData.LoadUnlockCarBox(i) || GameData.LoadUnlockAllCars();
			c.nitroLevel = GameData.LoadNitroLevel(i);
			c.magnetLevel = GameData.LoadMagnetLevel(i);
			c.multScoreLevel = GameData.LoadMultScoreLevel(i);
			// Poses are taken before anything moves the cars, for InitPlayersPos and
			// ShopPlayersPos to return to.
			c.iniPos = c.player.transform.position;
			c.iniRot = c.player.transform.rotation;
		}
		for (int i = 0; i < skins.Length; i++)
			skins[i].isUnLock |= GameData.LoadUnlockSkin(i) || GameData.LoadUnlockSkinBox(i) || GameData.LoadUnlockAllSkins();
		enemyIniPos = enemyFollow.transform.position;
		// From here on, Bridge callbacks can arrive at any time and use the arrays and GUI
		// singletons filled or reached here.
		Bridge.OnPurchaseCompleted += OnPurchaseCompleted;
		Bridge.OnPurchaseFailed += OnPurchaseFailed;
		Bridge.OnRestoreCompleted += OnRestoreCompleted;
		Bridge.OnIncentivizedAdCompleted += OnVideoCompleted;
	}

	//Per race state, reset when a race ends
	public void Init()
	{
		// Only coroutines started on this component are stopped.
		StopAllCoroutines();
		usingImpulse = usingShield = usingFullMultiply = false;
	}

	#region CARS AND SKINS
	public int GetSelectedCar() { return GameData.LoadSelectPlayer(); }
	public int GetSelectedSkin() { return GameData.LoadSelectSkin(); }
	public GameObject GetPlayer() { return players[GetSelectedCar()].player; }
	public bool IsPlayerUnlocked(int i) { return players[i].isUnLock; }
	public bool IsSkinUnlocked(int i) { return skins[i].isUnLock; }
	public bool IsCurrentPlayerUnlocked() { return IsPlayerUnlocked(GetSelectedCar()); }
	public bool IsCurrentSkinUnlocked() { return IsSkinUnlocked(GetSelectedSkin()); }
	/// <summary>
	/// Tells when no locked car is left, as RandomLocked also finds.
	/// </summary>
	public bool AllPlayersUnlocked() { return System.Array.TrueForAll(players, p => p.isUnLock); }
	public bool AllSkinsUnlocked() { return System.Array.TrueForAll(skins, s => s.isUnLock); }

	//The selection may be a locked car or skin on preview: Play asks IsCurrent*Unlocked
	//A carousel's end child passes -1 or the count: it shows the last or the first one
	public void SelectCar(int i)
	{
		// With three cars, -1 becomes (-1+3)%3 = 2 and 3 becomes 6%3 = 0; values below -Length
		// stay negative.
		i = (i + players.Length) % players.Length;
		GameData.SaveSelectPlayer(i);
		for (int n = 0; n < players.Length; n++)
			players[n].player.SetActive(n == i);
		// The pilot belongs to the newly active car, so the skin is applied again after the
		// switch.
		ApplySkin();
	}

	public void SelectSkin(int i)
	{
		i = (i + skins.Length) % skins.Length;
		GameData.SaveSelectSkin(i);
		ApplySkin();
	}

	void ApplySkin()
	{
		// Inactive renderers are included, so a hidden pilot or dummy already wears the skin when
		// it is shown.
		foreach (GameObject go in new GameObject[] { GetPlayer().GetComponent<Controller>().pilot, skinDommy })
			foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
				r.material = skins[GetSelectedSkin()].material;
	}

	public void BuyCar(int i)
	{
		// With a real-money price, Buy only starts a store purchase and returns false, so the car
		// stays locked here; an owned car is still selected below, so the same call also serves as
		// select.
		if (Buy(players[i]))
			GameData.SaveUnlockCar(true, i);
		if (players[i].isUnLock)
			SelectCar(i);
		GameData.SaveToDisk();
		GUIController.instance.RefreshPanelPLayer();
	}

	public void BuySkin(int i)
	{
		if (Buy(skins[i]))
			GameData.SaveUnlockSkin(true, i);
		if (skins[i].isUnLock)
			SelectSkin(i);
		GameData.SaveToDisk();
		GUIController.instance.RefreshPanelPLayer();
	}

	bool Buy(ShopItem s)
	{
		if (s.isUnLock)
			return false;
		if (s.priceType != PriceType.RealMoney)
			return s.isUnLock = Pay(s.price, s.priceType);
		buying = true;
		Bridge.buyProduct(s.productId);
		return false;
	}

	//Takes the price from the saved coins or bills; nothing changes if they are not enough
	bool Pay(int price, PriceType type)
	{
		// Any price type that is not Coin is paid from saved bills. Example: a price of 2500 with
		// 3000 coins saves 500; with 2000 coins it returns false and nothing is saved.
		int have = type == PriceType.Coin ? GameData.LoadCoin() : GameData.LoadBill();
		if (type == PriceType.RealMoney || have < price)
			return false;
		if (type == PriceType.Coin)
			GameData.SaveCoin(have - price);
		else
			GameData.SaveBill(have - price);
		// The purchase is counted under its price type.
		GameData.AddPurchaseOfType(type);
		GameData.SaveToDisk();
		GUIController.instance.SetTotalCoins(GameData.LoadCoin());
		GUIController.instance.SetTotalBills(GameData.LoadBill());
		return true;
	}
	#endregion

	#region UPGRADES
	public bool UpgradeNitro()
	{
		// The level is read from GameData, so the saved value is the one priced and incremented.
		int car = GetSelectedCar(), level = GameData.LoadNitroLevel(car);
		if (!Upgrade(nitroLevels, level))
			return false;
		GameData.SaveNitroLevel(players[car].nitroLevel = level + 1, car);
		return Upgraded();
	}

	public bool UpgradeMagnet()
	{
		int car = GetSelectedCar(), level = GameData.LoadMagnetLevel(car);
		if (!Upgrade(magnetLevels, level))
			return false;
		GameData.SaveMagnetLevel(players[car].magnetLevel = level + 1, car);
		return Upgraded();
	}

	public bool UpgradeMultScore()
	{
		int car = GetSelectedCar(), level = GameData.LoadMultScoreLevel(car);
		if (!Upgrade(multScoreLevels, level))
			return false;
		GameData.SaveMultScoreLevel(players[car].multScoreLevel = level + 1, car);
		return Upgraded();
	}

	bool Upgrade(ItemPrice[] levels, int level)
	{
		// Level k pays levels[k]; at level == levels.Length the stat is maxed and false comes back
		// without a charge. Example: level 0 pays 500 and saves level 1.
		return level < levels.Length && Pay(levels[level].price, levels[level].priceType);
	}

	bool Upgraded()
	{
		// Always returns true, so each Upgrade method can end with this call.
		GameData.SaveToDisk();
		GUIController.instance.SetUpgradeItemsCost();
		return true;
	}
	#endregion

	#region CONSUMABLES
	public int GetImpulsesOwned() { return GameData.LoadImpulses(); }
	public int GetShieldsOwned() { return GameData.LoadShields(); }
	public int GetFullMultiplysOwned() { return GameData.LoadFullMultiplys(); }
	public void SetImpulsesOwned(int n) { GameData.SaveImpulses(n); }
	public void SetShieldsOwned(int n) { GameData.SaveShields(n); }
	public void SetFullMultiplysOwned(int n) { GameData.SaveFullMultiplys(n); }
	public bool IsUsingImpulse() { return usingImpulse; }
	public bool IsUsingShield() { return usingShield; }
	public bool IsUsingFullMultiply() { return usingFullMultiply; }

	public void BuyImpulse()
	{
		// The item is credited through GameController.GotImpulse, and the HUD is then given the
		// count read from GameData.
		if (Pay(impulse.price, impulse.priceType))
			AddImpulses(1);
	}

	public void BuyShield()
	{
		if (Pay(shield.price, shield.priceType))
			AddShields(1);
	}

	public void BuyFullMultiply()
	{
		if (Pay(fullMultiply.price, fullMultiply.priceType))
		{
			GameController.Instance.GotFullMultiply(1);
			GUIController.instance.SetFullMultiplyAmount(GetFullMultiplysOwned());
		}
	}

	public void AddImpulses(int n)
	{
		GameController.Instance.GotImpulse(n);
		GUIController.instance.SetImpulseAmount(GetImpulsesOwned());
	}

	public void AddShields(int n)
	{
		GameController.Instance.GotShield(n);
		GUIController.instance.SetShieldAmount(GetShieldsOwned());
	}

	//One of each per race; it takes effect once the consumables panel resumes the game
	public IEnumerator UseImpulse()
	{
		usingImpulse = true;
		GameController.Instance.GotImpulse(-1);
		Missions.instance.OnPlayerUsesImpulse();
		return WhenResumed(GameController.Instance.GetPlayerController().Impulse);
	}

	public IEnumerator UseShield()
	{
		usingShield = true;
		GameController.Instance.GotShield(-1);
		Missions.instance.OnPlayerUsesShield();
		return WhenResumed(GameController.Instance.GetPlayerController().Shield);
	}

	public IEnumerator UseFullMultiply()
	{
		usingFullMultiply = true;
		GameController.Instance.GotFullMultiply(-1);
		Missions.instance.OnPlayerUsesFullMultiply();
		return WhenResumed(GameController.Instance.GetPlayerController().FullMultiply);
	}

	/// <summary>
	/// Checks the pause flag each frame, so the effect runs on the first frame after resume and
	/// never runs while the game stays paused.
	/// </summary>
	IEnumerator WhenResumed(System.Action effect)
	{
		while (GameAttribute.gameAttribute.pause)
			yield return null;
		effect();
	}
	#endregion

	#region COINS, BILLS, MISSIONS, PACKS
	public void AddCoins(int amount, string source)
	{
		GameData.SaveCoin(GameData.LoadCoin() + amount);
		GameData.SaveToDisk();
		// The logged entry joins source and amount, so source "Box" with 250 logs "Box+250"
		// together with the new balance.
		Bridge.logEventGoogleAnalytics("CoinsBalanceChange", source + "+" + amount, GameData.LoadCoin().ToString());
		GUIController.instance.SetTotalCoins(GameData.LoadCoin());
	}

	public void AddBills(int amount, string source)
	{
		GameData.SaveBill(GameData.LoadBill() + amount);
		GameData.SaveToDisk();
		Bridge.logEventGoogleAnalytics("BucksBalanceChange", source + "+" + amount, GameData.LoadBill().ToString());
		GUIController.instance.SetTotalBills(GameData.LoadBill());
	}

	//n is the mission's place in the current group
	public void BuyMission(int n)
	{
		// Missions already done are not charged. Example: first mission in group 3 and n 1 gives
		// id 4, which costs missionPrice[4] = 10 bills.
		int id = Missions.instance.GetFirstMissionInGroup() + n;
		if (Missions.instance.IsMissionDone(id) || !Pay(missionPrice[id], PriceType.Buck))
			return;
		GameData.SaveMissionDone(id, true);
		GameData.SaveToDisk();
		GUIController.instance.UpdateMissions();
	}

	public Purchases.Pack GetPackWithId(string id)
	{
		// Null when no pack has the id, which lets OnPurchaseCompleted skip the pack grant.
		return System.Array.Find(packs, p => p.Id == id);
	}

	public bool IsStarterPackUnlocked()
	{
		return GameData.IsPackUnlocked(starterPackId);
	}
	#endregion

	#region BOX
	public bool BuyBox()
	{
		return Pay(box.price, box.priceType);
	}

	//Draws one of boxItems; a car or skin is a random locked one (amount is its index)
	public BoxItemInfo UseBox()
	{
		BoxItemInfo b;
		// The loop draws again when a Car or Skin entry finds nothing locked (RandomLocked gives
		// -1); the other entries have amounts of 0 or more, so it ends once one of them is drawn.
		do
		{
			b = boxItems[Random.Range(0, boxItems.Length)];
			if (b.item == BoxItem.Car || b.item == BoxItem.Skin)
				b.amount = RandomLocked(b.item == BoxItem.Car ? (ShopItem[])players : skins);
		}
		while (b.amount < 0);

		switch (b.item)
		{
		case BoxItem.Impulse: AddImpulses(b.amount); break;
		case BoxItem.Shield: AddShields(b.amount); break;
		case BoxItem.FullMultiply: GameController.Instance.GotFullMultiply(b.amount); break;
		case BoxItem.Coin: case BoxItem.Superpack_Coins: AddCoins(b.amount, "Box"); break;
		case BoxItem.Bill: case BoxItem.Superpack_Bills: AddBills(b.amount, "Box"); break;
		// Unlocks in memory and passes true to the box-unlock save in one expression.
		case BoxItem.Car: GameData.SaveUnlockCarBox(players[b.amount].isUnLock = true, b.amount); break;
		case BoxItem.Skin: GameData.SaveUnlockSkinBox(skins[b.amount].isUnLock = true, b.amount); break;
		}
		// One save covers every case; the Add methods also save on their own.
		GameData.SaveToDisk();
		return b;
	}

	int RandomLocked(ShopItem[] items)
	{
		List<int> locked = new List<int>();
		for (int i = 0; i < items.Length; i++)
			if (!items[i].isUnLock)
				locked.Add(i);
		// Uniform over the locked indexes; -1 when everything is unlocked.
		return locked.Count == 0 ? -1 : locked[Random.Range(0, locked.Count)];
	}

	public bool MaxFreeBoxes() { return GameData.LoadFreeBoxCount() >= maxFreeBoxes; }
	/// <summary>
	/// Saved values are read as DateTime ticks and compared with UtcNow. Example: a box used at
	/// 10:00 with freeBoxMinutes 60 makes the next one due at 11:00.
	/// </summary>
	public System.DateTime GetNextFreeBoxTime() { return new System.DateTime(GameData.LoadFreeBoxUsedTime()).AddMinutes(freeBoxMinutes); }
	public System.DateTime GetNextFreeBoxResetTime() { return new System.DateTime(GameData.LoadFreeBoxResetTime()).AddHours(freeBoxResetHours); }
	/// <summary>
	/// Both the count limit and the wait must pass; the count goes back to 0 only in ResetFreeBox.
	/// </summary>
	public bool IsFreeBoxAvailable() { return !MaxFreeBoxes() && System.DateTime.UtcNow >= GetNextFreeBoxTime(); }
	public bool IsFreeBoxResetTime() { return System.DateTime.UtcNow >= GetNextFreeBoxResetTime(); }

	public void ResetFreeBox()
	{
		GameData.SaveFreeBoxCount(0);
		GameData.SaveFreeBoxResetTime();
		GameData.SaveToDisk();
	}
	#endregion

	#region VIDEO ADS
	public void FreeBox()
	{
		// With no free box due, nothing happens, not even an ad fetch.
		if (IsFreeBoxAvailable())
			ShowVideo("free-box", "FreeBox");
	}

	public void FreeCoins() { ShowVideo("free-coins", "FreeCoins"); }
	public void FreeSaveMe() { ShowVideo("save-me", "SaveMe"); }

	//With no ad ready, one is fetched for the next tap
	void ShowVideo(string tag, string affiliation)
	{
		if (!Bridge.isAvailableHZIncentivizedAd(tag))
		{
			Bridge.fetchHZIncentivizedAd(tag);
			return;
		}
		// Set only once an ad is actually shown, so the reward matches the last video started.
		CurrentAffiliation = affiliation;
		Bridge.showHZVideoAd(tag);
	}

	void OnVideoCompleted(string tag)
	{
		// Each finished video grants at most one reward, because the affiliation is cleared
		// afterwards; with no affiliation set, nothing is granted, and the tag argument is not
		// read.
		if (CurrentAffiliation == "SaveMe")
			GUICallbacks.instance.OnGPSaveMeVideoComplete();
		else if (CurrentAffiliation == "FreeBox")
		{
			// The box counts toward maxFreeBoxes and starts the freeBoxMinutes wait before the
			// reward panel opens.
			GameData.SaveFreeBoxUsedTime();
			GameData.SaveFreeBoxCount(GameData.LoadFreeBoxCount() + 1);
			GameData.SaveToDisk();
			GUIController.instance.FreeBox();
			GUIController.instance.OpenPanelReward(GUIController.RewardType.Box);
		}
		else if (CurrentAffiliation == "FreeCoins")
			AddCoins(freeCoinsAmount, "Video");
		CurrentAffiliation = null;
	}
	#endregion

	#region STORE
	//The store's answer to Bridge.buyProduct: the catalogue's coins, bucks, pack or unlock
	void OnPurchaseCompleted(string id)
	{
		// One id can match several catalogues and each match is granted; an id in no list reaches
		// only Unlock.
		int coins = System.Array.IndexOf(buyCoinsIds, id), bucks = System.Array.IndexOf(buyBucksIds, id);
		Purchases.Pack pack = GetPackWithId(id);
		if (coins >= 0)
			AddCoins(buyCoinsAmount[coins], "Store");
		if (bucks >= 0)
			AddBills(buyBillsAmount[bucks], "Store");
		if (pack != null)
		{
			AddImpulses(pack.ImpulsesAmount);
			AddShields(pack.ShieldsAmount);
			GameController.Instance.GotFullMultiply(pack.MultipliersAmount);
			AddBills(pack.BucksAmount, "Store");
			AddCoins(pack.CoinsAmount, "Store");
			// Marks the pack as owned, which is the flag IsStarterPackUnlocked reads for the
			// starter pack.
			GameData.SavePackUnlocked(id, true);
		}
		Unlock(id);
		GameData.AddPurchaseOfType(PriceType.RealMoney);
		// Only a bucks purchase counts as paying for a pending save-me revive.
		EndPurchase(bucks >= 0);
	}

	void OnPurchaseFailed(string id) { EndPurchase(false); }

	//From the save-me dialog, the bucks bought pay for the revive held there; without them it ends
	//as declining does
	void EndPurchase(bool bucksBought)
	{
		buying = false;
		GameData.SaveToDisk();
		// The flag marks a purchase started from the save-me dialog; it is cleared before acting,
		// so the revive or the reset happens once.
		if (!GameData.LoadBuyingNutsFromSaveMe())
			return;
		GameData.SaveBuyingNutsFromSaveMe(false);
		if (bucksBought)
			GUICallbacks.instance.OnClickGPSaveMe();
		else
			GameController.Instance.ResetSaveMe();
	}

	//The ids the store still owns: the non-consumables among them come back
	void OnRestoreCompleted(string[] ids)
	{
		// Only Unlock runs here, so coins, bucks and packs are not granted again.
		foreach (string id in ids)
			Unlock(id);
		GameData.SaveToDisk();
		GUIController.instance.ClosePanelWait();
	}

	void Unlock(string id)
	{
		if (id == noAdsId)
			GameData.SaveNoAds(GameController.Instance.noAds = true);
		else if (id == coinsx2Id)
			GameData.SaveCoinsx2(GameController.Instance.coinsx2 = true);
		else if (id == allCarsId)
		{
			GameData.SaveUnlockAllCars(true);
			// The in-memory unlock lets the shop show every car as owned without reloading.
			System.Array.ForEach(players, p => p.isUnLock = true);
		}
		else if (id == allSkinsId)
		{
			GameData.SaveUnlockAllSkins(true);
			System.Array.ForEach(skins, s => s.isUnLock = true);
		}
	}
	#endregion

	#region ANIMATIONS
	/// <summary>
	/// Returns every car to the pose recorded in Awake and hides buildingsBehind, undoing
	/// ShopPlayersPos and ShowBuildingsBehind.
	/// </summary>
	public void InitPlayersPos()
	{
		foreach (CharacterData c in players)
		{
			c.player.transform.position = c.iniPos;
			c.player.transform.rotation = c.iniRot;
		}
		foreach (GameObject b in buildingsBehind)
			b.SetActive(false);
	}

	//The selected car turns on the shop pedestal
	public void ShopPlayersPos()
	{
		Transform pedestal = GUIController.instance.pedestal3D.transform;
		GetPlayer().transform.position = pedestal.position;
		// The recorded rotation is applied on top of the pedestal's, so the car turns with the
		// pedestal while keeping its own facing.
		GetPlayer().transform.rotation = pedestal.rotation * players[GetSelectedCar()].iniRot;
	}

	public void ShowBuildingsBehind()
	{
		foreach (GameObject b in buildingsBehind)
			b.SetActive(true);
	}

	//The menu shows the dummy rider; the shop and the race show the pilots on the cars
	public void EnablePilots()
	{
		foreach (CharacterData c in players)
			c.player.GetComponent<Controller>().EnablePilot();
		skinDommy.SetActive(false);
	}

	public void DisablePilots()
	{
		foreach (CharacterData c in players)
			c.player.GetComponent<Controller>().DisablePilot();
		skinDommy.SetActive(true);
	}

	public void DisableSkinDommy() { skinDommy.SetActive(false); }

	/// <summary>
	/// StartAnimation sets idle; EndAnimation and ResetAnimation both set running.
	/// </summary>
	public void StartAnimation() { Animate(GetPlayer(), false); }
	public void EndAnimation() { Animate(GetPlayer(), true); }
	public void ResetAnimation() { Animate(GetPlayer(), true); }

	public void StartEnemyAnimation()
	{
		enemyFollow.transform.position = enemyIniPos;
		enemyFollow.SetActive(true);
		Animate(enemyFollow, false);
	}

	public void EndEnemyAnimation() { Animate(enemyFollow, true); }

	void Animate(GameObject go, bool run)
	{
		// Returns before any GetComponent call, so cars without bones need no AnimatorController.
		if (!charactersWithBones)
			return;
		if (run)
			go.GetComponent<AnimatorController>().CharacterRun();
		else
			go.GetComponent<AnimatorController>().PlayerIdle();
	}
	#endregion
}
