/*
 * Checks the menus that reach platform services and choices that must outlast a restart. Seed
 * writes prefs before the first Boot. Each Boot builds the scene again on the same prefs file and
 * runs to the main menu, so anything that holds after a Boot was read back from the saved prefs.
 * Calls out to services are recorded as strings in Bridge.Log, and Boot clears that log so each
 * assertion sees only calls made after it.
 */
using System;
using System.IO;
using AlleTro;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
	// A player past the tutorial on the current version, unless the test stores another one.
	void Seed(string bundleVersion = AMMSettings.VERSION_NUMBER)
	{
		SkipTutorial();
		GameData.SaveBundleVersion(bundleVersion);
	}

	// A (re)start of the app on the same prefs file, up to the main menu.
	void Boot()
	{
		Build();
		Runner.Run("frames 300");
		Bridge.Log.Clear();
	}

	[Fact]
	public void SoundButtonMutesAndUnmutesAndTheChoiceOutlastsARestart()
	{
		Seed(); Boot();
		Runner.Run("click OnClickOpenOptions");
		Runner.Run("click OnClickSound");
		Assert.True(AudioListener.pause);
		// Restarting reloads the prefs, so the mute can only hold here if the sound click saved
		// it.
		Boot();
		Assert.True(AudioListener.pause);
		Assert.True(Gui.soundBttMM.transform.Find("OFF").gameObject.activeSelf);
		Runner.Run("click OnClickOpenOptions");
		Runner.Run("click OnClickSound");
		Assert.False(AudioListener.pause);
		Assert.True(GameData.LoadSound());
	}

	[Fact]
	public void NewVersionOpensTheNewsOnceAndAFirstInstallGetsNone()
	{
		// A stored version of "1.0" stands for an update and opens the news. Deleting the key at
		// 499 stands for a first install, which shows no news and saves the current version.
		Seed("1.0"); Boot();
		Assert.True(Gui.IsPanelNews());
		Runner.Run("click OnClickMMCloseNews");
		Assert.True(Gui.IsPanelIni() && !Gui.IsPanelNews());
		Boot();
		Assert.False(Gui.IsPanelNews());
		PlayerPrefs.DeleteKey("BundleVersion");
		Boot();
		Assert.False(Gui.IsPanelNews());
		Assert.Equal(AMMSettings.VERSION_NUMBER, GameData.LoadBundleVersion());
	}

	[Fact]
	public void SocialButtonOpensItsPageAndComingBackGivesTheCoinsOnce()
	{
		Seed(); Boot();
		int coins = GameData.LoadCoin();
		Runner.Run("click OnClickFacebookButton");
		Assert.Contains("openUrl(https://www.facebook.com/examplestudiogames)", Bridge.Log);
		Assert.False(Gui.facebookButton.activeSelf);
		// Losing focus alone opens nothing. Regaining it through "focus" opens the reward dialog,
		// and a second "focus" after the coins have been paid opens none.
		Player.SetFocus(false);
		Runner.Run("frames 1");
		Assert.False(Gui.IsPanelDialog());
		Runner.Run("focus");
		Assert.True(Gui.IsPanelDialog());
		Runner.Run("click OnDialogDone");
		Assert.Equal(coins + 200, GameData.LoadCoin());
		Runner.Run("focus");
		Assert.False(Gui.IsPanelDialog());
		Boot();
		Assert.False(Gui.facebookButton.activeSelf);
		Assert.True(Gui.twitterButton.activeSelf);
		Assert.Equal(coins + 200, GameData.LoadCoin());
	}

	[Fact]
	public void LongRunPassesTheFirstAchievementPointAndRecordsIt()
	{
		Seed(); Boot();
		Runner.Run("click OnClickPlay");
		Runner.Run("frames 400");
		Runner.Run("click OnClickGPUseFullMultiply");
		Runner.Run("frames 700");
		// The run ends between the first and second achievement points. It is recorded in the
		// prefs as 1, but no unlock call is sent, since the player never signed in.
		Assert.InRange(GameAttribute.gameAttribute.distance, AppEventHandler.AchievementPoints[0], AppEventHandler.AchievementPoints[1]);
		Assert.Equal(1, GameData.LoadPlayerAchievements());
		Assert.DoesNotContain(Bridge.Log, l => l.StartsWith("UnlockAchievement"));
	}

	[Fact]
	public void EveryRacesBetweenAdsRaceEndsWithAnAdAndTheCountStartsOver()
	{
		Seed(); Boot();
		int every = AppEventHandler.RacesBetweenAds;
		// RacesBetweenAds is static and outlives this test, so it is restored in finally.
		// RasetAddRaces resets the race count so the first race counts as 1.
		AppEventHandler.RacesBetweenAds = 2;
		AppEventHandler.RasetAddRaces();
		try
		{
			for (int race = 1; race <= 2; race++)
			{
				Runner.Run("click OnClickPlay");
				for (int i = 0; i < 4000 && !Gui.IsPanelInfoRecord() && !Gui.IsPanelScore(); i++) Runner.Run("frames 1");
				Runner.Run("frames 60");
				Assert.Equal(race == 2, Bridge.Log.Contains("showHZInterstitialAd(score-menu)"));
				// With an ad every 2 races, the count reads 1 after race 1, and after race 2 the
				// ad is shown and the count is back to 0.
				Assert.Equal(race % 2, AppEventHandler.GetAddRaces());
			}
		}
		finally { AppEventHandler.RacesBetweenAds = every; }
	}

	[Fact]
	public void OptionsNeverSignedInAndUnpaidRunWithoutErrors()
	{
		Seed(); Boot();
		int coins = GameData.LoadCoin();
		// Error output is captured so that any error written while the options run fails the test.
		// It is restored before asserting so that a failure still reaches the real error stream.
		TextWriter stderr = Console.Error, errors = new StringWriter();
		Console.SetError(errors);
		try
		{
			Runner.Run("click OnClickOpenOptions");
			Bridge.Log.Clear();
			Runner.Run("click OnClickOMLeaderboard");
			Assert.True(Gui.IsPanelDialog());
			Runner.Run("click OnDialogDone");
			Assert.Equal(new[] { "initGameCenterManager()" }, Bridge.Log);
			Assert.True(GameData.LoadShowingLeaderboard());
			Runner.Run("click OnClickOMRateUs");
			Runner.Run("click OnClickOMRestore");
			Runner.Run("frames 60");
			Assert.False(Gui.guiWait.IsPanelWait());
			Runner.Run("click OnClickMail");
		}
		finally { Console.SetError(stderr); }
		Assert.Equal("", errors.ToString());
		Assert.Equal(new[] { "initGameCenterManager()", "UniRate.RateIfNetworkAvailable()", "restorePurchases()",
			"sendMail(Support (ANDROID - V" + AMMSettings.VERSION_NUMBER + "), support@game-studio.example)" }, Bridge.Log);
		Assert.False(GameData.LoadNoAds());
		Assert.Equal(coins, GameData.LoadCoin());
	}
}
