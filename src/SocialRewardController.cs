/*
 * Shows buttons that reward the player with coins once for each social network visited. Start
 * hides the particles, builds the per-network info, and fetches the button and label maps from
 * GUIController. It then shows each unclaimed network's button and asks Bridge whether that
 * network's app is installed; the answers come back through checkPackageInstalled. A click opens
 * the network's link and, when a connection exists, marks the reward as claimed and saves it, then
 * waits for the app to become active again. On return a dialog is shown whose completion adds the
 * coins and shows the particles.
 */
using UnityEngine;
using System.Collections.Generic;
using AlleTro;

public class SocialRewardController : MonoBehaviour
{
    [SerializeField]
    private GameObject rewardClaimedParticles;

    /// <summary>
    /// Keyed by the same names as the button and label maps (Facebook, Twitter, GooglePlus); the
    /// lookups by key throw KeyNotFoundException if a name is missing from either map.
    /// </summary>
    private Dictionary<string, SocialNetworkInfo> socialNetworkDictionary;
    private Dictionary<string, UILabel> socialNetworkLabelRewards;
    private Dictionary<string, GameObject> socialNetworkButtons;

    /// <summary>
    /// Coins granted for each claimed network, also shown on the label of each unclaimed network.
    /// </summary>
    [SerializeField]
    private int coinsReward = 200;

    #region Package information for android
    private static string facebookPackageId         = "com.facebook.katana";
    private static string twitterPackageId          = "com.twitter.android";
    private static string googlePlusPackageId       = "com.google.android.apps.plus";

    private static string facebookPackageUrl = "fb://facewebmodal/f?href=https://www.facebook.com/examplestudiogames";
    #endregion

    private void Start()
    {
        // The particles stay hidden until a reward is granted in onSocialRewardClaimed.
        rewardClaimedParticles.SetActive(false);
        initSocialNetworkDictionary();
        getGuiObjectsReferences();
        enableSocialNetworksButtons();
    }
      
    private void enableSocialNetworksButtons()
    {
        // On the device reported as iPhone5, the buttons are shifted through adjustAnchors with
        // corrections of 100 vertically and 50 horizontally.
        if (GUIResolution.instance.GetDevice().name == "iPhone5")
            adjustAnchors(100, 50);

        // The listener is registered before initGuiFor sends its install checks, so replies to
        // those checks reach checkPackageInstalled.
        Bridge.addEventListener("PACKAGE_INSTALLED");
        Bridge.OnPackageInstalled += checkPackageInstalled;

        foreach (string socialNetworkName in socialNetworkDictionary.Keys)
        {
            // GooglePlus is hidden outside Android without checking whether its reward was
            // claimed.
            if (socialNetworkName == "GooglePlus" && Application.platform != RuntimePlatform.Android)
                socialNetworkButtons["GooglePlus"].SetActive(false);
            else
                initGuiFor(socialNetworkName);   
        }
    }

    private void checkPackageInstalled(string packageId, bool result)
    {
        foreach(string socialNetworkName in socialNetworkDictionary.Keys)
        {
            // Only positive answers are applied; a false result leaves the network's info
            // unchanged.
            if(socialNetworkDictionary[socialNetworkName].PackageId == packageId && result)
            {
                socialNetworkDictionary[socialNetworkName].PackageIsInstalled();
            }
        }
    }

    #region ButtonsClickHandlers
    private void disableButtonOf(string socialNetworkName)
    {
        // The claim is stored and written to disk at once, so initGuiFor keeps this button hidden
        // in later sessions.
        socialNetworkButtons[socialNetworkName].SetActive(false);
        GameData.SocialNetworkRewardClaimed(socialNetworkName, true);
        GameData.SaveToDisk();
    }

    public void OnClickFacebookButton()
    {
        onClickSocialNetwork("Facebook");
    }

    public void OnClickTwitterButton()
    {
        onClickSocialNetwork("Twitter");
    }

    public void OnClickGoogleButton()
    {
        onClickSocialNetwork("GooglePlus");
    }

    private void onClickSocialNetwork(string socialNetworkName)
    {
        Debug.Log(socialNetworkDictionary[socialNetworkName].Url);
        // The link opens in every case; without a connection nothing is claimed and the button
        // stays available for another try.
        Bridge.openUrl(socialNetworkDictionary[socialNetworkName].Url);

        if (deviceHasInternetConnection)
        {
            disableButtonOf(socialNetworkName);
            rewardClaimedParticles.SetActive(false);
            // The handler removes itself after its first run, so the dialog appears once per
            // claimed click, on the next return to the app.
            AppEventHandler.Instance.OnApplicationDidBecameActive += onPlayerReturnedFromSocialNetwork;
        }
    }

    private void onPlayerReturnedFromSocialNetwork()
    {
        TranslationsManager translManager = TranslationsManager.Instance;
        Dialog.Create(translManager.GetTranslationWithFullId("TEXTOS/SOCIAL_REWARD_TITLE"),
                      translManager.GetTranslationWithFullId("TEXTOS/SOCIAL_REWARD_THANKS"),
                      translManager.GetTranslationWithFullId("TEXTOS/SOCIAL_REWARD_CLAIM_BUTTON"),
                      string.Empty).OnComplete += onSocialRewardClaimed;
        // Unsubscribing here stops later returns to the app from opening the dialog again.
        AppEventHandler.Instance.OnApplicationDidBecameActive -= onPlayerReturnedFromSocialNetwork;
    }

    private void onSocialRewardClaimed(bool dialogAccepted)
    {
        SoundManager.Instance.Play("BuyClick");
        // The coins are added whatever value dialogAccepted carries.
        ShopCharacter.instance.AddCoins(coinsReward, "SocialReward");
        rewardClaimedParticles.SetActive(true);
    }
    #endregion

    private bool deviceHasInternetConnection
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    private void adjustAnchors(int pixelVerticalCorrection, int pixelHorizontalCorrection)
    {
        // Keys are copied into a list so they can be indexed. With corrections 100 and 50, index 0
        // has its top reduced by 0 and its bottom by 100, and index 1 has its top reduced by 100
        // and its bottom by 200. Each button's top-to-bottom offset difference grows by 100, and
        // every left anchor is reduced by 50.
        List<string> socialNetworkList = new List<string>(socialNetworkButtons.Keys);

        for (int index = 0; index < socialNetworkList.Count; index++)
        {
            socialNetworkButtons[socialNetworkList[index]].GetComponent<UISprite>().topAnchor.absolute    -= (pixelVerticalCorrection * index);
            socialNetworkButtons[socialNetworkList[index]].GetComponent<UISprite>().bottomAnchor.absolute -= (pixelVerticalCorrection * (index + 1));
            socialNetworkButtons[socialNetworkList[index]].GetComponent<UISprite>().leftAnchor.absolute   -= pixelHorizontalCorrection;
        }
    }

    private void getGuiObjectsReferences()
    {
        socialNetworkButtons = GUIController.instance.GetSocialButtons();
        socialNetworkLabelRewards = GUIController.instance.GetSocialRewardLabels();
    }

    private void initGuiFor(string socialNetworkName)
    {
        // A claimed network gets neither the reward label nor an install check, and its button is
        // hidden.
        bool socialRewardClaimed = GameData.IsSocialNetworkRewardClaimed(socialNetworkName);

        if (!socialRewardClaimed)
        {
            socialNetworkLabelRewards[socialNetworkName].text = coinsReward.ToString();
            Bridge.CheckIsPackageInstalled(socialNetworkDictionary[socialNetworkName].PackageName);
        }
        socialNetworkButtons[socialNetworkName].SetActive(!socialRewardClaimed);
    }

    private void initSocialNetworkDictionary()
    {
        // The key names must match the names passed by the three click handlers and those used in
        // the GUIController maps.
        socialNetworkDictionary = new Dictionary<string, SocialNetworkInfo>();
        socialNetworkDictionary.Add("Facebook", new SocialNetworkInfo("https://www.facebook.com/examplestudiogames", facebookPackageId, "com.facebook.katana", facebookPackageUrl));
        socialNetworkDictionary.Add("Twitter", new SocialNetworkInfo("https://twitter.com/examplestudiogames", twitterPackageId, "com.twitter.android","twitter://user?user_id=1000000000"));
        socialNetworkDictionary.Add("GooglePlus", new SocialNetworkInfo("https://plus.google.com/100000000000000000000/posts", googlePlusPackageId, "com.google.android.apps.plus", "https://plus.google.com/100000000000000000000/posts"));
    }
}
