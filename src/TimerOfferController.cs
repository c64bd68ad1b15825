/*
 * Runs a limited-time shop offer whose start moment is stored in PlayerPrefs as Unix seconds. When
 * enabled, it starts the offer once the player has at least two records and none is stored. It
 * hides the banner when the offer has expired or is unavailable, and shows it each time the stored
 * race count reaches a multiple of racesBetweenOfferPopUps. Each fixed step refreshes the
 * countdown label.
 */
using UnityEngine;
using AlleTro;

public class TimerOfferController : MonoBehaviour {

	[SerializeField]
	private ShopBannerController offerPopUp;
	[SerializeField]
	private int racesBetweenOfferPopUps;

	[SerializeField]
	private int offerTimeInHours;

	[SerializeField]
	private UILabel timerLabel;

	private bool popUpShown = false;

	private void OnEnable () {


        // A negative stored time means no offer has started, and the -1 default covers a missing
        // key, so an offer is started only while none is stored.
        if (GameData.RecordsDone >= 2 && PlayerPrefs.GetInt("OfferTime", -1) < 0){
            PlayerPrefs.SetInt("Races", 0);
		    PlayerPrefs.SetInt("OfferTime", (int)Bridge.secondsFromUnixStartUntillNow());
			PlayerPrefs.Save();
		}
		offerPopUp.ForceDisableIf(OfferHasExpired() || !offerPopUp.IsBannerAvailable());
		timerLabel.gameObject.SetActive(!OfferHasExpired() && offerPopUp.IsBannerAvailable());
		if (!OfferHasExpired() && offerPopUp.IsBannerAvailable() && shouldShowOffer()) {
			offerPopUp.OnShowBannerButtonClicked();
		}
	}

	private void FixedUpdate() {
		if (!OfferHasExpired() && offerPopUp.IsBannerAvailable()){
			int offerTime = PlayerPrefs.GetInt("OfferTime", -1);
			// Seconds left are the start time plus the offer length minus now. For example, 7500
			// seconds left gives 2 hours, then 300 seconds, which gives 5 minutes and 0 seconds,
			// shown as 02:05:00.
			int warp = (int)(offerTime + (offerTimeInHours*3600) - Bridge.secondsFromUnixStartUntillNow());
			int hours = warp / 3600;
			warp = warp - (hours * 3600);
			int mins = warp / 60;
			warp = warp - (mins * 60);
			int secs = warp;
			timerLabel.text = formatedStringOf(hours) + ":" + formatedStringOf(mins) + ":" + formatedStringOf(secs);
		} else {
			timerLabel.gameObject.SetActive(false);
		}
	}

	private bool shouldShowOffer() {
		// popUpShown latches after a pop-up, so the offer shows once per multiple of the interval
		// (zero included) and rearms when the count moves off it.
		if (PlayerPrefs.GetInt("Races", 0) % racesBetweenOfferPopUps == 0 && !popUpShown){
			popUpShown = true;
			return true;
		} else if (PlayerPrefs.GetInt("Races", 0) % racesBetweenOfferPopUps != 0) {
			popUpShown = false;
		}
		return false;
	}

	public bool OfferHasExpired(){
		int offerTime = PlayerPrefs.GetInt("OfferTime", -1);
		if (offerTime < 0) return true;
		// The offer is still live at exactly the limit and expires only once more time has passed.
		return Bridge.secondsFromUnixStartUntillNow() - offerTime > offerTimeInHours*3600;
	}

	private string formatedStringOf(int time) {
		return time < 10 ? "0" + time : time.ToString();
	}
}
