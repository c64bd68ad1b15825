/*
 * Part of the GUI controller: it opens and closes the news, dialog and wait panels, turns the blur
 * behind them on and off, and closes the reward box on input or timeout. It also returns the
 * social share buttons and reward labels in dictionaries with fixed keys, and names the active
 * panel. Opening the news or dialog panel turns blur on, and closing it turns blur off, so these
 * calls come in pairs. News is shown only when AppEventHandler.FirstTimeNewVersion says so, and
 * that version is recorded at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

public partial class GUIController : MonoBehaviour {
	public enum RewardType {
		Box,
		Collect,
		DailyMission
	}

	// NGUI Reward Box 
	private void CheckCloseBoxScreen() {
		// The box can close only after its items were given out and the close hint is visible.
		// Then a new touch, a mouse click, or boxEndWait seconds since boxOpenTime will close it,
		// whichever is seen first.
		if (boxItemsGiven == true && textBoxClose.enabled == true) {
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {
				ClosePanelRewardBox();
			}
			else if (Input.GetMouseButtonDown(0)) {
				ClosePanelRewardBox();
			} 
			else if (Time.time - boxOpenTime > boxEndWait) {
				ClosePanelRewardBox();
			}
		}
	}

	// NGUI News
	public void OpenPanelNews() {
		// The new version is recorded before the panel is shown. When this is not a new version
		// but LoadBundleVersion returns an empty string, the version is still recorded and no news
		// is shown.
		if (AppEventHandler.FirstTimeNewVersion()) {
			AppEventHandler.UpdateToNewVersion();

			panelNews.SetActive(true);
			EnableBlur();
			AlleTro.Bridge.logScreenGoogleAnalytics("News");
		} else if (GameData.LoadBundleVersion() == string.Empty) {
			AppEventHandler.UpdateToNewVersion();
		}
	}

	public void ClosePanelNews() {
		DisableBlur();
		OpenPanelIni();
		// Blur is cleared and the initial panel opened before the ad request that follows the
		// news.
		AppEventHandler.ShowAdAfterNews();
	}

	public bool IsPanelNews() {
		return panelNews.activeInHierarchy;
	}

	// NGUI Dialog
	public void OpenPanelDialog(string title, string message, string yes, string no) {
		panelDialog.SetActive(true);
		dialogTitle.text = title;
		dialogMessage.text = message;
		dialogYes.text = yes;
		dialogNo.text = no;

		// With no text for the second button, that button is hidden and the yes button spans both
		// sides of its anchor. For example, with dialogYesAnchorRight 100 its left edge goes to
		// -101 and its right edge to 100. Otherwise its left edge goes back to
		// dialogYesAnchorLeft.
		if (no == string.Empty) {
			dialogYes.parent.GetComponent<UISprite>().leftAnchor.absolute = -dialogYesAnchorRight - 1;
			dialogYes.parent.GetComponent<UISprite>().rightAnchor.absolute = dialogYesAnchorRight;
			dialogNo.transform.parent.gameObject.SetActive(false);
		} else {
			dialogYes.parent.GetComponent<UISprite>().leftAnchor.absolute = dialogYesAnchorLeft;
			dialogYes.parent.GetComponent<UISprite>().rightAnchor.absolute = dialogYesAnchorRight;
			dialogNo.transform.parent.gameObject.SetActive(true);
		}

		EnableBlur();
	}

	public void ClosePanelDialog() {
		panelDialog.SetActive(false);
		DisableBlur();
	}

	public bool IsPanelDialog() {
		return panelDialog.activeInHierarchy;
	}

	// NGUI Wait
	public void OpenPanelWait() {
		guiWait.OpenPanelWait();
	}

	public void ClosePanelWait() {
		guiWait.ClosePanelWait();
	}

	public bool IsPanelWait() {
		return guiWait.IsPanelWait();
	}

	//Blur
	public void EnableBlur() {
		blurNGUI.enabled = true;
	}

	/// <summary>
	/// Turns off both blur components, including blurNGUI3D, which EnableBlur does not touch.
	/// </summary>
	public void DisableBlur() {
		blurNGUI.enabled = false;
		blurNGUI3D.enabled = false;
	}

	/// <summary>
	/// Reports only the state of blurNGUI, not of blurNGUI3D.
	/// </summary>
	public bool IsBlurEnabled() {
		return blurNGUI.enabled;
	}

	// Social sharing
	public Dictionary<string, GameObject> GetSocialButtons() {
		// A new dictionary is built on each call, with the same three keys as
		// GetSocialRewardLabels, so callers can pair each button with its label by key.
		Dictionary<string, GameObject> socialButtons = new Dictionary<string, GameObject>();
		socialButtons.Add("Facebook", facebookButton);
		socialButtons.Add("Twitter", twitterButton);
		socialButtons.Add("GooglePlus", googlePlusButton);

		return socialButtons;
	}

	public Dictionary<string, UILabel> GetSocialRewardLabels() {
		Dictionary<string, UILabel> rewardLabels = new Dictionary<string, UILabel>();
		rewardLabels.Add("Facebook", facebookRw);
		rewardLabels.Add("Twitter", twitterRw);
		rewardLabels.Add("GooglePlus", googlePlusRw);
		
		return rewardLabels;
	}

	public string GetActivePanelName() {
		// Checks run in this order and the first active panel wins, so news or pause is reported
		// before the panels under it. The dialog panel is reported as BuyDialog, and Unknown is
		// returned when no panel is active.
		if (IsPanelNews()) {
			return "News";
		} else if (IsPanelPause()) {
			return "Pause";
		} else if (IsPanelDialog()) {
			return "BuyDialog";
		} else if (IsPanelSaveMe()) {
			return "SaveMe";
		} else if (IsPanelPlay()) {
			return "Gameplay";
		} else if (IsPanelWait()) {
			return "Waiting";
		} else if (IsPanelInfoRecord()) {
			return "NewRecord";
		} else if (IsPanelReward()) {
			return "Reward";
		} else if (IsPanelScore()) {
			return "Score";
		} else if (IsPanelCar()) {
			return "PlayerCars";
		} else if (IsPanelSkin()) {
			return "PlayerSkins";
		} else if (IsPanelUpgrades()) {
			return "PlayerUpgrades";
		} else if (IsPanelCoins()) {
			return "ShopCoinsPacks";
		} else if (IsPanelOptions()) {
			return "Options";
		} else if (IsPanelMissionGP()) { 
			return "ScoreMultiplierMissions";
		} else if (IsPanelMissionDaily()) {
			return "DailyMission";
		} else if (IsPanelMissionCollect()) {
			return "WeeklyMissions";
		} else if (IsPanelInfoMission()) {
			return "MissionComplete";
		} else if (IsPanelConsumibles()) { 
			return "GameplayConsumables";
		} else if (IsPanelBuyConsum()) { 
			return "ShopConsumables";
		} else if (IsPanelBuyBoxInfo()) { 
			return "BoxInfoRewards";
		} else if (IsPanelBuyBox()) { 
			return "ShopBox";
		} else if (IsPanelBills()) {
			return "ShopBillsPacks";
		} else if (IsPanelIni()) {
			return "HomeScreen";
		}

		return "Unknown";
	}

	/// <summary>
	/// Ends the tutorial, then enables the Go control and the pause button again.
	/// </summary>
	public void OnTutorialFinished() {
		DisableTutorial();
		EnableGo();
		EnablePauseBtt();
	}
}
