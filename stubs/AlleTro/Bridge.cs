// Stand-in for the native bridge (store, ads, analytics, share, mail, leaderboard, Game Center): unpaid store, no ads, never signed in; calls are logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro {
	public class Bridge {
		public enum BannerPosition { BOT }
		public static readonly List<string> Log = new List<string>();
		public static event Action<string, string> BannerAdDisplayListenerDelegate;
		public static event Action<string, bool> OnPackageInstalled;

		internal static void Write(string call, params object[] args) {
			string line = call + "(" + string.Join(", ", args) + ")";
			Log.Add(line);
			if (Environment.GetEnvironmentVariable("BRIDGE_LOG") == "1") Console.Error.WriteLine("[Bridge] " + line);
		}

		public static void logEventGoogleAnalytics(string category, string action) { Write("logEventGoogleAnalytics", category, action); }
		public static void logEventGoogleAnalytics(string category, string action, string label) { Write("logEventGoogleAnalytics", category, action, label); }
		public static void logScreenGoogleAnalytics(string screen) { Write("logScreenGoogleAnalytics", screen); }

		public static bool IsStoreLoaded { get { return false; } }
		public static bool IsConnected { get { return false; } }
		public static void loadStore() { Write("loadStore"); }
		public static void buyProduct(string productId) { Write("buyProduct", productId); }
		public static void restorePurchases() { Write("restorePurchases"); }
		public static string getProductLocalizedPrice(string productId) { return ""; }
		public static void viewStoreProduct(string url) { Write("viewStoreProduct", url); }

		public static bool isAvailableHZIncentivizedAd(string tag) { return false; }
		public static void fetchHZIncentivizedAd(string tag) { Write("fetchHZIncentivizedAd", tag); }
		public static void showHZVideoAd(string tag) { Write("showHZVideoAd", tag); }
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
