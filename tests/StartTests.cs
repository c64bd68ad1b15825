/*
 * Checks the game outside the road: loading, the tutorial, the main menu, pause and resume,
 * save-me, the end of a race and the consumables. Tests that need a first start build the scene on
 * an empty prefs file. The rest go through Start or Race from the base class, often after writing
 * prefs first through GameData with PlayerPrefs.FilePath set. Crash waits for the save-me panel,
 * which on a road left full ends every race within the wait. Most checks read panel states from
 * the GUI singleton and saved values back through GameData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The jobs of the start: loading, tutorial, main menu, pause, save-me, end of race, consumables.
public class StartTests : GameTest
{
	/// <summary>
	/// Only useful on a laid road, since an empty one gives the car nothing to hit within Until's
	/// 3000 frames.
	/// </summary>
	static void Crash() => Until(() => Gui.IsPanelSaveMe());

	[Fact]
	public void LoadingFillsTheBarThenAFirstStartRunsTheTutorial()
	{
		Runner.Build(prefs);
		var bar = new List<float>();
		Run("frames 1");
		// The loading bar is sampled every frame while the loading panel shows, capped at 600
		// samples. The samples must rise overall and never drop, so a bar that fills backwards or
		// not at all fails.
		while (Gui.panelLoad.activeSelf && bar.Count < 600) { bar.Add(Gui.loadingBar.value); Run("frames 1"); }
		Assert.True(bar.Count > 1 && bar.Last() > bar.First());
		Assert.Equal(bar.OrderBy(v => v), bar);
		Until(() => Game.PlayerIsRunning());
		Assert.True(Gui.panelPlay.activeSelf && Game.IsDoingTutorial() && Game.tutorialStep == 0);
	}

	[Fact]
	public void TutorialStepsLeadToItsEndAndTheNextStartOpensTheMenu()
	{
		Runner.Build(prefs);
		Until(() => Game.PlayerIsRunning());
		for (int i = 0; i < Game.tutorialSteps.Length; i++)
		{
			// A step either shows its text or has already been passed, because the game can move
			// on by itself. A step already passed is skipped.
			Until(() => Game.tutorialStep > i || Gui.tutorialText.enabled && Gui.tutorialText.text == Game.tutorialSteps[i].text);
			if (Game.tutorialStep > i) continue;
			string id = Game.tutorialSteps[i].id_NeverChange;
			// For the nitro and enemy steps, side is the first police car's x minus the car's x.
			// For example, -2 swipes left toward it, and within ±1 only a frame runs.
			float side = id == "nitro" || id == "enemy" ? Game.enemyRandom[0].transform.position.x - Game.GetPlayerController().transform.position.x : 0;
			Run(id == "shield" ? "tap|tap" : id == "jump" ? "swipe up" : id == "left" || side < -1 ? "swipe left" : id == "right" || side > 1 ? "swipe right" : "frames 1");
			Until(() => Game.tutorialStep == i + 1);
		}
		Until(() => !GameData.LoadTutorial(), 600);
		Assert.False(Game.IsDoingTutorial());
		Runner.Build(prefs);
		Run("frames 60");
		Assert.True(Gui.panelIni.activeSelf);
		Assert.False(Game.IsPlaying());
	}

	[Fact]
	public void MainMenuAfterTheTutorialShowsTheSavedData()
	{
		// The path is set early so these values land in the file that Start reads, and
		// SkipTutorial then points at the same file.
		PlayerPrefs.FilePath = prefs;
		GameData.SaveCoin(1234); GameData.SaveBill(56); GameData.SaveHighScore(789);
		Start();
		Run("frames 60");
		Assert.True(Gui.panelIni.activeSelf && !Gui.panelLoad.activeSelf && !Gui.panelPlay.activeSelf);
		Assert.All(Gui.totalCoins, l => Assert.Equal("1234", l.text));
		Assert.All(Gui.totalBills, l => Assert.Equal("56", l.text));
		Assert.EndsWith(" 789", Gui.highscore3D.text);
		Assert.Equal(I2.Loc.LocalizationManager.CurrentLanguage, Gui.language.text);
	}

	[Fact]
	public void PauseStopsTheRaceResumeCountsDownAndHomeEndsIt()
	{
		Race(empty: false);
		Run("click OnClickGPPause");
		float d = Ga.distance;
		Run("frames 120");
		Assert.True(Ga.pause && Gui.panelPause.activeSelf && !Gui.panelPlay.activeSelf);
		Assert.Equal(d, Ga.distance);
		Run("click OnClickGPResume", "frames 120");
		// 120 frames after resume the race is still paused and counting down. Only after the next
		// 120 frames is it running, with the distance growing.
		Assert.True(Ga.pause && Gui.panelPlay.activeSelf && Gui.IsResuming());
		Run("frames 120");
		Assert.False(Ga.pause);
		Assert.True(Ga.distance > d);
		Run("click OnClickGPPause", "click OnClickGPHome", "frames 60");
		Assert.True(Gui.panelIni.activeSelf);
		Assert.False(Game.IsPlaying());
	}

	[Fact]
	public void SaveMePaidInBillsRevivesTheCar()
	{
		Race(empty: false, saveMeUsed: true);
		Crash();
		int bills = GameData.LoadBill(), cost = Game.GetSaveMeCost();
		Assert.True(cost > 0);
		Run("click OnClickGPSaveMe", "frames 60");
		Assert.Equal(bills - cost, GameData.LoadBill());
		Assert.True(Ga.life > 0 && Game.PlayerIsRunning() && Gui.panelPlay.activeSelf && !Gui.IsPanelSaveMe());
	}

	[Fact]
	public void TheSaveMeVideoRevivesTheCarAndTheRaceGoesOn()
	{
		Race(empty: false, saveMeUsed: true);
		Crash();
		int bills = GameData.LoadBill();
		Run("click OnClickGPSaveMeVideo", "frames 120");
		Assert.True(Ga.life > 0 && Game.PlayerIsRunning() && Gui.panelPlay.activeSelf && !Gui.IsPanelSaveMe());
		float z = Car.transform.position.z;
		Run("frames 60");
		Assert.True(Car.transform.position.z > z + 1);
		Assert.Equal(bills, GameData.LoadBill());
	}

	[Fact]
	public void EndOfRaceSavesRecordAndCoinsAndCountsTheScoreUp()
	{
		Race(empty: false);
		int coins = GameData.LoadCoin();
		Crash();
		Until(() => !Gui.IsPanelSaveMe());
		Run("frames 30");
		// The score is the whole part of the distance, which is what the high score is saved as.
		int score = (int)Ga.distance;
		Assert.Equal(score, GameData.LoadHighScore());
		Assert.Equal(coins + Ga.coin, GameData.LoadCoin());
		Assert.True(Gui.IsPanelInfoRecord());
		Run("tap", "frames 30");
		Until(() => Gui.IsPanelScore());
		var shown = new List<int>();
		// 200 frames of the final score must never fall, must show more than 10 different values,
		// and must end on the score.
		for (int i = 0; i < 200; i++) { shown.Add(int.Parse(Gui.finalScore.text)); Run("frames 1"); }
		Assert.Equal(shown.OrderBy(v => v), shown);
		Assert.True(shown.Distinct().Count() > 10);
		Assert.Equal(score, shown.Last());
		Assert.Equal(score.ToString(), Gui.highScore.text);
	}

	[Fact]
	public void ConsumablesUsedFromTheHudAreSpent()
	{
		Race(empty: false);
		int impulses = GameData.LoadImpulses(), shields = GameData.LoadShields(), mults = GameData.LoadFullMultiplys();
		Run("click OnClickGPOpenConsumibles");
		Assert.True(Gui.IsPanelConsumibles() && Ga.pause);
		Run("click OnClickGPUseImpulse", "click OnClickGPUseShield", "click OnClickGPUseFullMultiply", "click OnClickGPCloseConsumibles", "frames 10");
		Assert.Equal((impulses - 1, shields - 1, mults - 1), (GameData.LoadImpulses(), GameData.LoadShields(), GameData.LoadFullMultiplys()));
		Assert.True(!Ga.pause && Game.GetPlayerController().IsImpulseActive() && Game.GetPlayerController().IsFullMultiplyActive());
	}

	// Rules the jobs rest on.
	[Fact]
	public void TutorialStepsOutOfOrderAndTheShieldBeforeItsStepAreIgnored()
	{
		Runner.Build(prefs);
		Until(() => Gui.tutorialText.enabled && Gui.tutorialText.text == Game.tutorialSteps[0].text);
		int shields = GameData.LoadShields();
		// Key Q, checked against an unchanged shield count, neither passes step 0 nor spends a
		// shield. Only the left swipe that step asks for moves it to 1.
		Run("key Q", "frames 30");
		Assert.Equal(0, Game.tutorialStep);
		Assert.Equal(shields, GameData.LoadShields());
		Run("swipe left", "frames 30");
		Assert.Equal(1, Game.tutorialStep);
	}

	[Fact]
	public void PausingDuringTheResumeCountdownCancelsIt()
	{
		Race(empty: false);
		Run("click OnClickGPPause", "click OnClickGPResume", "frames 60", "click OnClickGPPause", "frames 300");
		Assert.True(Ga.pause && Gui.IsPanelPause() && !Gui.IsResuming() && !Gui.IsCountDownEnabled());
	}

	[Fact]
	public void FirstSaveMeIsFreeThenCostsAndWithoutBillsTheStoreMessageHoldsTheOffer()
	{
		Race(empty: false);
		Crash();
		int bills = GameData.LoadBill();
		// The first revive costs 0 bills and saves the flag that it was used. The next one costs
		// 1, and with no bills the store dialog keeps the save-me panel open for 400 frames.
		Assert.Equal(0, Game.GetSaveMeCost());
		Run("click OnClickGPSaveMe", "frames 30");
		Assert.True(Ga.life > 0 && GameData.LoadUsedSaveMe());
		Assert.Equal(bills, GameData.LoadBill());
		Crash();
		Assert.Equal(1, Game.GetSaveMeCost());
		GameData.SaveBill(0);
		Run("click OnClickGPSaveMe", "frames 400");
		Assert.True(Gui.panelDialog.activeSelf && Gui.IsPanelSaveMe() && Ga.life <= 0);
		Run("click OnDialogDone");
		Until(() => !Gui.IsPanelSaveMe(), 300);
		Assert.True(Ga.life <= 0);
	}

	// A revive dearer than the bills with the largest pack opens no dialog: its countdown goes on and ends the race.
	[Fact]
	public void ARevivePastEveryPackOpensNoDialogAndItsCountdownGoesOn()
	{
		Race(empty: false, saveMeUsed: true);
		Crash();
		GameData.SaveBill(0);
		Ga.bill = 0;
		// Setting saveMeCount to the largest pack's amount prices the revive above any pack, so no
		// dialog opens and the countdown ends the race.
		Ga.saveMeCount = ShopCharacter.instance.buyBillsAmount.Max();
		Run("click OnClickGPSaveMe", "frames 10");
		Assert.False(Gui.panelDialog.activeSelf);
		Until(() => !Gui.IsPanelSaveMe(), 1200);
		Assert.True(Ga.life <= 0);
	}

	// Play pressed twice runs one intro and one race: the car drives a second at the race's speed, scored once.
	[Fact]
	public void PlayPressedTwiceStartsOneRace()
	{
		Start();
		Road.patterns = new[] { "... ... ... ... ... ..." };
		Run("frames 30", "click OnClickPlay", "click OnClickPlay");
		Until(() => Game.PlayerIsRunning());
		float d = Ga.distance, z = Car.transform.position.z;
		Run("frames 60");
		// 60 frames moving the car by about Ga.speed is one second of driving. A distance gain of
		// speed times reward shows the score is counted once, not twice.
		Assert.Equal(Ga.speed, Car.transform.position.z - z, 1);
		Assert.Equal(Ga.speed * Missions.instance.GetScoreMultiplyReward(), Ga.distance - d, 1);
	}

	[Fact]
	public void ARaceUnderTheHighScoreKeepsItAndSkipsTheRecord()
	{
		PlayerPrefs.FilePath = prefs;
		GameData.SaveHighScore(100000);
		Race(empty: false);
		Crash();
		Until(() => Gui.IsPanelScore() || Gui.IsPanelInfoRecord());
		Assert.True(Gui.IsPanelScore());
		Assert.Equal(100000, GameData.LoadHighScore());
		Assert.Equal("100000", Gui.highScore.text);
	}

	[Fact]
	public void AConsumableIsUsedOncePerRaceAndWithNoneOwnedTheButtonBuysOne()
	{
		PlayerPrefs.FilePath = prefs;
		GameData.SaveFirstPlay(false);
		GameData.SaveImpulses(0); GameData.SaveFullMultiplys(2);
		Race(empty: false);
		int coins = GameData.LoadCoin();
		// The second full multiply is refused after the first, taking 2 to 1. The impulse, with
		// none owned, ends at 1 owned and costs impulse.price in coins.
		Run("click OnClickGPOpenConsumibles", "click OnClickGPUseFullMultiply", "click OnClickGPUseFullMultiply", "click OnClickGPUseImpulse");
		Assert.Equal(1, GameData.LoadFullMultiplys());
		Assert.Equal(1, GameData.LoadImpulses());
		Assert.Equal(coins - ShopCharacter.instance.impulse.price, GameData.LoadCoin());
	}

	// A carousel's end shows the car or skin at the other end: swiping past it wraps round.
	[Fact]
	public void SwipingPastEitherEndOfTheCarouselsWrapsRoundAndPlayStartsWithTheCar()
	{
		Start();
		ShopCharacter shop = ShopCharacter.instance;
		int last = shop.players.Length - 1;
		// Swiping right from the first car wraps to the last one, and swiping left from there
		// wraps back to 0.
		Run("frames 60|click OnClickOpenPlayer|frames 70|swipe right|frames 30");
		Assert.Equal(last, shop.GetSelectedCar());
		Run("swipe left|frames 30");
		Assert.Equal(0, shop.GetSelectedCar());
		Run("swipe right|frames 30|click OnClickMMBuyCar|click OnClickOpenPlayerSkin|frames 70|swipe right|frames 30");
		Assert.Equal(shop.skins.Length - 1, shop.GetSelectedSkin());
		Run("swipe left|frames 30");
		Assert.Equal(0, shop.GetSelectedSkin());
		// The race is expected to run with the last car, the one showing when the buy button was
		// clicked.
		Run("click OnClickOpenIni|click OnClickPlay");
		Until(() => Game.PlayerIsRunning());
		Assert.Same(shop.players[last].player, Car.gameObject);
		Start();
		Run("frames 60");
		Assert.True(Gui.panelIni.activeSelf);
	}
}
