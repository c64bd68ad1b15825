/*
 * Runs the game's NGUI menus and in-game HUD from a single MonoBehaviour that other scripts reach
 * through the static instance. Start reads anchors, colours and price texts as baseline values,
 * then starts WaitLoading. WaitLoading polls PatternSystem until loading is complete, then
 * re-bases the tweens and opens either play or the main menu. Each screen is opened by calling
 * HideAll and then switching one panel on, and the Is* queries test that panel's
 * activeInHierarchy. Update calls play-time HUD refreshes while GameController reports play, calls
 * the shop updaters otherwise, and calls the box, mission and record updaters on every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;
using I2.Loc;
using ArabicSupport;

public partial class GUIController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so scripts that read it from their own Start onward find it set; if a
    /// second GUIController awakes, it replaces the first.
    /// </summary>
    public static GUIController instance;
    /// <summary>
    /// Read-only view of the same static field; it is null until Awake has run.
    /// </summary>
    public static GUIController Instance { get { return instance; } }

    /// <summary>
    /// Start switches off cameraScore, cameraShop and cameraItemBox; cameraGUI and cameraGUI3D must
    /// each carry a Blur component and a Camera, which Start and Set3D fetch.
    /// </summary>
    public GameObject cameraGUI, cameraGUI3D, cameraScore, cameraShop, cameraItemBox;
    /// <summary>
    /// Shop camera position recorded in Start before any zoom; OpenPanelPlayer snaps back to it and
    /// UpdatePanelPlayer zooms away from it or returns to it.
    /// </summary>
    private Vector3 cameraShopIniPos;
    /// <summary>
    /// Fetched once in Start and switched off right away through DisableBlur, which HideAll calls
    /// again.
    /// </summary>
    private Blur blurNGUI, blurNGUI3D;

    [Space(10)]
    public UISlider loadingBar;
    public UILabel language;
    public GameObject changeLanguageButton;
    /// <summary>
    /// Switched together with the panels: ShowAll enables it and HideAll disables it.
    /// </summary>
    public GUIWait guiWait;
    /// <summary>
    /// HideAll deactivates every one of these panel roots, so each Open* method starts from a blank
    /// screen and then activates only what it needs.
    /// </summary>
    public GameObject panelLoad, panelIni, panelPlayer, panelMission, panelShop, panelPlay, panelSaveMe, panelPause, panelScore;
    public GameObject panelOptions, panelReward, panelInfoMission, panelInfoRecord, panelNews, panelDialog;
    public GameObject panelSkin, panelCar, panelUpgrades, panelMissionGP, panelMissionDaily, panelMissionCollect;
    public GameObject panelCoins, panelBills, panelBuyConsum, panelBuyBox, panelBuyBoxInfo, panelConsumibles;

    [Space(10)]
    public UILabel dialogTitle, dialogMessage, dialogYes, dialogNo;
    /// <summary>
    /// Absolute left and right anchors of the sprite that parents the dialog's yes label, captured
    /// in Start as baseline values.
    /// </summary>
    private int dialogYesAnchorLeft, dialogYesAnchorRight;

    [Space(10)]
    public TextMesh highscore3D, highscore3D_back;
    public GameObject mailButton, crossPromotion, facebookButton, twitterButton, googlePlusButton;
    public GameObject freeBoxButton, freeBoxParentButton, freeBoxParentText, freeBox3D, playLabel;
    public UILabel freeBoxText;
    public UILabel facebookRw, twitterRw, googlePlusRw;
    public GameObject[] banners, bannersBtt;
    public UILabel[] bannerPrice, banner1Amounts, starterPackAmounts;
    /// <summary>
    /// Text written into every coin and bill price label in Start.
    /// </summary>
    public string textBuy;
    /// <summary>
    /// Seconds that must pass after loading completes before Update opens the news panel.
    /// </summary>
    public float waitNews;
    /// <summary>
    /// Grows by Time.deltaTime only once PatternSystem reports loading complete.
    /// </summary>
    private float timeNews;
    /// <summary>
    /// Set by the first OpenPanelIni, so the full intro slide of the menu buttons plays once; later
    /// visits take the shorter path.
    /// </summary>
    private bool animIniDone;

    [Space(10)]
    public GameObject pedestal3D;
    public GameObject[] skins3D, cars3D, items3D;
    public UIWidget[] skinsBacks, carsBacks, itemBacks;
    public GUIGrid gridSkin, gridCar;
    /// <summary>
    /// Camera offsets for the skin tab, indexed by selected car: x moves along the shop camera's up
    /// axis, y along its forward axis; entry 0 is used when the car index is beyond the array.
    /// </summary>
    public Vector2[] skinZoom;
    /// <summary>
    /// Amount added to t on each menu frame; with 0.005 the pedestal takes about 200 frames per
    /// full turn.
    /// </summary>
    public float tSpeed;
    /// <summary>
    /// t cycles through 0..1 and drives both pedestal and car rotation; openSkinTime and
    /// openCarTime hold when those tabs opened, so selection waits one second before following the
    /// grid.
    /// </summary>
    private float t, openSkinTime, openCarTime;
    private Vector3 playerRotation;
    public GameObject buySkinBtt, buyCarBtt, buyUpgradeBtt, buySkinBttActive, buyCarBttActive, buyUpgradeBttActive;
    public GameObject carSpark, skinSpark, upgradeSpark;
    public UILabel[] carPrices, skinPrices, carNames, skinNames;
    public UISprite[] carCoinPrices, carBillPrices, skinCoinPrices, skinBillPrices;
    public string playerBttSpriteYou, playerBttSpriteUnlock, playerBttSpriteLock;
    /// <summary>
    /// Anchor offsets of element 0 of carPrices and skinPrices, read in Start as baseline values.
    /// </summary>
    private int carPriceAnchorLeft, carPriceAnchorRight, skinPriceAnchorLeft, skinPriceAnchorRight;

    [Space(10)]
    public UIButton nitroButton, magnetButton, multScoreButton;
    public UILabel nitroPrice, magnetPrice, multScorePrice;
    public UISprite nitroCoinPrice, nitroBillPrice, magnetCoinPrice, magnetBillPrice, multScoreCoinPrice, multScoreBillPrice;
    public GameObject[] nitroBars, magnetBars, multBars;
    /// <summary>
    /// Anchor offsets of each upgrade price label, read once in Start.
    /// </summary>
    private int nitroPriceLeft, nitroPriceRight, magnetPriceLeft, magnetPriceRight, multScorePriceLeft, multScorePriceRight;
    /// <summary>
    /// Starting colours of the upgrade price labels, read once in Start.
    /// </summary>
    private Color nitroPriceColor, magnetPriceColor, multScorePriceColor;

    [Space(10)]
    public GameObject buyMissionGpBtt, buyMissionDailyBtt, buyMissionCollectBtt;
    public GameObject buyMissionGpBttActive, buyMissionDailyBttActive, buyMissionCollectBttActive;
    public GameObject gpSpark, dailySpark, weeklySpark;
    public GameObject missionTitleMM, missionTitleTextMM, missionTitleText2MM;
    public UISprite[] missionStarsMM, backMissionMM, arrowMissionsMM, completeMissionsMM, buyMissionIconsMM;
    public UISlider progressBarMissionsMM;
    public UILabel rewardMissionsMM;
    public UILabel[] buyMissionLabelsMM, numberArrowMissionsMM, buyMissionPrices;
    public UIButton[] buyMissionButtons;
    public string arrowCompleteSprite, arrowIncompleteSprite;
    public GameObject titleDMText;
    public UILabel symbolDMLabel1, symbolDMLabel2, symbolDMLabel3, symbolDMLabel4, timeDM;
    public UISprite symbolDMComplete1, symbolDMComplete2, symbolDMComplete3, symbolDMComplete4;
    public UILabel[] dayDM, rewardDM;
    public UISprite[] iconDM, completeDM, currentDM, doneDM;
    public UIWidget rewardDM1_Back, rewardDM2_Back;
    public GameObject rewardDM1, rewardDM2;
    public GameObject titleIconCL, titleTextCL, titleDescCL, titleIconCL_3D;
    public UIWidget titleIconCL_Back;
    public UILabel timeCL;
    public UILabel[] amountRewardCL, indCL, amountCL;
    public UISprite[] completeCL, arrowCL, doneCL, iconCL, rewardCL, rayosCL, incompleteCL;
    public GameObject[] rewardCL_3D;
    public UIWidget[] rewardCL_Back;
    public string arrowCLgreen, arrowCLgray;
    public Color amountCLcolor;

    [Space(10)]
    public GameObject buyCoinsBtt, buyBillsBtt, buyConsumBtt, buyBoxBtt;
    public GameObject buyCoinsBttActive, buyBillsBttActive, buyConsumBttActive, buyBoxBttActive;
    public GameObject consumSpark, boxSpark, coinSpark, billSpark;
    public UILabel[] buyCoinsAmount, buyBillsAmount, buyCoinsPrice, buyBillsPrice;
    public GameObject[] buyCoinsButtons, buyBillsButtons;
    public UILabel impulsePrice, shieldPrice, fullMultiplyPrice, impulseAmount, shieldAmount, fullMultiplyAmount, boxPrice;
    public UISprite impulseCoinPrice, impulseBillPrice, shieldCoinPrice, shieldBillPrice;
    public UISprite fullMultiplyCoinPrice, fullMultiplyBillPrice, boxCoinPrice, boxBillPrice;
    public UILabel[] totalCoins, totalBills;
    public UILabel consTotalCoins;

    [Space(10)]
    public GameObject boxTitle, boxTitleText, box3D;
    public UIWidget boxBack, boxInfoReward1Back, boxInfoReward2Back, boxInfoReward3Back, boxInfoReward4Back;
    public GameObject boxInfoReward13D, boxInfoReward13D_2, boxInfoReward13D_3, boxInfoReward13D_4;
    public GameObject boxInfoReward23D, boxInfoReward33D, boxInfoReward43D, boxInfoReward43D_2;
    private bool lastPanelIsReward;

    [Space(10)]
    public GameObject soundOptions, rankingOptions, rateUsOptions, restoreOptions, soundBttMM, soundBttGP;
    public GameObject restoreButton, restoreLabel, leaderboardText;
    /// <summary>
    /// OpenPanelIni ignores calls made within 0.1 s of this time while the options panel is active.
    /// </summary>
    private float openOptionsTime;

    [Space(10)]
    public UILabel score, coins, bills, collects, x2score;
    public GameObject coinIcon, billIcon, collectIcon, billIconSpark, collectIconSpark, goAnim, countDownAnim;
    public UIButton pauseBtt;
    public GameObject tutorial;
    public UISprite tutorialBack;
    public UILabel tutorialText;
    /// <summary>
    /// updateTime holds the last HUD refresh and throttles the play-time block of Update.
    /// </summary>
    private float updateTime, x2ColorTime, resumeTime, countDown;
    private bool resuming;
    public UILabel textAdd;
    public Color coinsAddColor, scoreAddColor;
    /// <summary>
    /// Starting top and bottom anchors of textAdd, read in Start.
    /// </summary>
    private int textAddIniTop, textAddIniBottom;
    /// <summary>
    /// textAddAlpha keeps the starting alpha of textAdd, read in Start.
    /// </summary>
    private float textAddAlpha, textAddTime, scCountDown, incAlpha;
    private string nextTextAdd;
    private bool nextTextAddCoins, textAdding;

    [Space(10)]
    public UISprite missionRewardHub, dailyMissionHub;
    public UISprite missionRewardDM, missionRewardM, missionRewardCL;
    public UILabel dailyMissionHubText1, dailyMissionHubText2, dailyMissionHubText3, dailyMissionHubText4;
    public UISprite dailyMissionHubDone1, dailyMissionHubDone2, dailyMissionHubDone3, dailyMissionHubDone4;
    public GameObject dailyHubSpark, rewardHubSpark;
    public int hubMaxAnchorTop, hubMinAnchorTop, hubDeltaAnchor;
    private UIWidget showingHud;
    private int hubHeightAnchor;
    private float hubTime;

    [Space(10)]
    public UISlider itemBar1, itemBar2, itemBar3;
    public UISprite itemBackground1, itemForeground1, itemIcon1, itemBackground2, itemForeground2, itemIcon2;
    public UISprite itemBackground3, itemForeground3, itemIcon3;
    public UILabel itemNumber1, itemNumber2, itemNumber3;
    public GameObject icon1Spark, icon2Spark, icon3Spark;
    public GameObject nitroSpark, magnetSpark, multSpark, shieldSpark, fullmultSpark, impulseSpark;
    public Texture sparkNitro, sparkMagnet, sparkMult, sparkImpulse, sparkShield;
    public string nitroIconName, magnetIconName, multScoreIconName, impulseIconName, shieldIconName;
    public Color32 nitroColorBack, nitroColorFore, magnetColorBack, magnetColorFore, multScoreColorBack, multScoreColorFore;
    public Color32 impulseColorBack, impulseColorFore, shieldColorBack, shieldColorFore;
    private UISlider nitroBar, magnetBar, multScoreBar, impulseBar, shieldBar;
    private UISprite nitroBackground, nitroForeground, nitroIcon, magnetBackground, magnetForeground, magnetIcon;
    private UISprite multScoreBackground, multScoreForeground, multScoreIcon, impulseBackground, impulseForeground, impulseIcon;
    private UISprite shieldBackground, shieldForeground, shieldIcon;
    private UILabel nitroNumber, magnetNumber, multScoreNumber, impulseNumber, shieldNumber;
    private bool nitroEnable, magnetEnable, multScoreEnable, impulseEnable, shieldEnable;
    private float nitroTime, magnetTime, multScoreTime, impulseTime, shieldTime;

    [Space(10)]
    public GameObject showConsumibles;
    public UIButton showConsumiblesBtt;
    public UILabel showConsumiblesLabel;
    /// <summary>
    /// Default of 5 seconds, editable in the inspector.
    /// </summary>
    public float showConsumiblesDuration = 5f;
    /// <summary>
    /// Grows in Update only during play while GameAttribute reports pause.
    /// </summary>
    private float showConsumiblesTime;
    public UIButton consumible1, consumible2, consumible3;
    public UISprite[] consumibleBackgrounds;
    public GUIRotation[] consumibleUsedEffect1, consumibleUsedEffect2, consumibleUsedEffect3;
    public UISprite consumibleIconAvailable1, consumibleIconBuy1, consumibleCircle1;
    public UISprite consumibleIconAvailable2, consumibleIconBuy2, consumibleCircle2;
    public UISprite consumibleIconAvailable3, consumibleIconBuy3, consumibleCircle3;
    public UILabel consumibleIconBuyText1, consumibleNumber1, consumibleIconBuyText2, consumibleNumber2;
    public UILabel consumibleIconBuyText3, consumibleNumber3;
    public GameObject[] consumibleUseLabel;
    public Color consumibleUsedColor, consumibleNormalColor;
    public string useSpriteName, buySpriteName;

    [Space(10)]
    public GameObject missionTitleTextGP, missionTitleText2GP, titleDM2Text;
    public UILabel rewardMissionsGP, symbolDM2Label1, symbolDM2Label2, symbolDM2Label3, symbolDM2Label4, timeDM2, amountDMpause;
    public UILabel[] missionLabelsGP, numberArrowMissionsGP;
    public UISprite[] backMissionGP, arrowMissionsGP, uncompleteMissionsGP, completeMissionsGP;
    public UISlider progressBarMissionsGP;
    public UISprite symbolDM2Complete1, symbolDM2Complete2, symbolDM2Complete3, symbolDM2Complete4, rewardDMpause;
    public GameObject reward3D, reward23D;
    public string spriteRewardName1, spriteRewardName2;

    [Space(10)]
    public UILabel saveMeTotalBills, saveMeVideoCostBills, saveMeCostBills, saveMeHighscore;
    public UISprite saveMeVideo, saveMeCountDown;
    public UIWidget saveMeBucksButtons;

    [Space(10)]
    public UILabel highScore, finalScore, finalCoins, finalBills;
    public Color32 newHighScoreColor;
    private Color32 defHighScoreColor;
    private bool showRecordLabel;
    public UIWidget skinScoreBack;
    public GameObject skinScore3D;

    [Space(10)]
    public GameObject infoMissionTitleText, infoMissionTitleText2;
    public UISlider progressBarInfoMissions;
    public UISprite[] backInfoMission, arrowInfoMissions, completeInfoMissions, uncompleteInfoMissions;
    public UILabel rewardInfoMissions;
    public UILabel[] infoMissionLabels, numberArrowInfoMissions;
    private bool closingPanelInfoMission;
    private float changeInfoMissionGroupTime;
    public UILabel recordLb;
    public UIWidget skinRecordBack;
    public GameObject skinRecord3D;

    [Space(10)]
    public GameObject box, boxInfoBtt, boxParticles, boxInParticles, boxItemBack, boxItemBack2;
    public GameObject boxImpulse, boxShield, boxFullMultiply, boxCoin, boxBill, boxPackCoin, boxPackBill;
    public GameObject[] boxCar, boxSkin;
    public UILabel textBoxOpen, textBoxClose, textBoxItem, textRewardClItem, textRewardClDesc, textRewardClNum;
    /// <summary>
    /// boxEndWait defaults to 5 seconds; the other three waits default to 0 unless set in the
    /// inspector.
    /// </summary>
    public float boxOpenWaitSound, boxOpenWaitSoundItem, boxOpenWaitItem, boxEndWait = 5f;
    private bool boxOpened, boxEnded, boxItemsGiven, boxOpenSoundDone, boxOpenSoundItemDone;
    private float boxOpenTime;

    void Awake()
    {
        // Awake runs before any Start in the scene, so the singleton exists before other scripts
        // use it in Start.
        instance = this;
    }

    void Start()
    {
        // The install event is logged only when GameData reports a first load; the load-screen
        // event below is logged every time, labelled "Start1stTime" on a first load and "Start"
        // otherwise.
        if (GameData.IsFirstLoad())
        {
            AlleTro.Bridge.logEventGoogleAnalytics("Install", "-", "-");
        }
        AlleTro.Bridge.logScreenGoogleAnalytics("LoadScreen");
        AlleTro.Bridge.logEventGoogleAnalytics("LoadScreen", "Start", "Start" + (GameData.IsFirstLoad() ? "1stTime" : ""));

        // These three cameras start off; OpenPanelPlayer re-enables cameraShop and HideAll
        // switches it off again.
        cameraScore.SetActive(false);
        cameraShop.SetActive(false);
        cameraItemBox.SetActive(false);
        // Must be read before anything moves the shop camera, because every later zoom is measured
        // from here.
        cameraShopIniPos = cameraShop.transform.position;

        // Fetched before DisableBlur, which is the next step and uses them.
        blurNGUI = cameraGUI.GetComponent<Blur>();
        blurNGUI3D = cameraGUI3D.GetComponent<Blur>();

        DisableBlur();

        // Both values come from the UISprite on the yes label's parent, not from the label itself.
        dialogYesAnchorLeft = dialogYes.parent.GetComponent<UISprite>().leftAnchor.absolute;
        dialogYesAnchorRight = dialogYes.parent.GetComponent<UISprite>().rightAnchor.absolute;

        // Coin and bill totals on screen start from the saved values.
        SetTotalCoins(GameData.LoadCoin());
        SetTotalBills(GameData.LoadBill());

        // Baseline colour of the high-score label, kept alongside newHighScoreColor.
        defHighScoreColor = highScore.color;

        // Loop bounds come from the label arrays, so ShopCharacter's buyCoinsAmount and
        // buyBillsAmount must hold at least as many entries, or indexing throws.
        for (int i = 0; i < buyCoinsAmount.Length; i++)
            buyCoinsAmount[i].text = "" + ShopCharacter.instance.buyCoinsAmount[i];

        for (int i = 0; i < buyBillsAmount.Length; i++)
            buyBillsAmount[i].text = "" + ShopCharacter.instance.buyBillsAmount[i];

        // Every coin and bill price label starts with the same textBuy string.
        for (int i = 0; i < buyCoinsPrice.Length; i++)
            buyCoinsPrice[i].text = textBuy;

        for (int i = 0; i < buyBillsPrice.Length; i++)
            buyBillsPrice[i].text = textBuy;

        // Starting anchors and alpha of textAdd, captured before it is ever moved or faded.
        textAddIniTop = textAdd.topAnchor.absolute;
        textAddIniBottom = textAdd.bottomAnchor.absolute;
        textAddAlpha = textAdd.color.a;

        nitroPriceLeft = nitroPrice.leftAnchor.absolute;
        nitroPriceRight = nitroPrice.rightAnchor.absolute;
        magnetPriceLeft = magnetPrice.leftAnchor.absolute;
        magnetPriceRight = magnetPrice.rightAnchor.absolute;

        multScorePriceLeft = multScorePrice.leftAnchor.absolute;
        multScorePriceRight = multScorePrice.rightAnchor.absolute;

        // Only the first label's anchors are captured and serve as the reference for all car price
        // labels; the same holds for skins below.
        carPriceAnchorLeft = carPrices[0].leftAnchor.absolute;
        carPriceAnchorRight = carPrices[0].rightAnchor.absolute;

        skinPriceAnchorLeft = skinPrices[0].leftAnchor.absolute;
        skinPriceAnchorRight = skinPrices[0].rightAnchor.absolute;

        nitroPriceColor = nitroPrice.color;
        magnetPriceColor = magnetPrice.color;
        multScorePriceColor = multScorePrice.color;

        /* Free Box Button para iPad - Ajusta el Anchor */
        if (GUIResolution.instance.GetDevice().name == "iPad" || GUIResolution.instance.GetDevice().name == "iPad2x")
        {
            UISprite sprite = freeBoxButton.GetComponent<UISprite>();
            sprite.bottomAnchor.absolute += 150;
            sprite.topAnchor.absolute += 150;
        }

        // Started after all baselines above are read, since WaitLoading ends by calling InitTweens
        // and opening the first panel.
        StartCoroutine(WaitLoading());

        changeLanguageButton.SetActive(false);       
    }

    void Update()
    {        
        // The news timer counts only after loading, so time spent on the load screen is not
        // included.
        if (PatternSystem.instance.GetLoadingComplete())
        {
            timeNews += Time.deltaTime;
            // Once timeNews exceeds waitNews, OpenPanelNews is called on any frame where the
            // initial panel is active.
            if (timeNews > waitNews && IsPanelIni())
                OpenPanelNews();
        }        

        // The play-time refresh runs only if more than 0.01 s has passed; at 60 fps frames are
        // about 0.0167 s apart, so every frame passes, and the throttle only skips frames above
        // roughly 100 fps.
        if (GameController.Instance.IsPlaying() && Time.time - updateTime > 0.01f)
        {
            updateTime = Time.time;
            // The cast truncates the distance, so 123.9 shows as "123".
            score.text = "" + (int)GameAttribute.gameAttribute.distance;
            coins.text = "" + GameAttribute.gameAttribute.coin;
            bills.text = "" + GameAttribute.gameAttribute.bill;
            // Shows collected over required, for example "3/10".
            collects.text = CollectMission.instance.GetCurrentAmount() + "/" + CollectMission.instance.GetMissionAmount();

            UpdateNitro();
            UpdateMagnet();
            UpdateMultScore();
            UpdateImpulse();
            UpdateShield();
            UpdateScoreX2();
            UpdateHud();
            UpdateConsumiblesBtt();

            WaitForResume();
            WaitForTextAdd();

            // Consumable timer advances only while the game is playing and paused.
            if (GameAttribute.gameAttribute.pause)
                showConsumiblesTime += Time.deltaTime;
        }
        else
        {
            // Shop animations run only outside play.
            UpdatePanelPlayer();
            UpdatePanelSkin();
            UpdatePanelCar();
        }

        // Box, mission and record screens are updated on every frame, in play or not.
        UpdateBoxScreen();
        UpdateDailyMissionGUI();
        UpdateCollectMissionGUI();
        UpdateInfoMissionScreen();
        UpdateInfoRecordScreen();
    }

    /// <summary>
    /// On Android the restore button, its label and the leaderboard text are hidden; EnableiOSGUI
    /// shows the same three.
    /// </summary>
    public void EnableAndroidGUI()
    {
        restoreButton.SetActive(false);
        restoreLabel.SetActive(false);
        leaderboardText.SetActive(false);
    }

    public void EnableiOSGUI()
    {
        restoreButton.SetActive(true);
        restoreLabel.SetActive(true);
        leaderboardText.SetActive(true);
    }

    IEnumerator WaitLoading()
    {
        // The 3D GUI camera stays off while the load screen shows and is switched back on as the
        // last step.
        cameraGUI3D.SetActive(false);

        if (PatternSystem.instance == null)
        {
            // If PatternSystem is not created yet, waits one step: a fixed update while paused
            // (timeScale 0), otherwise one frame.
            if (Time.timeScale == 0)
                yield return new WaitForFixedUpdate();
            else
                yield return 0;
        }            
            
        // The loading bar takes the percent divided by 100, so 45 percent sets a value of 0.45;
        // each pass waits one step in the same way as above.
        while (!PatternSystem.instance.GetLoadingComplete())
        {
            loadingBar.value = PatternSystem.instance.GetLoadingPercent() / 100.0f;

            if (Time.timeScale == 0)
                yield return new WaitForFixedUpdate();
            else
                yield return 0;
        }

        // Runs once loading is done, so each tween is re-based on its widget's laid-out position.
        InitTweens();
        
        language.text = LocalizationManager.CurrentLanguage;
        
        // The high score is also reloaded each time OpenPanelIni runs.
        SetHighScore(GameData.LoadHighScore());        

        // All banners start hidden, whatever state the scene was saved in.
        for (int i = 0; i < banners.Length; i++)
            banners[i].SetActive(false);

        // Clears the load panel and every other panel before the first screen is chosen.
        HideAll();

        // A true result from GameData.LoadTutorial goes straight into Play; otherwise the main
        // menu opens.
        if (GameData.LoadTutorial())
            Play();
        else
            OpenPanelIni();

        // Re-enabled only after the first screen is set up, so 3D elements appear with it.
        cameraGUI3D.SetActive(true);
    }

    /// <summary>
    /// Activates every panel root and guiWait; HideAll mirrors it and also switches off the shop
    /// camera, the 3D high score and blur.
    /// </summary>
    void ShowAll()
    {
        panelLoad.SetActive(true);
        panelIni.SetActive(true);
        panelPlayer.SetActive(true);
        panelMission.SetActive(true);
        panelShop.SetActive(true);
        panelPlay.SetActive(true);
        panelSaveMe.SetActive(true);
        panelPause.SetActive(true);
        panelScore.SetActive(true);
        panelOptions.SetActive(true);
        panelReward.SetActive(true);
        panelInfoMission.SetActive(true);
        panelInfoRecord.SetActive(true);
        panelNews.SetActive(true);
        panelDialog.SetActive(true);

        guiWait.Enable();

        panelSkin.SetActive(true);
        panelCar.SetActive(true);
        panelUpgrades.SetActive(true);

        panelMissionGP.SetActive(true);
        panelMissionDaily.SetActive(true);
        panelMissionCollect.SetActive(true);

        panelCoins.SetActive(true);
        panelBills.SetActive(true);

        panelBuyConsum.SetActive(true);
        panelBuyBox.SetActive(true);
        panelBuyBoxInfo.SetActive(true);
        panelConsumibles.SetActive(true);        
    }

    /// <summary>
    /// Reset step used before opening the main menu or the player shop; each Open* method then
    /// activates only its own panel.
    /// </summary>
    void HideAll()
    {
        panelLoad.SetActive(false);
        panelIni.SetActive(false);
        panelPlayer.SetActive(false);
        panelMission.SetActive(false);
        panelShop.SetActive(false);
        panelPlay.SetActive(false);
        panelSaveMe.SetActive(false);
        panelPause.SetActive(false);
        panelScore.SetActive(false);
        panelOptions.SetActive(false);
        panelReward.SetActive(false);
        panelInfoMission.SetActive(false);
        panelInfoRecord.SetActive(false);
        panelNews.SetActive(false);
        panelDialog.SetActive(false);

        guiWait.Disable();
        
        panelSkin.SetActive(false);
        panelCar.SetActive(false);
        panelUpgrades.SetActive(false);

        panelMissionGP.SetActive(false);
        panelMissionDaily.SetActive(false);
        panelMissionCollect.SetActive(false);

        panelCoins.SetActive(false);
        panelBills.SetActive(false);

        panelBuyConsum.SetActive(false);
        panelBuyBox.SetActive(false);
        panelBuyBoxInfo.SetActive(false);
        panelConsumibles.SetActive(false);

        cameraShop.SetActive(false);

        highscore3D.gameObject.SetActive(false);
        highscore3D_back.gameObject.SetActive(false);

        DisableBlur();        
    }

    /// <summary>
    /// Disables the TweenPosition on each listed object, stopping its animation; each object must
    /// carry that component, or DisableTween throws.
    /// </summary>
    void DisableTweens()
    {
        DisableTween(buySkinBtt.GetComponent<TweenPosition>());
        DisableTween(buyCarBtt.GetComponent<TweenPosition>());
        DisableTween(buyUpgradeBtt.GetComponent<TweenPosition>());

        DisableTween(buyMissionGpBtt.GetComponent<TweenPosition>());
        DisableTween(buyMissionDailyBtt.GetComponent<TweenPosition>());
        DisableTween(buyMissionCollectBtt.GetComponent<TweenPosition>());

        DisableTween(buyCoinsBtt.GetComponent<TweenPosition>());
        DisableTween(buyBillsBtt.GetComponent<TweenPosition>());

        DisableTween(buyConsumBtt.GetComponent<TweenPosition>());
        DisableTween(buyBoxBtt.GetComponent<TweenPosition>());

        DisableTween(mailButton.GetComponent<TweenPosition>());
        DisableTween(crossPromotion.transform.parent.GetComponent<TweenPosition>());

        DisableTween(facebookButton.GetComponent<TweenPosition>());
        DisableTween(twitterButton.GetComponent<TweenPosition>());
        DisableTween(googlePlusButton.GetComponent<TweenPosition>());
        DisableTween(freeBoxButton.GetComponent<TweenPosition>());
        DisableTween(freeBoxParentButton.GetComponent<TweenPosition>());
        DisableTween(freeBoxParentText.GetComponent<TweenPosition>());
        DisableTween(playLabel.GetComponent<TweenPosition>());
        DisableTween(textBoxOpen.GetComponent<TweenPosition>());

        DisableTween(finalScore.transform.parent.GetComponent<TweenPosition>());
        DisableTween(finalCoins.transform.parent.GetComponent<TweenPosition>());
        DisableTween(finalBills.transform.parent.GetComponent<TweenPosition>());
        DisableTween(highScore.transform.parent.GetComponent<TweenPosition>());

        DisableTween(soundOptions.GetComponent<TweenPosition>());
        DisableTween(rankingOptions.GetComponent<TweenPosition>());
        DisableTween(rateUsOptions.GetComponent<TweenPosition>());
        DisableTween(restoreOptions.GetComponent<TweenPosition>());

        DisableTween(carSpark.GetComponent<TweenPosition>());
        DisableTween(skinSpark.GetComponent<TweenPosition>());
        DisableTween(upgradeSpark.GetComponent<TweenPosition>());
        DisableTween(gpSpark.GetComponent<TweenPosition>());
        DisableTween(dailySpark.GetComponent<TweenPosition>());
        DisableTween(weeklySpark.GetComponent<TweenPosition>());
        DisableTween(consumSpark.GetComponent<TweenPosition>());
        DisableTween(boxSpark.GetComponent<TweenPosition>());
        DisableTween(coinSpark.GetComponent<TweenPosition>());
        DisableTween(billSpark.GetComponent<TweenPosition>());
        DisableTween(dailyHubSpark.GetComponent<TweenPosition>());
        DisableTween(rewardHubSpark.GetComponent<TweenPosition>());
        DisableTween(billIconSpark.GetComponent<TweenPosition>());
        DisableTween(collectIconSpark.GetComponent<TweenPosition>());
        DisableTween(icon1Spark.GetComponent<TweenPosition>());
        DisableTween(icon2Spark.GetComponent<TweenPosition>());
        DisableTween(icon3Spark.GetComponent<TweenPosition>());

        DisableTween(nitroSpark.GetComponent<TweenPosition>());
        DisableTween(magnetSpark.GetComponent<TweenPosition>());
        DisableTween(multSpark.GetComponent<TweenPosition>());
        DisableTween(shieldSpark.GetComponent<TweenPosition>());
        DisableTween(fullmultSpark.GetComponent<TweenPosition>());
        DisableTween(impulseSpark.GetComponent<TweenPosition>());
    }

    /// <summary>
    /// Turning the component off halts the tween without changing its from or to values.
    /// </summary>
    void DisableTween(TweenPosition tween)
    {
        tween.enabled = false;       
    }

    /// <summary>
    /// Re-bases each tween on the widget's current position: InitTweenFrom for elements that slide
    /// away from where they rest, InitTweenTo for elements that slide in to where they rest. The
    /// sparks are not re-based here.
    /// </summary>
    void InitTweens()
    {
        InitTweenFrom(buySkinBtt.GetComponent<TweenPosition>());
        InitTweenFrom(buyCarBtt.GetComponent<TweenPosition>());
        InitTweenFrom(buyUpgradeBtt.GetComponent<TweenPosition>());

        InitTweenFrom(buyMissionGpBtt.GetComponent<TweenPosition>());
        InitTweenFrom(buyMissionDailyBtt.GetComponent<TweenPosition>());
        InitTweenFrom(buyMissionCollectBtt.GetComponent<TweenPosition>());

        InitTweenFrom(buyCoinsBtt.GetComponent<TweenPosition>());
        InitTweenFrom(buyBillsBtt.GetComponent<TweenPosition>());

        InitTweenFrom(buyConsumBtt.GetComponent<TweenPosition>());
        InitTweenFrom(buyBoxBtt.GetComponent<TweenPosition>());

        InitTweenTo(mailButton.GetComponent<TweenPosition>());
        InitTweenTo(crossPromotion.transform.parent.GetComponent<TweenPosition>());

        InitTweenTo(facebookButton.GetComponent<TweenPosition>());
        InitTweenTo(twitterButton.GetComponent<TweenPosition>());
        InitTweenTo(googlePlusButton.GetComponent<TweenPosition>());
        InitTweenTo(freeBoxButton.GetComponent<TweenPosition>());
        InitTweenFrom(freeBoxParentButton.GetComponent<TweenPosition>());
        InitTweenFrom(freeBoxParentText.GetComponent<TweenPosition>());
        InitTweenFrom(playLabel.GetComponent<TweenPosition>());
        InitTweenFrom(textBoxOpen.GetComponent<TweenPosition>());

        InitTweenTo(finalScore.transform.parent.GetComponent<TweenPosition>());
        InitTweenTo(finalCoins.transform.parent.GetComponent<TweenPosition>());
        InitTweenTo(finalBills.transform.parent.GetComponent<TweenPosition>());
        InitTweenTo(highScore.transform.parent.GetComponent<TweenPosition>());

        InitTweenTo(soundOptions.GetComponent<TweenPosition>());
        InitTweenTo(rankingOptions.GetComponent<TweenPosition>());
        InitTweenTo(rateUsOptions.GetComponent<TweenPosition>());
        InitTweenTo(restoreOptions.GetComponent<TweenPosition>());
    }

    /// <summary>
    /// Keeps the authored from-to shift and moves it onto the widget's actual position: authored
    /// from (0,0,0) and to (0,-100,0) with the widget at (50,200,0) give from (50,200,0) and to
    /// (50,100,0).
    /// </summary>
    void InitTweenFrom(TweenPosition tween)
    {
        Vector3 offset = tween.from;
        tween.from = tween.transform.localPosition;
        tween.to += tween.from - offset;
    }

    /// <summary>
    /// Mirror of InitTweenFrom with the end fixed to the widget's position: authored to (0,0,0) and
    /// from (300,0,0) with the widget at (-200,40,0) give to (-200,40,0) and from (100,40,0).
    /// </summary>
    void InitTweenTo(TweenPosition tween)
    {
        Vector3 offset = tween.to;
        tween.to = tween.transform.localPosition;
        tween.from += tween.to - offset;
    }

    /// <summary>
    /// Projects the 2D widget's world point to screen pixels through the GUI camera, sets the depth
    /// to 2 units past the 3D camera's near plane, and unprojects it through the 3D camera, so the
    /// model sits over the widget.
    /// </summary>
    void Set3D(Vector3 elem2Dpos, GameObject elem3D)
    {
        Vector3 screenPos = cameraGUI.GetComponent<Camera>().WorldToScreenPoint(elem2Dpos);
        screenPos.z = cameraGUI3D.GetComponent<Camera>().nearClipPlane + 2;
        elem3D.transform.position = cameraGUI3D.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
    }

    void EnableCameraGUI3D()
    {
        cameraGUI3D.SetActive(true);
    }

    /// <summary>
    /// The guard drops a call made within 0.1 s of the options panel opening, while that panel is
    /// still active.
    /// </summary>
    public void OpenPanelIni()
    {
        if (IsPanelOptions() && Time.time - openOptionsTime < 0.1f)
            return;

        HideAll();

        EnableMailBtt();
        FreeBox();   
        
        // If the stored car is not unlocked, BuyCar(0) is called instead of SelectCar; skins below
        // follow the same rule.
        if (ShopCharacter.instance.IsPlayerUnlocked(ShopCharacter.instance.GetSelectedCar()))
            ShopCharacter.instance.SelectCar(ShopCharacter.instance.GetSelectedCar());
        else
            ShopCharacter.instance.BuyCar(0);

        if (ShopCharacter.instance.IsSkinUnlocked(ShopCharacter.instance.GetSelectedSkin()))
            ShopCharacter.instance.SelectSkin(ShopCharacter.instance.GetSelectedSkin());
        else
            ShopCharacter.instance.BuySkin(0);

        ShopCharacter.instance.InitPlayersPos();
        ShopCharacter.instance.DisablePilots();

        SetHighScore(GameData.LoadHighScore());
        highscore3D.gameObject.SetActive(true);
        highscore3D_back.gameObject.SetActive(true);

        panelIni.SetActive(true);

        // The free-box incentivized ad is requested only on Android and iPhone, and only when it
        // is not already available.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!AlleTro.Bridge.isAvailableHZIncentivizedAd("free-box"))
                AlleTro.Bridge.fetchHZIncentivizedAd("free-box");
        }

        // The first visit replays the slide-in of the mail, cross-promotion, free-box and social
        // buttons; later visits only set the free-box parent tween delays to 0.
        if (!animIniDone)
        {
            animIniDone = true;

            mailButton.GetComponent<TweenPosition>().ResetToBeginning();
            mailButton.GetComponent<TweenPosition>().PlayForward();
            crossPromotion.transform.parent.GetComponent<TweenPosition>().ResetToBeginning();
            crossPromotion.transform.parent.GetComponent<TweenPosition>().PlayForward();
            freeBoxButton.GetComponent<TweenPosition>().ResetToBeginning();
            freeBoxButton.GetComponent<TweenPosition>().PlayForward();
            freeBoxParentButton.GetComponent<TweenPosition>().ResetToBeginning();
            freeBoxParentButton.GetComponent<TweenPosition>().PlayForward();
            freeBoxParentText.GetComponent<TweenPosition>().ResetToBeginning();
            freeBoxParentText.GetComponent<TweenPosition>().PlayForward();
            facebookButton.GetComponent<TweenPosition>().ResetToBeginning();
            facebookButton.GetComponent<TweenPosition>().PlayForward();
            twitterButton.GetComponent<TweenPosition>().ResetToBeginning();
            twitterButton.GetComponent<TweenPosition>().PlayForward();
            googlePlusButton.GetComponent<TweenPosition>().ResetToBeginning();
            googlePlusButton.GetComponent<TweenPosition>().PlayForward();
        }
        else
        {
            freeBoxParentButton.GetComponent<TweenPosition>().delay = 0;
            freeBoxParentText.GetComponent<TweenPosition>().delay = 0;
        }

        // The play label's tween is replayed on every visit, unlike the buttons above.
        playLabel.GetComponent<TweenPosition>().ResetToBeginning();
        playLabel.GetComponent<TweenPosition>().PlayForward();

        SettingMaterial.instance.SnowNormal();
        SettingMaterial.instance.StartCoroutine(SettingMaterial.instance.SmoothStartWeather());

        AlleTro.Bridge.logScreenGoogleAnalytics("Main Menu");
        AlleTro.Bridge.logEventGoogleAnalytics("HomeScreen", "Start", "Start" + (GameData.IsFirstLaunch() ? "1stTime" : ""));
        // Runs after the home-screen event, which has already used GameData.IsFirstLaunch for its
        // label.
        GameData.DisableFirstTimeUseBehaviourIfNecessary();

        // Shown last, after HideAll has cleared the screen.
        freeBox3D.SetActive(true);
        freeBoxParentText.SetActive(true);
    }

    public bool IsPanelIni()
    {
        return panelIni.activeInHierarchy;
    }

    public void EnableMailBtt()
    {
        mailButton.GetComponent<UIButton>().enabled = true;
    }

    public void DisableMailBtt()
    {
        mailButton.GetComponent<UIButton>().enabled = false;
    }

    public void EnableFreeBoxBtt()
    {
        freeBoxButton.GetComponent<UIButton>().enabled = true;
        freeBoxText.enabled = true;
    }

    public void DisableFreeBoxBtt()
    {
        freeBoxButton.GetComponent<UIButton>().enabled = false;
        freeBoxText.enabled = false;
    }

    public void FreeBox()
    {
        if (ShopCharacter.instance.IsFreeBoxResetTime())
            ShopCharacter.instance.ResetFreeBox();

        if (ShopCharacter.instance.IsFreeBoxAvailable())
        {
            EnableFreeBoxBtt();
        }
        else
        {
            DisableFreeBoxBtt();
        }
    }

    /// <summary>
    /// Opens the shop with the car tab: the camera is snapped back to its initial position, so any
    /// skin-tab zoom left over from a previous visit is undone.
    /// </summary>
    public void OpenPanelPlayer()
    {
        HideAll();
        panelPlayer.SetActive(true);

        cameraShop.SetActive(true);
        cameraShop.transform.position = cameraShopIniPos;
        pedestal3D.SetActive(true);

        ShopCharacter.instance.EnablePilots();
        
        OpenPanelCar();
        
        SettingMaterial.instance.DisableWeather();       
    }

    /// <summary>
    /// Redraws the car and skin price labels only; it does not call GetCarPrices or GetSkinPrices
    /// again.
    /// </summary>
    public void RefreshPanelPLayer()
    {
        ShowCarPrices();
        ShowSkinPrices();
    }

    public bool IsPanelPlayer()
    {
        return panelPlayer.activeInHierarchy;
    }

    void UpdatePanelPlayer()
    {
        if (IsPanelPlayer() && PatternSystem.instance.GetLoadingComplete())
        {
            // t climbs by tSpeed until it reaches 1, then resets to 0 on the next frame: with t at
            // 0.998 and tSpeed 0.005 it becomes 1.003, Vector3.Lerp clamps that to 360 degrees,
            // and the following frame restarts at 0.
            if (t < 1)
                t += tSpeed;
            else
                t = 0;

            playerRotation = Vector3.Lerp(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 360.0f, 0.0f), t);
            pedestal3D.transform.localRotation = Quaternion.Euler(playerRotation);
            ShopCharacter.instance.ShopPlayersPos();

            // Zoom speed is 0.2 world units per frame, so a 1-unit move takes 5 frames; within 0.2
            // the camera snaps exactly onto the target. The speed depends on frame rate, not on
            // time.
            float speedZoom = 0.2f;
                        
            if (IsPanelSkin())
            {
                Vector2 zoom = skinZoom[0];

                if (ShopCharacter.instance.GetSelectedCar() < skinZoom.Length)
                    zoom = skinZoom[ShopCharacter.instance.GetSelectedCar()];

                // Target is the initial position moved along the camera's current up and forward
                // axes by the zoom pair for this car.
                Vector3 currZoom = cameraShopIniPos + cameraShop.transform.up * zoom.x + cameraShop.transform.forward * zoom.y;

                if ((currZoom - cameraShop.transform.position).magnitude > speedZoom)
                    cameraShop.transform.position += (currZoom - cameraShop.transform.position).normalized * speedZoom;
                else
                    cameraShop.transform.position = currZoom;

                // After one second on the tab, the selected skin follows the focused grid element
                // on every frame.
                if (Time.time - openSkinTime > 1.0f)
                    ShopCharacter.instance.SelectSkin(gridSkin.GetFocusedElement());
            }
            else
            {
                // Outside the skin tab the camera eases back to its initial position at the same
                // 0.2 step.
                if ((cameraShopIniPos - cameraShop.transform.position).magnitude > speedZoom)
                    cameraShop.transform.position += (cameraShopIniPos - cameraShop.transform.position).normalized * speedZoom;
                else
                    cameraShop.transform.position = cameraShopIniPos;

                if (Time.time - openCarTime > 1.0f)
                    ShopCharacter.instance.SelectCar(gridCar.GetFocusedElement());
            }
        }
    }

    /// <summary>
    /// Switches to the skin tab: focuses the grid on the stored skin, re-selects the stored car,
    /// refreshes prices and names, and leaves only the skin tab's button and spark tweens playing.
    /// </summary>
    public void OpenPanelSkin()
    {
        panelSkin.SetActive(true);
        panelCar.SetActive(false);
        panelUpgrades.SetActive(false);

        gridSkin.FocusOn(ShopCharacter.instance.GetSelectedSkin());
        ShopCharacter.instance.SelectCar(ShopCharacter.instance.GetSelectedCar());

        GetSkinPrices();
        ShowSkinPrices();
        ShowSkinNames();

        buySkinBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyCarBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyUpgradeBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buySkinBtt.GetComponent<TweenPosition>().PlayForward();
        buyCarBtt.GetComponent<TweenPosition>().enabled = false;
        buyUpgradeBtt.GetComponent<TweenPosition>().enabled = false;
        buySkinBttActive.SetActive(true);
        buyCarBttActive.SetActive(false);
        buyUpgradeBttActive.SetActive(false);

        skinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        carSpark.GetComponent<TweenPosition>().ResetToBeginning();
        upgradeSpark.GetComponent<TweenPosition>().ResetToBeginning();
        carSpark.GetComponent<TweenPosition>().enabled = false;
        upgradeSpark.GetComponent<TweenPosition>().enabled = false;
        skinSpark.GetComponent<TweenPosition>().PlayForward();

        for (int i = 0; i < skins3D.Length; i++)
        {
            // Starts each skin's "Shop" animation at a staggered normalized time: skin 13 starts
            // at 0.3. The pattern repeats every 10 models.
            float delay = (i % 10) / 10.0f;
            skins3D[i].GetComponentInChildren<Animator>().Play("Shop", -1, delay);
        }
            

        // Starts the one-second delay before UpdatePanelSkin-era selection (in UpdatePanelPlayer)
        // follows the grid.
        openSkinTime = Time.time;

        AlleTro.Bridge.logScreenGoogleAnalytics("Skins");
    }

    public bool IsPanelSkin()
    {
        return panelSkin.activeInHierarchy;
    }

    /// <summary>
    /// Repositions each skin model over its backing widget on every frame, so models follow the
    /// grid as it scrolls; skinsBacks must be at least as long as skins3D.
    /// </summary>
    void UpdatePanelSkin()
    {
        if (IsPanelSkin())
        {
            for (int i = 0; i < skins3D.Length; i++)            
                Set3D(skinsBacks[i].worldCenter, skins3D[i]);
        }
    }

    /// <summary>
    /// Car-tab counterpart of OpenPanelSkin: focuses the grid on the stored car, re-selects the
    /// stored skin and leaves only the car tab's tweens playing.
    /// </summary>
    public void OpenPanelCar()
    {
        panelSkin.SetActive(false);
        panelCar.SetActive(true);
        panelUpgrades.SetActive(false);

        gridCar.FocusOn(ShopCharacter.instance.GetSelectedCar());
        ShopCharacter.instance.SelectSkin(ShopCharacter.instance.GetSelectedSkin());

        GetCarPrices();
        ShowCarPrices();
        ShowCarNames();

        buySkinBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyCarBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyUpgradeBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buySkinBtt.GetComponent<TweenPosition>().enabled = false;
        buyCarBtt.GetComponent<TweenPosition>().PlayForward();
        buyUpgradeBtt.GetComponent<TweenPosition>().enabled = false;
        buySkinBttActive.SetActive(false);
        buyCarBttActive.SetActive(true);
        buyUpgradeBttActive.SetActive(false);

        skinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        carSpark.GetComponent<TweenPosition>().ResetToBeginning();
        upgradeSpark.GetComponent<TweenPosition>().ResetToBeginning();
        skinSpark.GetComponent<TweenPosition>().enabled = false;
        upgradeSpark.GetComponent<TweenPosition>().enabled = false;
        carSpark.GetComponent<TweenPosition>().PlayForward();

        openCarTime = Time.time;

        AlleTro.Bridge.logScreenGoogleAnalytics("Bikes");
    }

    public bool IsPanelCar()
    {
        return panelCar.activeInHierarchy;
    }

    /// <summary>
    /// Uses the t that UpdatePanelPlayer advances earlier in the same Update, so cars turn in step
    /// with the pedestal; the -90 degree X tilt is kept while the Y angle sweeps 0 to 360.
    /// </summary>
    void UpdatePanelCar()
    {
        if (IsPanelCar())
        {
            Vector3 rotation = Vector3.Lerp(new Vector3(-90.0f, 0.0f, 0.0f), new Vector3(-90.0f, 360.0f, 0.0f), t);

            for (int i = 0; i < cars3D.Length; i++)
            {
                Set3D(carsBacks[i].worldCenter, cars3D[i]);
                cars3D[i].transform.localRotation = Quaternion.Euler(rotation);
            }
        }
    }

    /// <summary>
    /// Refreshes the upgrade bars and costs before showing the tab; item models are placed once
    /// here, 0.05 up in GUI world space, rather than every frame like skins and cars.
    /// </summary>
    public void OpenPanelUpgrades()
    {
        UpdateUpgradeBars();
        SetUpgradeItemsCost();

        panelSkin.SetActive(false);
        panelCar.SetActive(false);
        panelUpgrades.SetActive(true);

        buySkinBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyCarBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buyUpgradeBtt.GetComponent<TweenPosition>().ResetToBeginning();
        buySkinBtt.GetComponent<TweenPosition>().enabled = false;
        buyCarBtt.GetComponent<TweenPosition>().enabled = false;
        buyUpgradeBtt.GetComponent<TweenPosition>().PlayForward();
        buySkinBttActive.SetActive(false);
        buyCarBttActive.SetActive(false);
        buyUpgradeBttActive.SetActive(true);

        for (int i = 0; i < items3D.Length; i++)
            Set3D(itemBacks[i].worldCenter + new Vector3(0, 0.05f, 0), items3D[i]);

        skinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        carSpark.GetComponent<TweenPosition>().ResetToBeginning();
        upgradeSpark.GetComponent<TweenPosition>().ResetToBeginning();
        skinSpark.GetComponent<TweenPosition>().enabled = false;
        carSpark.GetComponent<TweenPosition>().enabled = false;
        upgradeSpark.GetComponent<TweenPosition>().PlayForward();

        AlleTro.Bridge.logScreenGoogleAnalytics("Upgrades");
    }

    public bool IsPanelUpgrades()
    {
        return panelUpgrades.activeInHierarchy;       
    }    

    /// <summary>
    /// Replays the nitro spark tween from its start; MagnetSpark and MultSpark below do the same
    /// for their own sparks.
    /// </summary>
    public void NitroSpark()
    {
        nitroSpark.GetComponent<TweenPosition>().ResetToBeginning();
        nitroSpark.GetComponent<TweenPosition>().PlayForward();
    }

    public void MagnetSpark()
    {
        magnetSpark.GetComponent<TweenPosition>().ResetToBeginning();
        magnetSpark.GetComponent<TweenPosition>().PlayForward();
    }

    public void MultSpark()
    {
        multSpark.GetComponent<TweenPosition>().ResetToBeginning();
        multSpark.GetComponent<TweenPosition>().PlayForward();
    }
}
