// Stand-in for the maker's native bridge (game services, notifications, analytics, Heyzap ads): it prints
// one line for each call and keeps what the service would; the host-side calls are marked.
using System;
using System.Collections.Generic;

namespace AlleTro
{
	public static class Bridge
	{
		public static event Action OnPlayerDisconnected;
		public static event Action<bool> OnGameCenterAuth;
		public static event Action<bool, int> OnScoreLoaded;
		public static event Action<string, string> InterstitialAdDisplayListenerDelegate;
		public static event Action<string, string> IncentivizedAdDisplayListenerDelegate;

		/// <summary>Best reported score per leaderboard.</summary>
		public static readonly Dictionary<string, long> Leaderboards = new Dictionary<string, long>();
		public static readonly List<string> Achievements = new List<string>();
		public static readonly List<string> Notifications = new List<string>();
		public static readonly List<string> AnalyticsEvents = new List<string>();
		public static readonly List<string> Messages = new List<string>();
		private static readonly HashSet<string> fetchedAds = new HashSet<string>();

		/// <summary>Host side: when set, a rewarded video is closed before its end.</summary>
		public static bool VideoEndsEarly;

		/// <summary>Host side: when set, a fetched rewarded video fails to play.</summary>
		public static bool VideoFails;

		public static bool IsPlayerConnected { get; private set; }

		private static void print(string call)
		{
			Console.WriteLine("[Bridge] " + call);
		}

		/// <summary>Host side: a new service with nothing kept and no listeners.</summary>
		public static void Reset()
		{
			OnPlayerDisconnected = null;
			OnGameCenterAuth = null;
			OnScoreLoaded = null;
			InterstitialAdDisplayListenerDelegate = null;
			IncentivizedAdDisplayListenerDelegate = null;
			Leaderboards.Clear();
			Achievements.Clear();
			Notifications.Clear();
			AnalyticsEvents.Clear();
			Messages.Clear();
			fetchedAds.Clear();
			VideoEndsEarly = false;
			VideoFails = false;
			IsPlayerConnected = false;
			Dialog.open = null;
		}

		/// <summary>Host side: the leaderboard holds this score for the player.</summary>
		public static void SetLeaderboardScore(string leaderboardId, long score)
		{
			Leaderboards[leaderboardId] = score;
		}

		/// <summary>Host side: the player signs out of the game services.</summary>
		public static void SignOut()
		{
			print("SignOut()");
			IsPlayerConnected = false;
			OnPlayerDisconnected?.Invoke();
		}

		public static void EnableImmersiveMode()
		{
			print("EnableImmersiveMode()");
		}

		public static void addEventListener(string eventName)
		{
			print("addEventListener(" + eventName + ")");
		}

		public static void initGameCenterManager()
		{
			print("initGameCenterManager()");
			IsPlayerConnected = true;
			// Sign-in succeeds at once in this stub, whereas real game-service sign-in runs
			// asynchronously and can fail.
			OnGameCenterAuth?.Invoke(true);
		}

		public static void showLeaderboard(string leaderboardId)
		{
			print("showLeaderboard(" + leaderboardId + ")");
		}

		public static void loadCurrentPlayerScore(string leaderboardId)
		{
			print("loadCurrentPlayerScore(" + leaderboardId + ")");
			Leaderboards.TryGetValue(leaderboardId, out long score);
			OnScoreLoaded?.Invoke(true, (int)score);
		}

		public static void reportScore(long score, string leaderboardId)
		{
			print("reportScore(" + score + ", " + leaderboardId + ")");
			if (!Leaderboards.TryGetValue(leaderboardId, out long best) || score > best)
				Leaderboards[leaderboardId] = score;
		}

		public static void UnlockAchievement(string achievementId)
		{
			print("UnlockAchievement(" + achievementId + ")");
			if (!Achievements.Contains(achievementId))
				Achievements.Add(achievementId);
		}

		public static void RequestNotificationPermissions()
		{
			print("RequestNotificationPermissions()");
		}

		public static void ScheduleNotification(int seconds, string text, bool sound, int badge)
		{
			print("ScheduleNotification(" + seconds + ", " + text + ")");
			Notifications.Add(seconds + ": " + text);
		}

		public static void CancelAllLocalNotifications()
		{
			print("CancelAllLocalNotifications()");
			Notifications.Clear();
		}

		public static void ApplicationIconBadgeNumber(int number)
		{
			print("ApplicationIconBadgeNumber(" + number + ")");
		}

		public static void StartSessionGoogleAnalytics(GoogleAnalyticsV3 analytics)
		{
			print("StartSessionGoogleAnalytics()");
		}

		public static void logEventGoogleAnalytics(string category, string action, string label)
		{
			print("logEventGoogleAnalytics(" + category + ", " + action + ", " + label + ")");
			AnalyticsEvents.Add(category + "/" + action + "/" + label);
		}

		public static void startHeyzapAds(string publisherId, string options)
		{
			print("startHeyzapAds(" + publisherId + ")");
		}

		public static void setDisplayListenerHeyzapAds(string listener)
		{
			print("setDisplayListenerHeyzapAds(" + listener + ")");
		}

		public static void fetchHZInterstitialAd(string tag)
		{
			print("fetchHZInterstitialAd(" + tag + ")");
			fetchedAds.Add("interstitial " + tag);
		}

		public static void fetchHZIncentivizedAd(string tag)
		{
			print("fetchHZIncentivizedAd(" + tag + ")");
			fetchedAds.Add("incentivized " + tag);
		}

		public static bool isAvailableHZIncentivizedAd(string tag)
		{
			return fetchedAds.Contains("incentivized " + tag);
		}

		public static void showHZInterstitialAd(string tag)
		{
			print("showHZInterstitialAd(" + tag + ")");
			showAd("interstitial " + tag, tag, InterstitialAdDisplayListenerDelegate, null);
		}

		public static void showHZIncentivizedAd(string tag)
		{
			print("showHZIncentivizedAd(" + tag + ")");
			if (VideoFails)
				fetchedAds.Remove("incentivized " + tag);
			showAd("incentivized " + tag, tag, IncentivizedAdDisplayListenerDelegate, VideoEndsEarly ? "incentivized_result_incomplete" : "incentivized_result_complete");
		}

		/// <summary>A fetched ad shows once: show, the video's result, then hide; an ad not fetched fails.</summary>
		private static void showAd(string ad, string tag, Action<string, string> listener, string result)
		{
			if (!fetchedAds.Remove(ad))
			{
				listener?.Invoke("failed", tag);
				return;
			}
			// Show, result and hide all fire inside the show call in this stub, whereas a real ad
			// reports hide only after the player closes it.
			listener?.Invoke("show", tag);
			if (result != null)
				listener?.Invoke(result, tag);
			listener?.Invoke("hide", tag);
		}

		public static void showMessage(string title, string message)
		{
			print("showMessage(" + title + ", " + message + ")");
			Messages.Add(title);
		}
	}
}
