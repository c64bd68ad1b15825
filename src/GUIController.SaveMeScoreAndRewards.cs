/*
 * Drives the end-of-run and reward panels of the game GUI: the timed save-me prompt, the score
 * screen with its promo banner, the mission-group info panel, the new-record panel and the reward
 * panel. Each panel has an Open method that sets up labels, tweens and 3D previews, an Is method
 * that reports whether it is active, and per-frame Update/Check methods polled from outside. The
 * reward box works as a small state machine over the fields boxOpened, boxEnded, boxItemsGiven and
 * the two sound flags. A tap opens the box, and per-frame checks then detect the end of the
 * animation, play two timed sounds and grant one item. The collect and daily-mission rewards set
 * every flag up front, so they skip that sequence and close on the first tap.
 */
using System;
using System.Collections;
using ArabicSupport;
using AlleTro;
using UnityEngine;

public partial class GUIController : MonoBehaviour
{
	/// <summary>
	/// Builds the save-me prompt, swaps it in for the play panel and starts its looping sound. The
	/// video button is shown only when saveMeUsed is true and saveMeCount is 0. In that case the
	/// bucks button takes the left half of the row (anchors 0.01 to 0.5). In every other case it is
	/// centred (0.25 to 0.75).
	/// </summary>
	public void SaveMeOn(float time)
	{
		// The rewarded ad slot is prefetched only on iPhone and Android, so the bridge is never
		// called in the editor or on desktop.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if (!Bridge.isAvailableHZIncentivizedAd("save-me"))
			{
				Bridge.fetchHZIncentivizedAd("save-me");
			}
		}
		// Shows stored bills plus bills picked up this run; for example, 40 saved and 5 collected
		// display as "45".
		this.saveMeTotalBills.text = string.Empty + (GameData.LoadBill() + GameAttribute.gameAttribute.bill);
		this.saveMeVideoCostBills.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_102");
		if (GameController.Instance.saveMeUsed)
		{
			this.saveMeCostBills.text = string.Empty + GameController.Instance.GetSaveMeCost();
			if (GameAttribute.gameAttribute.saveMeCount == 0)
			{
				this.saveMeVideo.gameObject.SetActive(true);
				this.saveMeBucksButtons.leftAnchor.Set(0.01f, 0f);
				this.saveMeBucksButtons.rightAnchor.Set(0.5f, 0f);
			}
			else
			{
				this.saveMeVideo.gameObject.SetActive(false);
				this.saveMeBucksButtons.leftAnchor.Set(0.25f, 0f);
				this.saveMeBucksButtons.rightAnchor.Set(0.75f, 0f);
			}
		}
		else
		{
			this.saveMeCostBills.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_102");
			this.saveMeVideo.gameObject.SetActive(false);
			this.saveMeBucksButtons.leftAnchor.Set(0.25f, 0f);
			this.saveMeBucksButtons.rightAnchor.Set(0.75f, 0f);
		}
		// The new-highscore label appears only when this run's distance is strictly greater than
		// the saved high score. The label joins two translated terms with a newline.
		if (GameData.LoadHighScore() < GameAttribute.gameAttribute.distance)
		{
			this.saveMeHighscore.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_52") + '\n' + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_53");
			this.saveMeHighscore.gameObject.SetActive(true);
		}
		else
		{
			this.saveMeHighscore.gameObject.SetActive(false);
		}
		this.panelPlay.SetActive(false);
		this.panelSaveMe.SetActive(true);
		GameController.Instance.TutorialHide();
		SoundManager.Instance.Play("SaveMe");
	}

	/// <summary>
	/// The countdown fill is the remaining time as a fraction of saveMeTime; for example, 1.5 s
	/// left of 3 s gives 0.5.
	/// </summary>
	public void SaveMeUpdate(float time)
	{
		this.saveMeCountDown.fillAmount = time / GameController.Instance.saveMeTime;
	}

	/// <summary>
	/// Undoes the panel swap made in SaveMeOn and stops the sound it started.
	/// </summary>
	public void SaveMeOff()
	{
		this.panelPlay.SetActive(true);
		this.panelSaveMe.SetActive(false);
		SoundManager.Instance.Stop("SaveMe");
	}

	public bool IsPanelSaveMe()
	{
		return this.panelSaveMe.activeInHierarchy;
	}

	/// <summary>
	/// SetHighScore runs before HideAll and the panel switch, so the labels already hold the saved
	/// value when the panel appears. The 3D skin is placed 0.2 units below the centre of its back
	/// widget.
	/// </summary>
	public void OpenPanelScore()
	{
		this.SetHighScore(GameData.LoadHighScore());
		this.HideAll();
		this.panelScore.SetActive(true);
		this.ShowBanner();
		this.Set3D(this.skinScoreBack.worldCenter - new Vector3(0f, 0.2f, 0f), this.skinScore3D);
		this.skinScore3D.GetComponentInChildren<Animator>().Play("Score");
		// Each tween is reset before it is played forward, so the four score rows slide in from
		// their start position every time the panel opens, not only the first time.
		this.finalScore.transform.parent.GetComponent<TweenPosition>().ResetToBeginning();
		this.finalScore.transform.parent.GetComponent<TweenPosition>().PlayForward();
		this.finalCoins.transform.parent.GetComponent<TweenPosition>().ResetToBeginning();
		this.finalCoins.transform.parent.GetComponent<TweenPosition>().PlayForward();
		this.finalBills.transform.parent.GetComponent<TweenPosition>().ResetToBeginning();
		this.finalBills.transform.parent.GetComponent<TweenPosition>().PlayForward();
		this.highScore.transform.parent.GetComponent<TweenPosition>().ResetToBeginning();
		this.highScore.transform.parent.GetComponent<TweenPosition>().PlayForward();
		// The cast truncates the distance for the analytics label; for example, 123.9 is logged as
		// "123".
		Bridge.logEventGoogleAnalytics("Score", BossManager.Instance.LevelReachedLastGame, ((int)GameAttribute.gameAttribute.distance).ToString());
		Bridge.logScreenGoogleAnalytics("Score");
	}

	public bool IsPanelScore()
	{
		return this.panelScore.activeInHierarchy;
	}

	/// <summary>
	/// The same value goes into the 2D label and into both 3D labels, which carry a fixed prefix
	/// padded with spaces.
	/// </summary>
	public void SetHighScore(int amount)
	{
		this.highScore.text = string.Empty + amount;
		this.highscore3D.text = "HIGH SCORE     " + amount;
		this.highscore3D_back.text = "HIGH SCORE     " + amount;
	}

	/// <summary>
	/// Shows the banner whose index LoadPack returns, then moves on to the next allowed banner and
	/// saves that index, so the next score screen shows a different one. Banner 3 and banner 0 each
	/// also get the item counts of one pack. Their amount labels are filled in the order impulses,
	/// shields, multipliers, bucks, coins, so those arrays need at least five entries.
	/// </summary>
	public void ShowBanner()
	{
		this.SetBannerPrices();
		int bannerIndex = GameData.LoadPack();
		for (int i = 0; i < this.banners.Length; i++)
		{
			if (i == bannerIndex)
			{
				this.banners[i].SetActive(true);
			}
			else
			{
				this.banners[i].SetActive(false);
			}
		}
		if (bannerIndex == 3)
		{
			Purchases.Pack pack01 = ShopCharacter.Instance.GetPackWithId("com.calvonia.dirtbikesurvival.pack_01");
			this.banner1Amounts[0].text = "X" + pack01.ImpulsesAmount;
			this.banner1Amounts[1].text = "X" + pack01.ShieldsAmount;
			this.banner1Amounts[2].text = "X" + pack01.MultipliersAmount;
			this.banner1Amounts[3].text = "X" + pack01.BucksAmount;
			this.banner1Amounts[4].text = "X" + pack01.CoinsAmount;
		}
		else if (bannerIndex == 0)
		{
			Purchases.Pack starterPack = ShopCharacter.Instance.GetPackWithId("com.calvonia.dirtbikesurvival.packstarter");
			this.starterPackAmounts[0].text = "X" + starterPack.ImpulsesAmount;
			this.starterPackAmounts[1].text = "X" + starterPack.ShieldsAmount;
			this.starterPackAmounts[2].text = "X" + starterPack.MultipliersAmount;
			this.starterPackAmounts[3].text = "X" + starterPack.BucksAmount;
			this.starterPackAmounts[4].text = "X" + starterPack.CoinsAmount;
		}
		// The nested loops advance the index with wrap-around and advance again if the result is
		// not allowed. Banner 1 is skipped once all skins are unlocked, banner 2 once all cars are
		// unlocked, banner 0 once the starter pack is unlocked, and banner 3 while it is not. For
		// example, with four banners, a saved index of 0 and all skins unlocked, the index goes 1,
		// is rejected, and then 2 is saved.
		do
		{
			do
			{
				do
				{
					do
					{
						if (bannerIndex < this.banners.Length - 1)
						{
							bannerIndex++;
						}
						else
						{
							bannerIndex = 0;
						}
					}
					while (bannerIndex == 1 && (GameData.LoadUnlockAllSkins() || ShopCharacter.instance.AllSkinsUnlocked()));
				}
				while (bannerIndex == 2 && (GameData.LoadUnlockAllCars() || ShopCharacter.instance.AllPlayersUnlocked()));
			}
			while (bannerIndex == 0 && ShopCharacter.Instance.IsStarterPackUnlocked());
		}
		while (bannerIndex == 3 && !ShopCharacter.Instance.IsStarterPackUnlocked());
		GameData.SavePack(bannerIndex);
	}

	/// <summary>
	/// Writes the four pack prices into bannerPrice[0..3], so that array needs at least four
	/// labels. When the store is not loaded or not connected, it starts loading the store and shows
	/// textBuy. A later call, made by ShowBanner on the next score screen, then picks up the
	/// localized prices.
	/// </summary>
	public void SetBannerPrices()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if (Bridge.IsStoreLoaded && Bridge.IsConnected)
			{
				this.bannerPrice[0].text = Bridge.getProductLocalizedPrice("com.calvonia.dirtbikesurvival.pack_01");
				this.bannerPrice[1].text = Bridge.getProductLocalizedPrice("com.calvonia.dirtbikesurvival.pack02");
				this.bannerPrice[2].text = Bridge.getProductLocalizedPrice("com.calvonia.dirtbikesurvival.pack03");
				this.bannerPrice[3].text = Bridge.getProductLocalizedPrice("com.calvonia.dirtbikesurvival.packstarter");
			}
			else
			{
				Bridge.loadStore();
				this.bannerPrice[0].text = this.textBuy;
				this.bannerPrice[1].text = this.textBuy;
				this.bannerPrice[2].text = this.textBuy;
				this.bannerPrice[3].text = this.textBuy;
			}
		}
		else
		{
			this.bannerPrice[0].text = this.textBuy;
			this.bannerPrice[1].text = this.textBuy;
			this.bannerPrice[2].text = this.textBuy;
			this.bannerPrice[3].text = this.textBuy;
		}
	}

	/// <summary>
	/// Replays the title tweens and restarts the progress-bar and back tweens from zero scale.
	/// ChangeInfoMissionGroup reopens the panel through this method after shrinking the backs.
	/// </summary>
	public void OpenPanelInfoMission()
	{
		this.panelInfoMission.SetActive(true);
		this.infoMissionTitleText.GetComponent<TweenScale>().ResetToBeginning();
		this.infoMissionTitleText.GetComponent<TweenScale>().PlayForward();
		this.infoMissionTitleText2.GetComponent<TweenScale>().ResetToBeginning();
		this.infoMissionTitleText2.GetComponent<TweenScale>().PlayForward();
		// Each scale is set to zero right after its tween restarts, so each element starts from
		// nothing, and the tween then drives the scale.
		foreach (TweenScale tweenScale in this.progressBarInfoMissions.GetComponentsInChildren<TweenScale>())
		{
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
			tweenScale.transform.localScale = new Vector3(0f, 0f, 0f);
		}
		foreach (UISprite back in this.backInfoMission)
		{
			back.GetComponent<TweenScale>().ResetToBeginning();
			back.GetComponent<TweenScale>().PlayForward();
			back.GetComponent<TweenScale>().transform.localScale = new Vector3(0f, 0f, 0f);
		}
		Bridge.logScreenGoogleAnalytics("Info Mission");
	}

	/// <summary>
	/// Sets closingPanelInfoMission first, so CheckCloseInfoMissionScreen starts no second close
	/// while this one runs. It clears the flag only after the panel is hidden.
	/// </summary>
	public IEnumerator ClosePanelInfoMission()
	{
		this.closingPanelInfoMission = true;
		// backInfoMission[0] sets the scale for all backs, so the array must not be empty. Steps
		// of 0.2 take a scale of 1 to about -0.2 in six frames.
		Vector3 scale = this.backInfoMission[0].transform.localScale;
		float dif = 0.2f;
		while (scale.x > 0f)
		{
			// When the time scale is 0, the loop yields WaitForFixedUpdate. In all other cases it
			// yields once per frame.
			if (Time.timeScale == 0f)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return 0;
			}
			scale -= new Vector3(dif, dif, dif);
			foreach (UISprite sp in this.backInfoMission)
			{
				sp.transform.localScale = scale;
			}
		}
		this.panelInfoMission.SetActive(false);
		this.closingPanelInfoMission = false;
	}

	public bool IsPanelInfoMission()
	{
		return this.panelInfoMission.activeInHierarchy;
	}

	/// <summary>
	/// Waits two seconds of scaled Time.time, so the wait does not advance while the time scale is
	/// 0. It then shrinks the backs the same way ClosePanelInfoMission does, refreshes the rows for
	/// the new group and reopens the panel. The start time it stores is also the reference for the
	/// 4.5 s auto-close.
	/// </summary>
	public IEnumerator ChangeInfoMissionGroup()
	{
		this.changeInfoMissionGroupTime = Time.time;
		while (Time.time - this.changeInfoMissionGroupTime < 2f)
		{
			if (Time.timeScale == 0f)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return 0;
			}
		}
		// backInfoMission[0] sets the starting scale for every back, as in ClosePanelInfoMission.
		Vector3 scale = this.backInfoMission[0].transform.localScale;
		float dif = 0.2f;
		while (scale.x > 0f)
		{
			if (Time.timeScale == 0f)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return 0;
			}
			scale -= new Vector3(dif, dif, dif);
			foreach (UISprite sp in this.backInfoMission)
			{
				sp.transform.localScale = scale;
			}
		}
		// True is passed here, so only missions saved as done take the completed style in the
		// refreshed rows.
		this.UpdateInfoMissions(true);
		this.OpenPanelInfoMission();
	}

	/// <summary>
	/// Meant to be polled every frame. It does nothing while the info panel is inactive.
	/// </summary>
	public void UpdateInfoMissionScreen()
	{
		if (this.IsPanelInfoMission())
		{
			this.CheckCloseInfoMissionScreen();
		}
	}

	/// <summary>
	/// Auto-close fires once more than 4.5 s have passed since the last ChangeInfoMissionGroup
	/// start, which leaves about 2.5 s after that method's two-second wait. The flag check means
	/// only one close runs at a time.
	/// </summary>
	private void CheckCloseInfoMissionScreen()
	{
		if (Time.time - this.changeInfoMissionGroupTime > 4.5f && !this.closingPanelInfoMission)
		{
			this.StartCoroutine(this.ClosePanelInfoMission());
		}
	}

	/// <summary>
	/// Fills one row per mission in the current group, sets each row's style and moves the progress
	/// bar. The label, back, arrow, number, complete and uncomplete arrays each need at least
	/// GetNumMissionsInGroup entries. Each label is two thirds of its back's width, truncated; for
	/// example, a back 300 wide gives 200.
	/// </summary>
	public void UpdateInfoMissions(bool missionGroupDone)
	{
		float completedRows = 0f;
		// When every mission is done, the rows show the previous group and all of them are marked
		// complete. With a first index of 6 and three missions per group, the rows show missions
		// 3, 4 and 5. The reward label shows the current multiplier without the +1 that the other
		// branch adds.
		if (Missions.instance.AllMissionsDone())
		{
			this.rewardInfoMissions.text = "X" + Missions.instance.GetScoreMultiplyReward();
			for (int i = 0; i < Missions.instance.GetNumMissionsInGroup(); i++)
			{
				int missionIndex = Missions.instance.GetFirstMissionInGroup() - Missions.instance.GetNumMissionsInGroup() + i;
				this.infoMissionLabels[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(missionIndex), string.Empty);
				this.infoMissionLabels[i].width = (int)(this.backInfoMission[i].width / 1.5f);
				this.infoMissionLabels[i].height = this.backInfoMission[i].height;
				this.infoMissionLabels[i].color = new Color(0.8f, 0.8f, 0.8f, 0.2f);
				this.arrowInfoMissions[i].spriteName = this.arrowCompleteSprite;
				this.numberArrowInfoMissions[i].text = string.Empty + (i + 1);
				this.completeInfoMissions[i].gameObject.SetActive(true);
				this.uncompleteInfoMissions[i].gameObject.SetActive(false);
			}
			completedRows = Missions.instance.GetNumMissionsInGroup();
		}
		else
		{
			this.rewardInfoMissions.text = "X" + (Missions.instance.GetScoreMultiplyReward() + 1);
			for (int j = 0; j < Missions.instance.GetNumMissionsInGroup(); j++)
			{
				int missionIndex = Missions.instance.GetFirstMissionInGroup() + j;
				// When missionGroupDone is false, every row takes the completed style, whatever
				// the saved state of its mission.
				if (GameData.LoadMissionDone(missionIndex) || !missionGroupDone)
				{
					this.infoMissionLabels[j].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(missionIndex), string.Empty);
					this.infoMissionLabels[j].width = (int)(this.backInfoMission[j].width / 1.5f);
					this.infoMissionLabels[j].height = this.backInfoMission[j].height;
					this.infoMissionLabels[j].color = new Color(0.8f, 0.8f, 0.8f, 0.2f);
					this.arrowInfoMissions[j].spriteName = this.arrowCompleteSprite;
					this.numberArrowInfoMissions[j].text = string.Empty + (j + 1);
					this.completeInfoMissions[j].gameObject.SetActive(true);
					this.uncompleteInfoMissions[j].gameObject.SetActive(false);
					completedRows += 1f;
				}
				else
				{
					this.infoMissionLabels[j].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(missionIndex), string.Empty);
					this.infoMissionLabels[j].width = (int)(this.backInfoMission[j].width / 1.5f);
					this.infoMissionLabels[j].height = this.backInfoMission[j].height;
					this.infoMissionLabels[j].color = Color.white;
					this.arrowInfoMissions[j].spriteName = this.arrowIncompleteSprite;
					this.numberArrowInfoMissions[j].text = string.Empty + (j + 1);
					this.completeInfoMissions[j].gameObject.SetActive(false);
					this.uncompleteInfoMissions[j].gameObject.SetActive(true);
				}
			}
		}
		// The bar value is the share of completed-style rows; for example, 2 of 3 rows gives about
		// 0.667.
		this.progressBarInfoMissions.value = completedRows / Missions.instance.GetNumMissionsInGroup();
	}

	/// <summary>
	/// Shows this run's distance truncated to an integer and places the 3D skin at the exact centre
	/// of its back widget, with no offset unlike the score panel. It then plays the record
	/// animation and sound.
	/// </summary>
	public void OpenPanelInfoRecord()
	{
		this.panelInfoRecord.SetActive(true);
		this.recordLb.text = string.Empty + (int)GameAttribute.gameAttribute.distance;
		this.Set3D(this.skinRecordBack.worldCenter, this.skinRecord3D);
		this.skinRecord3D.GetComponentInChildren<Animator>().Play("Record");
		SoundManager.Instance.Play("NewRecord");
		Bridge.logScreenGoogleAnalytics("Info Record");
	}

	public void ClosePanelInfoRecord()
	{
		this.panelInfoRecord.SetActive(false);
	}

	public bool IsPanelInfoRecord()
	{
		return this.panelInfoRecord.activeInHierarchy;
	}

	public void UpdateInfoRecordScreen()
	{
		if (this.IsPanelInfoRecord())
		{
			this.CheckCloseInfoRecordScreen();
		}
	}

	/// <summary>
	/// Closes on the first touch that begins this frame or on a left mouse press this frame, so any
	/// tap dismisses the record panel.
	/// </summary>
	private void CheckCloseInfoRecordScreen()
	{
		if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
		{
			this.ClosePanelInfoRecord();
		}
	}

	/// <summary>
	/// Shows the reward panel and hands setup to the handler for the given type. Any other
	/// RewardType value gets the panel with no setup.
	/// </summary>
	public void OpenPanelReward(RewardType type)
	{
		this.panelReward.SetActive(true);
		Bridge.logScreenGoogleAnalytics("Reward");
		if (type == RewardType.Collect)
		{
			this.OpenPanelRewardCL();
		}
		else if (type == RewardType.Box)
		{
			this.OpenPanelRewardBox();
		}
		else if (type == RewardType.DailyMission)
		{
			this.OpenPanelRewardDM();
		}
	}

	public bool IsPanelReward()
	{
		return this.panelReward.activeInHierarchy;
	}

	/// <summary>
	/// Hides the other 3D boxes on the buy-box or start panel so they do not overlap the reward
	/// box; ClosePanelRewardBox shows them again. Resetting every flag to false lets the
	/// tap-and-update sequence run from the start.
	/// </summary>
	private void OpenPanelRewardBox()
	{
		if (this.IsPanelBuyBox())
		{
			this.box3D.SetActive(false);
		}
		if (this.IsPanelIni())
		{
			this.freeBox3D.SetActive(false);
			this.freeBoxParentText.SetActive(false);
		}
		this.textBoxOpen.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_62");
		this.textBoxOpen.gameObject.SetActive(true);
		this.boxInfoBtt.SetActive(true);
		this.textBoxOpen.GetComponent<TweenPosition>().ResetToBeginning();
		this.textBoxOpen.GetComponent<TweenPosition>().PlayForward();
		this.textBoxClose.gameObject.SetActive(false);
		this.textBoxItem.gameObject.SetActive(false);
		this.textRewardClItem.gameObject.SetActive(false);
		this.textRewardClDesc.gameObject.SetActive(false);
		this.textRewardClNum.gameObject.SetActive(false);
		this.cameraItemBox.SetActive(true);
		this.boxOpened = false;
		this.boxEnded = false;
		this.boxItemsGiven = false;
		this.boxOpenSoundDone = false;
		this.boxOpenSoundItemDone = false;
		this.box.SetActive(true);
		// Setting Open to time 0, then playing, sampling and stopping it, poses the box at the
		// first frame of Open, so it appears closed. Idle then plays until the tap calls
		// CrossFade.
		Animation animation = this.box.GetComponent<Animation>();
		animation["Open"].normalizedTime = 0f;
		animation.Play("Open");
		animation.Sample();
		animation.Stop();
		animation.Play("Idle");
		// Every item object starts hidden; CheckGiveItems shows exactly one after the box opens.
		this.boxParticles.SetActive(false);
		this.boxInParticles.SetActive(false);
		this.boxItemBack.SetActive(false);
		this.boxItemBack2.SetActive(false);
		this.boxImpulse.SetActive(false);
		this.boxShield.SetActive(false);
		this.boxFullMultiply.SetActive(false);
		this.boxCoin.SetActive(false);
		this.boxBill.SetActive(false);
		this.boxPackCoin.SetActive(false);
		this.boxPackBill.SetActive(false);
		for (int i = 0; i < this.boxCar.Length; i++)
		{
			this.boxCar[i].SetActive(false);
		}
		for (int j = 0; j < this.boxSkin.Length; j++)
		{
			this.boxSkin[j].SetActive(false);
		}
	}

	/// <summary>
	/// Shows the daily-mission reward as a coin amount with no box. Setting all five flags to true
	/// stops CheckOpenBoxAnim, CheckGiveItems and the box sounds from running. Because
	/// boxItemsGiven is true, the first tap closes the panel.
	/// </summary>
	private void OpenPanelRewardDM()
	{
		this.boxInfoBtt.SetActive(false);
		this.textBoxOpen.gameObject.SetActive(false);
		this.textBoxClose.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_114");
		this.textBoxClose.gameObject.SetActive(true);
		this.textBoxItem.text = DailyMission.instance.GetReward().amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_59");
		this.textBoxItem.gameObject.SetActive(true);
		this.textRewardClItem.gameObject.SetActive(false);
		this.textRewardClDesc.gameObject.SetActive(false);
		this.textRewardClNum.gameObject.SetActive(false);
		this.cameraItemBox.SetActive(true);
		this.boxOpened = true;
		this.boxEnded = true;
		this.boxItemsGiven = true;
		this.boxOpenSoundDone = true;
		this.boxOpenSoundItemDone = true;
		this.box.SetActive(false);
		this.boxParticles.SetActive(true);
		this.boxInParticles.SetActive(false);
		this.boxItemBack.SetActive(true);
		this.boxItemBack2.SetActive(true);
		this.boxImpulse.SetActive(false);
		this.boxShield.SetActive(false);
		this.boxFullMultiply.SetActive(false);
		this.boxCoin.SetActive(true);
		this.boxBill.SetActive(false);
		this.boxPackCoin.SetActive(false);
		this.boxPackBill.SetActive(false);
		for (int i = 0; i < this.boxCar.Length; i++)
		{
			this.boxCar[i].SetActive(false);
		}
		for (int j = 0; j < this.boxSkin.Length; j++)
		{
			this.boxSkin[j].SetActive(false);
		}
		this.boxOpenTime = Time.time;
	}

	/// <summary>
	/// Shows the collect-mission reward directly, with the same all-true flags as the daily-mission
	/// path. The counter reads current over required, for example "3/5".
	/// </summary>
	private void OpenPanelRewardCL()
	{
		this.boxInfoBtt.SetActive(false);
		this.textBoxOpen.gameObject.SetActive(false);
		this.textBoxClose.gameObject.SetActive(false);
		this.textBoxItem.gameObject.SetActive(false);
		this.textRewardClItem.gameObject.SetActive(true);
		this.textRewardClDesc.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_115");
		this.textRewardClDesc.gameObject.SetActive(true);
		this.textRewardClNum.text = CollectMission.instance.GetCurrentAmount() + "/" + CollectMission.instance.GetMissionAmount();
		this.textRewardClNum.gameObject.SetActive(true);
		this.cameraItemBox.SetActive(true);
		this.boxOpened = true;
		this.boxEnded = true;
		this.boxItemsGiven = true;
		this.boxOpenSoundDone = true;
		this.boxOpenSoundItemDone = true;
		this.box.SetActive(false);
		this.boxParticles.SetActive(true);
		this.boxInParticles.SetActive(false);
		this.boxItemBack.SetActive(true);
		this.boxItemBack2.SetActive(true);
		this.boxImpulse.SetActive(false);
		this.boxShield.SetActive(false);
		this.boxFullMultiply.SetActive(false);
		this.boxCoin.SetActive(false);
		this.boxBill.SetActive(false);
		this.boxPackCoin.SetActive(false);
		this.boxPackBill.SetActive(false);
		CollectMission.Reward reward = CollectMission.instance.GetReward();
		// Each case shows the matching icon. Impulse, shield and bill pick a singular term when
		// the amount is exactly 1 and a plural term otherwise, while coin always uses one term. A
		// reward item outside these cases shows no icon and leaves the item text as it was.
		switch (reward.item)
		{
		case CollectMission.RewardType.Impulse:
			this.boxImpulse.SetActive(true);
			if (reward.amount == 1)
			{
				this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_54");
			}
			else
			{
				this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_55");
			}
			break;
		case CollectMission.RewardType.Shield:
			this.boxShield.SetActive(true);
			if (reward.amount == 1)
			{
				this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_56");
			}
			else
			{
				this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_57");
			}
			break;
		case CollectMission.RewardType.Coin:
			this.boxCoin.SetActive(true);
			this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_59");
			break;
		case CollectMission.RewardType.Bill:
			this.boxBill.SetActive(true);
			if (reward.amount == 1)
			{
				this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_60");
			}
			else
			{
				this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_61");
			}
			break;
		}
		for (int i = 0; i < this.boxCar.Length; i++)
		{
			this.boxCar[i].SetActive(false);
		}
		for (int j = 0; j < this.boxSkin.Length; j++)
		{
			this.boxSkin[j].SetActive(false);
		}
		this.boxOpenTime = Time.time;
	}

	/// <summary>
	/// Clears the open, ended and given flags and restores the 3D boxes hidden on open. The two
	/// sound flags are reset only by the next OpenPanelRewardBox.
	/// </summary>
	public void ClosePanelRewardBox()
	{
		this.panelReward.SetActive(false);
		this.cameraItemBox.SetActive(false);
		this.boxOpened = false;
		this.boxEnded = false;
		this.boxItemsGiven = false;
		if (this.IsPanelBuyBox())
		{
			this.box3D.SetActive(true);
		}
		if (this.IsPanelIni())
		{
			this.freeBox3D.SetActive(true);
			this.freeBoxParentText.SetActive(true);
		}
	}

	/// <summary>
	/// Polled every frame while the reward panel is open. It checks the animation end and the
	/// sounds before the timed item grant.
	/// </summary>
	public void UpdateBoxScreen()
	{
		this.CheckBoxAnimationEnded();
		this.CheckGiveItems();
	}

	/// <summary>
	/// The first tap opens the box. Because CheckOpenBoxAnim runs first, a later tap closes the
	/// panel only once an item has been given and the close text component is enabled. For collect
	/// and daily rewards that condition already holds on the first tap.
	/// </summary>
	public void OnPlayerTapsBoxRewardPanel()
	{
		this.CheckOpenBoxAnim();
		if (this.boxItemsGiven && this.textBoxClose.enabled)
		{
			this.ClosePanelRewardBox();
			this.lastPanelIsReward = false;
		}
	}

	/// <summary>
	/// Runs only once per opening, since boxOpened blocks it afterwards. The time it records is the
	/// reference for both sound delays and the item delay.
	/// </summary>
	private void CheckOpenBoxAnim()
	{
		if (this.cameraItemBox.activeInHierarchy && !this.boxOpened)
		{
			this.boxInfoBtt.SetActive(false);
			this.boxItemBack.SetActive(true);
			this.boxItemBack2.SetActive(true);
			this.boxInParticles.SetActive(true);
			this.textBoxOpen.gameObject.SetActive(false);
			this.box.GetComponent<Animation>().CrossFade("Open");
			this.boxOpenTime = Time.time;
			this.boxOpened = true;
		}
	}

	/// <summary>
	/// Once the Open animation stops playing, hides the box and shows the close prompt and item
	/// text. Setting boxEnded means this happens only once.
	/// </summary>
	private void CheckBoxAnimationEnded()
	{
		if (this.cameraItemBox.activeInHierarchy && this.boxOpened && !this.boxEnded && !this.box.GetComponent<Animation>().isPlaying)
		{
			this.box.SetActive(false);
			this.textBoxClose.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_63");
			this.textBoxClose.gameObject.SetActive(true);
			this.textBoxItem.gameObject.SetActive(true);
			this.boxEnded = true;
		}
		if (this.cameraItemBox.activeInHierarchy && this.boxOpened)
		{
			// Plays BoxOpen after boxOpenWaitSound and BoxReward after boxOpenWaitSoundItem, each
			// once per opening. Because of the else-if, at most one sound starts per frame; if
			// both delays have passed in the same frame, BoxReward waits for the next frame.
			if (Time.time - this.boxOpenTime > this.boxOpenWaitSound && !this.boxOpenSoundDone)
			{
				SoundManager.Instance.Play("BoxOpen");
				this.boxOpenSoundDone = true;
			}
			else if (Time.time - this.boxOpenTime > this.boxOpenWaitSoundItem && !this.boxOpenSoundItemDone)
			{
				SoundManager.Instance.Play("BoxReward");
				this.boxOpenSoundItemDone = true;
			}
		}
	}

	/// <summary>
	/// The analytics source label depends on which panel is active, and the shop panel takes
	/// priority over the start panel. The item is granted once, after boxOpenWaitItem seconds from
	/// the tap, by UseBox. Setting boxItemsGiven keeps later frames from granting again.
	/// </summary>
	private void CheckGiveItems()
	{
		string source = "InGame";
		if (this.panelShop.activeInHierarchy)
		{
			source = "Buy_1000";
		}
		else if (this.panelIni.activeInHierarchy)
		{
			source = "Video";
		}
		if (this.cameraItemBox.activeInHierarchy && this.boxOpened && !this.boxItemsGiven && Time.time - this.boxOpenTime > this.boxOpenWaitItem)
		{
			ShopCharacter.BoxItemInfo boxItemInfo = ShopCharacter.instance.UseBox();
			switch (boxItemInfo.item)
			{
			case ShopCharacter.BoxItem.Impulse:
				Bridge.logEventGoogleAnalytics("Safe", source, "Item_SpeedBoost_" + boxItemInfo.amount);
				this.boxImpulse.SetActive(true);
				if (boxItemInfo.amount == 1)
				{
					this.textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_54");
				}
				else
				{
					this.textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_55");
				}
				break;
			case ShopCharacter.BoxItem.Shield:
				Bridge.logEventGoogleAnalytics("Safe", source, "Item_Shield_" + boxItemInfo.amount);
				this.boxShield.SetActive(true);
				if (boxItemInfo.amount == 1)
				{
					this.textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_56");
				}
				else
				{
					this.textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_57");
				}
				break;
			case ShopCharacter.BoxItem.FullMultiply:
				Bridge.logEventGoogleAnalytics("Safe", source, "Item_Multiplier_" + boxItemInfo.amount);
				this.boxFullMultiply.SetActive(true);
				this.textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_58");
				break;
			case ShopCharacter.BoxItem.Coin:
				Bridge.logEventGoogleAnalytics("Safe", source, "Coins_" + boxItemInfo.amount);
				this.boxCoin.SetActive(true);
				this.textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_59");
				break;
			case ShopCharacter.BoxItem.Bill:
				Bridge.logEventGoogleAnalytics("Safe", source, "Bucks_" + boxItemInfo.amount);
				this.boxBill.SetActive(true);
				if (boxItemInfo.amount == 1)
				{
					this.textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_60");
				}
				else
				{
					this.textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_61");
				}
				break;
			// For cars and skins, the amount is an index into the shop's players or skins array
			// and into boxCar or boxSkin. The name is logged in lower case with its spaces
			// removed, so "Red Bike" becomes "redbike".
			case ShopCharacter.BoxItem.Car:
				Bridge.logEventGoogleAnalytics("Safe", source, "Bike_" + GameObject.Find("ShopCharacter").GetComponent<ShopCharacter>().players[boxItemInfo.amount].name.Replace(" ", string.Empty).ToLower());
				this.boxCar[boxItemInfo.amount].SetActive(true);
				this.textBoxItem.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_116");
				break;
			case ShopCharacter.BoxItem.Skin:
				Bridge.logEventGoogleAnalytics("Safe", source, "Skin_" + GameObject.Find("ShopCharacter").GetComponent<ShopCharacter>().skins[boxItemInfo.amount].name.Replace(" ", string.Empty).ToLower());
				this.boxSkin[boxItemInfo.amount].SetActive(true);
				this.textBoxItem.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_117");
				break;
			case ShopCharacter.BoxItem.Superpack_Coins:
				Bridge.logEventGoogleAnalytics("Safe", source, "Coins_" + boxItemInfo.amount);
				this.boxPackCoin.SetActive(true);
				this.textBoxItem.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_118") + " " + boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_59");
				break;
			case ShopCharacter.BoxItem.Superpack_Bills:
				Bridge.logEventGoogleAnalytics("Safe", source, "Bucks_" + boxItemInfo.amount);
				this.boxPackBill.SetActive(true);
				this.textBoxItem.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_118") + " " + boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_61");
				break;
			}
			// The particles and the given flag are set after the switch, so they apply to every
			// item type, including one that matches no case.
			this.boxParticles.SetActive(true);
			this.boxItemsGiven = true;
		}
	}
}
