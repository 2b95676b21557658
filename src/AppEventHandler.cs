/*
 * Sets up app-wide platform services at load. It records whether the app runs on iOS or Android,
 * registers Game Center and disconnect listeners, and starts a capped Game Center sign-in. On
 * start it requests notification permission, clears badges and pending notifications, begins the
 * analytics session and unlocks players. Pausing or quitting saves the database and schedules
 * local notifications, which are cancelled again on resume. The Game Center callbacks keep the
 * local highscore, the leaderboard and achievements in step.
 */
using UnityEngine;

public class AppEventHandler : MonoBehaviour 
{
    /// <summary>
    /// Static so AdsManager and others can read it. It is set in Awake, which Unity runs before
    /// Start on objects loaded with it, so Start-time readers see the right value.
    /// </summary>
    private static bool isiOSorAndroid;
    public static bool IsiOSorAndroid
    {
        get { return isiOSorAndroid; }
    }

    public GoogleAnalyticsV3 analytics;
    /// <summary>
    /// Cap on Game Center sign-in tries for a player who has never connected.
    /// </summary>
    private int maxConnectionAttemps = 3;

    #region Unity
    private void Awake()
    {
        isiOSorAndroid = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);

        InitIOS();
        // InitAndroid runs on every platform, not only Android.
        InitAndroid();
    }
    #endregion Unity


    #region Init
    private void InitIOS()
    {
    }

    private void InitAndroid()
    {
        AlleTro.Bridge.EnableImmersiveMode();

        // Each native event is registered by name with the bridge before its C# delegate is
        // subscribed.
        AlleTro.Bridge.addEventListener("PLAYER_DISCONNECTED");
        AlleTro.Bridge.OnPlayerDisconnected += OnPlayerDisconnected;
        AlleTro.Bridge.addEventListener("GAME_CENTER_PLAYER_AUTHENTICATED");
        AlleTro.Bridge.addEventListener("GAME_CENTER_LEADERBOARD_SCORE_LOADED");
        AlleTro.Bridge.OnGameCenterAuth += OnGameCenterAuth;
        AlleTro.Bridge.OnScoreLoaded += OnScoreLoaded;

        EventManager.EndRace += endRaceHandler;

        initGameCenter();
    }
    #endregion Init

    #region GameCenter
    private void initGameCenterHandler(object sender, System.EventArgs e)
    {
    }

    private void initGameCenter()
    {
        // A player already signed in natively is handled at once, without waiting for the auth
        // callback.
        if (AlleTro.Bridge.IsPlayerConnected)
        {
            OnGameCenterAuth(true);
        }

        int playerConnectionAttemps = Database.LoadPlayerConnectionAttemps();
        // Example with the cap of 3: a never-connected player with 2 stored attempts is raised to
        // 3 and tries again. On the next launch 3 is not below 3, so no try is made. A player who
        // was once connected always tries, and the counter still grows.
        if (Database.LoadPlayerConnected() || playerConnectionAttemps < maxConnectionAttemps)
        {
            playerConnectionAttemps++;

            Database.SavePlayerConnectionAttemps(playerConnectionAttemps);
            Database.SaveToDisk();

            AlleTro.Bridge.initGameCenterManager();
        }
    }
    #endregion GameCenter

    #region Purchases
    private void initPurchases()
    {
    }
    #endregion Purchases

    #region Unity
    private void Start()
    {
        initPurchases();

        if (isiOSorAndroid)
        {
            AlleTro.Bridge.RequestNotificationPermissions();

            AlleTro.Bridge.CancelAllLocalNotifications();
            AlleTro.Bridge.ApplicationIconBadgeNumber(0);
            AlleTro.Bridge.StartSessionGoogleAnalytics(analytics);
        }

        // Free players are unlocked in a first pass and the rest in a second, so every index in
        // playerProducts gets OnUnlockPlayer, free ones first, before OnUnlockAll.
        for (int i = 0; i < AppEventHandlerData.Instance.playerProducts.Length; i++)
        {
            if (AppEventHandlerData.Instance.playerProducts[i].free)
            {
                EventManager.OnUnlockPlayer(i);
            }
        }

        for (int i = 0; i < AppEventHandlerData.Instance.playerProducts.Length; i++)
        {
            if (!AppEventHandlerData.Instance.playerProducts[i].free)
            {
                EventManager.OnUnlockPlayer(i);
            }
        }

        EventManager.OnUnlockAll();
    }
    #endregion Init

    #region Pause
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Database.SaveToDisk();

            // NotificationsTime and NotificationsText are paired by index, so the text array must
            // be at least as long as the time array.
            for (int i = 0; i < AppEventHandlerData.Instance.NotificationsTime.Length; i++)
            {
                AlleTro.Bridge.ScheduleNotification(AppEventHandlerData.Instance.NotificationsTime[i], AppEventHandlerData.Instance.NotificationsText[i], true, 1);
            }
        }
        else
        {
            // Back in the foreground, pending reminders and the icon badge are cleared.
            AlleTro.Bridge.CancelAllLocalNotifications();
            AlleTro.Bridge.ApplicationIconBadgeNumber(0);
        }
    }
    #endregion Pause

    #region Quit
    private void OnApplicationQuit()
    {
        Database.SaveToDisk();
    }

    private void Update()
    {
        // Unity delivers the Android back button as Escape. Each press opens a new dialog.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            AlleTro.Dialog quitDialog = AlleTro.Dialog.Create("Quit", "Are you sure you want to quit app?", "Yes", "No");
            quitDialog.OnComplete += OnQuitDialogComplete;
        }
    }

    private void OnQuitDialogComplete(bool result)
    {
        if (result)
        {
            if (isiOSorAndroid)
            {
                // Schedules the same notifications as when the app pauses.
                for (int i = 0; i < AppEventHandlerData.Instance.NotificationsTime.Length; i++)
                {
                    AlleTro.Bridge.ScheduleNotification(AppEventHandlerData.Instance.NotificationsTime[i], AppEventHandlerData.Instance.NotificationsText[i], true, 1);
                }
            }

            Application.Quit();
        }
    }
    #endregion Quit

    #region GameCenter
    /// <summary>
    /// Reads the saved flag, not the live native session, so it reflects the last auth or
    /// disconnect callback.
    /// </summary>
    public static bool IsPlayerGameCenterAuthenticated()
    {
        return Database.LoadPlayerConnected();
    }

    private void endRaceHandler(object sender, System.EventArgs e)
    {
        AdsManager.ShowPromotion(true);
    }

    private void OnGameCenterAuth(bool resultIsSucceeded)
    {
        if (resultIsSucceeded)
        {
            Database.SavePlayerConnected(true);

            // A leaderboard request made before sign-in is held as a saved flag and shown once
            // auth succeeds.
            if (Database.LoadShowingLeaderboard())
            {
                Database.SaveShowingLeaderboard(false);
                AlleTro.Bridge.showLeaderboard(AppEventHandlerData.Instance.LeaderboardId);
            }
            
            AlleTro.Bridge.loadCurrentPlayerScore(AppEventHandlerData.Instance.LeaderboardId);
        }
    }

    private void OnScoreLoaded(bool resultIsSucceeded, int loadedScore)
    {
        if (resultIsSucceeded)
        {
            // The local and remote scores are reconciled: a higher remote score replaces the local
            // one, and a higher local score is reported. Example: remote 120 and local 80 make
            // local 120 with nothing reported; remote 80 and local 120 report 120.
            if (loadedScore > Database.LoadHighscore())
            {
                Database.SaveHighscore(loadedScore);
                Database.SaveToDisk();
                EventManager.OnUpdateUIHighscore();
            }

            if (Database.LoadHighscore() > 0 && Database.LoadHighscore() > loadedScore)
            {
                AlleTro.Bridge.reportScore((long)Database.LoadHighscore(), AppEventHandlerData.Instance.LeaderboardId);
            }

            // Achievements[i] unlocks once the highscore reaches AchievementPoints[i]. Already
            // reached ones are unlocked again on every score load.
            for (int i = 0; i < AppEventHandlerData.Instance.AchievementPoints.Length; i++)
            {
                if (Database.LoadHighscore() >= AppEventHandlerData.Instance.AchievementPoints[i])
                {
                    AlleTro.Bridge.UnlockAchievement(AppEventHandlerData.Instance.Achievements[i]);
                }
            }
        }
    }

    private void OnPlayerDisconnected()
    {
        Database.SavePlayerConnected(false);
        Database.SaveToDisk();
    }
    #endregion GameCenter
}
