/*
 * Builds the shop's price labels and the mission tabs' opening animations for a partial
 * GUIController. GetCarPrices and GetSkinPrices fill each item's priceText in the shared
 * ShopCharacter data: coin-style items get their numeric price, and real-money items get a
 * store-localized price or a placeholder. ShowCarPrices and ShowSkinPrices later read that text to
 * set labels, currency icons and button sprites, so the Get methods should run first. The upgrade
 * part reads saved power-up levels for the selected car to draw level bars and next-level costs.
 * The mission part switches between three tabs, replaying tweens, moving a highlight spark and
 * logging the screen to analytics.
 */
using UnityEngine;
using System.Collections;

public partial class GUIController : MonoBehaviour {

	/*-----
	  Shop
	-----*/

	//characters
	public void GetCarPrices(){
		//set local price for PriceType.Coins
		for (int i = 0; i < ShopCharacter.instance.players.Length; i++) {
			// The first pass covers every non-real-money item, so coin and buck prices get their
			// text whether or not a store is reachable. For example, a price of 250 becomes "250".
			ShopCharacter.CharacterData player = ShopCharacter.instance.players [i];		
			// Any price type other than RealMoney, including Buck, is shown as its plain number.
			if(player.priceType!=ShopCharacter.PriceType.RealMoney){
				player.priceText = "" + player.price;	
			}
		}

		//update price if needed
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			//if the plugin is connected to the store
			if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected){
				// Only real-money items with a non-empty product id get a localized store price
				// here. One with an empty id keeps whatever priceText it already had.
				for (int i = 0; i < ShopCharacter.instance.players.Length; i++) {
					string id = ShopCharacter.Instance.players[i].productId;
					if(ShopCharacter.Instance.players[i].priceType==ShopCharacter.PriceType.RealMoney && !string.IsNullOrEmpty(id)){
						ShopCharacter.instance.players[i].priceText = AlleTro.Bridge.getProductLocalizedPrice(id);
					}
				}
			}
			//else find results
			else{
				// Starts loading the store but does not wait for it. Real-money items show the
				// textBuy placeholder until a later call finds the store loaded and connected.
				AlleTro.Bridge.loadStore();
				for (int i = 0; i < ShopCharacter.instance.players.Length; i++) {
					ShopCharacter.CharacterData player = ShopCharacter.instance.players[i];
					if(player.priceType==ShopCharacter.PriceType.RealMoney){
						// A price of -1 marks a real-money item that has no store price yet. Its
						// label shows textBuy instead of a number.
						player.price = -1;
						player.priceText = textBuy;
					}
				}
			}
		}
		else{
			// Platforms other than Android and iPhone never query the store, so every real-money
			// item there always shows the textBuy placeholder.
			for (int i = 0; i < ShopCharacter.instance.players.Length; i++) {
				ShopCharacter.CharacterData player = ShopCharacter.instance.players[i];
				if(player.priceType==ShopCharacter.PriceType.RealMoney){
					player.price = -1;
					player.priceText = textBuy;
				}
			}
		}
	}

	/// <summary>
	/// Does the same as GetCarPrices but for the skins array. It uses the same order: coin text
	/// first, then a store lookup or the placeholder for real-money skins.
	/// </summary>
	public void GetSkinPrices(){
		//set local price for PriceType.Coins
		for (int i = 0; i < ShopCharacter.instance.skins.Length; i++) {
			ShopCharacter.SkinData skin = ShopCharacter.instance.skins [i];		
			if(skin.priceType!=ShopCharacter.PriceType.RealMoney){
				skin.priceText = "" + skin.price;	
			}
		}

		//update price if needed
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			//if the plugin is connected to the store
			if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected){
				// Store prices are fetched only for RealMoney skins with a product id. Others keep
				// the text set in the first pass.
				for (int i = 0; i < ShopCharacter.instance.skins.Length; i++) {
					string id = ShopCharacter.Instance.skins[i].productId;
					if(ShopCharacter.Instance.skins[i].priceType==ShopCharacter.PriceType.RealMoney && !string.IsNullOrEmpty(id)){
						ShopCharacter.instance.skins[i].priceText = AlleTro.Bridge.getProductLocalizedPrice(id);
					}
				}
			}
			//else find results
			else{
				// The store is asked to load, and real-money skins get the placeholder until the
				// next call.
				AlleTro.Bridge.loadStore();
				for (int i = 0; i < ShopCharacter.instance.skins.Length; i++) {
					ShopCharacter.SkinData skin = ShopCharacter.instance.skins[i];
					if(skin.priceType==ShopCharacter.PriceType.RealMoney){
						skin.price = -1;
						skin.priceText = textBuy;
					}
				}
			}
		}
		else{
			// Stores are never contacted here, so only the textBuy placeholder appears for
			// real-money skins.
			for (int i = 0; i < ShopCharacter.instance.skins.Length; i++) {
				ShopCharacter.SkinData skin = ShopCharacter.instance.skins[i];
				if(skin.priceType==ShopCharacter.PriceType.RealMoney){
					skin.price = -1;
					skin.priceText = textBuy;
				}
			}
		}
	}
	
	/// <summary>
	/// Indexes carPrices, carCoinPrices and carBillPrices by player position, so each array needs
	/// at least as many entries as players. The priceText used here comes from GetCarPrices.
	/// </summary>
	public void ShowCarPrices(){
		for (int i = 0; i < ShopCharacter.instance.players.Length; i++) {
			ShowCarPrice(i,carPrices[i],carCoinPrices[i],carBillPrices[i],ShopCharacter.instance.players[i].priceText,ShopCharacter.instance.players[i].priceType,ShopCharacter.instance.players[i].isUnLock);
		}	
	}
	/// <summary>
	/// Sets one car's price label, its two currency icons and its button sprite. An unlocked car
	/// returns early and ignores priceType. A locked car is drawn according to its price type.
	/// </summary>
	private void ShowCarPrice(int ncar, UILabel carPrice, UISprite carCoinPrice, UISprite carBillPrice, string prize,ShopCharacter.PriceType priceType,bool isUnlock)
	{
		// Unlocked cars show a status text instead of a price. The anchors are widened to -300/300
		// because no currency icon sits beside the label.
		if (isUnlock) {
			carPrice.leftAnchor.absolute = -300;
			carPrice.rightAnchor.absolute = 300;
			// The selected car gets the TEXTO_72 term and the playerBttSpriteYou sprite. Any other
			// unlocked car gets TEXTO_78 and playerBttSpriteUnlock.
			if(ShopCharacter.instance.GetSelectedCar()==ncar){
				carPrice.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_72");
				carPrice.transform.parent.GetComponent<UIButton>().normalSprite = playerBttSpriteYou;
			}
			else{
				carPrice.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_78");
				carPrice.transform.parent.GetComponent<UIButton>().normalSprite = playerBttSpriteUnlock;
			}
			// Both currency icons are hidden for unlocked cars, whatever their price type.
			carPrice.gameObject.SetActive(true);
			carCoinPrice.gameObject.SetActive(false);
			carBillPrice.gameObject.SetActive(false);
			return;
		}
	
		// A price type that matches no case below leaves the label, icons and sprite unchanged.
		switch(priceType){
			case ShopCharacter.PriceType.Coin:
				// Coin and Buck restore the narrower stored anchors, which leaves room for the
				// currency icon.
				carPrice.leftAnchor.absolute = carPriceAnchorLeft;
				carPrice.rightAnchor.absolute = carPriceAnchorRight;
				carPrice.text = prize;
				carPrice.transform.parent.GetComponent<UIButton>().normalSprite = playerBttSpriteLock;
				carPrice.gameObject.SetActive(true);
				// Coin shows only the coin icon.
				carCoinPrice.gameObject.SetActive(true);
				carBillPrice.gameObject.SetActive(false);
				break;
			case ShopCharacter.PriceType.Buck:
				carPrice.leftAnchor.absolute = carPriceAnchorLeft;
				carPrice.rightAnchor.absolute = carPriceAnchorRight;
				carPrice.text = prize;
				carPrice.transform.parent.GetComponent<UIButton>().normalSprite = playerBttSpriteLock;
				carPrice.gameObject.SetActive(true);
				carCoinPrice.gameObject.SetActive(false);
				// Buck shows only the bill icon.
				carBillPrice.gameObject.SetActive(true);
				break;
			case ShopCharacter.PriceType.RealMoney:
				// A real-money price has no icon, so it takes the same wide -300/300 anchors as
				// the unlocked text.
				carPrice.leftAnchor.absolute = -300;
				carPrice.rightAnchor.absolute = 300;
				carPrice.text = prize;
				carPrice.transform.parent.GetComponent<UIButton>().normalSprite = playerBttSpriteLock;
				carPrice.gameObject.SetActive(true);
				carCoinPrice.gameObject.SetActive(false);
				carBillPrice.gameObject.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Uses skin indexes into skinPrices, skinCoinPrices and skinBillPrices, so those arrays must
	/// be at least as long as the skins array.
	/// </summary>
	public void ShowSkinPrices(){
		for (int i = 0; i < ShopCharacter.instance.skins.Length; i++) {
			ShowSkinPrice(i,skinPrices[i],skinCoinPrices[i],skinBillPrices[i],ShopCharacter.instance.skins[i].priceText,ShopCharacter.instance.skins[i].priceType,ShopCharacter.instance.skins[i].isUnLock);
		}	
	}
	/// <summary>
	/// Follows the same layout rules as ShowCarPrice, but checks the selected skin and uses the
	/// skin anchor values. It still uses the player button sprites.
	/// </summary>
	public void ShowSkinPrice(int nskin, UILabel skinPrice, UISprite skinCoinPrice, UISprite skinBillPrice, string prize,ShopCharacter.PriceType priceType,bool isUnlock)
	{
		// Unlocked skins skip the price and show a status text with wide anchors and no icons.
		if (isUnlock) {
			skinPrice.leftAnchor.absolute = -300;
			skinPrice.rightAnchor.absolute = 300;
			// The currently selected skin is labelled with TEXTO_72, and other unlocked skins with
			// TEXTO_78.
			if(ShopCharacter.instance.GetSelectedSkin()==nskin){
				skinPrice.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_72");
				skinPrice.transform.parent.GetComponent<UIButton>().normalSprite = playerBttSpriteYou;
			}
			else{
				skinPrice.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_78");
				skinPrice.transform.parent.GetComponent<UIButton>().normalSprite = playerBttSpriteUnlock;
			}
			skinPrice.gameObject.SetActive(true);
			skinCoinPrice.gameObject.SetActive(false);
			skinBillPrice.gameObject.SetActive(false);	
			return;
		}
		
		// Locked skins: Coin and Buck show their icon with the stored anchors, and RealMoney shows
		// text alone with wide anchors.
		switch(priceType){
		case ShopCharacter.PriceType.Coin:
			skinPrice.leftAnchor.absolute = skinPriceAnchorLeft;
			skinPrice.rightAnchor.absolute = skinPriceAnchorRight;
			skinPrice.text = prize;
			skinPrice.transform.parent.GetComponent<UIButton>().normalSprite = playerBttSpriteLock;
			skinPrice.gameObject.SetActive(true);
			skinCoinPrice.gameObject.SetActive(true);
			skinBillPrice.gameObject.SetActive(false);
			break;
		case ShopCharacter.PriceType.Buck:
			skinPrice.leftAnchor.absolute = skinPriceAnchorLeft;
			skinPrice.rightAnchor.absolute = skinPriceAnchorRight;
			skinPrice.text = prize;
			skinPrice.transform.parent.GetComponent<UIButton>().normalSprite = playerBttSpriteLock;
			skinPrice.gameObject.SetActive(true);
			skinCoinPrice.gameObject.SetActive(false);
			skinBillPrice.gameObject.SetActive(true);
			break;
		case ShopCharacter.PriceType.RealMoney:
			skinPrice.leftAnchor.absolute = -300;
			skinPrice.rightAnchor.absolute = 300;
			skinPrice.text = prize;
			skinPrice.transform.parent.GetComponent<UIButton>().normalSprite = playerBttSpriteLock;
			skinPrice.gameObject.SetActive(true);
			skinCoinPrice.gameObject.SetActive(false);
			skinBillPrice.gameObject.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// The loop is bounded by carNames, so the players array must have at least that many entries.
	/// </summary>
	private void ShowCarNames() {
		for (int i = 0; i < carNames.Length; i++) {
			carNames[i].text = ShopCharacter.instance.players[i].name;
		}
	}
	
	/// <summary>
	/// The loop is bounded by skinNames, so there must be at least as many skins as name labels.
	/// </summary>
	private void ShowSkinNames() {
		for (int i = 0; i < skinNames.Length; i++) {
			skinNames[i].text = ShopCharacter.instance.skins[i].name;
		}
	}
	
	
	/*-------
	  Upgrade
	-------*/

	public void UpdateUpgradeBars(){
		// Refreshes all three power-up bar rows for the selected car.
		UpdateUpgradeBars("Nitro");
		UpdateUpgradeBars("Magnet");
		UpdateUpgradeBars("MultScore");		
	}

	/// <summary>
	/// powerUp must be exactly "Nitro", "Magnet" or "MultScore". Any other string leaves bars null.
	/// </summary>
	public void UpdateUpgradeBars(string powerUp){
		GameObject[] bars = null;
		int level = 0;

		if(powerUp=="Nitro"){
			// Levels are saved per car, so the selected car's level decides how many bars are lit.
			level = GameData.LoadNitroLevel(ShopCharacter.instance.GetSelectedCar());
			bars = nitroBars;
		}
		else if(powerUp=="Magnet"){
			level = GameData.LoadMagnetLevel(ShopCharacter.instance.GetSelectedCar());
			bars = magnetBars;
		}
		else if(powerUp=="MultScore"){
			level = GameData.LoadMultScoreLevel(ShopCharacter.instance.GetSelectedCar());
			bars = multBars;
		}	

		// Lights the first level bars and turns off the rest. For example, level 2 with 5 bars
		// gives bars 0 and 1 active and bars 2 to 4 inactive. A level at or above the bar count
		// lights all of them.
		for (int i=0; i<bars.Length; i++)
		{
			if (i < level){
				bars[i].SetActive(true);
			}	
			else{
				bars[i].SetActive(false);
			}
		}	
	}

	/// <summary>
	/// Shows the cost of the next level of each power-up for the selected car. The saved level is
	/// used as an index into that power-up's level table.
	/// </summary>
	public void SetUpgradeItemsCost(){
		//Nitro
		int nitroLevel=GameData.LoadNitroLevel(ShopCharacter.instance.GetSelectedCar());	
		// Clamps the index to the last entry so a fully upgraded power-up still indexes inside the
		// table. For example, with 5 nitro levels and a saved level of 5, entry 4 is read.
		// SetNitroCost then sees the level equal the table length and shows the maxed-out state,
		// so that price is not displayed.
		if(nitroLevel>=ShopCharacter.instance.nitroLevels.Length){
			nitroLevel=ShopCharacter.instance.nitroLevels.Length-1;
		}
		SetNitroCost(ShopCharacter.instance.nitroLevels[nitroLevel].price,ShopCharacter.instance.nitroLevels[nitroLevel].priceType);
		
		//Magnet
		int magnetLevel=GameData.LoadMagnetLevel(ShopCharacter.instance.GetSelectedCar());		
		// Uses the same clamp for the magnet table.
		if(magnetLevel>=ShopCharacter.instance.magnetLevels.Length){
			magnetLevel=ShopCharacter.instance.magnetLevels.Length-1;
		}		
		SetMagnetCost(ShopCharacter.instance.magnetLevels[magnetLevel].price,ShopCharacter.instance.magnetLevels[magnetLevel].priceType);
		
		//MultScore
		int multScoreLevel=GameData.LoadMultScoreLevel(ShopCharacter.instance.GetSelectedCar());
		// Uses the same clamp for the score multiplier table.
		if(multScoreLevel>=ShopCharacter.instance.multScoreLevels.Length){
			multScoreLevel=ShopCharacter.instance.multScoreLevels.Length-1;
		}
		SetMultScoreCost(ShopCharacter.instance.multScoreLevels[multScoreLevel].price,ShopCharacter.instance.multScoreLevels[multScoreLevel].priceType);
	}

	/// <summary>
	/// Reads the saved level again rather than taking it as a parameter. The maxed-out check
	/// compares for exact equality with the number of nitro levels.
	/// </summary>
	public void SetNitroCost(int amount,ShopCharacter.PriceType priceType) {
		if (GameData.LoadNitroLevel(ShopCharacter.instance.GetSelectedCar()) == ShopCharacter.instance.nitroLevels.Length) {
			// Maxed out: the button is disabled, "---" is shown in grey, the anchors are narrowed
			// to -100/100 and both currency icons are hidden.
			nitroButton.isEnabled = false;
			nitroPrice.text = "---";
			nitroPrice.leftAnchor.absolute = -100;
			nitroPrice.rightAnchor.absolute = 100;
			nitroPrice.color = Color.grey;
			nitroCoinPrice.gameObject.SetActive(false);
			nitroBillPrice.gameObject.SetActive(false);
		} 
		else {			
			// The enabled state, stored anchors and stored colour must all be restored here,
			// because an earlier maxed-out call may have changed them.
			nitroButton.isEnabled = true;
			nitroPrice.text = "" + amount;
			nitroPrice.leftAnchor.absolute = nitroPriceLeft;
			nitroPrice.rightAnchor.absolute = nitroPriceRight;
			nitroPrice.color = nitroPriceColor;
			// Only Coin and Buck switch the icons. Any other price type leaves both icons as they
			// were.
			if(priceType==ShopCharacter.PriceType.Coin){
				nitroCoinPrice.gameObject.SetActive(true);
				nitroBillPrice.gameObject.SetActive(false);				
			}
			else if(priceType==ShopCharacter.PriceType.Buck){
				nitroCoinPrice.gameObject.SetActive(false);
				nitroBillPrice.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Applies the same maxed-out and priced rules as SetNitroCost to the magnet button, label and
	/// icons.
	/// </summary>
	public void SetMagnetCost(int amount,ShopCharacter.PriceType priceType) {
		if (GameData.LoadMagnetLevel(ShopCharacter.instance.GetSelectedCar()) == ShopCharacter.instance.magnetLevels.Length) {
			magnetButton.isEnabled = false;
			magnetPrice.text = "---";
			magnetPrice.leftAnchor.absolute = -100;
			magnetPrice.rightAnchor.absolute = 100;
			magnetPrice.color = Color.grey;
			magnetCoinPrice.gameObject.SetActive(false);
			magnetBillPrice.gameObject.SetActive(false);
		} 
		else {
			// Restores the magnet label's stored anchors and colour, which a maxed-out call may
			// have changed.
			magnetButton.isEnabled = true;
			magnetPrice.text = "" + amount;
			magnetPrice.leftAnchor.absolute = magnetPriceLeft;
			magnetPrice.rightAnchor.absolute = magnetPriceRight;
			magnetPrice.color = magnetPriceColor;
			if(priceType==ShopCharacter.PriceType.Coin){
				magnetCoinPrice.gameObject.SetActive(true);
				magnetBillPrice.gameObject.SetActive(false);				
			}
			else if(priceType==ShopCharacter.PriceType.Buck){
				magnetCoinPrice.gameObject.SetActive(false);
				magnetBillPrice.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Applies the same maxed-out and priced rules to the score multiplier, using multScoreLevels
	/// as the maximum.
	/// </summary>
	public void SetMultScoreCost(int amount,ShopCharacter.PriceType priceType) {
		if (GameData.LoadMultScoreLevel(ShopCharacter.instance.GetSelectedCar()) == ShopCharacter.instance.multScoreLevels.Length) {
			multScoreButton.isEnabled = false;
			multScorePrice.text = "---";
			multScorePrice.leftAnchor.absolute = -100;
			multScorePrice.rightAnchor.absolute = 100;
			multScorePrice.color = Color.grey;
			multScoreCoinPrice.gameObject.SetActive(false);
			multScoreBillPrice.gameObject.SetActive(false);
		} 
		else {
			// Restores the multiplier label's stored anchors and colour.
			multScoreButton.isEnabled = true;
			multScorePrice.text = "" + amount;
			multScorePrice.leftAnchor.absolute = multScorePriceLeft;
			multScorePrice.rightAnchor.absolute = multScorePriceRight;
			multScorePrice.color = multScorePriceColor;
			if(priceType==ShopCharacter.PriceType.Coin){
				multScoreCoinPrice.gameObject.SetActive(true);
				multScoreBillPrice.gameObject.SetActive(false);				
			}
			else if(priceType==ShopCharacter.PriceType.Buck){
				multScoreCoinPrice.gameObject.SetActive(false);
				multScoreBillPrice.gameObject.SetActive(true);
			}
		}
	}


	/*-------
	  Panel Missions
	-------*/
	
	public void OpenPanelMission() {
		// Hides the other panels first, then shows the mission panel with the gameplay tab
		// selected.
		HideAll ();	
		panelMission.SetActive (true);
		OpenPanelMissionGP ();
	}

	/// <summary>
	/// activeInHierarchy is false if a parent is inactive, even when the panel itself is set
	/// active.
	/// </summary>
	public bool IsPanelMission(){
		return panelMission.activeInHierarchy;
	}

	/// <summary>
	/// Mission data is refreshed before the tab is shown. logscreen is true by default, and callers
	/// pass false to switch to this tab without logging an analytics screen view.
	/// </summary>
	public void OpenPanelMissionGP(bool logscreen=true) {
		UpdateMissions ();
		
		panelMissionGP.SetActive (true);
		panelMissionDaily.SetActive (false);
		panelMissionCollect.SetActive (false);
		
		// All three tab button tweens are reset. Only the gameplay one plays, and the others are
		// disabled so they stay at their start position.
		buyMissionGpBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
		buyMissionDailyBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
		buyMissionCollectBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
		
		buyMissionGpBtt.GetComponent<TweenPosition> ().PlayForward ();
		buyMissionDailyBtt.GetComponent<TweenPosition> ().enabled = false;
		buyMissionCollectBtt.GetComponent<TweenPosition> ().enabled = false;
		
		// The highlight object is shown only for the selected tab.
		buyMissionGpBttActive.SetActive (true);
		buyMissionDailyBttActive.SetActive (false);
		buyMissionCollectBttActive.SetActive (false);


		missionTitleMM.GetComponent<TweenScale> ().ResetToBeginning ();
		missionTitleMM.GetComponent<TweenScale> ().PlayForward ();	
		
		missionTitleTextMM.GetComponent<TweenScale> ().ResetToBeginning ();
		missionTitleTextMM.GetComponent<TweenScale> ().PlayForward ();
		// Setting the scale to zero after starting the tween keeps the element hidden until the
		// tween next writes its scale, so it grows from nothing.
		missionTitleTextMM.transform.localScale = new Vector3 (0f, 0f, 0f);
		
		missionTitleText2MM.GetComponent<TweenScale> ().ResetToBeginning ();
		missionTitleText2MM.GetComponent<TweenScale> ().PlayForward ();
		missionTitleText2MM.transform.localScale = new Vector3 (0f, 0f, 0f);
		
		// Each star, each progress bar child with a TweenScale, and each back sprite is restarted
		// from zero scale in the same way.
		foreach (UISprite star in missionStarsMM) {
			star.GetComponent<TweenScale> ().ResetToBeginning ();
			star.GetComponent<TweenScale> ().PlayForward ();
			star.transform.localScale = new Vector3 (0f, 0f, 0f);
		}
		
		foreach (TweenScale element in progressBarMissionsMM.GetComponentsInChildren<TweenScale>()) {
			element.ResetToBeginning ();
			element.PlayForward ();
			element.transform.localScale = new Vector3 (0f, 0f, 0f);
		}

		foreach (UISprite element in backMissionMM) {
			element.GetComponent<TweenScale> ().ResetToBeginning ();
			element.GetComponent<TweenScale> ().PlayForward ();
			element.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		}	
		
		// The three sparks are reset. Only the gameplay spark plays, and the daily and weekly ones
		// are disabled.
		gpSpark.GetComponent<TweenPosition> ().ResetToBeginning ();
		dailySpark.GetComponent<TweenPosition> ().ResetToBeginning ();
		weeklySpark.GetComponent<TweenPosition> ().ResetToBeginning ();
		dailySpark.GetComponent<TweenPosition> ().enabled = false;
		weeklySpark.GetComponent<TweenPosition> ().enabled = false;
		gpSpark.GetComponent<TweenPosition> ().PlayForward ();

		if(logscreen){
			AlleTro.Bridge.logScreenGoogleAnalytics("Gameplay Missions");
		}
	}
	
	public bool IsPanelMissionGP(){
		return panelMissionGP.activeInHierarchy;
	}
	
	/// <summary>
	/// Checks the daily mission timer before the tab is drawn. Unlike OpenPanelMission, this only
	/// swaps tabs inside the mission panel and does not call HideAll.
	/// </summary>
	public void OpenPanelMissionDaily() {
		DailyMission.instance.CheckTimeDailyMission ();
		
		panelMissionGP.SetActive (false);
		panelMissionDaily.SetActive (true);
		panelMissionCollect.SetActive (false);
		
		// Resets all three tab button tweens and plays only the daily one.
		buyMissionGpBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
		buyMissionDailyBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
		buyMissionCollectBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
		
		buyMissionGpBtt.GetComponent<TweenPosition> ().enabled = false;
		buyMissionDailyBtt.GetComponent<TweenPosition> ().PlayForward ();
		buyMissionCollectBtt.GetComponent<TweenPosition> ().enabled = false;
		
		buyMissionGpBttActive.SetActive (false);
		buyMissionDailyBttActive.SetActive (true);
		buyMissionCollectBttActive.SetActive (false);
		
		// Each daily element restarts its scale tween from zero. For the symbol labels and day
		// entries, the tween sits on the parent object.
		titleDMText.GetComponent<TweenScale> ().ResetToBeginning ();
		titleDMText.GetComponent<TweenScale> ().PlayForward ();
		titleDMText.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		
		symbolDMLabel1.parent.GetComponent<TweenScale> ().ResetToBeginning ();
		symbolDMLabel1.parent.GetComponent<TweenScale> ().PlayForward ();
		symbolDMLabel1.parent.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		
		symbolDMLabel2.parent.GetComponent<TweenScale> ().ResetToBeginning ();
		symbolDMLabel2.parent.GetComponent<TweenScale> ().PlayForward ();
		symbolDMLabel2.parent.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		
		symbolDMLabel3.parent.GetComponent<TweenScale> ().ResetToBeginning ();
		symbolDMLabel3.parent.GetComponent<TweenScale> ().PlayForward ();
		symbolDMLabel3.parent.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		
		symbolDMLabel4.parent.GetComponent<TweenScale> ().ResetToBeginning ();
		symbolDMLabel4.parent.GetComponent<TweenScale> ().PlayForward ();
		symbolDMLabel4.parent.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		
		timeDM.GetComponent<TweenScale> ().ResetToBeginning ();
		timeDM.GetComponent<TweenScale> ().PlayForward ();
		timeDM.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);

		for (int i = 0; i<dayDM.Length; i++) {
			dayDM[i].parent.GetComponent<TweenScale> ().ResetToBeginning ();
			dayDM[i].parent.GetComponent<TweenScale> ().PlayForward ();
			dayDM[i].parent.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);		
		}	
		rewardDM1_Back.GetComponent<TweenScale> ().ResetToBeginning ();
		rewardDM1_Back.GetComponent<TweenScale> ().PlayForward ();
		rewardDM1_Back.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		rewardDM2_Back.GetComponent<TweenScale> ().ResetToBeginning ();
		rewardDM2_Back.GetComponent<TweenScale> ().PlayForward ();
		rewardDM2_Back.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		
		// Only the daily spark plays, and the other two are reset and disabled.
		gpSpark.GetComponent<TweenPosition> ().ResetToBeginning ();
		dailySpark.GetComponent<TweenPosition> ().ResetToBeginning ();
		weeklySpark.GetComponent<TweenPosition> ().ResetToBeginning ();
		gpSpark.GetComponent<TweenPosition> ().enabled = false;
		weeklySpark.GetComponent<TweenPosition> ().enabled = false;
		dailySpark.GetComponent<TweenPosition> ().PlayForward ();
		
		// Hides the two reward objects for a short delay while the other elements scale in.
		// UpdateDailyMission runs after the coroutine has started.
		StartCoroutine (EnableDMRewards ());	
		
		UpdateDailyMission ();

		AlleTro.Bridge.logScreenGoogleAnalytics("Daily Missions");
	}
	
	/// <summary>
	/// True only while the daily tab and all its parents are active.
	/// </summary>
	public bool IsPanelMissionDaily(){
		return panelMissionDaily.activeInHierarchy;
	}
	
	/// <summary>
	/// Checks the collect mission timer first, then shows only the collect tab and plays its button
	/// tween and spark.
	/// </summary>
	public void OpenPanelMissionCollect() {
		CollectMission.instance.CheckTimeCollectMission ();
		
		panelMissionGP.SetActive (false);
		panelMissionDaily.SetActive (false);
		panelMissionCollect.SetActive (true);
		
		buyMissionGpBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
		buyMissionDailyBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
		buyMissionCollectBtt.GetComponent<TweenPosition> ().ResetToBeginning ();
		
		buyMissionGpBtt.GetComponent<TweenPosition> ().enabled = false;
		buyMissionDailyBtt.GetComponent<TweenPosition> ().enabled = false;
		buyMissionCollectBtt.GetComponent<TweenPosition> ().PlayForward ();
		
		buyMissionGpBttActive.SetActive (false);
		buyMissionDailyBttActive.SetActive (false);
		buyMissionCollectBttActive.SetActive (true);
		
		titleIconCL.GetComponent<TweenScale> ().ResetToBeginning ();
		titleIconCL.GetComponent<TweenScale> ().PlayForward ();
		titleIconCL.GetComponent<TweenScale>().transform.localScale = new Vector3 (0f, 0f, 0f);
		
		titleTextCL.GetComponent<TweenScale> ().ResetToBeginning ();
		titleTextCL.GetComponent<TweenScale> ().PlayForward ();
		titleTextCL.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		
		timeCL.GetComponent<TweenScale> ().ResetToBeginning ();
		timeCL.GetComponent<TweenScale> ().PlayForward ();
		timeCL.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		
		titleDescCL.GetComponent<TweenScale> ().ResetToBeginning ();
		titleDescCL.GetComponent<TweenScale> ().PlayForward ();
		titleDescCL.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);
		
		// Each completion marker's parent is restarted from zero scale.
		foreach (UISprite element in completeCL) {
			element.transform.parent.GetComponent<TweenScale> ().ResetToBeginning ();
			element.transform.parent.GetComponent<TweenScale> ().PlayForward ();	
			element.transform.parent.GetComponent<TweenScale> ().transform.localScale = new Vector3 (0f, 0f, 0f);	
		}
		
		gpSpark.GetComponent<TweenPosition> ().ResetToBeginning ();
		dailySpark.GetComponent<TweenPosition> ().ResetToBeginning ();
		weeklySpark.GetComponent<TweenPosition> ().ResetToBeginning ();
		gpSpark.GetComponent<TweenPosition> ().enabled = false;
		dailySpark.GetComponent<TweenPosition> ().enabled = false;
		weeklySpark.GetComponent<TweenPosition> ().PlayForward ();
		
		// Updates the collect data, then hides the reward amount components for the delay in
		// EnableCollectAmounts.
		UpdateCollectMission ();
		StartCoroutine (EnableCollectAmounts ());

		AlleTro.Bridge.logScreenGoogleAnalytics("Collect Missions");
	}
	
	public bool IsPanelMissionCollect(){
		return panelMissionCollect.activeInHierarchy;
	}

	/*-------
	  Enable Rewards
	-------*/

	public IEnumerator EnableDMRewards() {		
		// Both reward objects are turned off right away and back on after the wait.
		rewardDM1.SetActive (false);
		rewardDM2.SetActive (false);
		
		// Waits until Time.time has advanced 0.5 seconds. It yields once per frame, or waits for a
		// fixed update when timeScale is zero.
		float startTime = Time.time;
		while ((Time.time - startTime) < 0.5f) {
			
			if (Time.timeScale == 0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		
		rewardDM1.SetActive (true);	
		rewardDM2.SetActive (true);	
	}

	/// <summary>
	/// Disables every reward amount component, waits the same 0.5 seconds as EnableDMRewards, then
	/// enables them all again.
	/// </summary>
	public IEnumerator EnableCollectAmounts() {		
		for (int i=0; i<amountRewardCL.Length; i++) {
			amountRewardCL [i].enabled = false;
		}

		// Uses the same timed loop as EnableDMRewards, with 0.5 seconds measured in Time.time.
		float startTime = Time.time;
		while ((Time.time - startTime) < 0.5f) {
			
			if (Time.timeScale == 0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		
		for (int i=0; i<amountRewardCL.Length; i++) {
			amountRewardCL [i].enabled = true;
		}
	}
}
