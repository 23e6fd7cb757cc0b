/*
 * Wraps Google Mobile Ads behind one lazily created instance. Init sets up the SDK, loads a
 * rewarded video and an interstitial, and builds the custom ad, so Init must run before any
 * Request method. Rewarded videos report to OnRewardGrantedEvent subscribers as Correct, Canceled
 * or Fail. A flag set by the reward callback and read by the close callback decides between
 * Correct and Canceled. After each close or load failure, the rewarded video and the interstitial
 * are requested again, and shows and outcomes are logged to Firebase Analytics.
 */
using Firebase.Analytics;
using GoogleMobileAds.Api;
using System;
using UnityEngine;

/// <summary>
/// AdsManager passes the outcome as a boxed RewardState in sender, and the EventArgs are always
/// empty, so handlers must read the state from sender.
/// </summary>
public delegate void OnRewardGrantedEventHandler(object sender, EventArgs e);

public class AdsManager
{
    private static AdsManager _instance;

    public OnRewardGrantedEventHandler OnRewardGrantedEvent;

    /// <summary>
    /// True only between the reward callback and the next close; RequestCurrency clears it before a
    /// show and HandlOnAdClosed clears it after reporting Correct.
    /// </summary>
    private bool OnRewardCorrect;

    /// <summary>
    /// Null until a banner is requested, and null again after hiding; the other three ad fields are
    /// set in ConfigureAds.
    /// </summary>
    private BannerView MyBannerView;
    private RewardBasedVideoAd MyRewardBaseVideo;
    private InterstitialAd MyInterstitialVideo;
    private CustomAd MyCustomAd;


    /// <summary>
    /// Correct means closed after a reward, Canceled means closed without one, and Fail means no
    /// video was loaded when requested.
    /// </summary>
    public enum RewardState { Correct, Fail, Canceled }

    /// <summary>
    /// Creates the instance on first access, but nothing is configured until Init runs.
    /// </summary>
    public static AdsManager Build
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdsManager();
            }
            return _instance;
        }
    }

    public void Init()
    {
        ConfigureAds();
        OnRewardCorrect = false;
    }

    private void ConfigureAds()
    {
        Debug.Log("GameLog - ConfigureAds");
        MobileAds.Initialize(Constants.appId);

        MyRewardBaseVideo = RewardBasedVideoAd.Instance;
        MyRewardBaseVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        MyRewardBaseVideo.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        MyRewardBaseVideo.OnAdClosed += HandlOnAdClosed;
        MyRewardBaseVideo.LoadAd(new AdRequest.Builder().Build(), Constants.adUnitIdRewarded);
        LoadInterstitial();

        // The custom ad reads Remote Config in its constructor, so whether it is on is fixed at
        // the moment Init runs.
        MyCustomAd = new CustomAd();
    }

    //_____________________________________________________________________________________________


    public void RequestBanner(bool show)
    {
        Debug.Log("GameLog - Request Banner");
        // Showing while a banner exists does nothing; hiding destroys and clears it, so the next
        // show creates and loads a new one.
        if (show)
        {
            if (MyBannerView == null)
            {
                this.MyBannerView = new BannerView(Constants.adUnitIdBanner, AdSize.SmartBanner, AdPosition.Bottom);
                AdRequest request = new AdRequest.Builder().Build();
                this.MyBannerView.LoadAd(request);
                Debug.Log("GameLog - LOAD Banner");
            }
        }
        else if (MyBannerView != null)
        {
            this.MyBannerView.Destroy();
            this.MyBannerView = null;
        }
    }

    public void RequestCustomAds()
    {
        Debug.Log("GameLog - Request Custom Ads");
        // Nothing appears when custom ads are off, because CustomAd.Show skips a prefab that was
        // never created.
        MyCustomAd.Show();
    }

    public void RequestCurrency()
    {
        Debug.Log("GameLog - Request Currency");
        if (MyRewardBaseVideo.IsLoaded())
        {
            Debug.Log("GameLog - LOAD Currency");
            // Clears any stale reward, so only a reward from this showing can make the close
            // report Correct.
            OnRewardCorrect = false;
            MyRewardBaseVideo.Show();
        }
        else
        {
            // No video is shown here, so subscribers get Fail at once instead of waiting for a
            // close.
            Debug.LogWarning("GameLog - NOT LOAD Currency");
            if (OnRewardGrantedEvent != null)
            {
                OnRewardGrantedEvent(RewardState.Fail, EventArgs.Empty);
            }
        }
    }

    public void RequestInterstitial()
    {
        Debug.Log("GameLog - Request Interstitial");
        // When nothing is loaded the call is skipped silently, and no outcome is reported for
        // interstitials.
        if (MyInterstitialVideo.IsLoaded())
        {
            Debug.Log("GameLog - LOAD Interstitial");
            FirebaseAnalytics.LogEvent("Interstitial_Showed");
            MyInterstitialVideo.Show();
        }
    }

    //_____________________________________________________________________________________________

    public void LoadInterstitial()
    {
        // A new interstitial is created for each load, so each show is followed by a fresh object
        // and request; the one before is released first.
        if (this.MyInterstitialVideo != null)
        {
            this.MyInterstitialVideo.Destroy();
        }
        this.MyInterstitialVideo = new InterstitialAd(Constants.adUnitIdInterstitial);

        // Load the interstitial with the request.
        this.MyInterstitialVideo.LoadAd(new AdRequest.Builder().Build());
        // The handlers go on the new object only; both lead back to LoadInterstitial, so each
        // close or failure creates and loads a replacement.
        this.MyInterstitialVideo.OnAdFailedToLoad += MyInterstitialVideo_OnAdFailedToLoad;
        this.MyInterstitialVideo.OnAdClosed += MyInterstitialVideo_OnAdClosed;
    }

    //_____________________________________________________________________________________________
    private void MyInterstitialVideo_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        // Retries at once with no delay, so repeated failures keep issuing new requests.
        LoadInterstitial();
    }

    private void MyInterstitialVideo_OnAdClosed(object sender, EventArgs e)
    {
        LoadInterstitial();
    }

    

    //_____________________________________________________________________________________________
    private void HandlOnAdClosed(object sender, EventArgs e)
    {
        // Correct is reported only if HandleRewardBasedVideoRewarded ran after RequestCurrency
        // cleared the flag.
        if (OnRewardCorrect)
        {
            Debug.Log("GameLog - OnRewardCorrect");
            FirebaseAnalytics.LogEvent("SA_rewarded_completed");
            if (OnRewardGrantedEvent != null)
            {
                OnRewardGrantedEvent(RewardState.Correct, EventArgs.Empty);
            }
            // Reset here; the Canceled branch needs no reset because the flag is already false
            // there.
            OnRewardCorrect = false;
        }
        else
        {
            Debug.Log("GameLog - OnRewardCanceled");
            FirebaseAnalytics.LogEvent("SA_rewarded_canceled");
            if (OnRewardGrantedEvent != null)
            {
                OnRewardGrantedEvent(RewardState.Canceled, EventArgs.Empty);
            }
        }

        // The next rewarded video is requested after every close, whatever the outcome.
        MyRewardBaseVideo.LoadAd(new AdRequest.Builder().Build(), Constants.adUnitIdRewarded);
    }

    //_____________________________________________________________________________________________
    private void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.LogWarning("GameLog - MyRewardBaseVideo.OnAdFailedToLoad");
        FirebaseAnalytics.LogEvent("SA_rewarded_not_available");
        // Retries immediately; until a load succeeds, RequestCurrency reports Fail.
        MyRewardBaseVideo.LoadAd(new AdRequest.Builder().Build(), Constants.adUnitIdRewarded);
    }

    //_____________________________________________________________________________________________
    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Only records the reward; subscribers are told when the video closes.
        OnRewardCorrect = true;
    }
}
