/*
 * Static hub between scene objects and the single ads and Play Games instances that register
 * themselves from their Start methods. Calls that arrive before registration reach a null field.
 * It also carries flags that live through scene reloads: returnToGame, continued, the ad-timer
 * gate and the duplicate guards. The maximum level is stored in PlayerPrefs, so it also survives a
 * restart of the app.
 */
using UnityEngine;
using GoogleMobileAds;

public static class InfoClass
{
    private static GoogleMobileAdsScript ads;
    private static bool returnToGame;
    private static bool continued;
    /// <summary>
    /// Set false by the ads script at start and true after its 60-second timer. showInterstitial
    /// requires it to be true.
    /// </summary>
    public static bool weCanShowAds;
    /// <summary>
    /// Guards that keep the first ads instance and the first Play Games instance and let later
    /// copies destroy themselves.
    /// </summary>
    public static bool adsControlled;
    public static bool gpgsOn;
    private static GooglePlayGamesServicesScript gpgs;

    public static bool diamondAdIsLoaded()
    {
        return ads.diamondAdIsLoaded();
    }

    public static bool continueAdIsLoaded()
    {
        return ads.continueAdIsLoaded();
    }

    public static void showAchievements()
    {
        gpgs.showAchievements();
    }

    public static void showLeaderboard()
    {
        gpgs.showLeaderboard();
    }

    public static void setRecord(long number, string id)
    {
        gpgs.setRecord(number, id);
    }

    public static void setAchievement(string id)
    {
        gpgs.setAchievement(id);
    }

    public static void setGpgs(GooglePlayGamesServicesScript newGpgs)
    {
        gpgs = newGpgs;
    }
    public static void showDiamondAd(GameObject sender)
    {
        ads.showDiamondAd(sender);
    }

    public static void showContinueAd()
    {
        ads.showContinueAd();
    }

    public static void setAds(GoogleMobileAdsScript newAds)
    {
        ads = newAds;
    }

    public static void startAdTimer()
    {
        ads.startTimer();
    }

    public static void showInterstitial()
    {
        ads.showInterstitial();
    }

    public static void hideBanner()
    {
        ads.hideBanner();
    }

    public static void showBanner()
    {
        ads.showBanner();
    }

    public static void setContinued(bool newContinued)
    {
        continued = newContinued;
    }

    public static bool getContinued()
    {
        return continued;
    }

    public static void setReturnToGame(bool newReturnToGame)
    {
        returnToGame = newReturnToGame;
    }

    public static bool getReturnToGame()
    {
        return returnToGame;
    }

    /// <summary>
    /// Unlike the static flags, this value is written to PlayerPrefs, so it persists between runs.
    /// </summary>
    public static void setMaxLevel(int newLevel)
    {
        PlayerPrefs.SetInt("maxLevel", newLevel);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when "maxLevel" was never set.
    /// </summary>
    public static int getMaxLevel()
    {
        return PlayerPrefs.GetInt("maxLevel");
    }
}
