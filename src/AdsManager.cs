/*
 * Runs two ad networks on iOS and Android. An AdMob interstitial is requested once at start and
 * shown two seconds after it loads. Heyzap interstitial and rewarded ads are keyed by the
 * "main-menu" and "save-me" tags. Heyzap reports state changes through string-keyed listener
 * callbacks, which pause audio and freeze Time.timeScale while an ad is on screen and restore both
 * when it hides. A failed AdMob load falls back to the Heyzap interstitial. Ads are skipped when
 * the no-ads flag is saved, most also wait for the tutorial, and the rewarded result drives
 * save-me or dead-end game events.
 */
using UnityEngine;
using System.Collections;

using GoogleMobileAds.Api;

using AlleTro;

public class AdsManager : MonoBehaviour {

    const string admobPremiumAdUnit = "YOUR_ADMOB_AD_UNIT_ID";

    AdMobAds admobAds;

    private bool firstAd = true;

    #region Unity
    void Awake () {
		
	}

    private void Start()
    {
        // On other platforms nothing is set up here, so admobAds stays null.
        if (AppEventHandler.IsiOSorAndroid)
        {
            AlleTro.Bridge.startHeyzapAds("YOUR_HEYZAP_PUBLISHER_ID", "FLAG_NO_OPTIONS");
            // The listener names are passed as strings and must match the delegate pairs
            // subscribed just below. Both Heyzap ads are fetched up front so they can show without
            // a load delay.
            AlleTro.Bridge.setDisplayListenerHeyzapAds("InterstitialAdDisplayListener");
            AlleTro.Bridge.setDisplayListenerHeyzapAds("IncentivizedAdDisplayListener");
            AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
            AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;
            AlleTro.Bridge.fetchHZInterstitialAd("main-menu");
            AlleTro.Bridge.fetchHZIncentivizedAd("save-me");
            
            // Start is the only place that requests the AdMob ad, and both the close and
            // failed-load handlers destroy it and drop the handlers, so it appears at most once
            // per component lifetime.
            admobAds = AdMobAds.Create(admobPremiumAdUnit);
            admobAds.OnAdClosed += HandleOnAdClosed;
            admobAds.OnAdFailedToLoad += HandleOnAdFailedLoaded;
            admobAds.OnAdOpening += HandleOnAdOpened;
            admobAds.OnAdLoaded += HandleOnAdLoaded;
            admobAds.requestAdmobAd();
        }
    }

    private void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        if (AppEventHandler.IsiOSorAndroid)
        {
            // The ad shows only when no-ads was not bought and the tutorial is finished; otherwise
            // the loaded ad is left unshown.
            if (!Database.LoadNoAds() && Database.LoadTutorialDone())
            {
                // Invoke finds the method by its name string, so the string and showAdMobPremium
                // must stay in step.
                Invoke("showAdMobPremium", 2);
            }
        }
    }

    private void HandleOnAdFailedLoaded(object sender, AdFailedToLoadEventArgs args)
    {
        // Falls back to the Heyzap interstitial, which is subject to the same no-ads and tutorial
        // checks inside ShowPromotion.
        StartCoroutine(showPromotionDelayed());

        // After the ad is destroyed, the handlers are removed so a later event from it runs none
        // of them here.
        admobAds.destroyAdMobAd();
        admobAds.OnAdClosed -= HandleOnAdClosed;
        admobAds.OnAdFailedToLoad -= HandleOnAdFailedLoaded;
        admobAds.OnAdLoaded -= HandleOnAdLoaded;
        admobAds.OnAdOpening -= HandleOnAdOpened;
    }

    private void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        // Audio is paused and resumed only when sound is on, so a muted player's listener is never
        // touched.
        if (Database.LoadSound())
        {
            EventManager.OnPauseAudioListener();
        }
    }

    private void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        firstAd = false;
        admobAds.destroyAdMobAd();
        admobAds.OnAdClosed -= HandleOnAdClosed;
        admobAds.OnAdFailedToLoad -= HandleOnAdFailedLoaded;
        admobAds.OnAdLoaded -= HandleOnAdLoaded;
        admobAds.OnAdOpening -= HandleOnAdOpened;

        if (Database.LoadSound())
        {
            EventManager.OnUnpauseAudioListener();
        }
    }

    private void showAdMobPremium()
    {
        admobAds.showAdmobAd();
    }

    private void OnApplicationDidBecomeActive()
    {
    }

    IEnumerator showPromotionDelayed()
    {
        // WaitForSeconds uses scaled time, so this delay does not advance while timeScale is 0.
        yield return new WaitForSeconds(2);

        ShowPromotion(true);
    }

    /// <summary>
    /// With onlyWhenTutorialDone the ad shows only once the tutorial is done; never with no-ads.
    /// </summary>
    public static void ShowPromotion(bool onlyWhenTutorialDone = true)
    {
        if (AppEventHandler.IsiOSorAndroid)
        {
            if (!Database.LoadNoAds() && (!onlyWhenTutorialDone || Database.LoadTutorialDone()))
            {
                // The interstitial must already have been fetched under this tag; the hide state
                // in InterstitialAdDisplayListener refetches after each showing.
                AlleTro.Bridge.showHZInterstitialAd("main-menu");
            }
        }
    }

    public static void ShowIncentiviced()
    {
        // When a rewarded video is ready, the save-me countdown is paused first so it cannot run
        // out while the video plays. The listener later either resumes play or ends the run.
        if (AlleTro.Bridge.isAvailableHZIncentivizedAd("save-me"))
        {
            EventManager.OnPauseSaveMeTimer();
            AlleTro.Bridge.showHZIncentivizedAd("save-me");
        }
        else
        {
            // Otherwise a new fetch starts so a later tap may find a video, and the player is told
            // none is available now.
            AlleTro.Bridge.fetchHZIncentivizedAd("save-me");
            AlleTro.Bridge.showMessage("Video not available", 
                                        "Oops, sorry but we are out of videos. Please try again later.");
        }
    }
    #endregion Unity

    #region Badge
    private void badgeCountRequestSucceededEvent(int badgeCount)
    {
    }

    private void badgeCountRequestFailedEvent(string error)
    {
    }
    #endregion Badge

    #region Heyzap
    private void InterstitialAdDisplayListener(string state, string tag)
    {
        // States arrive from Heyzap as plain strings; any state not matched below is ignored.
        if (state.Equals("show"))
        {
            // The analytics label gets "_ftue" appended while the tutorial is not done, e.g.
            // "main-menu_ftue".
            AlleTro.Bridge.logEventGoogleAnalytics("Ads", "Show Static", tag + (Database.LoadTutorialDone() ? "" : "_ftue"));
            if (Database.LoadSound())
            {
                EventManager.OnPauseAudioListener();
            }
            // A timeScale of 0 freezes physics and scaled-time waits until the hide state sets it
            // back to 1.
            Time.timeScale = 0;
        }
        else if (state.Equals("hide"))
        {
            firstAd = false;

            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
            
            Time.timeScale = 1;

            // The next interstitial is fetched right after hiding so the following ShowPromotion
            // has one ready.
            AlleTro.Bridge.fetchHZInterstitialAd("main-menu");
        }
        else if (state.Equals("failed"))
        {
            firstAd = false;
        }
        else if (state.Equals("audio_starting"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnPauseAudioListener();
            }
        }
        else if (state.Equals("audio_finished"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
        }
    }

    private void IncentivizedAdDisplayListener(string state, string tag)
    {
        if (state.Equals("show"))
        {
            AlleTro.Bridge.logEventGoogleAnalytics("Ads", "Show Rewarded", tag + (Database.LoadTutorialDone() ? "" : "_ftue"));
            if (Database.LoadSound())
            {
                EventManager.OnPauseAudioListener();
            }

            Time.timeScale = 0;
        }
        else if (state.Equals("hide"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
            
            Time.timeScale = 1;

            // Each rewarded video is fetched again after it hides so ShowIncentiviced can find one
            // next time.
            AlleTro.Bridge.fetchHZIncentivizedAd("save-me");
            
        }
        else if (state.Equals("failed"))
        {
            // The save-me timer was paused for this video; a video that fails to play ends the run.
            EventManager.OnDeadEnd();
        }
        else if (state.Equals("audio_starting"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnPauseAudioListener();
            }
        }
        else if (state.Equals("audio_finished"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
        }
        else if (state.Equals("incentivized_result_complete"))
        {
            // When Offgame is set, a completed reward is ignored; otherwise time resumes, the save
            // is granted and the gameplay panel reopens.
            if (!GameplayData.Offgame)
            {
                Time.timeScale = 1;    
                EventManager.OnSaveMe();
                UIManager.Instance.OpenPanelGameplay();   
            }
        }
        else if (state.Equals("incentivized_result_incomplete"))
        {
            // An unfinished video counts as refusing the save, so time resumes and the run ends.
            Time.timeScale = 1;  
            EventManager.OnDeadEnd();
        }
    }
    #endregion Heyzap

}
