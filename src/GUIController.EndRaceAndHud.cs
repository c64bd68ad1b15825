/*
 * Runs the end-of-race sequence and drives the in-race HUD. EndRace is a coroutine that opens a
 * chain of panels one at a time: record, magic box reward, daily and collect mission rewards, and
 * mission group change. It waits for each panel to close before moving on, then opens the score
 * panel and counts the run's score, coins and bills up to their totals. UpdateHud slides the
 * mission hubs that ShowRewardHud and ShowSymbolsHud set up, one step per call. The five item
 * updaters share three item slots: each claims one when its power-up starts, drains its bar as the
 * timer falls, and hands the slot back through UpdateBars when the power-up ends.
 */
using System.Collections;
using UnityEngine;

public partial class GUIController : MonoBehaviour
{
    /// <summary>
    /// Coroutine whose stages run strictly in order, since each stage keeps yielding until its
    /// panel reports closed. It stays alive after the count-up until GameController stops reporting
    /// play. Each wait yields WaitForFixedUpdate when timeScale is 0 and otherwise yields 0, so the
    /// loops keep polling even while the game is paused.
    /// </summary>
    public IEnumerator EndRace()
    {
        HideAll();
        // The distance is truncated, not rounded, so 1234.9 becomes a score of 1234. The same
        // truncated value is compared again when the score panel colours the high score.
        int score = (int)GameAttribute.gameAttribute.distance;
        // The record branch runs only when the truncated distance equals the stored high score.
        // For example, a distance of 1234.7 gives 1234, and the record panel opens if
        // LoadHighScore returns 1234.
        if (score == GameData.LoadHighScore())
        {
            GameData.OnRecordAchieved();
            this.showRecordLabel = true;
            this.OpenPanelInfoRecord();
            // Waits until the record info panel is closed before the reward stages may start.
            while (this.IsPanelInfoRecord())
            {
                if (Time.timeScale == 0f)
                    yield return new WaitForFixedUpdate();
                else
                    yield return 0;
            }
        }
        // Skipped when no magic boxes were collected. The wait covers both the reward panel and
        // the buy-box info panel, so moving from one to the other does not let the sequence
        // continue.
        if (GameController.Instance.magicBoxCount > 0)
        {
            this.OpenPanelReward(RewardType.Box);
            while (this.IsPanelReward() || this.IsPanelBuyBoxInfo())
            {
                if (Time.timeScale == 0f)
                    yield return new WaitForFixedUpdate();
                else
                    yield return 0;
            }
        }
        // Runs only when the mission is done and its reward is not yet marked given, so a reward
        // already handed out is not shown again. The wait depends on the reward panel being open;
        // if GiveReward leaves it closed, the loop ends at once.
        if (DailyMission.instance.IsDailyMissionDone() && !DailyMission.instance.IsDailyMissionRewardDone())
        {
            DailyMission.instance.GiveReward();
            while (this.IsPanelReward())
            {
                if (Time.timeScale == 0f)
                    yield return new WaitForFixedUpdate();
                else
                    yield return 0;
            }
        }
        // Same guard and wait as the daily mission stage, using the collect mission's state.
        if (CollectMission.instance.IsCollectMissionDone() && !CollectMission.instance.IsCollectMissionRewardDone())
        {
            CollectMission.instance.GiveReward();
            while (this.IsPanelReward())
            {
                if (Time.timeScale == 0f)
                    yield return new WaitForFixedUpdate();
                else
                    yield return 0;
            }
        }
        // Only when the current mission group differs from the one recorded for this race.
        // ChangeInfoMissionGroup runs as its own coroutine while this one waits for the mission
        // info panel to close.
        if (Missions.instance.GetMissionGroup() != Missions.instance.GetMissionGroupRace())
        {
            this.OpenPanelInfoMission();
            this.StartCoroutine(this.ChangeInfoMissionGroup());
            while (this.IsPanelInfoMission())
            {
                if (Time.timeScale == 0f)
                    yield return new WaitForFixedUpdate();
                else
                    yield return 0;
            }
        }
        // The score panel opens only after every earlier panel has closed.
        this.OpenPanelScore();
        if (score == GameData.LoadHighScore())
            this.highScore.color = this.newHighScoreColor;
        else
            this.highScore.color = this.defHighScoreColor;
        // Makes the count-up run once. The outer loop only keeps the coroutine yielding for as
        // long as play continues.
        bool labelsUpdated = false;
        while (GameController.Instance.IsPlaying())
        {
            if (!labelsUpdated)
            {
                int numCoins = 0;
                int numBills = 0;
                int numScore = 0;
                // Saved totals minus this run's earnings give the starting total for the count-up.
                // For example, 500 saved coins and 120 earned in the run start the display at 380,
                // and it climbs toward 500.
                int prevTotalCoins = GameData.LoadCoin() - GameAttribute.gameAttribute.coin;
                int prevTotalBills = GameData.LoadBill() - GameAttribute.gameAttribute.bill;
                // Each step is one hundredth of the target, rounded up, so a counter needs at most
                // about 100 frames. A distance of 250.5 gives ceil(2.505) = 3 per frame. A target
                // of 0 gives a step of 0, but that counter never runs because 0 < 0 is false.
                int incScore = (int)Mathf.Ceil(GameAttribute.gameAttribute.distance / 100f);
                int incCoins = (int)Mathf.Ceil(GameAttribute.gameAttribute.coin / 100f);
                int incBills = (int)Mathf.Ceil(GameAttribute.gameAttribute.bill / 100f);
                SoundManager.Instance.Play("Score");
                // The loop continues while any counter is below its target. It stops early if play
                // ends, and the exact values are then written after the loop.
                while ((numCoins < GameAttribute.gameAttribute.coin || numBills < GameAttribute.gameAttribute.bill || numScore < GameAttribute.gameAttribute.distance) && GameController.Instance.IsPlaying())
                {
                    // Labels are written before the counters advance, so the first frame shows 0
                    // and each frame shows the previous step's value.
                    this.finalScore.text = string.Empty + numScore;
                    this.finalCoins.text = string.Empty + numCoins;
                    this.finalBills.text = string.Empty + numBills;

                    this.SetTotalCoins(prevTotalCoins + numCoins);
                    this.SetTotalBills(prevTotalBills + numBills);
                    // A counter can pass its target. With step 3 and a target of 250, 249 becomes
                    // 252 and the loop ends; the labels written after the loop show the exact 250.
                    // The clamp branch only runs for a counter that has already reached its target
                    // while another is still counting.
                    if (numScore < GameAttribute.gameAttribute.distance)
                        numScore += incScore;
                    else
                        numScore = (int)GameAttribute.gameAttribute.distance;
                    if (numCoins < GameAttribute.gameAttribute.coin)
                        numCoins += incCoins;
                    else
                        numCoins = GameAttribute.gameAttribute.coin;
                    if (numBills < GameAttribute.gameAttribute.bill)
                        numBills += incBills;
                    else
                        numBills = GameAttribute.gameAttribute.bill;
                    if (Time.timeScale == 0f)
                        yield return new WaitForFixedUpdate();
                    else
                        yield return 0;
                }
                // Stops the count sound and writes the exact run values and saved totals. This
                // corrects any overshoot or an early exit from the loop.
                SoundManager.Instance.Stop("Score");
                this.finalScore.text = string.Empty + (int)GameAttribute.gameAttribute.distance;
                this.finalCoins.text = string.Empty + GameAttribute.gameAttribute.coin;
                this.finalBills.text = string.Empty + GameAttribute.gameAttribute.bill;
                this.SetTotalCoins(GameData.LoadCoin());
                this.SetTotalBills(GameData.LoadBill());
                labelsUpdated = true;
            }
            // Keeps the coroutine alive, idling, until GameController reports that play has ended.
            if (Time.timeScale == 0f)
                yield return new WaitForFixedUpdate();
            else
                yield return 0;
        }
    }

    /// <summary>
    /// Reactivates the button's object and tints every child sprite back to the button's default
    /// colour.
    /// </summary>
    public void EnablePauseBtt()
    {
        this.pauseBtt.isEnabled = true;
        this.pauseBtt.gameObject.SetActive(true);
        var sprites = this.pauseBtt.GetComponentsInChildren<UISprite>();
        foreach (var sprite in sprites) sprite.color = this.pauseBtt.defaultColor;
    }

    /// <summary>
    /// Unlike the enable method, this leaves the object active. It only blocks input and tints the
    /// child sprites with the disabled colour.
    /// </summary>
    public void DisablePauseBtt()
    {
        this.pauseBtt.isEnabled = false;
        var sprites = this.pauseBtt.GetComponentsInChildren<UISprite>();
        foreach (var sprite in sprites) sprite.color = this.pauseBtt.disabledColor;
    }

    /// <summary>
    /// Writes the same amount to every label in totalCoins and also to consTotalCoins. The bills
    /// version has no such extra label.
    /// </summary>
    public void SetTotalCoins(int amount)
    {
        foreach (var lbl in this.totalCoins)
            lbl.text = string.Empty + amount;
        this.consTotalCoins.text = string.Empty + amount;
    }

    public void SetTotalBills(int amount)
    {
        foreach (var lbl in this.totalBills)
            lbl.text = string.Empty + amount;
    }

    public void EnableTutorial()
    {
        this.tutorial.SetActive(true);
    }

    public void DisableTutorial()
    {
        this.tutorial.SetActive(false);
    }

    public void EnableTutorialBack()
    {
        this.tutorialBack.enabled = true;
    }

    public void DisableTutorialBack()
    {
        this.tutorialBack.enabled = false;
    }

    /// <summary>
    /// Shows the label and replaces its text in one call. DisableTutorialText hides the label but
    /// leaves its text in place.
    /// </summary>
    public void EnableTutorialText(string text)
    {
        this.tutorialText.enabled = true;
        this.tutorialText.text = text;
    }

    public void DisableTutorialText()
    {
        this.tutorialText.enabled = false;
    }

    /// <summary>
    /// Enabling the tween, resetting it and playing it forward restarts the pulse from the
    /// beginning, even if a previous pulse is still running.
    /// </summary>
    public void HighlightCoinIcon()
    {
        this.coinIcon.GetComponent<TweenScale>().enabled = true;
        this.coinIcon.GetComponent<TweenScale>().ResetToBeginning();
        this.coinIcon.GetComponent<TweenScale>().PlayForward();
    }

    /// <summary>
    /// Also activates the spark and restarts its position tween. Nothing in this method deactivates
    /// the spark afterwards.
    /// </summary>
    public void HighlightBillIcon()
    {
        this.billIcon.GetComponent<TweenScale>().enabled = true;
        this.billIcon.GetComponent<TweenScale>().ResetToBeginning();
        this.billIcon.GetComponent<TweenScale>().PlayForward();
        this.billIconSpark.SetActive(true);
        this.billIconSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.billIconSpark.GetComponent<TweenPosition>().PlayForward();
    }

    /// <summary>
    /// Same restart sequence as the bill icon, applied to the collect icon and its spark.
    /// </summary>
    public void HighlightCollectIcon()
    {
        this.collectIcon.GetComponent<TweenScale>().enabled = true;
        this.collectIcon.GetComponent<TweenScale>().ResetToBeginning();
        this.collectIcon.GetComponent<TweenScale>().PlayForward();
        this.collectIconSpark.SetActive(true);
        this.collectIconSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.collectIconSpark.GetComponent<TweenPosition>().PlayForward();
    }

    public void ShowScoreReward()
    {
        // Shows X1 only when the mission multiplier is 1 or less and no multiply is active. An
        // active multiply or full multiply alone is enough to reach the other branch.
        if (Missions.instance.GetScoreMultiplyReward() <= 1 && (GameController.Instance.GetPlayerController() == null || (!GameController.Instance.GetPlayerController().IsFullMultiplyActive() && !GameController.Instance.GetPlayerController().IsMultiplyActive())))
        {
            // This branch leaves the label colour as it was; only the other branch sets it to
            // white.
            this.x2score.text = "X1";
        }
        else
        {
            // The multiplier is built from the mission reward, doubled when multiply is active and
            // then scaled by fullMultiplyValue when full multiply is active. For example, a reward
            // of 3 with both active and fullMultiplyValue 5 gives 3 × 2 × 5 = "X30". A null player
            // controller leaves only the mission reward.
            int multiplyValue = Missions.instance.GetScoreMultiplyReward();
            if (GameController.Instance.GetPlayerController() != null && GameController.Instance.GetPlayerController().IsMultiplyActive())
                multiplyValue *= 2;
            if (GameController.Instance.GetPlayerController() != null && GameController.Instance.GetPlayerController().IsFullMultiplyActive())
                multiplyValue *= GameController.Instance.fullMultiplyValue;
            this.x2score.text = "X" + multiplyValue;
            this.x2score.color = Color.white;
        }
    }

    /// <summary>
    /// Hides whichever hub is showing, then parks the reward hub at hubMaxAnchorTop so that
    /// UpdateHud can slide it in. The three flags choose which reward entries are visible.
    /// </summary>
    public void ShowRewardHud(bool isDailyMission, bool isGPMission, bool isCollectMission)
    {
        HideHud();
        this.showingHud = this.missionRewardHub;
        // The height is measured from the current anchors before they are moved. Both anchors are
        // then set from it so the hub keeps its size at the parked position.
        this.hubHeightAnchor = showingHud.topAnchor.absolute - showingHud.bottomAnchor.absolute;
        this.showingHud.topAnchor.absolute = hubMaxAnchorTop;
        this.showingHud.bottomAnchor.absolute = hubMaxAnchorTop - hubHeightAnchor;
        this.showingHud.gameObject.SetActive(true);
        // Timestamp used by UpdateHud: the hub slides in for 4 seconds from this moment and slides
        // out after that.
        this.hubTime = Time.time;
        this.missionRewardDM.gameObject.SetActive(isDailyMission);
        this.missionRewardM.gameObject.SetActive(isGPMission);
        this.missionRewardCL.gameObject.SetActive(isCollectMission);
        this.rewardHubSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.rewardHubSpark.GetComponent<TweenPosition>().PlayForward();
    }

    /// <summary>
    /// Same parking and timing as ShowRewardHud, but for the daily mission hub. It fills four
    /// symbol labels and their done marks from DailyMission.
    /// </summary>
    public void ShowSymbolsHud()
    {
        HideHud();
        this.showingHud = this.dailyMissionHub;
        this.hubHeightAnchor = showingHud.topAnchor.absolute - showingHud.bottomAnchor.absolute;
        this.showingHud.topAnchor.absolute = hubMaxAnchorTop;
        this.showingHud.bottomAnchor.absolute = hubMaxAnchorTop - hubHeightAnchor;
        this.showingHud.gameObject.SetActive(true);
        this.hubTime = Time.time;

        this.dailyMissionHubText1.text = DailyMission.instance.GetSymbol1();
        this.dailyMissionHubText2.text = DailyMission.instance.GetSymbol2();
        this.dailyMissionHubText3.text = DailyMission.instance.GetSymbol3();
        this.dailyMissionHubText4.text = DailyMission.instance.GetSymbol4();

        // Each done mark is shown or hidden to match its symbol's state, so marks left over from
        // an earlier showing are corrected.
        if (DailyMission.instance.GetSymbolDone1())
            this.dailyMissionHubDone1.enabled = true;
        else
            this.dailyMissionHubDone1.enabled = false;
        if (DailyMission.instance.GetSymbolDone2())
            this.dailyMissionHubDone2.enabled = true;
        else
            this.dailyMissionHubDone2.enabled = false;
        if (DailyMission.instance.GetSymbolDone3())
            this.dailyMissionHubDone3.enabled = true;
        else
            this.dailyMissionHubDone3.enabled = false;
        if (DailyMission.instance.GetSymbolDone4())
            this.dailyMissionHubDone4.enabled = true;
        else
            this.dailyMissionHubDone4.enabled = false;
        this.dailyHubSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.dailyHubSpark.GetComponent<TweenPosition>().PlayForward();
    }

    /// <summary>
    /// Moves the showing hub one hubDeltaAnchor step per call, so the slide speed depends on how
    /// often this is called. A hub that was hidden, or never set, is skipped.
    /// </summary>
    public void UpdateHud()
    {
        if (this.showingHud != null && this.showingHud.gameObject.activeInHierarchy)
        {
            // More than 4 seconds after the show call, the hub moves up until its top reaches
            // hubMaxAnchorTop, and is then hidden.
            if (Time.time - this.hubTime > 4)
            {
                if (this.showingHud.topAnchor.absolute < this.hubMaxAnchorTop)
                {
                    this.showingHud.topAnchor.absolute += this.hubDeltaAnchor;
                    this.showingHud.bottomAnchor.absolute += this.hubDeltaAnchor;
                }
                else
                {
                    this.HideHud();
                }
            }
            else
            {
                // The test uses the next position, so the hub never passes below hubMinAnchorTop.
                // For example, with a max of 200, a min of 50 and a step of 10, the top reaches 60
                // after 14 calls, and on the 15th call it is clamped to 50.
                if (this.showingHud.topAnchor.absolute - this.hubDeltaAnchor > this.hubMinAnchorTop)
                {
                    this.showingHud.topAnchor.absolute -= this.hubDeltaAnchor;
                    this.showingHud.bottomAnchor.absolute -= this.hubDeltaAnchor;
                }
                else
                {
                    // The bottom anchor is recomputed from the saved height so the hub keeps its
                    // size when clamped.
                    this.showingHud.topAnchor.absolute = this.hubMinAnchorTop;
                    this.showingHud.bottomAnchor.absolute = this.hubMinAnchorTop - this.hubHeightAnchor;
                }
            }
        }
    }

    /// <summary>
    /// Deactivates the hub but keeps the reference. UpdateHud then skips it because it is no longer
    /// active in the hierarchy.
    /// </summary>
    public void HideHud()
    {
        if (this.showingHud != null)
        {
            this.showingHud.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called repeatedly. nitroEnable separates the frame on which sprint starts, which claims a
    /// slot, from later frames, which only drain the bar, and from the frame on which sprint ends,
    /// which releases the slot.
    /// </summary>
    private void UpdateNitro()
    {
        if (GameController.Instance.GetPlayerController() != null && GameController.Instance.GetPlayerController().IsSprintActive())
        {
            if (!this.nitroEnable)
            {
                // The duration at start is kept as the denominator for the bar fraction.
                this.nitroTime = GameController.Instance.GetPlayerController().timeSprint;
                this.nitroEnable = true;

                // The slot is chosen from the count of items with a time bar at the moment sprint
                // starts. A count above 2 picks slot 3, exactly 2 picks slot 2, and anything lower
                // picks slot 1. The chosen widgets are then held in the nitro fields.
                if (GameController.Instance.GetPlayerController().NumItemsWithTimeBarActive() > 2)
                {
                    this.nitroIcon = this.itemIcon3;
                    this.nitroBar = this.itemBar3;
                    this.nitroBackground = this.itemBackground3;
                    this.nitroForeground = this.itemForeground3;
                    this.nitroNumber = this.itemNumber3;

                    // Sparks are shared by every item that can use the slot, so the mask is
                    // switched on and its texture is set to the nitro spark before the tween
                    // restarts.
                    this.icon3Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon3Spark.SetActive(true);
                    this.icon3Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkNitro;
                    this.icon3Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon3Spark.GetComponent<TweenPosition>().PlayForward();
                }
                else if (GameController.Instance.GetPlayerController().NumItemsWithTimeBarActive() == 2)
                {
                    this.nitroIcon = this.itemIcon2;
                    this.nitroBar = this.itemBar2;
                    this.nitroBackground = this.itemBackground2;
                    this.nitroForeground = this.itemForeground2;
                    this.nitroNumber = this.itemNumber2;

                    this.icon2Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon2Spark.SetActive(true);
                    this.icon2Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkNitro;
                    this.icon2Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon2Spark.GetComponent<TweenPosition>().PlayForward();
                }
                else
                {
                    this.nitroIcon = this.itemIcon1;
                    this.nitroBar = this.itemBar1;
                    this.nitroBackground = this.itemBackground1;
                    this.nitroForeground = this.itemForeground1;
                    this.nitroNumber = this.itemNumber1;

                    this.icon1Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon1Spark.SetActive(true);
                    this.icon1Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkNitro;
                    this.icon1Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon1Spark.GetComponent<TweenPosition>().PlayForward();
                }

                // The slot's widgets are restyled for nitro and the bar is filled to 1 before
                // ShowItemBar displays it.
                this.nitroIcon.spriteName = this.nitroIconName;
                this.nitroBar.value = 1f;
                this.nitroBackground.color = this.nitroColorBack;
                this.nitroForeground.color = this.nitroColorFore;
                this.nitroNumber.text = string.Empty;
                this.ShowItemBar(this.nitroBar.transform, this.nitroIcon, this.nitroNumber);
            }
            else
            {
                // The fraction is the remaining time over the starting time. For example, 1.5
                // seconds left of 6 gives a bar of 0.25.
                this.nitroBar.value = GameController.Instance.GetPlayerController().timeSprint / this.nitroTime;
            }
        }
        else if (this.nitroEnable)
        {
            // When sprint ends, the bar is emptied and the flag is cleared. All three slots are
            // passed to UpdateBars along with this item's own slot fields by ref, so UpdateBars
            // can reassign them.
            this.nitroTime = 0f;
            this.nitroBar.value = 0f;
            this.nitroEnable = false;
            this.UpdateBars(this.itemBar1, this.itemBackground1, this.itemForeground1, this.itemIcon1, this.itemNumber1,
                this.itemBar2, this.itemBackground2, this.itemForeground2, this.itemIcon2, this.itemNumber2,
                this.itemBar3, this.itemBackground3, this.itemForeground3, this.itemIcon3, this.itemNumber3,
                ref this.nitroBar, ref this.nitroBackground, ref this.nitroForeground, ref this.nitroIcon, ref this.nitroNumber);
        }
    }

    /// <summary>
    /// Same slot cycle as UpdateNitro. Here the magnet counts as active whenever timeMagnet is
    /// above 0, not through an Is…Active check.
    /// </summary>
    private void UpdateMagnet()
    {
        if (GameController.Instance.GetPlayerController() != null && GameController.Instance.GetPlayerController().timeMagnet > 0f)
        {
            if (!this.magnetEnable)
            {
                this.magnetTime = GameController.Instance.GetPlayerController().timeMagnet;
                this.magnetEnable = true;

                if (GameController.Instance.GetPlayerController().NumItemsWithTimeBarActive() > 2)
                {
                    this.magnetIcon = this.itemIcon3;
                    this.magnetBar = this.itemBar3;
                    this.magnetBackground = this.itemBackground3;
                    this.magnetForeground = this.itemForeground3;
                    this.magnetNumber = this.itemNumber3;

                    this.icon3Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon3Spark.SetActive(true);
                    // Same spark handling as the other slots, but with the magnet spark texture.
                    this.icon3Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkMagnet;
                    this.icon3Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon3Spark.GetComponent<TweenPosition>().PlayForward();
                }
                else if (GameController.Instance.GetPlayerController().NumItemsWithTimeBarActive() == 2)
                {
                    this.magnetIcon = this.itemIcon2;
                    this.magnetBar = this.itemBar2;
                    this.magnetBackground = this.itemBackground2;
                    this.magnetForeground = this.itemForeground2;
                    this.magnetNumber = this.itemNumber2;

                    this.icon2Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon2Spark.SetActive(true);
                    this.icon2Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkMagnet;
                    this.icon2Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon2Spark.GetComponent<TweenPosition>().PlayForward();
                }
                else
                {
                    this.magnetIcon = this.itemIcon1;
                    this.magnetBar = this.itemBar1;
                    this.magnetBackground = this.itemBackground1;
                    this.magnetForeground = this.itemForeground1;
                    this.magnetNumber = this.itemNumber1;

                    this.icon1Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon1Spark.SetActive(true);
                    this.icon1Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkMagnet;
                    this.icon1Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon1Spark.GetComponent<TweenPosition>().PlayForward();
                }

                this.magnetIcon.spriteName = this.magnetIconName;
                this.magnetBar.value = 1f;
                this.magnetBackground.color = this.magnetColorBack;
                this.magnetForeground.color = this.magnetColorFore;
                this.magnetNumber.text = string.Empty;
                this.ShowItemBar(this.magnetBar.transform, this.magnetIcon, this.magnetNumber);
            }
            else
            {
                // Remaining magnet time over its starting value. For example, 2 of 8 seconds gives
                // 0.25.
                this.magnetBar.value = GameController.Instance.GetPlayerController().timeMagnet / this.magnetTime;
            }
        }
        else if (this.magnetEnable)
        {
            // Releases the magnet slot through UpdateBars, passing the magnet slot fields by ref.
            this.magnetTime = 0f;
            this.magnetBar.value = 0f;
            this.magnetEnable = false;
            this.UpdateBars(this.itemBar1, this.itemBackground1, this.itemForeground1, this.itemIcon1, this.itemNumber1,
                this.itemBar2, this.itemBackground2, this.itemForeground2, this.itemIcon2, this.itemNumber2,
                this.itemBar3, this.itemBackground3, this.itemForeground3, this.itemIcon3, this.itemNumber3,
                ref this.magnetBar, ref this.magnetBackground, ref this.magnetForeground, ref this.magnetIcon, ref this.magnetNumber);
        }
    }

    /// <summary>
    /// Same slot cycle for the score multiplier. Its bar drains with timeMultiply measured against
    /// the value captured at start.
    /// </summary>
    private void UpdateMultScore()
    {
        if (GameController.Instance.GetPlayerController() != null && GameController.Instance.GetPlayerController().IsMultiplyActive())
        {
            if (!this.multScoreEnable)
            {
                this.multScoreTime = GameController.Instance.GetPlayerController().timeMultiply;
                this.multScoreEnable = true;

                if (GameController.Instance.GetPlayerController().NumItemsWithTimeBarActive() > 2)
                {
                    this.multScoreIcon = this.itemIcon3;
                    this.multScoreBar = this.itemBar3;
                    this.multScoreBackground = this.itemBackground3;
                    this.multScoreForeground = this.itemForeground3;
                    this.multScoreNumber = this.itemNumber3;

                    this.icon3Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon3Spark.SetActive(true);
                    this.icon3Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkMult;
                    this.icon3Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon3Spark.GetComponent<TweenPosition>().PlayForward();
                }
                else if (GameController.Instance.GetPlayerController().NumItemsWithTimeBarActive() == 2)
                {
                    this.multScoreIcon = this.itemIcon2;
                    this.multScoreBar = this.itemBar2;
                    this.multScoreBackground = this.itemBackground2;
                    this.multScoreForeground = this.itemForeground2;
                    this.multScoreNumber = this.itemNumber2;

                    this.icon2Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon2Spark.SetActive(true);
                    this.icon2Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkMult;
                    this.icon2Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon2Spark.GetComponent<TweenPosition>().PlayForward();
                }
                else
                {
                    this.multScoreIcon = this.itemIcon1;
                    this.multScoreBar = this.itemBar1;
                    this.multScoreBackground = this.itemBackground1;
                    this.multScoreForeground = this.itemForeground1;
                    this.multScoreNumber = this.itemNumber1;

                    this.icon1Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon1Spark.SetActive(true);
                    this.icon1Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkMult;
                    this.icon1Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon1Spark.GetComponent<TweenPosition>().PlayForward();
                }

                // Restyles the claimed slot for the multiplier and leaves its number label empty.
                this.multScoreIcon.spriteName = this.multScoreIconName;
                this.multScoreBar.value = 1f;
                this.multScoreBackground.color = this.multScoreColorBack;
                this.multScoreForeground.color = this.multScoreColorFore;
                this.multScoreNumber.text = string.Empty;
                this.ShowItemBar(this.multScoreBar.transform, this.multScoreIcon, this.multScoreNumber);
            }
            else
            {
                this.multScoreBar.value = GameController.Instance.GetPlayerController().timeMultiply / this.multScoreTime;
            }
        }
        else if (this.multScoreEnable)
        {
            // Releases the multiplier slot in the same way as the other items.
            this.multScoreTime = 0f;
            this.multScoreBar.value = 0f;
            this.multScoreEnable = false;
            this.UpdateBars(this.itemBar1, this.itemBackground1, this.itemForeground1, this.itemIcon1, this.itemNumber1,
                this.itemBar2, this.itemBackground2, this.itemForeground2, this.itemIcon2, this.itemNumber2,
                this.itemBar3, this.itemBackground3, this.itemForeground3, this.itemIcon3, this.itemNumber3,
                ref this.multScoreBar, ref this.multScoreBackground, ref this.multScoreForeground, ref this.multScoreIcon, ref this.multScoreNumber);
        }
    }
    /// <summary>
    /// Same slot cycle for impulse. It also shows how many impulses are owned on the slot's number
    /// label.
    /// </summary>
    private void UpdateImpulse()
    {
        if (GameController.Instance.GetPlayerController() != null && GameController.Instance.GetPlayerController().IsImpulseActive())
        {
            if (!this.impulseEnable)
            {
                this.impulseTime = GameController.Instance.GetPlayerController().timeImpulse;
                this.impulseEnable = true;

                if (GameController.Instance.GetPlayerController().NumItemsWithTimeBarActive() > 2)
                {
                    this.impulseIcon = this.itemIcon3;
                    this.impulseBar = this.itemBar3;
                    this.impulseBackground = this.itemBackground3;
                    this.impulseForeground = this.itemForeground3;
                    this.impulseNumber = this.itemNumber3;

                    this.icon3Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon3Spark.SetActive(true);
                    this.icon3Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkImpulse;
                    this.icon3Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon3Spark.GetComponent<TweenPosition>().PlayForward();
                }
                else if (GameController.Instance.GetPlayerController().NumItemsWithTimeBarActive() == 2)
                {
                    this.impulseIcon = this.itemIcon2;
                    this.impulseBar = this.itemBar2;
                    this.impulseBackground = this.itemBackground2;
                    this.impulseForeground = this.itemForeground2;
                    this.impulseNumber = this.itemNumber2;

                    this.icon2Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon2Spark.SetActive(true);
                    this.icon2Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkImpulse;
                    this.icon2Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon2Spark.GetComponent<TweenPosition>().PlayForward();
                }
                else
                {
                    this.impulseIcon = this.itemIcon1;
                    this.impulseBar = this.itemBar1;
                    this.impulseBackground = this.itemBackground1;
                    this.impulseForeground = this.itemForeground1;
                    this.impulseNumber = this.itemNumber1;

                    this.icon1Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon1Spark.SetActive(true);
                    this.icon1Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkImpulse;
                    this.icon1Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon1Spark.GetComponent<TweenPosition>().PlayForward();
                }

                this.impulseIcon.spriteName = this.impulseIconName;
                this.impulseBar.value = 1f;
                this.impulseBackground.color = this.impulseColorBack;
                this.impulseForeground.color = this.impulseColorFore;
                // The count is shown only when at least one impulse is owned; a count of 0 leaves
                // the label empty.
                if (ShopCharacter.instance.GetImpulsesOwned() > 0)
                    this.impulseNumber.text = string.Empty + ShopCharacter.instance.GetImpulsesOwned();
                else
                    this.impulseNumber.text = string.Empty;
                this.ShowItemBar(this.impulseBar.transform, this.impulseIcon, this.impulseNumber);
            }
            else
            {
                // Remaining impulse time over the duration captured when the impulse started.
                this.impulseBar.value = GameController.Instance.GetPlayerController().timeImpulse / this.impulseTime;
            }
        }
        else if (this.impulseEnable)
        {
            // Releases the impulse slot through UpdateBars, passing the impulse slot fields by
            // ref.
            this.impulseTime = 0f;
            this.impulseBar.value = 0f;
            this.impulseEnable = false;
            this.UpdateBars(this.itemBar1, this.itemBackground1, this.itemForeground1, this.itemIcon1, this.itemNumber1,
                this.itemBar2, this.itemBackground2, this.itemForeground2, this.itemIcon2, this.itemNumber2,
                this.itemBar3, this.itemBackground3, this.itemForeground3, this.itemIcon3, this.itemNumber3,
                ref this.impulseBar, ref this.impulseBackground, ref this.impulseForeground, ref this.impulseIcon, ref this.impulseNumber);
        }
    }

    /// <summary>
    /// Same slot cycle for the shield, with the owned shield count on the number label.
    /// </summary>
    private void UpdateShield()
    {
        if (GameController.Instance.GetPlayerController() != null && GameController.Instance.GetPlayerController().IsShieldActive())
        {
            if (!this.shieldEnable)
            {
                this.shieldTime = GameController.Instance.GetPlayerController().timeShield;
                this.shieldEnable = true;
    
                if (GameController.Instance.GetPlayerController().NumItemsWithTimeBarActive() > 2)
                {
                    this.shieldIcon = this.itemIcon3;
                    this.shieldBar = this.itemBar3;
                    this.shieldBackground = this.itemBackground3;
                    this.shieldForeground = this.itemForeground3;
                    this.shieldNumber = this.itemNumber3;

                    this.icon3Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon3Spark.SetActive(true);
                    this.icon3Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkShield;
                    this.icon3Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon3Spark.GetComponent<TweenPosition>().PlayForward();
                }
                else if (GameController.Instance.GetPlayerController().NumItemsWithTimeBarActive() == 2)
                {
                    this.shieldIcon = this.itemIcon2;
                    this.shieldBar = this.itemBar2;
                    this.shieldBackground = this.itemBackground2;
                    this.shieldForeground = this.itemForeground2;
                    this.shieldNumber = this.itemNumber2;

                    this.icon2Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon2Spark.SetActive(true);
                    this.icon2Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkShield;
                    this.icon2Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon2Spark.GetComponent<TweenPosition>().PlayForward();
                }
                else
                {
                    this.shieldIcon = this.itemIcon1;
                    this.shieldBar = this.itemBar1;
                    this.shieldBackground = this.itemBackground1;
                    this.shieldForeground = this.itemForeground1;
                    this.shieldNumber = this.itemNumber1;

                    this.icon1Spark.GetComponentInParent<SpriteMask>().enabled = true;
                    this.icon1Spark.SetActive(true);
                    this.icon1Spark.transform.parent.GetComponent<SpriteMask>().texture = this.sparkShield;
                    this.icon1Spark.GetComponent<TweenPosition>().ResetToBeginning();
                    this.icon1Spark.GetComponent<TweenPosition>().PlayForward();
                }

                this.shieldIcon.spriteName = this.shieldIconName;
                this.shieldBar.value = 1f;
                this.shieldBackground.color = this.shieldColorBack;
                this.shieldForeground.color = this.shieldColorFore;
                // The owned count appears only when it is above 0; otherwise the label is cleared.
                if (ShopCharacter.instance.GetShieldsOwned() > 0)
                    this.shieldNumber.text = string.Empty + ShopCharacter.instance.GetShieldsOwned();
                else
                    this.shieldNumber.text = string.Empty;                
                this.ShowItemBar(this.shieldBar.transform, this.shieldIcon, this.shieldNumber);
            }
            else
            {
                // Remaining shield time over the duration captured when the shield started.
                this.shieldBar.value = GameController.Instance.GetPlayerController().timeShield / this.shieldTime;
            }
        }
        else if (this.shieldEnable)
        {
            // Resets the shield state before UpdateBars so that the next activation claims a fresh
            // slot.
            this.shieldTime = 0f;
            this.shieldBar.value = 0f;
            this.shieldEnable = false;

            this.UpdateBars(this.itemBar1, this.itemBackground1, this.itemForeground1, this.itemIcon1, this.itemNumber1,
                this.itemBar2, this.itemBackground2, this.itemForeground2, this.itemIcon2, this.itemNumber2,
                this.itemBar3, this.itemBackground3, this.itemForeground3, this.itemIcon3, this.itemNumber3,
                ref this.shieldBar, ref this.shieldBackground, ref this.shieldForeground, ref this.shieldIcon, ref this.shieldNumber);
        }
    }
}
