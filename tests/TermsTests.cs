/*
 * xUnit tests that drive the game through Runner commands such as "click", "frames", "tap" and
 * "show", and check that mission, daily, collect and language texts come from the first I2 source.
 * Each test calls Start, which may first seed PlayerPrefs ints (often Mission{i}=1 from Done),
 * then opens menus or plays, waits with RunUntil, and asserts on Gui labels, GameData saves and
 * Missions state. The prefs field names the file the game is built from; the language test swaps
 * it for a temp file.
 */
using System;
using System.IO;
using I2.Loc;
using UnityEngine;
using Xunit;

// The jobs of the texts: the game's texts and missions come from the I2 terms.
public class TermsTests : GameTest
{
	/// <summary>
	/// Reads a term in the current language, so asserts need not hard-code the text.
	/// </summary>
	static string T(string term) => LocalizationManager.Sources[0].GetTermTranslation(term);

	// Starts past the tutorial with the given saved ints, then lets the loading finish.
	void Start(params (string, int)[] saved)
	{
		SkipTutorial();
		// The ints are written before Build, so the built game starts with them.
		foreach (var (k, v) in saved) PlayerPrefs.SetInt(k, v);
		Build();
		Runner.Run("frames 300");
	}

	static void Play()
	{
		Runner.Run("click OnClickPlay");
		// Waits at most 40 × 10 = 400 frames for the run to start and does not fail on timeout;
		// the caller's asserts catch it.
		for (int i = 0; i < 40 && !GameController.Instance.IsPlaying(); i++) Runner.Run("frames 10");
	}

	/// <summary>
	/// Waits at most 100 × 60 = 6000 frames and then returns quietly, so each caller asserts the
	/// condition again.
	/// </summary>
	static void RunUntil(Func<bool> done) { for (int i = 0; i < 100 && !done(); i++) Runner.Run("frames 60"); }

	/// <summary>
	/// Marks missions 0 to n-1 as done with value 1, then appends the extra pairs. Done(6,
	/// ("TOTAL_DISTANCE", 4999)) gives Mission0 to Mission5 followed by TOTAL_DISTANCE, seven pairs
	/// in all.
	/// </summary>
	static (string, int)[] Done(int n, params (string, int)[] more)
	{
		var d = new (string, int)[n + more.Length];
		for (int i = 0; i < n; i++) d[i] = ("Mission" + i, 1);
		more.CopyTo(d, n);
		return d;
	}

	[Fact]
	public void MenusAndHudShowTheTerms()
	{
		Start();
		Runner.Run("click OnClickOpenMission");
		Assert.Equal("Run 250 m in one run", Gui.buyMissionLabelsMM[0].text);
		Runner.Run("click OnClickOpenPlayer"); Runner.Run("click OnClickOpenPlayerCar");
		Assert.Contains("carPrices0=In use", Runner.Run("show"));
		Play();
		Runner.Run("click OnClickGPPause");
		Assert.Equal("Crash into a police car", Gui.missionLabelsGP[1].text);
	}

	[Fact]
	public void MissionsPanelShowsTheGroupWithProgress()
	{
		Start(Done(6)); // groups 1 and 2 done: group 3 is "Run 5000 m in total", "Get 25 coins", "Upgrade the magnet"
		Runner.Run("click OnClickOpenMission");
		// The group index counts from 0, so 2 is the third group.
		Assert.Equal(2, Missions.instance.GetMissionGroup());
		Assert.Equal("X4", Gui.rewardMissionsMM.text);
		Play();
		Runner.Run("click OnClickGPPause");
		// The last two digits are left open because the distance driven before the pause is not
		// fixed.
		Assert.Matches(@"^Run 5000 m in total: 4\.9\d\d left$", Gui.missionLabelsGP[0].text);
		Assert.Equal("Upgrade the magnet to level 2", Gui.missionLabelsGP[2].text);
	}

	[Fact]
	public void CompletingAGroupInARunAdvancesItAndRaisesTheMultiplier()
	{
		Start();
		Play();
		Missions.instance.OnPoliceHit(); // what a crash into a police car reports, with its coins
		Missions.instance.AddCoins(5);
		RunUntil(() => Missions.instance.GetMissionGroup() > 0); // 250 m by driving
		Assert.Equal(1, Missions.instance.GetMissionGroup());
		// Missions 0, 1 and 2 make up group 0.
		Assert.True(GameData.LoadMissionDone(0) && GameData.LoadMissionDone(1) && GameData.LoadMissionDone(2));
		Assert.Equal(2, Missions.instance.GetScoreMultiplyReward());
		Assert.Equal("X2", Gui.x2score.text);
		Assert.Equal("Run 1000 m in one run", Gui.missionLabelsGP[0].text);
	}

	[Fact]
	public void BuyingAMissionSkipsItForItsPrice()
	{
		Start();
		Runner.Run("click OnClickOpenMission");
		int bills = GameData.LoadBill();
		Runner.Run("click OnClickMMBuyMission 1");
		Assert.Equal(bills - ShopCharacter.instance.missionPrice[1], GameData.LoadBill());
		Assert.True(GameData.LoadMissionDone(1));
		Assert.False(Gui.buyMissionButtons[1].gameObject.activeSelf);
		Runner.Run("click OnClickMMBuyMission 1"); // a done mission is not sold again
		Assert.Equal(bills - ShopCharacter.instance.missionPrice[1], GameData.LoadBill());
		// One bought mission leaves the group where it is.
		Assert.Equal(0, Missions.instance.GetMissionGroup());
	}

	[Fact]
	public void DailyAndCollectMissionsShowTheirStateAndRewardWhenDone()
	{
		Start();
		Play();
		DailyMission d = DailyMission.instance;
		foreach (string s in new[] { d.GetSymbol1(), d.GetSymbol2(), d.GetSymbol3(), d.GetSymbol4() }) d.CompleteSymbol(s); // the pickups' calls
		// Ten collects fill the first collect mission, which shows as 10/10 below.
		for (int i = 0; i < 10; i++) CollectMission.instance.Collect();
		// Coins are read after the collects and before the end-of-run rewards, so 100 daily plus
		// 500 collect gives coins + 600.
		int coins = GameData.LoadCoin();
		RunUntil(() => Gui.IsPanelInfoRecord());
		Runner.Run("tap");
		RunUntil(() => Gui.IsPanelReward());
		Assert.Equal("Daily reward!\nTap to continue", Gui.textBoxClose.text);
		Assert.Equal("100 coins", Gui.textBoxItem.text);
		Assert.Equal(coins + 100, GameData.LoadCoin());
		Runner.Run("click OnPlayerTapsBoxRewardPanel");
		RunUntil(() => Gui.textRewardClDesc.text != "");
		Assert.Equal("Collect mission complete", Gui.textRewardClDesc.text);
		Assert.Equal("500 coins", Gui.textRewardClItem.text);
		Assert.Equal(coins + 600, GameData.LoadCoin());
		Runner.Run("click OnClickOpenMissionDaily");
		Assert.Equal("0", Gui.symbolDMLabel1.text); // reward taken: the symbols wait for the next day
		Assert.True(Gui.timeDM.gameObject.activeSelf);
		Runner.Run("click OnClickOpenMissionCollect");
		Assert.Equal("10/10", Gui.amountCL[0].text);
		Assert.True(Gui.completeCL[0].gameObject.activeSelf);
	}

	[Fact]
	public void LanguageButtonSwitchesTheTextsAndKeepsTheChoice()
	{
		Start();
		Runner.Run("click OnClickOpenMission");
		Runner.Run("click OnClickMMChangeLanguage");
		Assert.Equal("Spanish", Gui.language.text);
		Assert.Equal("Recorre 250 m en una carrera", Gui.buyMissionLabelsMM[0].text);
		// Rebuilds from the same prefs file, so only saved state carries over.
		Runner.Build(prefs); // a restart keeps the choice
		Runner.Run("frames 300");
		Runner.Run("click OnClickOpenMission");
		Assert.Equal("Spanish", Gui.language.text);
		Assert.Equal("Recorre 250 m en una carrera", Gui.buyMissionLabelsMM[0].text);
		Runner.Run("click OnClickMMChangeLanguage");
		Assert.Equal("English", Gui.language.text);
		Assert.Equal("Run 250 m in one run", Gui.buyMissionLabelsMM[0].text);
		// The file now holds Spanish; the next Start must not read it.
		Runner.Run("click OnClickMMChangeLanguage");
		string chosen = prefs;
		prefs = Path.GetTempFileName();
		Start(); // a fresh prefs file starts in the first language
		// The old file is deleted only after Start has switched to the new one.
		File.Delete(chosen);
		Assert.Equal("English", Gui.language.text);
	}

	[Fact]
	public void MissionsAreTheTermsWithKeyAndAmountThreeToAGroupInTermOrder()
	{
		Start();
		var terms = LocalizationManager.Sources[0].GetTermsList();
		int n = 0;
		foreach (string term in terms)
		{
			// A mission term is one whose description has exactly one comma; the part after it is
			// the objective. A description "x,250" gives 250.
			string[] d = LocalizationManager.Sources[0].GetTermData(term).Description.Split(',');
			if (d.Length != 2) continue;
			// n counts only mission terms, so key n is the n-th of them in list order.
			Assert.Equal(term, Missions.instance.GetKey(n));
			Assert.Equal(int.Parse(d[1]), Missions.instance.GetMissionObjective(n++));
		}
		// Twenty-four missions make eight groups of three.
		Assert.Equal(24, n);
		// A term that is no mission, standing before them, leaves each mission its own term.
		var list = (System.Collections.Generic.List<TermData>)typeof(LanguageSource).GetField("mTerms", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(LocalizationManager.Sources[0]);
		TermData other = list.Find(t => t.Term == "TEXTOS/MISSION_PROGRESS");
		list.Remove(other);
		list.Insert(0, other);
		// The finally block puts the term back at its old index so later tests see the usual
		// order.
		try { Start(); Assert.Equal(terms[0], Missions.instance.GetKey(0)); }
		finally { list.Remove(other); list.Insert(terms.IndexOf(other.Term), other); }
		// Mission 0 is a single-run distance, mission 6 a total over runs, and mission 8 the
		// magnet upgrade.
		Assert.True(Missions.instance.IsOneRaceMission(0) && !Missions.instance.IsOneRaceMission(6) && Missions.instance.IsOneActionMission(8));
	}

	[Fact]
	public void AllGroupsDoneShowTheLastGroupDoneAndStop()
	{
		Start(Done(24));
		Runner.Run("click OnClickOpenMission");
		Assert.True(Missions.instance.AllMissionsDone());
		// The group reaches 8, one past the last index 7.
		Assert.Equal(8, Missions.instance.GetMissionGroup());
		Assert.Equal("X9", Gui.rewardMissionsMM.text);
		Assert.Equal(T("MISIONES/MISION_22"), Gui.buyMissionLabelsMM[0].text);
		Assert.False(Gui.buyMissionButtons[2].gameObject.activeSelf);
	}

	[Fact]
	public void UpgradeMissionsCountInTheMenuAndRaceTotalsRestartWhenDone()
	{
		// The total distance is one metre short of 5000.
		Start(Done(6, ("TOTAL_DISTANCE", 4999), ("Magnet_0", 2)));
		Assert.True(GameData.LoadMissionDone(8)); // magnet level 2 reached, checked in the menu
		Assert.False(GameData.LoadMissionDone(6));
		Play();
		RunUntil(() => GameData.LoadMissionDone(6));
		Assert.True(GameData.LoadMissionDone(6));
		Assert.True(Missions.instance.GetMultipleRacesMissionProgress(Missions.totalDistKey) < 100);
		// Once the total is met, the key is reset to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("TOTAL_DISTANCE", -1));
		// Group 2 is still open because mission 7 is not done.
		Assert.Equal(2, Missions.instance.GetMissionGroup());
	}
}
