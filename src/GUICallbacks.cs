/*
 * Routes UI button clicks from the main menu, options, gameplay, shop and panel tabs to the game's
 * controllers. Most handlers do nothing until PatternSystem reports that loading is complete.
 * After that they forward to GUIController for panels, ShopCharacter for purchases and upgrades,
 * GameController and GameAttribute for run state, and Bridge for the store, analytics and platform
 * services. Several handlers find the pressed button by comparing UIButton.current with arrays
 * held by GUIController, then use its index in ShopCharacter arrays that must line up with them.
 * Dialog answers come back through private handlers subscribed to OnComplete, and the panel
 * openers stamp clicIniDB so that tab handlers can ignore calls made in the same frame.
 */
using UnityEngine;

using AlleTro;

using I2.Loc;

public class GUICallbacks : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake; if more than one component wakes, the last one to do so wins.
	/// </summary>
	public static GUICallbacks instance;

	/// <summary>
	/// Cached once in Awake. OnClickGPSaveMe uses it when the player cannot afford a save: other
	/// platforms get the save for free, while Android and iOS get a purchase offer.
	/// </summary>
	private bool isiOSorAndroid;
	/// <summary>
	/// Time.time of the last top-level panel open (player, mission or shop). ClicOnDownbarIni
	/// compares it with the current frame's time.
	/// </summary>
	private float clicIniDB;

	#region BASIC FUNCTIONS

	void Awake()
	{
		instance = this;

		isiOSorAndroid =  Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	#endregion BASIC FUNCTIONS

	#region GENERAL CALLS

	void Start()
	{
		// Applies the saved sound setting once at scene start: when it is off, all sounds are
		// paused.
		if ( !GameData.LoadSound() )
		{
			SoundManager.Instance.PauseAllSounds();
		}
	}

	#endregion GENERAL CALLS

	#region MAINMENU CALLBACKS




	public void OnClickMMChangeLanguage(  )
	{
		// IndexOf gives -1 when the current language is not in the list, so the increment lands on
		// 0, the first language. With three languages and the current one at index 2, i becomes 3
		// and wraps to 0.
		int i = LocalizationManager.GetAllLanguages().IndexOf( LocalizationManager.CurrentLanguage );
		i ++;
		if ( i >= LocalizationManager.GetAllLanguages().Count )
		{
			i = 0;
		}

		LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[ i ];

		GUIController.instance.language.text = LocalizationManager.CurrentLanguage;
	}

	public void OnClickMMReplayVideo()
	{
	}

	public void OnClickMMBuyCar(  )
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// The grid is the pressed button's parent, and its focused element is what gets
			// bought, so the button must sit directly under a GUIGrid.
			ShopCharacter.instance.BuyCar ( UIButton.current.transform.parent.GetComponent<GUIGrid>().GetFocusedElement() );
		}
	}

	public void OnClickMMBuySkin(  )
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			ShopCharacter.instance.BuySkin ( UIButton.current.transform.parent.GetComponent<GUIGrid>().GetFocusedElement() );
		}
	}

	public void OnClickMMBuyMission(  )
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// The pressed button's identity picks mission slot 0, 1 or 2; a button that matches
			// none of the three entries does nothing.
			if ( UIButton.current.gameObject == GUIController.instance.buyMissionButtons[ 0 ].gameObject )
			{
				ShopCharacter.instance.BuyMission ( 0 );
			}
			else if ( UIButton.current.gameObject == GUIController.instance.buyMissionButtons[ 1 ].gameObject )
			{
				ShopCharacter.instance.BuyMission ( 1 );
			}
			else if ( UIButton.current.gameObject == GUIController.instance.buyMissionButtons[ 2 ].gameObject )
			{
				ShopCharacter.instance.BuyMission ( 2 );
			}
		}
	}

	public void OnClickMMUpgradeNitro()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// The bar refresh and the spark effect run only when the upgrade call returns true;
			// the same pattern holds for magnet and score multiplier.
			if ( ShopCharacter.instance.UpgradeNitro() )
			{
				GUIController.instance.UpdateUpgradeBars( "Nitro" );
				GUIController.instance.NitroSpark();
			}
		}
	}

	public void OnClickMMUpgradeMagnet()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( ShopCharacter.instance.UpgradeMagnet() )
			{
				GUIController.instance.UpdateUpgradeBars( "Magnet" );
				GUIController.instance.MagnetSpark();
			}
		}
	}

	public void OnClickMMUpgradeMultScore()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( ShopCharacter.instance.UpgradeMultScore() )
			{
				GUIController.instance.UpdateUpgradeBars( "MultScore" );
				GUIController.instance.MultSpark();
			}
		}
	}

	public void OnClickMMBuyBox()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// The reward panel opens only when BuyBox returns true.
			if ( ShopCharacter.instance.BuyBox() )
			{
				GUIController.instance.OpenPanelReward( GUIController.RewardType.Box );
			}
		}
	}

	public void OnClickMMOpenBoxInfo()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			GUIController.instance.OpenPanelBuyBoxInfo();
		}
	}

	public void OnClickMMCloseBoxInfo()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			GUIController.instance.ClosePanelBuyBoxInfo();
		}
	}

	public void OnClickMMCloseNews()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			GUIController.instance.ClosePanelNews();
		}
	}

	public void OnClickMMBuyImpulse()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// No result from BuyImpulse is checked; the spark follows the call directly, as it
			// does for shield and full multiply.
			ShopCharacter.instance.BuyImpulse();
			GUIController.instance.ImpulseSpark();
		}
	}

	public void OnClickMMBuyShield()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			ShopCharacter.instance.BuyShield();
			GUIController.instance.ShieldSpark();
		}
	}

	public void OnClickMMBuyFullMultiply()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			ShopCharacter.instance.BuyFullMultiply();
			GUIController.instance.FullMultSpark();
		}
	}

	public void OnClickMMFreeCoins()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// The analytics event is logged before ShopCharacter handles the request, so it
			// records the press, not the outcome.
			Bridge.logEventGoogleAnalytics( "Free Coins", "Pressed" );

	        ShopCharacter.instance.FreeCoins();
		}
	}

	public void OnClickMMFreeBox()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			Bridge.logEventGoogleAnalytics( "Free Box", "Pressed" );

	        ShopCharacter.instance.FreeBox();
		}
	}

	public void OnClickMMNoAds()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// Marks a purchase as in progress on ShopCharacter before the product id goes to the
			// store.
			ShopCharacter.instance.buying = true;
			Bridge.buyProduct ( "com.calvonia.dirtbikesurvival.noads" );
		}
	}

	public void OnClickPlay()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// Play starts only when both the selected car and the selected skin are unlocked;
			// otherwise the click does nothing.
			if ( ShopCharacter.instance.IsCurrentPlayerUnlocked() &&
				ShopCharacter.instance.IsCurrentSkinUnlocked() )
			{
				// The news panel is opened before Play when AppEventHandler reports the first run
				// of a new version.
				if ( AppEventHandler.FirstTimeNewVersion() )
				{
					GUIController.instance.OpenPanelNews();
				}

				GUIController.instance.cameraScore.SetActive( false );
				GUIController.instance.Play();
			}
		}
	}

	#endregion MAINMENU CALLBACKS
	
	#region SOUND CALLS
	
	public void OnClickSound()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// Writes the inverse of the stored flag and persists it, then reads it back to choose
			// Mute or UnMute, so the audio state always follows the stored value.
			GameData.SaveSound( !GameData.LoadSound() );
			GameData.SaveToDisk();

			if ( GameData.LoadSound() )
			{
				SoundManager.Instance.UnMute();
			}
			else
			{
				SoundManager.Instance.Mute();
			}

			GUIController.instance.UpdateSoundBtt();
		}
	}
	
	#endregion SOUND CALLS

	#region CROSS PROMOTION CALLS

	public void OnClickMMCrossPromotionUp()
	{
		// The cross-promotion handlers skip the loading check; the icon name and store link both
		// come from GameData.
		Bridge.logEventGoogleAnalytics( "Cross Promotion", GameData.LoadNameIconUpCrossPromotion(), "First Icon" );
		Bridge.viewStoreProduct( GameData.LoadUrlIconUpCrossPromotion() );
	}

	public void OnClickMMCrossPromotionDown()
	{
		Bridge.logEventGoogleAnalytics( "Cross Promotion", GameData.LoadNameIconDownCrossPromotion(), "Second Icon" );
		Bridge.viewStoreProduct( GameData.LoadUrlIconDownCrossPromotion() );
	}

	#endregion CROSS PROMOTION CALLS

	#region OPTIONS MENU CALLBACKS

	public void OnClickOMLeaderboard()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// When the player is not authenticated, a localized two-button dialog is shown and its
			// answer is handled by OnDialogComplete.
			if ( AppEventHandler.IsPlayerGameCenterAuthenticated() )
			{
				Bridge.showLeaderboard( "LEADERBOARD_ID" );
			}
			else
			{
				Dialog dialog = Dialog.Create( Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_44"),  Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_45"),
					Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_50") , Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_51") );
				dialog.OnComplete += OnDialogComplete;
			}
		}
	}
	
	void OnDialogComplete( bool result )
	{
		// Only a positive answer records the preference and starts Game Center initialisation; a
		// decline does nothing.
		if ( result )
		{
			GameData.SaveShowingLeaderboard( true );
			Bridge.initGameCenterManager();
		}
	}
	
	public void OnClickOMRateUs()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			UniRate.Instance.RateIfNetworkAvailable();
		}
	}

	public void OnClickMail()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			string destination = "support@game-studio.example";
			// The subject is a localized term followed by the bundle version in parentheses; the
			// destination is a fixed address.
			string subject = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_39") + " (ANDROID - V" + AppEventHandler.bundleVersion + ")";
			
			Bridge.sendMail( subject, destination );
		}
	}

	public void OnClickOMRestore()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// The wait panel is opened before the restore request is sent.
			GUIController.instance.OpenPanelWait();
			Bridge.restorePurchases();
		}
	}

	#endregion OPTIONS MENU CALLBACKS

	#region GAMEPLAY CALLBACKS

	public void OnClickGPOpenConsumibles()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			GUIController.instance.OpenPanelConsumibles();
		}
	}
	
	public void OnClickGPCloseConsumibles()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			GUIController.instance.ClosePanelConsumibles();
		}
	}

	public void OnClickGPUseImpulse()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
            GUIController.instance.UseImpulse();
		}
	}

	public void OnClickGPUseShield()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// Outside the tutorial the shield is always usable. During the tutorial it is usable
			// only at the shield step, and only once PassedBeginningStep2 holds.
			if ( !GameController.Instance.IsDoingTutorial() || ( GameController.Instance.tutorialStep == GameController.Instance.GetTutorialStepInd( "shield" ) && GameController.Instance.PassedBeginningStep2() ) )
			{
		        GUIController.instance.UseShield();
			}
		}
	}

	public void OnClickGPUseFullMultiply()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			GUIController.instance.UseFullMultiply();
		}
	}

	public void OnClickGPSuspend()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// Suspends only during a live run with life left. It silences all audio through
			// AudioListener.volume, pauses, and sets suspended, which OnClickGPResumeSuspend
			// clears.
			if ( GameAttribute.gameAttribute.isPlaying && GameAttribute.gameAttribute.life > 0 )
			{
				AudioListener.volume = 0;
				GameAttribute.gameAttribute.Pause();
				GameAttribute.gameAttribute.suspended = true;
				Bridge.logScreenGoogleAnalytics( "Pause" );
			}
		}
	}

	public void OnClickGPResumeSuspend()
	{
		// The flag is cleared before the resume call, even when that call's loading check stops
		// the resume itself.
		GameAttribute.gameAttribute.suspended = false;
		OnClickGPResume();
	}
	
	public void OnClickGPPause()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// Pausing is ignored once life has reached zero.
			if ( GameController.Instance.IsPlaying() && GameAttribute.gameAttribute.life > 0 )
			{
				GUIController.instance.Pause();
			}
		}
	}
	
	public void OnClickGPResume()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
		    // Resumes after GameController's resumeTime and restores volume to 1, undoing the 0
		    // set by OnClickGPSuspend.
		    GUIController.instance.Resume( GameController.Instance.resumeTime );
			AudioListener.volume = 1;
		}
	}

	public void OnClickGPSaveMe()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// Checks the stored bills plus the current run's bills; the stored bills are spent
			// first. With a cost of 10, 4 stored and 8 from the run, storage drops to 0 and the
			// run's bill drops by 6, to 2. With 15 stored, storage drops to 5 and the run's bill
			// is untouched.
			if ( GameData.LoadBill() + GameAttribute.gameAttribute.bill >= GameController.Instance.GetSaveMeCost() )
			{
				int totalBillsCurrent = GameData.LoadBill();
				if ( totalBillsCurrent >= GameController.Instance.GetSaveMeCost() )
				{
					totalBillsCurrent -= GameController.Instance.GetSaveMeCost();
					GameData.SaveBill( totalBillsCurrent );
				}
				else
				{
					GameData.SaveBill( 0 );
					GameAttribute.gameAttribute.bill -= GameController.Instance.GetSaveMeCost() - totalBillsCurrent;
				}

				// Analytics is logged only for a positive cost, and the second event reports the
				// combined balance after the charge.
				if ( GameController.Instance.GetSaveMeCost() > 0 )
				{
					Bridge.logEventGoogleAnalytics( "SaveMe", ( BossManager.Instance.BossIsOnScene ? "Boss" : "Level" ) + BossManager.Instance.GameLevel, "Bucks" + GameController.Instance.GetSaveMeCost() );
					Bridge.logEventGoogleAnalytics( "BucksBalanceChange", "SaveMe-" + GameController.Instance.GetSaveMeCost(), ( GameData.LoadBill() + GameAttribute.gameAttribute.bill ).ToString() );
				} 

		        // The save is granted and then the data is flushed to disk.
		        GUIController.instance.SaveMeOff();
		        GameController.Instance.SaveMe();

				GameData.SaveToDisk();
			}
			else
			{
				if ( !isiOSorAndroid )
				{
					GUIController.instance.SaveMeOff();
					GameController.Instance.SaveMe();
				}
				else
				{
					// Tags the purchase source and pauses the countdown while an offer may be
					// shown; the countdown resumes below only if no pack fits.
					ShopCharacter.instance.CurrentAffiliation = "SaveMe";
					GameController.Instance.PauseSaveMeCountDown();

					int totalBillsCurrent = GameData.LoadBill() + GameAttribute.gameAttribute.bill;

					// The shortfall shown in the dialog: a cost of 10 with 6 in total gives 4.
					int saveMeCounter = GameController.Instance.GetSaveMeCost() - totalBillsCurrent;
					
					// Picks the first pack, in array order, that closes the gap, so buyBucksIds
					// and buyBillsAmount must be index-aligned and ordered smallest first to offer
					// the cheapest enough pack. If no pack is big enough no dialog opens and the
					// countdown resumes.
					int i = 0;
					for ( ; i < ShopCharacter.Instance.buyBucksIds.Length ; i++ )
					{
						if ( totalBillsCurrent + ShopCharacter.instance.buyBillsAmount[ i ] >= GameController.Instance.GetSaveMeCost() )
						{
							// With the store loaded and connected, the offer shows the pack amount
							// and its localized price, and the product id is persisted for
							// OnBuyMoreCoinsDialogComplete. Otherwise the store is asked to load
							// and an informational dialog is shown; closing it resets the save-me
							// through OnCompleteMessage.
							if ( Bridge.IsStoreLoaded && Bridge.IsConnected )
							{
								Dialog dialog = Dialog.Create( Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_09") , Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_10") + saveMeCounter.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_11") +
									Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_12") + ShopCharacter.instance.buyBillsAmount[ i ].ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_13") + Bridge.getProductLocalizedPrice ( ShopCharacter.Instance.buyBucksIds[ i ] ) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_14")
									, Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01") , Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02") );
								
								GameData.SavePackageToBuy( ShopCharacter.Instance.buyBucksIds[ i ] );
								dialog.OnComplete += OnBuyMoreCoinsDialogComplete;
								break;
							}
							else
							{
								Bridge.loadStore();
								Dialog dialog = Dialog.Create( Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_19") , Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_20") + saveMeCounter.ToString() +
								                              		Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_21") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_22"));
								dialog.OnComplete += OnCompleteMessage;
								break;
							}
						}
					}
					// i reaches the array length only when the loop ends without a break, meaning
					// no pack covers the shortfall.
					if ( i == ShopCharacter.Instance.buyBucksIds.Length )
						GameController.Instance.ResumeSaveMeCountDown();
				}
			}
		}
	}

	public void OnClickGPSaveMeVideo()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
	        ShopCharacter.instance.FreeSaveMe();
		}
	}

	/// <summary>
	/// Grants the save without spending bills and, unlike the paid path, also calls ResetSaveMe.
	/// </summary>
	public void OnGPSaveMeVideoComplete()
	{
		// The label is "Boss" or "Level" followed by the game level; with no boss on scene at
		// level 3 it reads Level3.
		Bridge.logEventGoogleAnalytics( "SaveMe", ( BossManager.Instance.BossIsOnScene ? "Boss" : "Level" ) + BossManager.Instance.GameLevel, "Video" );

		GUIController.instance.SaveMeOff();
		GameController.Instance.SaveMe();
		GameController.Instance.ResetSaveMe();
	}

	void OnBuyMoreCoinsDialogComplete( bool result )
	{
		if ( result )
		{
			// Buys the product id that OnClickGPSaveMe stored, after flagging the purchase as
			// coming from the save-me offer.
			ShopCharacter.instance.buying = true;
			GameData.SaveBuyingNutsFromSaveMe( true );
			Bridge.buyProduct( GameData.LoadPackageToBuy() );
		}
		else
		{
			// Declining the offer resets the save-me state.
			GameController.Instance.ResetSaveMe();
		}
	}

	void OnCompleteMessage( bool result )
	{
		// The answer is ignored; any close of the store-unavailable message resets the save-me.
		GameController.Instance.ResetSaveMe();
	}

	public void OnClickGPHome()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// The sound switch is handled before the GUI returns home.
			SoundManager.Instance.BackToHome();
				
			GUIController.instance.Home();
		}
	}

	public void OnClickGPBack()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// Hides the score camera and opens the initial panel before ending the run.
			GUIController.instance.cameraScore.SetActive( false );
			GUIController.instance.OpenPanelIni();
			GameController.Instance.EndPlaying();
		}
	}

	public void OnClickGPShare()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// The distance is truncated toward zero, so 123.9 becomes 123, and placed between two
			// localized fragments.
			int distanceInt = (int)GameAttribute.gameAttribute.distance;
			Bridge.startShareIntent( Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_67") , Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_68")
				+ distanceInt + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_69") );
		}
	}


	public void OnClickGPCoinsx2()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			ShopCharacter.instance.buying = true;
			Bridge.buyProduct ( "com.calvonia.dirtbikesurvival.doublecoins" );
		}
	}

	
	#endregion GAMEPLAY CALLBACKS

	#region SHOP CALLBACKS

	public void OnClickPackCoins()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			int i = 0;
			// Linear search for the pressed button. The index found is reused in buyCoinsIds, so
			// the two arrays must be in the same order; if no button matches, nothing is bought.
			while ( i < GUIController.Instance.buyCoinsButtons.Length && UIButton.current.gameObject != GUIController.Instance.buyCoinsButtons[ i ] )
			{
				i ++;
			}
			if ( i < GUIController.Instance.buyCoinsButtons.Length )
			{
				ShopCharacter.instance.buying = true;
				Bridge.buyProduct( ShopCharacter.Instance.buyCoinsIds[ i ] );
			}
		}
	}

	public void OnClickPackBills()
	{
		int i = 0;
		// Same index search as OnClickPackCoins, run against the bills buttons and buyBucksIds.
		while ( i < GUIController.Instance.buyBillsButtons.Length && UIButton.current.gameObject != GUIController.Instance.buyBillsButtons[ i ] )
		{
			i ++;
		}
		if ( i < GUIController.Instance.buyBillsButtons.Length )
		{
			ShopCharacter.instance.buying = true;
			Bridge.buyProduct( ShopCharacter.Instance.buyBucksIds[ i ] );
		}
	}

	#endregion SHOP CALLBACKS

	#region INI CALLBACKS

	//BANNERS
	public void OnClickPack()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			ShopCharacter.instance.buying = true;

			// Banner buttons 0 to 3 each map to a fixed product id; an unmatched button sends no
			// request.
			if ( UIButton.current.gameObject == GUIController.instance.bannersBtt[ 0 ] )
			{
				Bridge.buyProduct( "com.calvonia.dirtbikesurvival.pack_01" );
			}
			else if ( UIButton.current.gameObject == GUIController.instance.bannersBtt[ 1 ] )
			{
				Bridge.buyProduct( "com.calvonia.dirtbikesurvival.pack02" );
			}
			else if ( UIButton.current.gameObject == GUIController.instance.bannersBtt[ 2 ] )
			{
				Bridge.buyProduct( "com.calvonia.dirtbikesurvival.pack03" );
			}
			else if ( UIButton.current.gameObject == GUIController.instance.bannersBtt[ 3 ] )
			{
				Bridge.buyProduct( "com.calvonia.dirtbikesurvival.packstarter" );
			}
		}
	}

	//Downbar
	public void OnClickOpenIni()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			GUIController.instance.OpenPanelIni();
		}
	}

	public void OnClickOpenPlayer()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
	        GUIController.instance.OpenPanelPlayer();
			// Stamps the frame time so that a tab handler called in this same frame is ignored.
			clicIniDB = Time.time;
		}
	}

	public void OnClickOpenPlayerSkin()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			// Does nothing in the frame when a panel opener ran; otherwise opens the skin tab only
			// if it is not already showing. The other tab handlers below follow the same pattern.
			if ( !( ClicOnDownbarIni() ) )
			{
				if ( !GUIController.instance.IsPanelSkin() )
				{
					GUIController.instance.OpenPanelSkin();
				}
			}
		}
	}

	public void OnClickOpenPlayerCar()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( !( ClicOnDownbarIni() ) )
			{
				if ( !GUIController.instance.IsPanelCar() )
				{
					GUIController.instance.OpenPanelCar();
				}
			}
		}
	}

	public void OnClickOpenPlayerUpgrades()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( !( ClicOnDownbarIni() ) )
			{
				if ( !GUIController.instance.IsPanelUpgrades() )
				{
					GUIController.instance.OpenPanelUpgrades();
				}
			}
		}
	}

	public void OnClickOpenMission()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
	        GUIController.instance.OpenPanelMission();
			clicIniDB = Time.time;
		}
	}

	public void OnClickOpenMissionGP()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( !( ClicOnDownbarIni() ) )
			{
				if ( !GUIController.instance.IsPanelMissionGP() )
				{
					// Unlike the other tab openers, this one passes true to OpenPanelMissionGP.
					GUIController.instance.OpenPanelMissionGP( true );
				}
			}
		}
	}

	public void OnClickOpenMissionDaily()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( !( ClicOnDownbarIni() ) )
			{
				if ( !GUIController.instance.IsPanelMissionDaily() )
				{
					GUIController.instance.OpenPanelMissionDaily();
				}
			}
		}
	}

	public void OnClickOpenMissionCollect()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( !( ClicOnDownbarIni() ) )
			{
				if ( !GUIController.instance.IsPanelMissionCollect() )
				{
					GUIController.instance.OpenPanelMissionCollect();
				}
			}
		}
	}

	public void OnClickOpenCoinShop()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
	        // The coin shop passes (true, true), the bill shop (true, false) and the initial shop
	        // (false, false); GUIController decides what these arguments select.
	        GUIController.instance.OpenPanelShop( true , true );
			clicIniDB = Time.time;
		}
	}

	public void OnClickOpenBillShop()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
	        GUIController.instance.OpenPanelShop( true , false );
			clicIniDB = Time.time;
		}
	}

	public void OnClickOpenShopIni()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
	        GUIController.instance.OpenPanelShop( false , false );
			clicIniDB = Time.time;
		}
	}

	public void OnClickOpenShopCoins()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( !( ClicOnDownbarIni() ) )
			{
				if ( !GUIController.instance.IsPanelCoins() )
				{
					GUIController.instance.OpenPanelCoins();
				}
			}
		}
	}

	public void OnClickOpenShopBills()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( !( ClicOnDownbarIni() ) )
			{
				if ( !GUIController.instance.IsPanelBills() )
				{
					GUIController.instance.OpenPanelBills();
				}
			}
		}
	}

	public void OnClickOpenShopConsum()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( !( ClicOnDownbarIni() ) )
			{
				if ( !GUIController.instance.IsPanelBuyConsum() )
				{
					GUIController.instance.OpenPanelBuyConsum();
				}
			}
		}
	}

	public void OnClickOpenShopBox()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
			if ( !( ClicOnDownbarIni() ) )
			{
				if ( !GUIController.instance.IsPanelBuyBox() )
				{
					GUIController.instance.OpenPanelBuyBox();
				}
			}
		}
	}

	public void OnClickOpenOptions()
	{
		if ( PatternSystem.instance.GetLoadingComplete() )
		{
	        GUIController.instance.OpenPanelOptions();
		}
	}

	bool ClicOnDownbarIni()
	{
		// Time.time is fixed within a frame, so this is true only in the frame where a panel
		// opener stamped clicIniDB. If OnClickOpenPlayer runs at 5.2 and OnClickOpenPlayerSkin
		// runs in the same frame, it sees 5.2 == 5.2 and returns, while any later frame sees a
		// larger time.
		return ( clicIniDB == Time.time );
	}

	#endregion INI CALLBACKS
}
