/*
 * Runs the shop's buy-box tab and its info overlay, the price and stock labels for single-use
 * items and the box, the options panel, and the move into and out of gameplay, as part of
 * GUIController. Opening the box tab hides the other shop tabs, replays the tab and title tweens,
 * and places the 3D box model over its backdrop at a size chosen per device. The info overlay
 * turns off the follow camera and hides the 3D box model behind it. Closing the overlay turns the
 * camera back on, reopens the reward panel if the overlay was opened from there, and shows the
 * hidden model again. Play restarts the GameController's Play coroutine, StartPlaying resets the
 * HUD for a new run, and Home returns to the start panel, saves mission data and pays out a
 * finished daily mission.
 */
using UnityEngine;  
using AlleTro;     
using AlleTro.Cmd;
using UnityEngine.UI;
using ArabicSupport;

public partial class GUIController : MonoBehaviour {

	#region Other Public Methods
	public void OpenPanelBuyBox()
	{
		// Closing the info overlay first turns the follow camera back on and runs its other
		// restore steps, so switching to this tab never leaves the overlay open behind it.
		ClosePanelBuyBoxInfo ();

		// The price and currency come from ShopCharacter's box entry, and SetBoxCost also
		// re-enables the buy button.
		SetBoxCost (ShopCharacter.instance.box.price,ShopCharacter.instance.box.priceType);

		panelCoins.SetActive(false);
		panelBills.SetActive(false);
		panelBuyConsum.SetActive(false);
		panelBuyBox.SetActive(true);
		// All four tab buttons are rewound to the start of their position tween, but only the box
		// button plays forward. The other three are disabled so they stay at their start position.
		buyCoinsBtt.GetComponent<TweenPosition>().ResetToBeginning();
		buyBillsBtt.GetComponent<TweenPosition>().ResetToBeginning();
		buyConsumBtt.GetComponent<TweenPosition>().ResetToBeginning();
		buyBoxBtt.GetComponent<TweenPosition>().ResetToBeginning();
		
		buyCoinsBtt.GetComponent<TweenPosition>().enabled = false;
		buyBillsBtt.GetComponent<TweenPosition>().enabled = false;
		buyConsumBtt.GetComponent<TweenPosition>().enabled = false;
		buyBoxBtt.GetComponent<TweenPosition>().PlayForward();
		// Only the box tab shows its active highlight.
		buyCoinsBttActive.SetActive (false);
		buyBillsBttActive.SetActive (false);
		buyConsumBttActive.SetActive (false);
		buyBoxBttActive.SetActive (true);
		// Each title's scale is set to zero right after its tween starts, so it begins hidden and
		// the tween drives its scale from then on.
		boxTitle.GetComponent<TweenScale> ().ResetToBeginning ();
		boxTitle.GetComponent<TweenScale> ().PlayForward ();
		boxTitle.transform.localScale = new Vector3 (0, 0, 0);
		boxTitleText.GetComponent<TweenScale> ().ResetToBeginning ();
		boxTitleText.GetComponent<TweenScale> ().PlayForward ();
		boxTitleText.transform.localScale = new Vector3 (0, 0, 0);

		// The box model is placed 0.1 units above the world center of its backdrop.
		Set3D (boxBack.worldCenter + new Vector3(0,0.1f,0),box3D);
	    // The model's scale depends on the device name: 300 on iPhone4, 400 on iPhone5, and 250 on
	    // every other name and when no device is found.
	    GUIResolution.Device d = GUIResolution.instance.GetDevice ();
		if(d != null)
		{
			switch(d.name)
			{
			case "iPad2x":
				box3D.transform.localScale = new Vector3(250,250,250);
				break;
			case "iPad":
				box3D.transform.localScale = new Vector3(250,250,250);
				break;
			case "iPhone4":
				box3D.transform.localScale = new Vector3(300,300,300);
				break;
			case "iPhone5":
				box3D.transform.localScale = new Vector3(400,400,400);
				break;
			case "Nexus7":
				box3D.transform.localScale = new Vector3(250,250,250);
				break;
			default:
				box3D.transform.localScale = new Vector3(250,250,250);
				break;
			}
		}else{
			box3D.transform.localScale = new Vector3(250,250,250);
		}

		// The spark markers follow the same pattern as the tab buttons: all four are rewound, and
		// only the box spark plays forward.
		consumSpark.GetComponent<TweenPosition>().ResetToBeginning();
		boxSpark.GetComponent<TweenPosition>().ResetToBeginning();
		coinSpark.GetComponent<TweenPosition>().ResetToBeginning();
		billSpark.GetComponent<TweenPosition>().ResetToBeginning();
		consumSpark.GetComponent<TweenPosition>().enabled = false;
		coinSpark.GetComponent<TweenPosition>().enabled = false;
		billSpark.GetComponent<TweenPosition>().enabled = false;
		boxSpark.GetComponent<TweenPosition>().PlayForward();
		
		AlleTro.Bridge.logScreenGoogleAnalytics ("Buy Box");
	}
	
	/// <summary>
	/// True only when the panel and all its parents are active.
	/// </summary>
	public bool IsPanelBuyBox()
	{
		return panelBuyBox.activeInHierarchy;
	}
	
	public void OpenPanelBuyBoxInfo()
	{
		// The weather effect and the follow camera are turned off while the overlay is shown.
		// ClosePanelBuyBoxInfo turns the camera back on.
		SettingMaterial.instance.DisableWeather ();
		CameraFollow.instace.gameObject.GetComponent<Camera> ().enabled = false;
		// If the reward panel is showing, the flag remembers it before the panel is closed, so
		// ClosePanelBuyBoxInfo can reopen it afterwards.
		if(panelReward.activeInHierarchy){
			lastPanelIsReward = true;
			ClosePanelRewardBox();
		}
		// Only the 3D model of the panel behind the overlay is hidden: the shop box on the buy-box
		// tab, or the free box and its text on the start panel.
		if(IsPanelBuyBox()){
			box3D.SetActive(false);
		}else if(IsPanelIni()){
			freeBox3D.SetActive(false);
			freeBoxParentText.SetActive(false);
		}
		panelBuyBoxInfo.SetActive(true);
		
		// Lays out the reward models. Reward 4 has two models mirrored left and right of its
		// backdrop center. Reward 1 has four models at the four diagonal corners around its
		// backdrop center. Rewards 2 and 3 sit on their centers. The iPad2x, iPad, Nexus7, default
		// and no-device branches all use the same offsets and scales; only iPhone4 and iPhone5
		// differ.
		GUIResolution.Device d = GUIResolution.instance.GetDevice ();
		if(d != null)
		{
			switch(d.name)
			{
			case "iPad2x":
				// Reward 4's pair sits 0.3 units right and left of center, and reward 1's four
				// models sit 0.1 units out on each axis.
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.3f,0.0f,0f),boxInfoReward43D);
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.3f,0.0f,0f),boxInfoReward43D_2);						
				Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);						
				Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,0.1f,0f),boxInfoReward13D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,0.1f,0f),boxInfoReward13D_2);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,-0.1f,0f),boxInfoReward13D_3);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,-0.1f,0f),boxInfoReward13D_4);		
				// The first reward-1 model is drawn larger than the other three (190 against 130).
				boxInfoReward13D.transform.localScale = new Vector3(190,190,190);
				boxInfoReward13D_2.transform.localScale = new Vector3(130,130,130);
				boxInfoReward13D_3.transform.localScale = new Vector3(130,130,130);
				boxInfoReward13D_4.transform.localScale = new Vector3(130,130,130);
				// The reward-2 model is scaled less on y than on x and z (220, 200, 220).
				boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
				boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
				boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
				boxInfoReward43D_2.transform.localScale = new Vector3(190,190,190);							
				break;
			case "iPad":
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.3f,0.0f,0f),boxInfoReward43D);
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.3f,0.0f,0f),boxInfoReward43D_2);						
				Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);						
				Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,0.1f,0f),boxInfoReward13D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,0.1f,0f),boxInfoReward13D_2);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,-0.1f,0f),boxInfoReward13D_3);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,-0.1f,0f),boxInfoReward13D_4);		
				boxInfoReward13D.transform.localScale = new Vector3(190,190,190);
				boxInfoReward13D_2.transform.localScale = new Vector3(130,130,130);
				boxInfoReward13D_3.transform.localScale = new Vector3(130,130,130);
				boxInfoReward13D_4.transform.localScale = new Vector3(130,130,130);
				boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
				boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
				boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
				boxInfoReward43D_2.transform.localScale = new Vector3(190,190,190);
				break;
			// On iPhone4 the pieces sit closer together: reward 4 at plus and minus 0.27 on x, and
			// reward 1 at plus and minus 0.08 on x and 0.1 on y. For example, boxInfoReward43D
			// goes to the backdrop center plus (0.27, 0, 0), and boxInfoReward43D_2 to the center
			// plus (-0.27, 0, 0).
			case "iPhone4":
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.27f,0.0f,0f),boxInfoReward43D);
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.27f,0.0f,0f),boxInfoReward43D_2);						
				Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);						
				Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.08f,0.1f,0f),boxInfoReward13D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.08f,0.1f,0f),boxInfoReward13D_2);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.08f,-0.1f,0f),boxInfoReward13D_3);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.08f,-0.1f,0f),boxInfoReward13D_4);		
				// The reward-1 models are larger here than in the default layout: 220 for the
				// first and 140 for the other three.
				boxInfoReward13D.transform.localScale = new Vector3(220,220,220);
				boxInfoReward13D_2.transform.localScale = new Vector3(140,140,140);
				boxInfoReward13D_3.transform.localScale = new Vector3(140,140,140);
				boxInfoReward13D_4.transform.localScale = new Vector3(140,140,140);
				boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
				boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
				boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
				boxInfoReward43D_2.transform.localScale = new Vector3(200,200,200);
				break;
			// On iPhone5 reward 4 is at plus and minus 0.25 on x, the first reward-1 model grows
			// to 240, and reward 2 is scaled evenly at 200.
			case "iPhone5":
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.25f,0.0f,0f),boxInfoReward43D);
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.25f,0.0f,0f),boxInfoReward43D_2);						
				Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);						
				Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.08f,0.1f,0f),boxInfoReward13D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.08f,0.1f,0f),boxInfoReward13D_2);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.08f,-0.1f,0f),boxInfoReward13D_3);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.08f,-0.1f,0f),boxInfoReward13D_4);		
				boxInfoReward13D.transform.localScale = new Vector3(240,240,240);
				boxInfoReward13D_2.transform.localScale = new Vector3(140,140,140);
				boxInfoReward13D_3.transform.localScale = new Vector3(140,140,140);
				boxInfoReward13D_4.transform.localScale = new Vector3(140,140,140);
				boxInfoReward23D.transform.localScale = new Vector3(200,200,200);
				boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
				boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
				boxInfoReward43D_2.transform.localScale = new Vector3(200,200,200);
				break;
			case "Nexus7":
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.3f,0.0f,0f),boxInfoReward43D);
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.3f,0.0f,0f),boxInfoReward43D_2);						
				Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);						
				Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,0.1f,0f),boxInfoReward13D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,0.1f,0f),boxInfoReward13D_2);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,-0.1f,0f),boxInfoReward13D_3);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,-0.1f,0f),boxInfoReward13D_4);		
				boxInfoReward13D.transform.localScale = new Vector3(190,190,190);
				boxInfoReward13D_2.transform.localScale = new Vector3(130,130,130);
				boxInfoReward13D_3.transform.localScale = new Vector3(130,130,130);
				boxInfoReward13D_4.transform.localScale = new Vector3(130,130,130);
				boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
				boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
				boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
				boxInfoReward43D_2.transform.localScale = new Vector3(190,190,190);							
				break;
			default:
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.3f,0.0f,0f),boxInfoReward43D);
				Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.3f,0.0f,0f),boxInfoReward43D_2);						
				Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);						
				Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,0.1f,0f),boxInfoReward13D);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,0.1f,0f),boxInfoReward13D_2);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,-0.1f,0f),boxInfoReward13D_3);						
				Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,-0.1f,0f),boxInfoReward13D_4);		
				boxInfoReward13D.transform.localScale = new Vector3(190,190,190);
				boxInfoReward13D_2.transform.localScale = new Vector3(130,130,130);
				boxInfoReward13D_3.transform.localScale = new Vector3(130,130,130);
				boxInfoReward13D_4.transform.localScale = new Vector3(130,130,130);
				boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
				boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
				boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
				boxInfoReward43D_2.transform.localScale = new Vector3(190,190,190);							
				break;
			}
		}else{
			Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.3f,0.0f,0f),boxInfoReward43D);
			Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.3f,0.0f,0f),boxInfoReward43D_2);						
			Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);						
			Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);						
			Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,0.1f,0f),boxInfoReward13D);						
			Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,0.1f,0f),boxInfoReward13D_2);						
			Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,-0.1f,0f),boxInfoReward13D_3);						
			Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,-0.1f,0f),boxInfoReward13D_4);		
			boxInfoReward13D.transform.localScale = new Vector3(190,190,190);
			boxInfoReward13D_2.transform.localScale = new Vector3(130,130,130);
			boxInfoReward13D_3.transform.localScale = new Vector3(130,130,130);
			boxInfoReward13D_4.transform.localScale = new Vector3(130,130,130);
			boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
			boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
			boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
			boxInfoReward43D_2.transform.localScale = new Vector3(190,190,190);
		}

		
		AlleTro.Bridge.logScreenGoogleAnalytics ("Buy Box Info");
	}
	
	public void ClosePanelBuyBoxInfo()
	{		
		// Turns the camera back on that OpenPanelBuyBoxInfo turned off.
		CameraFollow.instace.gameObject.GetComponent<Camera> ().enabled = true;
		// The reward panel is reopened only when the info panel was opened from it.
		// lastPanelIsReward is set in OpenPanelBuyBoxInfo and cleared here once used.
		if (lastPanelIsReward) {
			OpenPanelReward(GUIController.RewardType.Box);
			lastPanelIsReward = false;
		}
		// The box object is reactivated whether or not the models below come back.
		box.SetActive(true);
		// The shop box model comes back only when the buy box tab is still open and the reward
		// panel is not covering it. If the reward panel was reopened just above, the model stays
		// hidden. On the start panel the free box comes back the same way.
		if(IsPanelBuyBox() && !IsPanelReward()){
			box3D.SetActive(true);
		}else if(IsPanelIni() && !IsPanelReward()){
			freeBox3D.SetActive(true);
			freeBoxParentText.SetActive(true);
		}

		// Rewinds the Open clip to its first frame and samples that pose before stopping it. This
		// way the box shows its starting pose before Idle plays, and does not keep the last frame
		// of an earlier opening.
		Animation anim = box.GetComponent<Animation>();
		anim["Open"].normalizedTime = 0.0f;
		anim.Play("Open"); 
		anim.Sample();
		anim.Stop();
		anim.Play("Idle");			
		
		// The overlay is hidden only after the panel and model state behind it has been set.
		panelBuyBoxInfo.SetActive(false);		
	}
	
	public bool IsPanelBuyBoxInfo()
	{
		return panelBuyBoxInfo.activeInHierarchy;
	}
	
	/// <summary>
	/// Does anything only on Android or iPhone players; on other platforms the labels keep their
	/// current text.
	/// </summary>
	public void SetCoinsAndBills()
	{
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// When the store is loaded and connected, each price label is filled from the product
			// id at the same index. For example, buyCoinsPrice[2] shows the localized price of
			// buyCoinsIds[2]. Each label array must have at least as many entries as its id array.
			if(AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
			{
				for(int i = 0; i < ShopCharacter.Instance.buyCoinsIds.Length; i++)
				{
					buyCoinsPrice[i].text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.Instance.buyCoinsIds[i]);
				}
				for(int i = 0; i < ShopCharacter.Instance.buyBucksIds.Length; i++)
				{
					buyBillsPrice[i].text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.Instance.buyBucksIds[i]);
				}
			}else{
				// If the store is not ready, only a store load is started and the labels are left
				// as they were; a later call fills them once the store is loaded and connected.
				AlleTro.Bridge.loadStore();
			}
		}
	}
	
	/// <summary>
	/// Costs and currencies come from ShopCharacter, and the stock counts come from GameData's
	/// saved values.
	/// </summary>
	public void InitSingleUseItemsCost()
	{
		SetImpulseCost(ShopCharacter.instance.impulse.price,ShopCharacter.instance.impulse.priceType);
		SetShieldCost(ShopCharacter.instance.shield.price,ShopCharacter.instance.shield.priceType);
		SetFullMultiplyCost(ShopCharacter.instance.fullMultiply.price,ShopCharacter.instance.fullMultiply.priceType);
		SetImpulseAmount(GameData.LoadImpulses());
		SetShieldAmount(GameData.LoadShields());
		SetFullMultiplyAmount(GameData.LoadFullMultiplys());
	}
	
	/// <summary>
	/// Enables the item's buy button, writes the price, and shows either the coin icon or the bill
	/// icon. A price type other than Coin or Buck leaves both icons as they were.
	/// </summary>
	public void SetImpulseCost(int amount, ShopCharacter.PriceType priceType)
	{
		impulsePrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		// Concatenating with an empty string turns the number into text, so 150 shows as "150".
		impulsePrice.text = "" + amount;
		if(priceType == ShopCharacter.PriceType.Coin)
		{
			impulseCoinPrice.gameObject.SetActive(true);
			impulseBillPrice.gameObject.SetActive(false);			
		}else if(priceType == ShopCharacter.PriceType.Buck)
		{
			impulseCoinPrice.gameObject.SetActive(false);
			impulseBillPrice.gameObject.SetActive(true);	
		}
	}
	
	/// <summary>
	/// Same steps as SetImpulseCost, applied to the shield labels and button.
	/// </summary>
	public void SetShieldCost(int amount, ShopCharacter.PriceType priceType)
	{
		shieldPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		shieldPrice.text = "" + amount;
		if(priceType == ShopCharacter.PriceType.Coin)
		{
			shieldCoinPrice.gameObject.SetActive(true);
			shieldBillPrice.gameObject.SetActive(false);			
		}else if(priceType == ShopCharacter.PriceType.Buck)
		{
			shieldCoinPrice.gameObject.SetActive(false);
			shieldBillPrice.gameObject.SetActive(true);	
		}
	}
	
	/// <summary>
	/// Same steps as SetImpulseCost, applied to the full-multiply labels and button.
	/// </summary>
	public void SetFullMultiplyCost(int amount, ShopCharacter.PriceType priceType)
	{
		fullMultiplyPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		fullMultiplyPrice.text = "" + amount;
		if(priceType == ShopCharacter.PriceType.Coin)
		{
			fullMultiplyCoinPrice.gameObject.SetActive(true);
			fullMultiplyBillPrice.gameObject.SetActive(false);			
		}else if(priceType == ShopCharacter.PriceType.Buck)
		{
			fullMultiplyCoinPrice.gameObject.SetActive(false);
			fullMultiplyBillPrice.gameObject.SetActive(true);	
		}
	}
	
	/// <summary>
	/// Shows the number of impulses the player owns, as passed in by InitSingleUseItemsCost.
	/// </summary>
	public void SetImpulseAmount(int amount)
	{
		impulseAmount.text = "" + amount;
	}
	
	public void SetShieldAmount(int amount)
	{
		shieldAmount.text = "" + amount;
	}
	
	public void SetFullMultiplyAmount(int amount)
	{
		fullMultiplyAmount.text = "" + amount;
	}

	/// <summary>
	/// Same steps as SetImpulseCost, applied to the box price. OpenPanelBuyBox calls it each time
	/// the tab opens.
	/// </summary>
	public void SetBoxCost(int amount, ShopCharacter.PriceType priceType)
	{
		boxPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		boxPrice.text = "" + amount;
		if(priceType == ShopCharacter.PriceType.Coin)
		{
			boxCoinPrice.gameObject.SetActive(true);
			boxBillPrice.gameObject.SetActive(false);			
		}else if(priceType == ShopCharacter.PriceType.Buck)
		{
			boxCoinPrice.gameObject.SetActive(false);
			boxBillPrice.gameObject.SetActive(true);	
		}
	}
	
	public void OpenPanelOptions()
	{
		// Every other panel is hidden first, so only the options panel is left showing.
		HideAll();
		panelOptions.SetActive(true);	
		// The sound buttons are brought up to date before the panel animates in.
		UpdateSoundBtt();
		// The four option rows are each rewound and replayed, so they slide in again every time
		// the panel opens.
		soundOptions.GetComponent<TweenPosition>().ResetToBeginning();
		soundOptions.GetComponent<TweenPosition>().PlayForward();
		rankingOptions.GetComponent<TweenPosition>().ResetToBeginning();
		rankingOptions.GetComponent<TweenPosition>().PlayForward();
		rateUsOptions.GetComponent<TweenPosition>().ResetToBeginning();
		rateUsOptions.GetComponent<TweenPosition>().PlayForward();
		restoreOptions.GetComponent<TweenPosition>().ResetToBeginning();
		restoreOptions.GetComponent<TweenPosition>().PlayForward();
		
		AlleTro.Bridge.logScreenGoogleAnalytics ("Options");
		
		// Stores the time the panel opened, in seconds since the game started.
		openOptionsTime = Time.time;
	}
	
	public bool IsPanelOptions()
	{
		return panelOptions.activeInHierarchy;
	}
	
	/// <summary>
	/// Updates two sound buttons, soundBttMM and soundBttGP. On each, only one of the child objects
	/// named ON and OFF is shown, based on the saved sound setting. Both children must exist under
	/// each button.
	/// </summary>
	public void UpdateSoundBtt()
	{
		GameObject on = soundBttMM.transform.Find("ON").gameObject;
		GameObject off = soundBttMM.transform.Find("OFF").gameObject;
		if(GameData.LoadSound())
		{
			on.SetActive(true);
			off.SetActive(false);
		}else{
			on.SetActive(false);
			off.SetActive(true);
		}
		
		on = soundBttGP.transform.Find("ON").gameObject;
		off = soundBttGP.transform.Find("OFF").gameObject;
		if(GameData.LoadSound())
		{
			on.SetActive(true);
			off.SetActive(false);
		}else{
			on.SetActive(false);
			off.SetActive(true);
		}
	}

	public void OpenPanelPlay()
	{
		// Hides every other panel before showing the gameplay HUD.
		HideAll();
		panelPlay.SetActive(true);
		
		// Stops the HUD icon scale tweens, and rewinds and hides each spark along with the sprite
		// mask on its parent, so no effect from an earlier run is still showing.
		coinIcon.GetComponent<TweenScale>().enabled = false;
		billIcon.GetComponent<TweenScale>().enabled = false;
		collectIcon.GetComponent<TweenScale>().enabled = false;
		billIconSpark.GetComponent<TweenPosition>().ResetToBeginning();
		billIconSpark.SetActive(false);
		collectIconSpark.GetComponent<TweenPosition>().ResetToBeginning();	
		collectIconSpark.SetActive(false);
		
		icon3Spark.GetComponentInParent<SpriteMask>().enabled = false;
		icon3Spark.GetComponent<TweenPosition>().ResetToBeginning();
		icon3Spark.SetActive(false);
		icon2Spark.GetComponentInParent<SpriteMask>().enabled = false;
		icon2Spark.GetComponent<TweenPosition>().ResetToBeginning();
		icon2Spark.SetActive(false);
		icon1Spark.GetComponentInParent<SpriteMask>().enabled = false;
		icon1Spark.GetComponent<TweenPosition>().ResetToBeginning();
		icon1Spark.SetActive(false);
		
		AlleTro.Bridge.logScreenGoogleAnalytics ("Gameplay");
	}
	
	public bool IsPanelPlay()
	{
		return panelPlay.activeInHierarchy;
	}

	public void Play()
	{
		// Clears the panels and ends any current run before the Play coroutine starts again.
		HideAll();
		GameController.Instance.EndPlaying();
		// Stops any Play coroutine that is already running before starting a new one, so two runs
		// never overlap. Both go by name, since a coroutine is stopped by the name it was started with.
		GameController.Instance.StopCoroutine("Play");
		GameController.Instance.StartCoroutine("Play");
	}	
	
	public void StartPlaying()
	{
		// OpenPanelPlay resets the HUD icons, and the steps below then hide the consumables,
		// mission hubs, extra text and item bars for a new run.
		OpenPanelPlay();
		HideConsumiblesBtt();	
		panelConsumibles.SetActive(false);
		missionRewardHub.gameObject.SetActive(false);
		dailyMissionHub.gameObject.SetActive(false);
		// When GameData.LoadTutorial returns true, the pause button is hidden; otherwise
		// DisablePauseBtt sets its state.
		if(GameData.LoadTutorial())
		{
			pauseBtt.gameObject.SetActive(false);
		}else{
			DisablePauseBtt();						
		}				
		ShowScoreReward();		
		HideHud();
		GameController.Instance.TutorialHide();	
		textAdd.gameObject.SetActive(false);
		HideItemBar(itemBar1.transform,itemIcon1,itemNumber1);
		HideItemBar(itemBar2.transform,itemIcon2,itemNumber2);
		HideItemBar(itemBar3.transform,itemIcon3,itemNumber3);
		
		// The score, coin and bill counters start at 0, and the collect counter starts at "0/0".
		score.text = "" + 0;
		coins.text = "" + 0;
		bills.text = "" + 0;
		collects.text = "0/0";
		// The daily and collect mission timers are checked at the start of every run.
		DailyMission.instance.CheckTimeDailyMission();
		CollectMission.instance.CheckTimeCollectMission();
	}
	
	public void StopPlaying()
	{
		// The countdown is aborted only if one is running.
		if(IsCountDownEnabled())
		{
			AbortCountDown();
		}
		SoundManager.Instance.Stop("Score");
		// The score sound is stopped and ShopCharacter is set up again when a run ends.
		ShopCharacter.instance.Init();
	}

	public void Home()
	{		
		// The audio volume goes back to full (1).
		AudioListener.volume = 1;
		// If a tutorial is in progress, its EndTutorial coroutine is stopped by name, the tutorial
		// is set back to its start, and the go animation is hidden.
		if(GameController.Instance.IsDoingTutorial())
		{
			GameController.Instance.StopCoroutine("EndTutorial");
			GameController.Instance.TutorialInit();
			goAnim.SetActive(false);
		}
		// The playing flag is cleared before the start panel opens and the run is ended.
		GameAttribute.gameAttribute.isPlaying = false;
		OpenPanelIni();
		GameController.Instance.EndPlaying();
		SettingMaterial.instance.ResetCurve();
		// The total bills label is refreshed from the saved balance.
		SetTotalBills(GameData.LoadBill());
		// An event is logged only when the run earned bucks. It carries the amount earned and the
		// new saved total: for example, 5 bucks earned with 120 saved logs "Gameplay-5" and "120".
		if(GameAttribute.gameAttribute.bill > 0)
		{
			AlleTro.Bridge.logEventGoogleAnalytics ("BucksBalanceChange", "Gameplay-" + GameAttribute.gameAttribute.bill, GameData.LoadBill().ToString());
		}
		// The mission data is saved before the daily mission is checked for a reward.
		GameData.SaveMissionsAttributes();
		// The daily reward is given only when the mission is done and its reward has not been
		// given yet, so calling Home again does not pay it twice.
		if(DailyMission.instance.IsDailyMissionDone() && !DailyMission.instance.IsDailyMissionRewardDone())
		{
			DailyMission.instance.GiveReward();
		}
	}
	#endregion
}
