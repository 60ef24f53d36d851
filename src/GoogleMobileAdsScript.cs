/*
 * Owns every AdMob ad for the session: a bottom banner, an interstitial that falls back from video
 * to text, and two rewarded ads for diamonds and for continuing. The first instance registers
 * itself with InfoClass and persists across scene loads, and later instances destroy themselves.
 * Interstitials stay blocked until startTimer's 60-second realtime wait sets
 * InfoClass.weCanShowAds. Each rewarded ad is requested again after it closes, or when a show is
 * attempted before it has loaded, so a fresh one is usually waiting.
 */
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GoogleMobileAdsScript : MonoBehaviour
{
    private BannerView bannerView;
    public GameObject thanksForAd;
    private bool timerStarted;
    private bool noAds;

    private InterstitialAd interstitial;
    private RewardedAd diamondAd;
    private RewardedAd continueAd;
    private void Start()
    {
        // A scene reload creates a new copy of this object. The adsControlled flag lets only the
        // first copy survive, so ads are initialised once.
        if (InfoClass.adsControlled)
        {
            Destroy(gameObject);
            return;
        }
        // no_ads is read only here, so a change made later in the session does not affect this
        // instance.
        noAds = PlayerPrefs.GetInt("no_ads") == 1;
        timerStarted = false;
        InfoClass.setAds(this);
        InfoClass.adsControlled = true;
        DontDestroyOnLoad(gameObject);
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        // With no_ads set, bannerView and interstitial are never created. The rewarded ads below
        // are loaded either way.
        if (!noAds)
        {
            RequestInterstitialVideo();            
            RequestBanner();
        }
        RequestContinueAd();
        RequestDiamondAd();
        // Interstitials are blocked from the start until the one-minute timer completes.
        InfoClass.weCanShowAds = false;
    }

    /// <summary>
    /// Only the first call starts the timer, so repeated calls from canvas enables do not restart
    /// the 60 seconds.
    /// </summary>
    public void startTimer()
    {
        if (!timerStarted)
        {
            StartCoroutine(OneMinute());
            timerStarted = true;
        }
    }

    public IEnumerator OneMinute() {
        yield return new WaitForSecondsRealtime(60);
        InfoClass.weCanShowAds = true;
    }

    private void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";

        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        // "SIMULATOR" and the listed device are registered as test devices for this request.
        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").
                                        AddTestDevice("YOUR_TEST_DEVICE_ID").
                                        Build();

        bannerView.LoadAd(request);
        bannerView.Show();
    }

    /// <summary>
    /// The noAds test comes first and short-circuits, so IsLoaded is never called on a null
    /// interstitial. After a show, the next interstitial is requested at once and replaces the
    /// field, and the closed handler later destroys the shown ad through its sender.
    /// </summary>
    public void showInterstitial()
    {
        if (!noAds && InfoClass.weCanShowAds && interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitialVideo();
            Instantiate(thanksForAd);
        }
    }

    private void RequestInterstitialVideo()
    {
        string adUnitId = "YOUR_INTERSTITIAL_VIDEO_AD_UNIT_ID";

        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").
                                        AddTestDevice("YOUR_TEST_DEVICE_ID").
                                        Build();

        // LoadAd runs asynchronously, so the text ad is loaded only once the video ad fails to load.
        interstitial.OnAdFailedToLoad += this.HandleInterstitialVideoFailedToLoad;
        // The closed handler receives the ad itself as sender, so it destroys the one that was
        // shown rather than the one now in the field.
        interstitial.OnAdClosed += this.HandleInterstitialClosed;
        interstitial.LoadAd(request);
    }

    private void HandleInterstitialVideoFailedToLoad(object sender, System.EventArgs e)
    {
        RequestInterstitialText();
    }

    private void RequestInterstitialText()
    {
        // The failed video ad is destroyed before the field is overwritten with the text ad.
        interstitial.Destroy();
        string adUnitId = "YOUR_INTERSTITIAL_TEXT_AD_UNIT_ID";

        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").
                                        AddTestDevice("YOUR_TEST_DEVICE_ID").
                                        Build();

        // No failure handler is attached here, so a text ad that fails to load is not requested
        // again by this method.
        interstitial.OnAdClosed += this.HandleInterstitialClosed;
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// A shown interstitial is destroyed once closed; the field already holds the next one.
    /// </summary>
    private void HandleInterstitialClosed(object sender, System.EventArgs e)
    {
        ((InterstitialAd)sender).Destroy();
    }

    public void hideBanner()
    {
        // bannerView stays null when no_ads was set at start, so hiding and showing do nothing in
        // that case.
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    public void showBanner()
    {
        if (bannerView != null)
        {
            bannerView.Show();
        }
    }

    private void RequestDiamondAd()
    {
        string adUnitId = "YOUR_DIAMOND_REWARDED_AD_UNIT_ID";

        diamondAd = new RewardedAd(adUnitId);
        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").
                                        AddTestDevice("YOUR_TEST_DEVICE_ID").
                                        Build();

        diamondAd.LoadAd(request);
        this.diamondAd.OnUserEarnedReward += this.HandleDiamondAdReward;
        this.diamondAd.OnAdClosed += this.HandleDiamondAdClosed;
        // Both load and show failures go to an empty handler. A new request only happens on the
        // next showDiamondAd call or after a close.
        this.diamondAd.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        this.diamondAd.OnAdFailedToShow += this.HandleAdFailedToLoad;
    }

    private void HandleAdFailedToLoad(object sender, AdErrorEventArgs e)
    {

    }

    public bool diamondAdIsLoaded()
    {
        return diamondAd.IsLoaded();
    }

    public bool continueAdIsLoaded()
    {
        return continueAd.IsLoaded();
    }

    /// <summary>
    /// The sender is hidden only when the ad actually shows. If the ad has not loaded, a new
    /// request is made and the sender stays visible.
    /// </summary>
    public void showDiamondAd(GameObject sender)
    {
        if (diamondAd.IsLoaded())
        {
            diamondAd.Show();
            sender.SetActive(false);
            return;
        }
        RequestDiamondAd();
    }

    private void HandleDiamondAdClosed(object sender, System.EventArgs e)
    {
        RequestDiamondAd();
    }

    /// <summary>
    /// Adds 15 blue diamonds, so 40 becomes 55, then refreshes the shop's counters. GameObject.Find
    /// returns only active objects, so "DiamondsShop" must be active when the reward arrives.
    /// </summary>
    private void HandleDiamondAdReward(object sender, Reward e)
    {
        PlayerPrefs.SetInt("blueDiamonds", PlayerPrefs.GetInt("blueDiamonds") + 15);
        GameObject.Find("DiamondsShop").GetComponent<Diamonds>().OneMoreStart();
    }


    /// <summary>
    /// The continue ad has no failure handlers. A failed load is only retried when showContinueAd
    /// finds it not loaded.
    /// </summary>
    private void RequestContinueAd()
    {
        string adUnitId = "YOUR_CONTINUE_REWARDED_AD_UNIT_ID";

        continueAd = new RewardedAd(adUnitId);
        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").
                                        AddTestDevice("YOUR_TEST_DEVICE_ID").
                                        Build();

        continueAd.LoadAd(request);
        this.continueAd.OnUserEarnedReward += this.HandleContinueAdReward;
        this.continueAd.OnAdClosed += this.HandleContinueAdClosed;
    }

    private void HandleContinueAdClosed(object sender, System.EventArgs e)
    {
        RequestContinueAd();
    }

    /// <summary>
    /// The reward is passed to the PlayerEvents on the object named "Player", which GameObject.Find
    /// must locate as an active object.
    /// </summary>
    private void HandleContinueAdReward(object sender, Reward args)
    {
        GameObject.Find("Player").GetComponent<PlayerEvents>().rewardContinue();
    }

    public void showContinueAd()
    {
        if (continueAd.IsLoaded())
        {
            continueAd.Show();
            return;
        }
        RequestContinueAd();
    }
}
