// Stand-in for the native bridge (store, ads, analytics, share, mail, leaderboard, Game Center): the store answers unpaid
// (only a test's own call makes it pay), a rewarded ad is ready once fetched and completes when shown, interstitials and
// banners are only logged, Game Center is never signed in; calls are logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro {
	public class Bridge {
		public enum BannerPosition { BOT }
		public static readonly List<string> Log = new List<string>();
		public static event Action<string, string> BannerAdDisplayListenerDelegate;
		public static event Action<string, bool> OnPackageInstalled;
		public static event Action<string> OnPurchaseCompleted, OnPurchaseFailed, OnIncentivizedAdCompleted;
		public static event Action<string[]> OnRestoreCompleted;
		// Set by a test only: the store is loaded and reachable, and answers buyProduct as paid.
		public static bool StorePays;
		static readonly HashSet<string> fetchedAds = new HashSet<string>();

		// A new start of the app: no listeners, an unpaid store, no ad fetched.
		public static void Reset() {
			OnPackageInstalled = null; BannerAdDisplayListenerDelegate = null;
			OnPurchaseCompleted = OnPurchaseFailed = OnIncentivizedAdCompleted = null; OnRestoreCompleted = null;
			StorePays = false; fetchedAds.Clear(); Log.Clear();
		}

		internal static void Write(string call, params object[] args) {
			string line = call + "(" + string.Join(", ", args) + ")";
			Log.Add(line);
			if (Environment.GetEnvironmentVariable("BRIDGE_LOG") == "1") Console.Error.WriteLine("[Bridge] " + line);
		}

		public static void logEventGoogleAnalytics(string category, string action) { Write("logEventGoogleAnalytics", category, action); }
		public static void logEventGoogleAnalytics(string category, string action, string label) { Write("logEventGoogleAnalytics", category, action, label); }
		public static void logScreenGoogleAnalytics(string screen) { Write("logScreenGoogleAnalytics", screen); }

		public static bool IsStoreLoaded { get { return StorePays; } }
		public static bool IsConnected { get { return StorePays; } }
		public static void loadStore() { Write("loadStore"); }
		public static void buyProduct(string productId) {
			Write("buyProduct", productId);
			(StorePays ? OnPurchaseCompleted : OnPurchaseFailed)?.Invoke(productId);
		}
		public static void restorePurchases() {
			Write("restorePurchases");
			OnRestoreCompleted?.Invoke(new string[0]);
		}
		public static string getProductLocalizedPrice(string productId) { return ""; }
		public static void viewStoreProduct(string url) { Write("viewStoreProduct", url); }

		public static bool isAvailableHZIncentivizedAd(string tag) { return fetchedAds.Contains(tag); }
		public static void fetchHZIncentivizedAd(string tag) { Write("fetchHZIncentivizedAd", tag); fetchedAds.Add(tag); }
		public static void showHZVideoAd(string tag) {
			Write("showHZVideoAd", tag);
			if (fetchedAds.Remove(tag)) OnIncentivizedAdCompleted?.Invoke(tag);
		}
		public static void showHZInterstitialAd(string tag) { Write("showHZInterstitialAd", tag); }
		public static void showHZBannerAd(BannerPosition position, string tag) { Write("showHZBannerAd", position, tag); }
		public static void hideHZBannerAd() { Write("hideHZBannerAd"); }
		public static bool hzGetCurrentBannerDimensions(out Rect rect) { rect = new Rect(); return false; }
		public static void setDisplayListenerHeyzapAds(string listener) { Write("setDisplayListenerHeyzapAds", listener); }

		public static void addEventListener(string eventName) { Write("addEventListener", eventName); }
		public static void CheckIsPackageInstalled(string packageName) {
			Write("CheckIsPackageInstalled", packageName);
			if (OnPackageInstalled != null) OnPackageInstalled(packageName, false);
		}
		public static void openUrl(string url) { Write("openUrl", url); }
		public static void sendMail(string subject, string destination) { Write("sendMail", subject, destination); }
		public static void startShareIntent(string title, string text) { Write("startShareIntent", title, text); }

		public static void initGameCenterManager() { Write("initGameCenterManager"); }
		public static void showLeaderboard(string leaderboardId) { Write("showLeaderboard", leaderboardId); }
		public static void reportScore(int score, string leaderboardId) { Write("reportScore", score, leaderboardId); }
		public static void UnlockAchievement(string achievementId) { Write("UnlockAchievement", achievementId); }

		public static long secondsFromUnixStartUntillNow() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
	}
}
