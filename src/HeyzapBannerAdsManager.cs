#if UNITY_ANDROID || UNITY_IOS

using Heyzap;
using AlleTro;
using UnityEngine;

public class HeyzapBannerAdsManager : MonoBehaviour
{

    #region constants

    private const string BLACK_CAMERA_TAG = "BlackCamera";

    private static float bannerHeightPhone = 150;
    private static float bannerHeightTablet = 90;

    #endregion

    #region fields

    private static bool initBanner;

    private static Rect lastBannerRect;

    #endregion

    #region properties

    /// <summary>
    /// banner height = 0 indicates a loading error or a hidden banner
    /// if the height is equal to -1, the banner dimensions are unknown and a default height is used
    /// </summary>
    public static Rect BannerRect { get; private set; }

    public static bool IsShowed { get; private set; }

    #endregion

    private static void Init()
    {
        initBanner = true;
        Bridge.BannerAdDisplayListenerDelegate += BannerAdDisplayListenerDelegate;
        Bridge.setDisplayListenerHeyzapAds("BannerAdDisplayListener");
        ShowHeyzapBannerAd();
    }

    public static void ShowHeyzapBannerAd()
    {
        if (!initBanner)
            Init();

        Debug.Log("HeyzapBannerAdsManager: ShowHeyzapBannerAd");
        Bridge.showHZBannerAd(Bridge.BannerPosition.BOT, "banner");
        if (!IsShowed)
        {
            BannerRect = lastBannerRect;
            ChangeCamerasRect(BannerRect);
        }

        IsShowed = true;
    }

    public static void HideHeyzapBannerAd()
    {
        BannerRect = new Rect();
        ChangeCamerasRect(BannerRect);

        IsShowed = false;
        HZBannerAd.Hide();
        Bridge.hideHZBannerAd();
    }

    private static void BannerAdDisplayListenerDelegate(string adState, string adTag)
    {
        if (adState == "loaded")
        {
            Debug.Log("HeyzapBannerAdsManager: loaded");
            Rect rect;
            if (Bridge.hzGetCurrentBannerDimensions(out rect))
            {
                Debug.Log("hzGetCurrentBannerDimensions true -> " + rect);
                if (rect.height <= 0)
                {
                    rect = new Rect(0, 0, -1, -1);
                }

                BannerRect = rect;
                lastBannerRect = rect;
            }
            else
            {
                Debug.Log("hzGetCurrentBannerDimensions false -> " + rect);
                if (isTablet())
                {
                    Rect defaultRect = new Rect(0, 0, 0, bannerHeightTablet);
                    BannerRect = defaultRect;
                    lastBannerRect = defaultRect;
                }
                else
                {
                    Rect defaultRect = new Rect(0, 0, 0, bannerHeightPhone);
                    BannerRect = defaultRect;
                    lastBannerRect = defaultRect;
                }
            }

            Debug.Log("HeyzapBannerAdsManager: size: " + BannerRect);
            ChangeCamerasRect(BannerRect);
        }

        if (adState == "error")
        {
            Debug.Log("HeyzapBannerAdsManager: error");
            lastBannerRect = BannerRect = new Rect();
            ChangeCamerasRect(BannerRect);
            ShowHeyzapBannerAd();
        }
    }

    private static void ChangeCamerasRect(Rect rect)
    {
        Camera[] cameras = Camera.allCameras;

        if (rect.height <= -1)
        {
            if (isTablet())
            {
                ChangeCamerasRect(new Rect(0.0f, 0.0f, 0.0f, bannerHeightTablet));
            }
            else
            {
                ChangeCamerasRect(new Rect(0.0f, 0.0f, 0.0f, bannerHeightPhone));
            }

            return;
        }

        Rect splShowRect;
        if (rect.height <= 0)
            splShowRect = new Rect(0, 0, 1, 1);
        else
        {
            float rectY = rect.height/Screen.height;
            splShowRect = new Rect(0, rectY, 1, 1);

            Debug.Log("New y-axis height of cameras: " + splShowRect.y);
        }

        for (int i = 0; i < cameras.Length; i++)
        {
            if (!cameras[i].CompareTag(BLACK_CAMERA_TAG))
            {
                cameras[i].rect = splShowRect;
            }
        }
    }

    public static bool isTablet()
    {
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        float screenSize = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

        return screenSize >= 6.5f;
    }
}
#endif
