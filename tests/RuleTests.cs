/*
 * Exercises game rules end to end: each test seeds PlayerPrefs or ad-network flags, launches the
 * game through Host, drives it with scripted commands passed to Run, and asserts on scene objects,
 * saved prefs, printed output or the screen shown. Tests that check several cases call Fresh
 * before each relaunch. Most settings are written before Host.Launch. Layout and CheckBoxFor are
 * helpers: one turns the obstacle set into a sorted, comparable list, and the other builds a
 * CheckBox outside any scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    static List<string> Layout()
    {
        // Builds one string per obstacle from its name, z position and its rotatable child's y
        // rotation, then sorts the strings. Two runs match only when every obstacle's name, depth
        // and turn match, whatever order Obstacles yields them in.
        return Obstacles.Select(o => o.gameObject.name + "@" + o.transform.position.z + "/" + o.rotatable.transform.eulerAngles.y).OrderBy(s => s).ToList();
    }

    [Fact]
    public void SameLevelGivesTheSameLayout()
    {
        Host.Launch();
        Run("play");
        var first = Layout();
        Fresh();
        Host.Launch();
        Run("play");
        Assert.Equal(first, Layout());

        Fresh();
        // Only maxLevel differs from the first two runs, so a different layout means the level
        // changes the generated obstacles.
        PlayerPrefs.SetInt("maxLevel", 2);
        Host.Launch();
        Run("play");
        Assert.NotEqual(first, Layout());
    }

    [Theory]
    [InlineData(3, 4, 6)]
    [InlineData(51, 6, 8)]
    [InlineData(150, 8, 10)]
    [InlineData(203, 10, 15)]
    public void EachLevelBandHasItsObstacleCount(int level, int least, int most)
    {
        PlayerPrefs.SetInt("maxLevel", level);
        Host.Launch();
        Run("play", "touch 0.5");
        // Keyed by realParent, so obstacles that share a parent count as one group. The stored z
        // is overwritten every second and ends as the last position seen.
        var groups = new Dictionary<GameObject, float>();
        LevelFinish finish = null;
        // Polls once per simulated second, for up to 120 seconds, until any LevelFinish is active,
        // and takes the nearest one by z. If none appears, finish stays null and the final
        // assertion throws.
        for (int second = 0; second < 120 && finish == null; second++)
        {
            foreach (Obstacle o in Obstacles)
            {
                groups[o.realParent] = o.transform.position.z;
            }
            finish = Engine.Active().Select(o => o.GetComponent<LevelFinish>()).Where(f => f != null).OrderBy(f => f.transform.position.z).FirstOrDefault();
            Run("wait 1");
        }
        // Counts only groups whose last z lies before the finish. For example, level 3 must give
        // between 4 and 6 groups.
        Assert.InRange(groups.Count(g => g.Value < finish.transform.position.z), least, most);
    }

    [Fact]
    public void ScoreGrowsWithTheLevelFactor()
    {
        PlayerPrefs.SetInt("maxLevel", 50);
        Host.Launch();
        PlayFor(10f);
        // With maxLevel 50, ten seconds of play must score between 98 and 102.
        Assert.InRange(Scene.score.getScore(), 98, 102);
    }

    [Fact]
    public void BestIsSavedEachFiftyPointsAndAtTheEndOfAMove()
    {
        Host.Launch();
        PlayFor(8f);
        Assert.InRange(Scene.score.getScore(), 40, 50);
        // At 40 to 50 points, HighScore has not been written yet and still reads 0.
        Assert.Equal(0, Pref("HighScore"));

        Run("wait 2");
        // Once the score passes 50, the best is saved at 51 to 53 while the live score keeps
        // climbing past it.
        Assert.InRange(Pref("HighScore"), 51, 53);
        Assert.True(Scene.score.getScore() > Pref("HighScore"));

        // After key P, the saved best equals the score, and the leaderboard entry holds the same
        // value.
        Run("key P");
        Assert.Equal(Scene.score.getScore(), Pref("HighScore"));
        Assert.Equal(Pref("HighScore"), Social.scores["LEADERBOARD_SCORE_ID"]);
    }

    [Fact]
    public void ContinueIsOfferedOnlyWithAnAdAScoreOverAHundredAndNoContinueYet()
    {
        // Three cases, each ending on the end menu: a ten-second run, a run with no ad fill, and a
        // second crash after one continue.
        Host.Launch();
        PlayFor(10f);
        Run("hit", "wait 2.1");
        Assert.Equal("end menu", ScreenShown);

        Fresh();
        GoogleMobileAds.AdNetwork.fills = false;
        Host.Launch();
        PlayFor(20f);
        Run("hit", "wait 2.1");
        Assert.Equal("end menu", ScreenShown);

        Fresh();
        Host.Launch();
        PlayFor(20f);
        Run("hit", "wait 2.1", "continue", "wait 1", "touch 0.5", "wait 1", "hit", "wait 2.1");
        Assert.Equal("end menu", ScreenShown);
    }

    [Fact]
    public void CrashFollowsTheDestructAndVibroSettings()
    {
        // With Destruct 0, a hit shows the continue offer at time scale 0, leaves the parted
        // sphere hidden and prints no vibration. Continuing restores time scale 1.
        PlayerPrefs.SetInt("Destruct", 0);
        Host.Launch();
        PlayFor(20f);
        Run("hit");
        Assert.Equal("continue offer", ScreenShown);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Events.partedSphere.activeSelf);
        Assert.Equal(0, Printed("[device] vibration"));
        Run("continue");
        Assert.Equal(1f, Time.timeScale);

        Fresh();
        PlayerPrefs.SetInt("Vibro", 0);
        Host.Launch();
        PlayFor(1f);
        Run("hit");
        Assert.True(Events.partedSphere.activeSelf);
        Assert.Equal(0, Printed("[device] vibration"));
    }

    [Fact]
    public void TouchesInTheTopFifthAreIgnoredAndSteeringIsClamped()
    {
        Host.Launch();
        // A touch at height 0.85 falls in the top fifth and leaves obstacle speed at 0. A touch at
        // 0.75 starts the run at speed 10.
        Run("play", "touch 0.5 0.85");
        Assert.Equal(0f, Scene.variables.speedOfObstacles);

        Run("touch 1 0.75");
        Assert.Equal(10f, Scene.variables.speedOfObstacles);
        // The right edge puts the ball at x 4 and the left edge at -4.
        Assert.Equal(4f, Scene.ball.transform.position.x);
        Run("touch 0 0.5");
        Assert.Equal(-4f, Scene.ball.transform.position.x);
    }

    [Fact]
    public void WindowsPlatformsSteerWithTheMouse()
    {
        Host.Launch(windows: true);
        Run("play");
        // Sets the held position to the origin before the wait and the ignored touch.
        Input.heldTouch = new Vector2(0f, 0f);
        Run("wait 0.1", "touch 0.5 0.9");
        Assert.Equal(0f, Scene.variables.speedOfObstacles);

        Run("touch 0.75");
        Assert.Equal(10f, Scene.variables.speedOfObstacles);
        // The ball's x is linear in pointer x: 0.75 gives -4.935 + 9.867 × 0.75 ≈ 2.465, checked
        // to three decimals.
        Assert.Equal(-4.935f + 9.867f * 0.75f, Scene.ball.transform.position.x, 3);
    }

    [Fact]
    public void NoPauseOnceTheRunIsOver()
    {
        Host.Launch();
        PlayFor(1f);
        Run("hit");
        // After the hit, clicking pause must neither stop time nor show the shadow.
        Scene.buttons["pause"][0].button.GetComponent<Pauser>().MouseClicked();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Scene.shadow.activeSelf);
    }

    static Animator CheckBoxFor(string key)
    {
        // The object stays inactive while key and slider are set, so the CheckBox's Awake and
        // OnEnable run only on activation, with both already in place.
        var obj = new GameObject(key);
        obj.SetActive(false);
        var box = obj.AddComponent<CheckBox>();
        box.key = key;
        box.slider = obj.AddComponent<Animator>();
        obj.SetActive(true);
        return box.slider;
    }

    [Fact]
    public void AMissingSettingCountsAsOnAndIsWritten()
    {
        // An unset Vibro reads as on and is written as 1. A stored 0 for Destruct reads as off.
        Assert.Equal("SliderOn", CheckBoxFor("Vibro").state);
        Assert.Equal(1, Pref("Vibro"));
        PlayerPrefs.SetInt("Destruct", 0);
        Assert.Equal("SliderOff", CheckBoxFor("Destruct").state);
    }

    [Fact]
    public void SkinsHaveTheirPriceAndCurrency()
    {
        Host.Launch();
        // Skin 4 costs 90 in blue diamonds, skin 10 costs 1200 in red diamonds, and skin 11 has no
        // buy button.
        Run("shop", "preview 4");
        Assert.Equal("90", Scene.preview.priceText.text);
        Assert.True(Scene.preview.blueDiamonds.activeSelf && !Scene.preview.redDiamonds.activeSelf);
        Run("preview 10");
        Assert.Equal("1200", Scene.preview.priceText.text);
        Assert.True(Scene.preview.redDiamonds.activeSelf);
        Run("preview 11");
        Assert.False(Scene.preview.button.activeSelf);
    }

    [Fact]
    public void APriceEqualToTheBalanceBuysAndLevelBonusSkinsCountTowardTheSkinAchievements()
    {
        // A balance of exactly 90 buys skin 4, leaving 0 and raising unlockedSkins from 2 to 3.
        // The achievement unlocks with maxLevel 95 but not in the second case, which leaves
        // maxLevel unset.
        PlayerPrefs.SetInt("blueDiamonds", 90);
        PlayerPrefs.SetInt("unlockedSkins", 2);
        PlayerPrefs.SetInt("maxLevel", 95);
        Host.Launch();
        Run("shop", "preview 4", "buy");
        Assert.Equal(0, Pref("blueDiamonds"));
        Assert.Equal(1, Pref("Skin4"));
        Assert.Equal(3, Pref("unlockedSkins"));
        Assert.True(Unlocked("YOUR_ACHIEVEMENT_ID_IMPOSSIBLE_TO_BEAT"));

        Fresh();
        PlayerPrefs.SetInt("blueDiamonds", 90);
        PlayerPrefs.SetInt("unlockedSkins", 2);
        Host.Launch();
        Run("shop", "preview 4", "buy");
        Assert.False(Unlocked("YOUR_ACHIEVEMENT_ID_IMPOSSIBLE_TO_BEAT"));
    }

    [Fact]
    public void LocksOpenByLevelOrPurchase()
    {
        PlayerPrefs.SetInt("maxLevel", 30);
        PlayerPrefs.SetInt("Skin6", 1);
        Host.Launch();
        Run("shop");
        // maxLevel 30 opens skins 0 to 2, and the Skin6 pref opens skin 6. Choosing locked skin 5
        // leaves currentSkin at 0.
        Assert.Equal(new[] { 0, 1, 2, 6 }, Enumerable.Range(0, 12).Where(i => !Scene.locks[i].gameObject.activeSelf));
        Run("skin 5");
        Assert.Equal(0, Pref("currentSkin"));
    }

    [Fact]
    public void NoInterstitialBeforeTheFirstMinuteOrWithNoAds()
    {
        // A run shorter than a minute prints no interstitial. With no_ads set, even a 61-second
        // run shows no interstitial, no banner and no NoAdsOffer object.
        Host.Launch();
        PlayFor(2f);
        Run("hit", "release", "wait 3", "restart");
        Assert.Equal(0, Printed("INTERSTITIAL"));

        Fresh();
        PlayerPrefs.SetInt("no_ads", 1);
        Host.Launch();
        PlayFor(61f);
        Run("hit", "release", "wait 7", "restart", "pause", "menu", "shop");
        Assert.Equal(0, Printed("INTERSTITIAL"));
        Assert.Equal(0, Printed("[ads] banner"));
        Assert.Null(GameObject.Find("NoAdsOffer"));
    }

    [Fact]
    public void ARewardedAdNotReadyAsksForAnother()
    {
        // Fill is off through launch and turned on just before the request. The sender stays
        // active, no diamonds are granted, and an ad then reports as loaded.
        GoogleMobileAds.AdNetwork.fills = false;
        Host.Launch();
        var sender = new GameObject("sender");
        GoogleMobileAds.AdNetwork.fills = true;
        InfoClass.showDiamondAd(sender);
        Assert.True(sender.activeSelf);
        Assert.Equal(0, Pref("blueDiamonds"));
        Assert.True(InfoClass.diamondAdIsLoaded());
    }
}
