/*
 * Fills the mission and shop screens from game state: the regular mission rows on the MM and GP
 * widgets, the daily mission symbols and day-by-day reward strip on the main and pause panels, and
 * the collect mission rows. State is read from the Missions, DailyMission and CollectMission
 * singletons and from saved GameData. The Update methods only set widget text, colors, sprites and
 * active flags, so they can be rerun at any time to bring the GUI back in sync. UpdateDailyMission
 * always ends by refreshing the reward strip through UpdateDailyMissionReward, which draws the
 * main view and then the pause view. The shop side ends any running play, hides other panels and
 * switches between tabs, where each tab opener resets every tab tween, plays only its own and logs
 * its screen name to analytics.
 */
using UnityEngine;
using System.Collections;
using AlleTro;
using System.Collections.Generic;
using Parse;

public partial class GUIController : MonoBehaviour
{
    /// <summary>
    /// Shrinks every mission background by 0.2 per frame until its x scale drops to zero or below,
    /// then refreshes the gameplay mission tab via OpenPanelMissionGP(false) (no analytics screen
    /// log). The scale comes from the first sprite and is written to all of them, so they stay the
    /// same size. From a starting scale of 1 this takes six steps, ending near -0.2.
    /// </summary>
    public IEnumerator ChangeMissionGroup()
    {
        // Only the first background's scale is read; the loop then writes that value to all of
        // them, so any differing start scales are replaced after the first step.
        Vector3 scale = backMissionMM[0].transform.localScale;
        float dif = 0.2f;


        while (scale.x > 0)
        {
            // With a zero time scale the coroutine waits for a fixed-update point instead of the
            // next frame; either way one shrink step follows each wait.
            if (Time.timeScale == 0)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return 0;
            }


            // The same amount comes off all three axes, so the shrink stays uniform and only x
            // decides when the loop ends.
            scale -= new Vector3(dif, dif, dif);
            foreach (UISprite sp in backMissionMM)
            {
                sp.transform.localScale = scale;
            }
        }

        // Called only after the loop, so the tab is refreshed once the shrink is finished. It
        // re-runs UpdateMissions, sets the backgrounds to zero scale and replays their grow-in
        // tweens.
        OpenPanelMissionGP ( false ) ;
    }


    public void UpdateMissions()
    {

        // Kept as a float so the progress division below is floating-point: 2 done out of 3 gives
        // about 0.667 rather than 0.
        float numMissionsOk = 0;

        // When the whole group is done every row is drawn as complete and the label shows
        // GetScoreMultiplyReward as is; otherwise it shows one more, so a reward of 2 reads "X3".
        if (Missions.instance.AllMissionsDone())
        {
            rewardMissionsMM.text = "X" + Missions.instance.GetScoreMultiplyReward();
            rewardMissionsGP.text = "X" + Missions.instance.GetScoreMultiplyReward();

            for (int i = 0; i < Missions.instance.GetNumMissionsInGroup(); i++)
            {
                // Ids here are the block of GetNumMissionsInGroup ids that ends just before
                // GetFirstMissionInGroup: with first 6 and 3 per group, rows 0, 1, 2 map to ids 3,
                // 4, 5.
                int idMission = Missions.instance.GetFirstMissionInGroup() - Missions.instance.GetNumMissionsInGroup() + i;

                buyMissionLabelsMM[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(idMission), "");
                buyMissionLabelsMM[i].color = new Color(0.8f, 0.8f, 0.8f, 1f);
                buyMissionButtons[i].gameObject.SetActive(false);

                arrowMissionsMM[i].spriteName = arrowCompleteSprite;
                numberArrowMissionsMM[i].text = "" + (i + 1);
                completeMissionsMM[i].gameObject.SetActive(true);


                missionLabelsGP[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(idMission), "");
                // The gameplay label gets two thirds of its background's width and its full
                // height: a 300-wide back gives a 200-wide label.
                missionLabelsGP[i].width = (int) (backMissionGP[i].width / 1.5f);
                missionLabelsGP[i].height = backMissionGP[i].height;
                // Finished rows on the gameplay panel are faded to alpha 0.2, while the matching
                // MM label keeps full alpha.
                missionLabelsGP[i].color = new Color(0.8f, 0.8f, 0.8f, 0.2f);
                arrowMissionsGP[i].spriteName = arrowCompleteSprite;
                numberArrowMissionsGP[i].text = "" + (i + 1);
                uncompleteMissionsGP[i].gameObject.SetActive(false);
                completeMissionsGP[i].gameObject.SetActive(true);

            }
            // Every row counts as done here without reading saved data, so both bars fill
            // completely.
            numMissionsOk = Missions.instance.GetNumMissionsInGroup();
        }
        else
        {
            rewardMissionsMM.text = "X" + (Missions.instance.GetScoreMultiplyReward() + 1) ;
            rewardMissionsGP.text = "X" + (Missions.instance.GetScoreMultiplyReward() + 1) ;

            for (int i = 0; i < Missions.instance.GetNumMissionsInGroup(); i++)
            {
                // In an unfinished group row i maps straight to id GetFirstMissionInGroup() + i,
                // and each row's done state comes from saved data.
                int idMission = Missions.instance.GetFirstMissionInGroup() + i;

                if (GameData.LoadMissionDone(idMission))
                {


                    buyMissionLabelsMM[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(idMission), "");
                    buyMissionLabelsMM[i].color = new Color(0.8f, 0.8f, 0.8f, 1f);
                    // Done rows hide their buy button; only the unfinished branch below turns it
                    // back on.
                    buyMissionButtons[i].gameObject.SetActive(false);

                    arrowMissionsMM[i].spriteName = arrowCompleteSprite;
                    numberArrowMissionsMM[i].text = "" + (i + 1);
                    completeMissionsMM[i].gameObject.SetActive(true);


                    missionLabelsGP[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(idMission), "");
                    missionLabelsGP[i].width = (int) (backMissionGP[i].width / 1.5f);
                    missionLabelsGP[i].height = backMissionGP[i].height;
                    missionLabelsGP[i].color = new Color(0.8f, 0.8f, 0.8f, 0.2f);
                    arrowMissionsGP[i].spriteName = arrowCompleteSprite;
                    numberArrowMissionsGP[i].text = "" + (i + 1);
                    uncompleteMissionsGP[i].gameObject.SetActive(false);
                    completeMissionsGP[i].gameObject.SetActive(true);

                    numMissionsOk++;
                }
                else
                {
                    // The price is looked up by mission id in the character shop's missionPrice
                    // table, so that table must hold an entry for every id reached here.
                    buyMissionPrices[i].text = "" + ShopCharacter.instance.missionPrice[idMission];
                    buyMissionPrices[i].color = Color.white;
                    buyMissionLabelsMM[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(idMission), "");
                    buyMissionLabelsMM[i].color = Color.white;
                    buyMissionButtons[i].gameObject.SetActive(true);
                    buyMissionIconsMM[i].color = Color.white;

                    arrowMissionsMM[i].spriteName = arrowIncompleteSprite;
                    numberArrowMissionsMM[i].text = "" + (i + 1);
                    completeMissionsMM[i].gameObject.SetActive(false);

                    missionLabelsGP[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(idMission), "");
                    missionLabelsGP[i].width = (int) (backMissionGP[i].width / 1.5f);
                    missionLabelsGP[i].height = backMissionGP[i].height;
                    missionLabelsGP[i].color = Color.white;
                    arrowMissionsGP[i].spriteName = arrowIncompleteSprite;
                    numberArrowMissionsGP[i].text = "" + (i + 1);
                    uncompleteMissionsGP[i].gameObject.SetActive(true);
                    completeMissionsGP[i].gameObject.SetActive(false);
                }

            }
        }

        // Both bars get the same fraction of done rows to rows in the group.
        progressBarMissionsMM.value = numMissionsOk / Missions.instance.GetNumMissionsInGroup();
        progressBarMissionsGP.value = numMissionsOk / Missions.instance.GetNumMissionsInGroup();
    }


    public void UpdateDailyMission()
    {
        // Three states are drawn: mission done and reward taken, done but reward not taken, and
        // not done. The main panel (DM) and pause panel (DM2) widgets always receive the same
        // values.
        if (DailyMission.instance.IsDailyMissionDone())
        {

            if (DailyMission.instance.IsDailyMissionRewardDone())
            {
                //Main Panel

                symbolDMLabel1.text = "0";
                // After the reward is taken the symbols read "0" in gray with no ticks, and the
                // countdown is shown again.
                symbolDMLabel2.text = "0";
                symbolDMLabel3.text = "0";
                symbolDMLabel4.text = "0";

                symbolDMLabel1.color = Color.gray;
                symbolDMLabel2.color = Color.gray;
                symbolDMLabel3.color = Color.gray;
                symbolDMLabel4.color = Color.gray;

                symbolDMComplete1.enabled = false;
                symbolDMComplete2.enabled = false;
                symbolDMComplete3.enabled = false;
                symbolDMComplete4.enabled = false;

                timeDM.gameObject.SetActive(true);

                // Pause panel
                symbolDM2Label1.text = "0";
                symbolDM2Label2.text = "0";
                symbolDM2Label3.text = "0";
                symbolDM2Label4.text = "0";

                symbolDM2Label1.color = Color.gray;
                symbolDM2Label2.color = Color.gray;
                symbolDM2Label3.color = Color.gray;
                symbolDM2Label4.color = Color.gray;

                symbolDM2Complete1.enabled = false;
                symbolDM2Complete2.enabled = false;
                symbolDM2Complete3.enabled = false;
                symbolDM2Complete4.enabled = false;

                timeDM2.gameObject.SetActive(true);

            }
            else
            {
                // Main Panel
                symbolDMLabel1.text = DailyMission.instance.GetSymbol1();
                symbolDMLabel2.text = DailyMission.instance.GetSymbol2();
                symbolDMLabel3.text = DailyMission.instance.GetSymbol3();
                symbolDMLabel4.text = DailyMission.instance.GetSymbol4();

                symbolDMLabel1.color = Color.white;
                symbolDMLabel2.color = Color.white;
                symbolDMLabel3.color = Color.white;
                symbolDMLabel4.color = Color.white;

                // In the done but unclaimed state every tick is on regardless of the per-symbol
                // done flags, and the countdown is hidden on both panels.
                symbolDMComplete1.enabled = true;
                symbolDMComplete2.enabled = true;
                symbolDMComplete3.enabled = true;
                symbolDMComplete4.enabled = true;

                timeDM.gameObject.SetActive(false);

                // Pause Panel
                symbolDM2Label1.text = DailyMission.instance.GetSymbol1();
                symbolDM2Label2.text = DailyMission.instance.GetSymbol2();
                symbolDM2Label3.text = DailyMission.instance.GetSymbol3();
                symbolDM2Label4.text = DailyMission.instance.GetSymbol4();

                symbolDM2Label1.color = Color.white;
                symbolDM2Label2.color = Color.white;
                symbolDM2Label3.color = Color.white;
                symbolDM2Label4.color = Color.white;

                symbolDM2Complete1.enabled = true;
                symbolDM2Complete2.enabled = true;
                symbolDM2Complete3.enabled = true;
                symbolDM2Complete4.enabled = true;

                timeDM2.gameObject.SetActive(false);
            }
        }
        else
        {
            // Main Panel
            symbolDMLabel1.text = DailyMission.instance.GetSymbol1();
            symbolDMLabel2.text = DailyMission.instance.GetSymbol2();
            symbolDMLabel3.text = DailyMission.instance.GetSymbol3();
            symbolDMLabel4.text = DailyMission.instance.GetSymbol4();

            symbolDMLabel1.color = Color.white;
            symbolDMLabel2.color = Color.white;
            symbolDMLabel3.color = Color.white;
            symbolDMLabel4.color = Color.white;

            // Pause Panel
            symbolDM2Label1.text = DailyMission.instance.GetSymbol1();
            symbolDM2Label2.text = DailyMission.instance.GetSymbol2();
            symbolDM2Label3.text = DailyMission.instance.GetSymbol3();
            symbolDM2Label4.text = DailyMission.instance.GetSymbol4();

            symbolDM2Label1.color = Color.white;
            symbolDM2Label2.color = Color.white;
            symbolDM2Label3.color = Color.white;
            symbolDM2Label4.color = Color.white;

            // While the mission is open each tick follows its own symbol's done flag, set on both
            // panels together.
            if (DailyMission.instance.GetSymbolDone1())
            {
                symbolDMComplete1.enabled = true;
                symbolDM2Complete1.enabled = true;
            }
            else
            {
                symbolDMComplete1.enabled = false;
                symbolDM2Complete1.enabled = false;
            }
            if (DailyMission.instance.GetSymbolDone2())
            {
                symbolDMComplete2.enabled = true;
                symbolDM2Complete2.enabled = true;
            }
            else
            {
                symbolDMComplete2.enabled = false;
                symbolDM2Complete2.enabled = false;
            }
            if (DailyMission.instance.GetSymbolDone3())
            {
                symbolDMComplete3.enabled = true;
                symbolDM2Complete3.enabled = true;
            }
            else
            {
                symbolDMComplete3.enabled = false;
                symbolDM2Complete3.enabled = false;
            }
            if (DailyMission.instance.GetSymbolDone4())
            {
                symbolDMComplete4.enabled = true;
                symbolDM2Complete4.enabled = true;
            }
            else
            {
                symbolDMComplete4.enabled = false;
                symbolDM2Complete4.enabled = false;
            }

            // The countdown is visible in the not-done and reward-taken states; only the done but
            // unclaimed state hides it.
            timeDM.gameObject.SetActive(true);
            timeDM2.gameObject.SetActive(true);
        }

        // Runs after every branch so the reward strip always matches the symbol state just drawn.
        UpdateDailyMissionReward();
    }

    public void UpdateDailyMissionReward()
    {
        // Both views read the same saved day and do not depend on each other's output.
        UpdateDailyMissionRewardMM();
        UpdateDailyMissionRewardPause();
    }

    public void UpdateDailyMissionRewardMM()
    {
        // Saved index of the current reward day; slots before it are drawn as past and slots after
        // it as upcoming.
        int dayIncompleted = GameData.LoadDailyMissionReward();

        // The loop runs over the rewards table, not the widget arrays; all arrays but dayDM are
        // bounds-checked below, so dayDM must hold an entry for every reward index.
        for (int i = 0; i < DailyMission.instance.rewards.Length; i++)
        {
            // Upcoming days and an unclaimed current day use full white; past days and a claimed
            // current day use mid gray.
            Color colorDayIni = new Color(1f, 1f, 1f, 1f);
            Color colorDayEnd = new Color(0.5f, 0.5f, 0.5f, 1f);

            // Every label but the last gets its 1-based day followed by ":", with the saved day
            // using a different translated term; the last label ends in "+" instead, so i = 6
            // gives "... 7+".
            if (i < dayDM.Length - 1)
            {
                UILabel label = dayDM[i];

                if (i == dayIncompleted)
                {
                    label.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_85");
                }
                else
                {
                    label.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_86") + " " + (i + 1) + ":";
                }
            }
            else
            {
                dayDM[i].text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_86") + " " + (i + 1) + "+";
            }

            // Rewards beyond the label array are skipped, and the last label shows a translated
            // term rather than its amount.
            if (i < rewardDM.Length)
            {
                UILabel rewardLabel = rewardDM[i];

                if (i < rewardDM.Length - 1)
                {
                    rewardLabel.text = DailyMission.instance.rewards[i].amount.ToString();
                }
                else
                {
                    rewardLabel.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_95");
                }
            }

            if (i < iconDM.Length)
            {
                UISprite sprite = iconDM[i];

                // Worked case: saved day 2, mission done and reward taken. Slots 0 to 2 are gray
                // with complete and done marks and slot 2 has no current marker; slots 3 and up
                // stay white with no marks. If the reward is not taken, slot 2 turns white, loses
                // its marks and shows the current marker instead.
                if (i == dayIncompleted)
                {

                    if (DailyMission.instance.IsDailyMissionDone() && DailyMission.instance.IsDailyMissionRewardDone())
                    {
                        sprite.color = colorDayEnd;
                    }
                    else
                    {
                        sprite.color = colorDayIni;
                    }
                }
                else if (i > dayIncompleted)
                {
                    sprite.color = colorDayIni;
                }
                else
                {
                    sprite.color = colorDayEnd;
                }
            }

            if (i < completeDM.Length)
            {
                UISprite sprite = completeDM[i];

                if (i == dayIncompleted)
                {

                    if (DailyMission.instance.IsDailyMissionDone() && DailyMission.instance.IsDailyMissionRewardDone())
                    {
                        sprite.gameObject.SetActive(true);
                    }
                    else
                    {
                        sprite.gameObject.SetActive(false);
                    }
                }
                else if (i > dayIncompleted)
                {
                    sprite.gameObject.SetActive(false);
                }
                else
                {
                    sprite.gameObject.SetActive(true);
                }
            }

            // The current marker appears on at most one slot, the saved day, and only until its
            // reward is taken.
            if (i < currentDM.Length)
            {
                UISprite sprite = currentDM[i];

                if (i == dayIncompleted)
                {

                    if (!DailyMission.instance.IsDailyMissionDone() || !DailyMission.instance.IsDailyMissionRewardDone())
                    {
                        sprite.gameObject.SetActive(true);
                    }
                    else
                    {
                        sprite.gameObject.SetActive(false);
                    }
                }
                else
                {
                    sprite.gameObject.SetActive(false);
                }
            }

            if (i < doneDM.Length)
            {
                UISprite sprite = doneDM[i];

                // Done marks follow the same rule as the complete marks: past slots, plus the
                // saved day once its reward is taken.
                if (i == dayIncompleted)
                {

                    if (DailyMission.instance.IsDailyMissionDone() && DailyMission.instance.IsDailyMissionRewardDone())
                    {
                        sprite.gameObject.SetActive(true);
                    }
                    else
                    {
                        sprite.gameObject.SetActive(false);
                    }
                }
                else if (i < dayIncompleted)
                {
                    sprite.gameObject.SetActive(true);
                }
                else
                {
                    sprite.gameObject.SetActive(false);
                }
            }
        }
    }

    public void UpdateDailyMissionRewardPause()
    {
        // Chooses what the pause panel offers: the alternate reward, today's amount while
        // unclaimed, or the next day's amount once today is claimed.
        int dayIncompleted = GameData.LoadDailyMissionReward();

        // The alternate sprite and 3D object are used on the last label slot, or on the slot
        // before it once claimed, whose next slot is the last. With 5 reward labels that is day 4
        // always, or day 3 after claiming.
        if (dayIncompleted == rewardDM.Length - 1 || 
            (DailyMission.instance.IsDailyMissionDone() && DailyMission.instance.IsDailyMissionRewardDone() && dayIncompleted == rewardDM.Length - 2) )
        {
            amountDMpause.text = "";
            rewardDMpause.spriteName = spriteRewardName2;
            reward3D.SetActive(false);
            reward23D.SetActive(true);
        }
        else if (DailyMission.instance.IsDailyMissionDone() && DailyMission.instance.IsDailyMissionRewardDone() &&
            dayIncompleted < DailyMission.instance.rewards.Length - 1)
        {
            // Claimed with a later entry in the table: day 1 claimed shows rewards[2]; the bound
            // in the condition keeps dayIncompleted + 1 inside the table.
            amountDMpause.text = DailyMission.instance.rewards[dayIncompleted + 1].amount.ToString();
            rewardDMpause.spriteName = spriteRewardName1;
            reward3D.SetActive(true);
            reward23D.SetActive(false);
        }
        else
        {
            // Not yet claimed: the amount for the saved day itself.
            amountDMpause.text = DailyMission.instance.rewards[dayIncompleted].amount.ToString();
            rewardDMpause.spriteName = spriteRewardName1;
            reward3D.SetActive(true);
            reward23D.SetActive(false);
        }
    }

    public void UpdateDailyMissionGUI()
    {
        // Only one panel is refreshed per call, and only while its countdown label is visible in
        // the hierarchy; the main panel also places its two 3D reward objects at their back
        // sprites' world centers.
        if (IsPanelMissionDaily() && timeDM.gameObject.activeInHierarchy)
        {
            timeDM.text = DailyMission.instance.GetTimeLeftStr();
            Set3D(rewardDM1_Back.worldCenter, rewardDM1);
            Set3D(rewardDM2_Back.worldCenter, rewardDM2);
        }
        else if (IsPanelPause() && timeDM2.gameObject.activeInHierarchy)
        {
            timeDM2.text = DailyMission.instance.GetTimeLeftStr();
        }
    }

    public void UpdateCollectMissionGUI()
    {
        // Does nothing unless the collect panel is open; each 3D reward object is placed from the
        // back sprite at the same index, so rewardCL_Back must be at least as long as rewardCL_3D.
        if (IsPanelMissionCollect())
        {
            Set3D(titleIconCL_Back.worldCenter, titleIconCL_3D);
            for (int i = 0; i < rewardCL_3D.Length; i++)
            {
                Set3D(rewardCL_Back[i].worldCenter, rewardCL_3D[i]);
            }
        }
    }

    public void UpdateCollectMission()
    {
        // Rows are drawn relative to the current mission index: earlier rows as finished, the
        // current row with live progress, later rows as upcoming. Every per-row array must be at
        // least as long as the mission list.
        timeCL.text = CollectMission.instance.GetTimeLeftStr();

        for (int i = 0; i < CollectMission.instance.missions.Length; i++)
        {

            // The row title is only written when a language source exists; otherwise the previous
            // text stays.
            if (Missions.instance.GetLanguageSource() != null)
            {
                indCL[i].text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_91") + " " + (i + 1);
            }

            // Only the current row shows the live count from GetCurrentAmount; other rows show 0
            // against their target, such as "0/50".
            if (i == CollectMission.instance.GetCurrentMission())
            {
                arrowCL[i].spriteName = arrowCLgreen;

                // Once the current mission is done its reward and rays are hidden, it is grayed,
                // and the success or failure mark comes from IsMissionSucceed for this index.
                if (CollectMission.instance.IsCollectMissionDone())
                {
                    doneCL[i].gameObject.SetActive(true);
                    amountCL[i].text = "" + CollectMission.instance.GetCurrentAmount() + "/" + CollectMission.instance.missions[i].amount;
                    amountCL[i].color = Color.white;
                    iconCL[i].color = Color.gray;
                    rewardCL[i].color = Color.gray;
                    rewardCL_3D[i].SetActive(false);
                    amountRewardCL[i].text = "";

                    rayosCL[i].gameObject.SetActive(false);

                    if (CollectMission.instance.IsMissionSucceed(i))
                    {
                        completeCL[i].gameObject.SetActive(true);
                        incompleteCL[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        completeCL[i].gameObject.SetActive(false);
                        incompleteCL[i].gameObject.SetActive(true);
                    }

                }
                else
                {
                    doneCL[i].gameObject.SetActive(false);
                    amountCL[i].text = "" + CollectMission.instance.GetCurrentAmount() + "/" + CollectMission.instance.missions[i].amount;
                    amountCL[i].color = amountCLcolor;
                    iconCL[i].color = Color.white;
                    rewardCL[i].color = Color.white;
                    rewardCL_3D[i].SetActive(true);
                    amountRewardCL[i].text = "X" + CollectMission.instance.missions[i].reward.amount;

                    rayosCL[i].gameObject.SetActive(true);

                    completeCL[i].gameObject.SetActive(false);
                    incompleteCL[i].gameObject.SetActive(false);
                }


            }
            else if (i < CollectMission.instance.GetCurrentMission())
            {
                // Earlier rows are always drawn as finished, each with its own success or failure
                // mark.
                arrowCL[i].spriteName = arrowCLgray;
                doneCL[i].gameObject.SetActive(true);
                amountCL[i].text = "0/" + CollectMission.instance.missions[i].amount;
                amountCL[i].color = Color.white;
                iconCL[i].color = Color.gray;
                rewardCL[i].color = Color.gray;
                rewardCL_3D[i].SetActive(false);
                amountRewardCL[i].text = "";

                rayosCL[i].gameObject.SetActive(false);

                if (CollectMission.instance.IsMissionSucceed(i))
                {
                    completeCL[i].gameObject.SetActive(true);
                    incompleteCL[i].gameObject.SetActive(false);
                }
                else
                {
                    completeCL[i].gameObject.SetActive(false);
                    incompleteCL[i].gameObject.SetActive(true);
                }
            }
            else
            {
                // Upcoming rows show their reward count and rays, with no result mark.
                arrowCL[i].spriteName = arrowCLgray;
                doneCL[i].gameObject.SetActive(false);
                amountCL[i].text = "0/" + CollectMission.instance.missions[i].amount;
                amountCL[i].color = amountCLcolor;
                iconCL[i].color = Color.white;
                rewardCL[i].color = Color.white;
                rewardCL_3D[i].SetActive(true);
                amountRewardCL[i].text = "X" + CollectMission.instance.missions[i].reward.amount;

                rayosCL[i].gameObject.SetActive(true);

                completeCL[i].gameObject.SetActive(false);
                incompleteCL[i].gameObject.SetActive(false);
            }
        }
    }

    public void OpenPanelShop(bool openCoinsOrBills, bool openCoins = false)
    {
        // Opening the shop during play turns off the score camera and ends the run before HideAll
        // clears the other panels.
        if (GameController.Instance.IsPlaying())
        {
            cameraScore.SetActive(false);
            GameController.Instance.EndPlaying();
        }


        HideAll();

        panelShop.SetActive(true);

        // orden de lo que aparece cada vez que se pulsa Shop
        if (openCoinsOrBills)
        {
            // if for watch Purchase Options Panels (for coins or bills)
            if (openCoins)
            {
                // openCoins defaults to false, so OpenPanelShop(true) opens the bills tab.
                OpenPanelCoins();
            }
            else
            {
                OpenPanelBills();
            }
        }
        else
        {
            // Without openCoinsOrBills the consumables tab opens and openCoins is ignored.
            OpenPanelBuyConsum();
        }



    }

    public bool IsPanelShop()
    {
        // activeInHierarchy is false when the panel or any parent is inactive, so this reports
        // whether the shop is actually shown.
        return panelShop.activeInHierarchy;
    }

    /// <summary>
    /// Each tab opener resets all four tab tweens and turns off the three that are not used. Only
    /// the chosen tab's button and spark play forward, so one highlight animates at a time. Keep
    /// the four openers (OpenPanelCoins, OpenPanelBills, OpenPanelBuyConsum, OpenPanelBuyBox) in
    /// step when adding a tab.
    /// </summary>
    public void OpenPanelCoins()
    {
        // Only the coins tab refreshes the coin and bill values before showing; the bills tab does
        // not.
        SetCoinsAndBills();
        panelCoins.SetActive(true);
        panelBills.SetActive(false);
        panelBuyConsum.SetActive(false);
		panelBuyBox.SetActive(false);

        // Tweens are reset before playing so the chosen one always runs from its start, even if it
        // finished on an earlier visit.
        buyCoinsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyBillsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyConsumBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyBoxBtt.GetComponent<TweenPosition>().ResetToBeginning();

        buyCoinsBtt.GetComponent<TweenPosition>().PlayForward();
        buyBillsBtt.GetComponent<TweenPosition>().enabled = false;
        buyConsumBtt.GetComponent<TweenPosition>().enabled = false;
		buyBoxBtt.GetComponent<TweenPosition>().enabled = false;

        // The *Active objects mark the selected tab; exactly one of the four is left on.
        buyCoinsBttActive.SetActive(true);
        buyBillsBttActive.SetActive(false);
        buyConsumBttActive.SetActive(false);
		buyBoxBttActive.SetActive(false);

        consumSpark.GetComponent<TweenPosition>().ResetToBeginning();
        boxSpark.GetComponent<TweenPosition>().ResetToBeginning();
        coinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        billSpark.GetComponent<TweenPosition>().ResetToBeginning();

        consumSpark.GetComponent<TweenPosition>().enabled = false;
        boxSpark.GetComponent<TweenPosition>().enabled = false;
        billSpark.GetComponent<TweenPosition>().enabled = false;

        coinSpark.GetComponent<TweenPosition>().PlayForward();

        // Logs the tab's screen name to analytics on every open.
        Bridge.logScreenGoogleAnalytics("Buy Coins");
    }

    public bool IsPanelCoins()
    {
        return panelCoins.activeInHierarchy;
    }

    public void OpenPanelBills()
    {
        panelCoins.SetActive(false);
        panelBills.SetActive(true);
        panelBuyConsum.SetActive(false);
		panelBuyBox.SetActive(false);

        buyCoinsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyBillsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyConsumBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyBoxBtt.GetComponent<TweenPosition>().ResetToBeginning();

        buyCoinsBtt.GetComponent<TweenPosition>().enabled = false;
        buyBillsBtt.GetComponent<TweenPosition>().PlayForward();
        buyConsumBtt.GetComponent<TweenPosition>().enabled = false;
		buyBoxBtt.GetComponent<TweenPosition>().enabled = false;

        buyCoinsBttActive.SetActive(false);
        buyBillsBttActive.SetActive(true);
        buyConsumBttActive.SetActive(false);
		buyBoxBttActive.SetActive(false);

        consumSpark.GetComponent<TweenPosition>().ResetToBeginning();
        boxSpark.GetComponent<TweenPosition>().ResetToBeginning();
        coinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        billSpark.GetComponent<TweenPosition>().ResetToBeginning();

        consumSpark.GetComponent<TweenPosition>().enabled = false;
        boxSpark.GetComponent<TweenPosition>().enabled = false;
        coinSpark.GetComponent<TweenPosition>().enabled = false;

        // Same sequence as the coins tab, with the bills button and spark as the played pair.
        billSpark.GetComponent<TweenPosition>().PlayForward();

        Bridge.logScreenGoogleAnalytics("Buy Bills");
    }

    public bool IsPanelBills()
    {
        return panelBills.activeInHierarchy;
    }

    public void OpenPanelBuyConsum()
    {
        // Single-use item prices are set up before the tab becomes visible.
        InitSingleUseItemsCost();

        panelCoins.SetActive(false);
        panelBills.SetActive(false);
        panelBuyConsum.SetActive(true);
		panelBuyBox.SetActive(false);

        buyCoinsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyBillsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyConsumBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyBoxBtt.GetComponent<TweenPosition>().ResetToBeginning();

        buyCoinsBtt.GetComponent<TweenPosition>().enabled = false;
        buyBillsBtt.GetComponent<TweenPosition>().enabled = false;
        buyConsumBtt.GetComponent<TweenPosition>().PlayForward();
		buyBoxBtt.GetComponent<TweenPosition>().enabled = false;

        buyCoinsBttActive.SetActive(false);
        buyBillsBttActive.SetActive(false);
        buyConsumBttActive.SetActive(true);
		buyBoxBttActive.SetActive(false);

        consumSpark.GetComponent<TweenPosition>().ResetToBeginning();
        boxSpark.GetComponent<TweenPosition>().ResetToBeginning();
        coinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        billSpark.GetComponent<TweenPosition>().ResetToBeginning();

        boxSpark.GetComponent<TweenPosition>().enabled = false;
        coinSpark.GetComponent<TweenPosition>().enabled = false;
        billSpark.GetComponent<TweenPosition>().enabled = false;

        // The consumables spark is the only one played; the other three were reset and disabled
        // above.
        consumSpark.GetComponent<TweenPosition>().PlayForward();

        Bridge.logScreenGoogleAnalytics("Buy Consumibles");
    }



    public void ImpulseSpark()
    {
        // Resetting first makes each call replay the spark from its start, whether the last run is
        // still going or already done.
        impulseSpark.GetComponent<TweenPosition>().ResetToBeginning();
        impulseSpark.GetComponent<TweenPosition>().PlayForward();
    }

    public void ShieldSpark()
    {
        // Same replay pattern as ImpulseSpark, for the shield spark.
        shieldSpark.GetComponent<TweenPosition>().ResetToBeginning();
        shieldSpark.GetComponent<TweenPosition>().PlayForward();
    }

    public void FullMultSpark()
    {
        // Same replay pattern as ImpulseSpark, for the full multiplier spark.
        fullmultSpark.GetComponent<TweenPosition>().ResetToBeginning();
        fullmultSpark.GetComponent<TweenPosition>().PlayForward();
    }

    public bool IsPanelBuyConsum()
    {
        // Same visibility rule as IsPanelShop, applied to the consumables tab.
        return panelBuyConsum.activeInHierarchy;
    }
}
