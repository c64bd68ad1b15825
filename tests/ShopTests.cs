/*
 * Checks the car, skin, upgrade, consumable, box and store purchases in the menus. Start writes
 * the prefs file directly, builds the scene and runs the loading, so each test begins from exactly
 * the coins, bills and unlocks it lists. The tests click through the menus with commands, then
 * read the outcome back from the saved prefs through GameData or Pref, from ShopCharacter, and
 * from the text that "show" prints. Owned gives one snapshot of everything a purchase can change,
 * so tests compare it before and after.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AlleTro;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	// Saved prefs as "Key=int" or "Key=text" (the tutorial is skipped), the scene built, loading run through.
	ShopCharacter Start(params string[] saved)
	{
		// Each "Key=value" becomes a tab-separated line of key, type and value: "Coin=3000" gives
		// Coin, int, 3000 and "Player_2=True" gives Player_2, string, True. Text after a second
		// "=" is dropped, and an entry with no "=" throws.
		File.WriteAllLines(prefs, saved.Append("Tutorial=False").Select(s => s.Split('=')).Select(p => p[0] + "\t" + (int.TryParse(p[1], out _) ? "int" : "string") + "\t" + p[1]));
		Runner.Build(prefs);
		Runner.Run("frames 400");
		return ShopCharacter.instance;
	}

	/// <summary>
	/// Unlocks are saved as the text "True", so they are read as strings.
	/// </summary>
	static string Pref(string key) => PlayerPrefs.GetString(key);

	[Fact]
	public void SelectingACarAndASkinSavesThem()
	{
		Start("Player_2=True", "Skin_1=True");
		// Two left swipes move the car carousel from car 0 to car 2.
		Run("click OnClickOpenPlayer", "click OnClickOpenPlayerCar", "frames 70", "swipe left", "swipe left", "frames 70");
		Assert.Equal(2, GameData.LoadSelectPlayer());
		Assert.True(ShopCharacter.instance.players[2].player.activeSelf);
		Assert.False(ShopCharacter.instance.players[0].player.activeSelf);
		Run("click OnClickOpenPlayerSkin", "frames 70", "swipe left", "click OnClickMMBuySkin");
		Assert.Equal(1, GameData.LoadSelectSkin());
		Assert.Contains("skinPrices1=In use", Runner.Run("show"));
	}

	[Fact]
	public void BuyingACarForCoinsAndASkinForBillsUnlocksAndSelectsThem()
	{
		Start("Coin=3000", "Bill=30");
		Run("click OnClickOpenPlayer", "click OnClickOpenPlayerCar", "frames 70", "swipe left", "click OnClickMMBuyCar");
		// 3000 coins falling to 500 means car 1 cost 2500. At 637, 30 bills falling to 10 means
		// skin 2 cost 20 bills.
		Assert.Equal(500, GameData.LoadCoin());
		Assert.Equal("True", Pref("Player_1"));
		Assert.Equal(1, GameData.LoadSelectPlayer());
		Assert.Contains("carPrices1=In use", Runner.Run("show"));
		Run("click OnClickOpenPlayerSkin", "frames 70", "swipe left", "swipe left", "click OnClickMMBuySkin");
		Assert.Equal(10, GameData.LoadBill());
		Assert.Equal("True", Pref("Skin_2"));
		Assert.Equal(2, GameData.LoadSelectSkin());
	}

	[Fact]
	public void UpgradingNitroSavesTheLevelForTheSelectedCar()
	{
		Start("Coin=600", "Player_1=True", "SelectPlayer=1");
		Run("click OnClickOpenPlayer", "click OnClickOpenPlayerUpgrades", "click OnClickMMUpgradeNitro");
		// The level is stored per car: car 1 reaches level 1 while car 0 stays at 0, and 600 coins
		// falling to 100 means the upgrade cost 500.
		Assert.Equal(1, GameData.LoadNitroLevel(1));
		Assert.Equal(0, GameData.LoadNitroLevel(0));
		Assert.Equal(100, GameData.LoadCoin());
	}

	[Fact]
	public void BuyingAShieldAddsOneToTheOwned()
	{
		Start("Coin=600");
		int owned = GameData.LoadShields();
		Run("click OnClickOpenShopIni", "click OnClickOpenShopConsum", "click OnClickMMBuyShield");
		Assert.Equal(owned + 1, GameData.LoadShields());
		Assert.Equal(100, GameData.LoadCoin());
		Assert.Contains("shieldAmount=" + (owned + 1), Runner.Run("show"));
	}

	/// <summary>
	/// The order must match the shown array in ABoughtBoxGivesWhatItShows: impulses, shields, full
	/// multiplies, coins, bills, unlocked cars, unlocked skins.
	/// </summary>
	static int[] Owned() => new[] { GameData.LoadImpulses(), GameData.LoadShields(), GameData.LoadFullMultiplys(), GameData.LoadCoin(), GameData.LoadBill(),
		ShopCharacter.instance.players.Count(p => p.isUnLock), ShopCharacter.instance.skins.Count(s => s.isUnLock) };

	[Fact]
	public void ABoughtBoxGivesWhatItShows()
	{
		Start("Coin=1500");
		Run("click OnClickOpenShopIni", "click OnClickOpenShopBox", "click OnClickMMBuyBox");
		Assert.Equal(500, GameData.LoadCoin());
		Assert.Contains("textBoxOpen=Tap to open", Runner.Run("show"));
		int[] before = Owned();
		Run("click OnPlayerTapsBoxRewardPanel", "frames 90");
		GUIController g = GUIController.instance;
		bool[] shown = { g.boxImpulse.activeSelf, g.boxShield.activeSelf, g.boxFullMultiply.activeSelf, g.boxCoin.activeSelf || g.boxPackCoin.activeSelf,
			g.boxBill.activeSelf || g.boxPackBill.activeSelf, g.boxCar.Any(b => b.activeSelf), g.boxSkin.Any(b => b.activeSelf) };
		// The first number in the reward text is the amount, and 1 is used when the text has none,
		// as for a car or skin. A text reading 250 coins must raise the coin column by 250 and
		// leave every other column unchanged.
		Match m = Regex.Match(g.textBoxItem.text, @"\d+");
		int[] after = Owned();
		Assert.Single(shown, s => s);
		for (int k = 0; k < shown.Length; k++)
			Assert.Equal(shown[k] ? (m.Success ? int.Parse(m.Value) : 1) : 0, after[k] - before[k]);
		// The reward panel takes two taps: the first opens the box, and this second one closes the
		// panel.
		Run("click OnPlayerTapsBoxRewardPanel");
		Assert.False(g.panelReward.activeSelf);
	}

	// The box info closes back to what it was opened from: the start panel with its free box, or the reward panel once
	// (left for the menu, it is not shown again on the next visit to the box tab).
	[Fact]
	public void TheBoxInfoClosesBackToThePanelItWasOpenedFrom()
	{
		Start("Coin=1500");
		GUIController g = GUIController.instance;
		Run("click OnClickMMOpenBoxInfo", "click OnClickMMCloseBoxInfo");
		Assert.True(g.panelIni.activeSelf && g.freeBox3D.activeSelf && g.freeBoxParentText.activeSelf);
		// Opened from the reward panel after a purchase, the box info hides that panel and gives
		// it back on closing.
		Run("click OnClickOpenShopIni", "click OnClickOpenShopBox", "click OnClickMMBuyBox", "click OnClickMMOpenBoxInfo");
		Assert.False(g.panelReward.activeSelf);
		Run("click OnClickMMCloseBoxInfo");
		Assert.True(g.panelReward.activeSelf);
		Run("click OnClickOpenIni", "click OnClickOpenShopIni", "click OnClickOpenShopConsum", "click OnClickOpenShopBox");
		Assert.True(g.IsPanelBuyBox() && !g.panelReward.activeSelf);
	}

	[Fact]
	public void APurchaseThePlayerCannotAffordChangesNothing()
	{
		Start("Coin=100", "Bill=1");
		int[] before = Owned();
		// With 100 coins and 1 bill, none of the car, upgrade, shield or box purchases is
		// affordable, so Owned, the nitro levels and the unlock keys must all stay as they were.
		Run("click OnClickOpenPlayer", "click OnClickOpenPlayerCar", "frames 70", "swipe left", "click OnClickMMBuyCar", "swipe left", "click OnClickMMBuyCar",
			"click OnClickOpenPlayerUpgrades", "click OnClickMMUpgradeNitro", "click OnClickOpenShopIni", "click OnClickOpenShopConsum", "click OnClickMMBuyShield",
			"click OnClickOpenShopBox", "click OnClickMMBuyBox", "frames 10");
		Assert.Equal(before, Owned());
		Assert.Equal(0, GameData.LoadNitroLevel(0) + GameData.LoadNitroLevel(1) + GameData.LoadNitroLevel(2));
		Assert.False(PlayerPrefs.HasKey("Player_1") || PlayerPrefs.HasKey("Player_2"));
		Assert.False(GUIController.instance.panelReward.activeSelf);
	}

	[Fact]
	public void PacksAndNoAdsAnsweredUnpaidGrantNothing()
	{
		Start();
		int[] before = Owned();
		Run("click OnClickOpenShopIni", "click OnClickOpenShopCoins", "click OnClickPackCoins 1", "click OnClickOpenShopBills", "click OnClickPackBills 0",
			"click OnClickOpenIni", "click OnClickMMNoAds", "frames 60");
		// The coin pack, the bill pack and no-ads each send one store request. The store does not
		// pay, so the buying flag clears and nothing is granted.
		Assert.Equal(3, Bridge.Log.Count(l => l.StartsWith("buyProduct")));
		Assert.False(ShopCharacter.instance.buying);
		Assert.Equal(before, Owned());
		Assert.False(GameData.LoadNoAds() || GameController.Instance.noAds);
	}

	[Fact]
	public void BucksBoughtFromTheSaveMeDialogPayForTheRevive()
	{
		Race(empty: false, saveMeUsed: true);
		Until(() => GUIController.instance.IsPanelSaveMe());
		// The bills are emptied in both the prefs and the race so that the save-me cannot be paid.
		// With a paying store, the dialog buys the first bill pack.
		GameData.SaveBill(0);
		Ga.bill = 0;
		int cost = Game.GetSaveMeCost();
		Bridge.StorePays = true;
		Run("click OnClickGPSaveMe", "frames 10");
		Assert.True(GUIController.instance.panelDialog.activeSelf);
		Run("frames 600", "click OnDialogDone", "frames 60");
		// The bills left are the first pack's amount minus the revive cost.
		Assert.Equal(ShopCharacter.instance.buyBillsAmount[0] - cost, GameData.LoadBill());
		Assert.True(Ga.life > 0 && Game.PlayerIsRunning() && !GUIController.instance.IsPanelSaveMe());
		Assert.False(ShopCharacter.instance.buying || GameData.LoadBuyingNutsFromSaveMe());
	}

	// The video's answer opens a box; the next one waits freeBoxMinutes, and a full count waits for the reset.
	[Fact]
	public void TheFreeBoxVideoOpensABoxAndStartsItsTimer()
	{
		long now = DateTime.UtcNow.Ticks;
		// The reset time is 25 hours in the past, so the full count of 3 is reset and the opened
		// box leaves the count at 1. The ticks value does not fit an int, so Start writes it as a
		// string.
		ShopCharacter s = Start("FreeBoxCount=" + 3, "FreeBoxResetTime=" + (now - 25 * TimeSpan.TicksPerHour));
		Run("click OnClickMMFreeBox");
		Assert.True(GUIController.instance.panelReward.activeSelf && GUIController.instance.box.activeSelf);
		Assert.Equal(1, GameData.LoadFreeBoxCount());
		Assert.True(s.GetNextFreeBoxTime() > DateTime.UtcNow.AddMinutes(s.freeBoxMinutes - 1));
		Run("click OnPlayerTapsBoxRewardPanel", "frames 90", "click OnPlayerTapsBoxRewardPanel");
		Assert.False(GUIController.instance.panelReward.activeSelf);
		// A second try within freeBoxMinutes opens no box and leaves the count at 1.
		Run("click OnClickMMFreeBox", "frames 10");
		Assert.False(GUIController.instance.panelReward.activeSelf);
		Assert.Equal(1, GameData.LoadFreeBoxCount());
	}

	[Fact]
	public void ARaceStartsWithTheSelectedCar()
	{
		ShopCharacter s = Start("Player_2=True", "SelectPlayer=2");
		Run("click OnClickPlay", "frames 300");
		Assert.True(GameController.Instance.IsPlaying());
		Assert.Same(s.players[2].player, GameController.Instance.GetPlayerController().gameObject);
		Assert.False(s.players[0].player.activeSelf);
		Assert.Contains("race: distance=", Runner.Run("show"));
	}

	[Fact]
	public void TheBoxGivesACarOrSkinOnlyWhileOneIsLocked()
	{
		ShopCharacter s = Start("Player_1=True", "Player_2=True", "Skin_1=True", "Skin_2=True");
		// With every car and skin unlocked, 300 draws must give neither.
		Assert.DoesNotContain(Enumerable.Range(0, 300).Select(_ => s.UseBox().item), i => i == ShopCharacter.BoxItem.Car || i == ShopCharacter.BoxItem.Skin);
		s = Start("Player_1=True", "Skin_1=True", "Skin_2=True");
		ShopCharacter.BoxItemInfo b;
		// Only car 2 is locked, so drawing until a car comes gives amount 2, the index of that
		// car, and unlocks it through its PlayerBox_2 key. After that no more cars are drawn.
		do b = s.UseBox(); while (b.item != ShopCharacter.BoxItem.Car);
		Assert.Equal(2, b.amount);
		Assert.Equal("True", Pref("PlayerBox_2"));
		Assert.True(s.AllPlayersUnlocked());
		Assert.DoesNotContain(Enumerable.Range(0, 300).Select(_ => s.UseBox().item), i => i == ShopCharacter.BoxItem.Car);
	}

	[Fact]
	public void UpgradesStopAtTheLastLevel()
	{
		// Starting at level 4, one upgrade reaches level 5, the length of nitroLevels, for
		// nitroLevels[4].price. A further upgrade fails and leaves the coins unchanged.
		ShopCharacter s = Start("Coin=20000", "Nitro_0=4");
		Run("click OnClickOpenPlayer", "click OnClickOpenPlayerUpgrades", "click OnClickMMUpgradeNitro");
		Assert.Equal(s.nitroLevels.Length, GameData.LoadNitroLevel(0));
		Assert.Equal(20000 - s.nitroLevels[4].price, GameData.LoadCoin());
		Run("click OnClickMMUpgradeNitro");
		Assert.False(s.UpgradeNitro());
		Assert.Equal(s.nitroLevels.Length, GameData.LoadNitroLevel(0));
		Assert.Equal(20000 - s.nitroLevels[4].price, GameData.LoadCoin());
	}
}
