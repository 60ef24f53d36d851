/*
 * Exercises the game end to end through the start program. Each test launches it with Host.Launch,
 * issues text commands through Run, then checks the scene objects, PlayerPrefs, the Social scores
 * and achievements, and the printed output. GameTest resets everything to a new-process state
 * before each test, so any pref set before Host.Launch acts as data saved in an earlier session.
 * Timing comes from "wait" commands and PlayFor, which starts a run with a centre touch. For that
 * reason, several expected values are ranges or are compared after rounding.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, as a user runs it from the start program.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void LaunchWritesDefaultsShowsStartAndSetsUpServicesOnce()
    {
        // No prefs are set beforehand, so every key checked below must have been written by the
        // launch itself.
        Host.Launch();

        Assert.Equal("start", ScreenShown);
        foreach (string key in new[] { "blueDiamonds", "redDiamonds", "allDiamonds", "unlockedSkins", "no_ads" })
        {
            Assert.True(PlayerPrefs.HasKey(key) && Pref(key) == 0, key);
        }
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "maxLevel", "Music", "Vibro", "Destruct" }.Select(Pref));
        Assert.True(InfoClass.adsControlled && InfoClass.gpgsOn && Social.localUser.authenticated);
        Assert.True(InfoClass.continueAdIsLoaded() && InfoClass.diamondAdIsLoaded());
        // Counting the printed lines shows that the ads and games services are each set up exactly
        // once per launch.
        Assert.Equal(1, Printed("[ads] initialized"));
        Assert.Equal(1, Printed("[games] player signed in"));
    }

    [Fact]
    public void PlayWaitsForATouchThatStartsTheRunAndSteers()
    {
        Host.Launch();
        Run("play");
        Assert.Equal("game", ScreenShown);
        // After "play" the game screen waits with the obstacles stopped until the first touch.
        Assert.Equal(0f, Scene.variables.speedOfObstacles);

        Run("touch 0.25");

        Assert.Equal(10f, Scene.variables.speedOfObstacles);
        Assert.False(Scene.colors.touchToStartText.gameObject.activeSelf);
        // The touch fraction maps linearly onto x. At 0.25 this gives -4.935 + 9.867 * 0.25 =
        // -2.46825, compared to three decimals.
        Assert.Equal(-4.935f + 9.867f * 0.25f, Scene.ball.transform.position.x, 3);
    }

    [Fact]
    public void CourseScrollsTowardTheBallAndEndsTheLevelAtAFinishLine()
    {
        Host.Launch();
        Run("play", "touch 0.5");
        // Taking the obstacle and finish line nearest in z picks the ones the ball meets first.
        Obstacle first = Obstacles.OrderBy(o => o.startOfObstacle.transform.position.z).First();
        var finish = Engine.Active().Select(o => o.GetComponent<LevelFinish>()).Where(f => f != null).OrderBy(f => f.transform.position.z).First();
        float z = first.transform.position.z, finishZ = finish.transform.position.z;

        Run("wait 1");
        // At speed 10, one second moves each piece 10 units toward the ball in z. The comparison
        // rounds to whole units.
        Assert.Equal(z - 10f, first.transform.position.z, 0);
        Assert.Equal(finishZ - 10f, finish.transform.position.z, 0);
        Assert.Equal("Level 2", finish.levelLable.text);
        Assert.Equal(6, finish.collectablesRed.Concat(finish.collectablesBlue).Count(d => d.activeSelf));

        Run("wait 5");
        // After five more seconds the first obstacle has passed and is inactive, while new ones
        // are still present.
        Assert.False(first.gameObject.activeInHierarchy);
        Assert.NotEmpty(Obstacles);
    }

    [Fact]
    public void ScoreGrowsWithTimeAndIsSavedReportedAndShownOnTheBar()
    {
        Host.Launch();
        PlayFor(20f);

        // After 20 seconds the live score falls between 110 and 118 and is shown on the bar.
        Assert.InRange(Scene.score.getScore(), 110, 118);
        Assert.Equal(Scene.score.getScore().ToString(), Scene.score.highScoreText.text);
        // The saved high score may lag the live score, so its range starts at 100.
        Assert.InRange(Pref("HighScore"), 100, 118);
        Assert.Equal(Pref("HighScore"), Social.scores["LEADERBOARD_SCORE_ID"]);
        Assert.True(Unlocked("ACHIEVEMENT_100_ID"));
        // For a score of 118.5 this gives -232 + 212 * 200 / 118.5 ≈ 125.8, rounded to 126.
        Assert.Equal(-232f + 212f * 200f / 118.5f, Scene.score.progress.anchoredPosition.x, 0);
    }

    [Fact]
    public void FinishLineLevelsUp()
    {
        // Starting at level 4 means one "finish" should raise the level to 5 and label the bar 5
        // to 6.
        PlayerPrefs.SetInt("maxLevel", 4);
        Host.Launch();
        Run("play", "finish");

        Assert.Equal(5, Pref("maxLevel"));
        Assert.Equal("5", Scene.score.leftLevel.text);
        Assert.Equal("6", Scene.score.rightLevel.text);
        Assert.Equal(5, Social.scores["LEADERBOARD_LEVELS_ID"]);
        Assert.True(Unlocked("ACHIEVEMENT_NOVICE_ID"));
    }

    [Fact]
    public void DiamondsCountInTheirColourAndInTheTotalAcrossRuns()
    {
        Host.Launch();
        Run("play", "pick", "pick");
        Assert.Equal(new[] { 1, 1 }, new[] { Pref("redDiamonds"), Pref("blueDiamonds") });
        Assert.True(Unlocked("ACHIEVEMENT_ID_FIRST_DIAMOND"));

        // The second run adds one diamond to the two from the first. The total of 3 shows that
        // counts carry across runs, both per colour and in allDiamonds.
        Run("pause", "menu", "play", "pick");

        Assert.Equal(3, Pref("redDiamonds") + Pref("blueDiamonds"));
        Assert.Equal(3, Pref("allDiamonds"));
        Assert.Equal(3, Social.scores["LEADERBOARD_ID_ALL_DIAMONDS_COLLECTED"]);
    }

    [Fact]
    public void CrashShattersTheBallThenOffersAContinueThatTimesOut()
    {
        Host.Launch();
        PlayFor(20f);
        Run("hit");

        // Vibro is 1 after launch, so the crash vibrates once.
        Assert.Equal(1, Printed("[device] vibration"));
        Assert.True(Events.partedSphere.activeSelf);
        Assert.Equal(0f, Scene.variables.speedOfObstacles);
        Assert.Equal("game", ScreenShown);
        // The continue offer appears after a delay. Here it is showing within 2 seconds and gone
        // to the end menu 4.6 seconds later.
        Run("wait 2");
        Assert.Equal("continue offer", ScreenShown);
        Run("wait 4.6");
        Assert.Equal("end menu", ScreenShown);
    }

    [Fact]
    public void ContinueRebuildsTheBallAndResumesAtTheCrashSpeedOnATouch()
    {
        Host.Launch();
        // Setting speed 12 before the run lets the test check that a continue resumes at the crash
        // speed rather than at the default 10.
        Scene.variables.speedOfObstacles = 12f;
        PlayFor(20f);
        float z = Scene.ball.transform.position.z;
        // The obstacle being hit is taken as the nearest EndGame-tagged object at or ahead of the
        // ball.
        GameObject hit = GameObject.FindGameObjectsWithTag("EndGame").Where(o => o.transform.position.z >= z).OrderBy(o => o.transform.position.z).First();
        Run("hit", "release", "wait 3", "continue");

        Assert.Equal("game", ScreenShown);
        Assert.Contains("[ads] shown: YOUR_CONTINUE_REWARDED_AD_UNIT_ID", output.ToString());
        Assert.True(Events.wholeSphere.activeSelf && !Events.partedSphere.activeSelf);
        // On a continue, the obstacle that was hit is deactivated so the ball does not crash into
        // it again.
        Assert.False(hit.GetComponent<CollidersLinkToObstacle>().obstacle.realParent.activeSelf);
        Assert.True(Scene.colors.touchToStartText.gameObject.activeSelf);
        Run("wait 1");
        // After the continue the run stays stopped until a touch, even one second later.
        Assert.Equal(0f, Scene.variables.speedOfObstacles);
        Run("touch 0.5");
        Assert.Equal(12f, Scene.variables.speedOfObstacles);
    }

    [Fact]
    public void PauseResumeExitToMenuAndQuit()
    {
        Host.Launch();
        PlayFor(1f);
        Run("pause");
        Assert.Equal("paused", ScreenShown);
        // Pausing stops time by setting timeScale to 0. Both resuming and leaving for the menu
        // must set it back to 1.
        Assert.Equal(0f, Time.timeScale);

        Run("key P");
        Assert.Equal("game", ScreenShown);
        Assert.Equal(1f, Time.timeScale);

        Run("wait 1", "pause", "menu");
        Assert.Equal("start", ScreenShown);
        Assert.Equal(1f, Time.timeScale);

        Run("play", "pause", "quit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void RestartGoesStraightIntoANewRunKeepingTheServices()
    {
        Host.Launch();
        PlayFor(2f);
        Run("hit", "release", "wait 3");
        Assert.Equal("end menu", ScreenShown);

        Run("restart");

        Assert.Equal("game", ScreenShown);
        Assert.Equal(0, Scene.score.getScore());
        Run("touch 0.5");
        Assert.Equal(10f, Scene.variables.speedOfObstacles);
        Assert.Equal(1, Printed("[ads] initialized"));
        Assert.Equal(1, Printed("[games] player signed in"));
        // Restarting must not create a second ads script or set up the services again.
        Assert.Single(Engine.Active(), o => o.GetComponent<GoogleMobileAdsScript>() != null);
    }

    [Fact]
    public void ShopShowsBalancesAndBuysASkinWithDiamonds()
    {
        // Skin 6 costs 300 red, so a balance of 350 leaves 50 after buying it. That is too little
        // for skin 3, so the second buy fails and nothing changes.
        PlayerPrefs.SetInt("redDiamonds", 350);
        Host.Launch();
        Run("shop", "preview 6");
        Diamonds balances = GameObject.Find("DiamondsShop").GetComponent<Diamonds>();
        Assert.Equal("350", balances.red.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("300", Scene.preview.priceText.text);
        Assert.True(Scene.preview.redDiamonds.activeSelf && !Scene.preview.blueDiamonds.activeSelf);
        Assert.True(Scene.locks[6].gameObject.activeSelf);

        Run("buy");
        Assert.Equal(50, Pref("redDiamonds"));
        Assert.Equal("50", balances.red.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(1, Pref("Skin6"));
        Assert.False(Scene.locks[6].gameObject.activeSelf);
        Assert.True(Unlocked("YOUR_ACHIEVEMENT_ID_HEDONIST"));

        Run("preview 3", "buy");
        Assert.Equal(1, Printed("not enough diamonds"));
        Assert.Equal(50, Pref("redDiamonds"));
        Assert.Equal(0, Pref("Skin3"));

        Run("preview 2");
        // Previewing a skin that is already open prints a notice, costs nothing, and leaves the
        // single bought skin counted in unlockedSkins.
        Assert.Equal(1, Printed("(skin 2 is open)"));
        Assert.Equal(50, Pref("redDiamonds"));
        Assert.Equal(1, Pref("unlockedSkins"));
    }

    [Fact]
    public void ChoosingASkinRecoloursTheGame()
    {
        PlayerPrefs.SetInt("Skin6", 1);
        Host.Launch();
        Run("shop", "skin 6");

        Assert.Equal(6, Pref("currentSkin"));
        Assert.True(Scene.colors.chosens[6].activeSelf && !Scene.colors.chosens[0].activeSelf);
        // Of the twelve backgrounds, only the one for skin 6 stays active.
        Assert.Equal(new[] { 6 }, Enumerable.Range(0, 12).Where(i => Scene.colors.backgrounds[i].activeSelf));
        Assert.Same(Scene.colors.playerTextures[6], Scene.colors.playerMaterial.mainTexture);
        Assert.Same(Scene.colors.treeSprites[6], Scene.colors.trees[0].sprite);
        // The trail's green channel for skin 6 is the byte 0xd5 ≈ 0.835, and the trail starts half
        // transparent.
        Assert.Equal(0xd5 / 255f, Scene.trail.startColor.g, 3);
        Assert.Equal(0.5f, Scene.trail.startColor.a);
        Assert.True(Unlocked("YOUR_ACHIEVEMENT_ID_EGOCENTRIC"));
        Run("toggle Music", "toggle Music");
        // Toggling Music off and on again ends on the sound-on trigger, which carries the current
        // skin number.
        Assert.Equal("SoundOn6", Scene.colors.soundButton.GetComponent<Animator>().triggers.Last());
    }

    [Fact]
    public void SettingsToggleAndAreStored()
    {
        Host.Launch();
        Run("toggle Vibro", "toggle Destruct", "toggle Music");

        // Each setting starts at 1 after launch, so one toggle stores 0.
        Assert.Equal(new[] { 0, 0, 0 }, new[] { "Vibro", "Destruct", "Music" }.Select(Pref));
        Assert.True(Unlocked("YOUR_ACHIEVEMENT_ID_UNTOUCHABLE"));
        Assert.Equal("Disabled", Scene.buttons["toggle Vibro"][0].button.GetComponent<CheckBox>().slider.triggers.Last());
        Assert.True(Scene.colors.soundButton.soundOff.activeSelf && !Scene.colors.soundButton.soundOn.activeSelf);
    }

    [Fact]
    public void InterstitialShowsWithItsThanksPopupOnceTheFirstMinuteHasPassed()
    {
        Host.Launch();
        PlayFor(61f);
        // A minute of play has passed. "nothanks" declines the continue, and the following restart
        // must first show the interstitial and a thanks screen.
        Run("hit", "wait 3", "nothanks");
        Assert.Equal("end menu", ScreenShown);

        Run("restart");

        Assert.Equal(1, Printed("[ads] shown: YOUR_INTERSTITIAL_VIDEO_AD_UNIT_ID"));
        Assert.Equal("thanks", ScreenShown);
        Run("ok");
        Assert.Equal("game", ScreenShown);
        Run("ok");
        // A second "ok" finds no thanks screen left, which shows the popup appeared once.
        Assert.Equal(1, Printed("(no ok button on this screen)"));
    }

    [Fact]
    public void RewardedAdGivesBlueDiamondsAndItsButtonGoesWithoutAnAd()
    {
        Host.Launch();
        Run("shop", "diamondad");
        Assert.Equal(15, Pref("blueDiamonds"));
        Assert.Equal("15", GameObject.Find("DiamondsShop").GetComponent<Diamonds>().blue.GetComponent<TextMeshProUGUI>().text);
        Assert.False(Scene.buttons["diamondad"][0].button.activeSelf);

        // Fresh starts a new process state mid-test. With ads set not to fill, the diamond-ad
        // button must not be reachable in the shop.
        Fresh();
        GoogleMobileAds.AdNetwork.fills = false;
        Host.Launch();
        Run("shop");
        Assert.False(Scene.buttons["diamondad"][0].button.activeInHierarchy);
    }

    [Fact]
    public void BannerHidesWhileTheShopIsOpen()
    {
        Host.Launch();
        Run("shop");
        Run("close");

        var banner = output.ToString().Split('\n').Where(l => l.StartsWith("[ads] banner")).Select(l => l.Trim());
        // The banner is shown at launch, hidden while the shop is open, and shown again on close.
        Assert.Equal(new[] { "[ads] banner shown", "[ads] banner hidden", "[ads] banner shown" }, banner);
    }

    [Fact]
    public void GamesServiceScreensShowAchievementsAndLeaderboards()
    {
        Host.Launch();
        Run("toggle Destruct", "achievements", "play", "finish", "pause", "menu", "leaderboard");

        Assert.Equal(1, Printed("[games] achievements: YOUR_ACHIEVEMENT_ID_UNTOUCHABLE"));
        // One finish from level 1 reports level 2 to the levels leaderboard. The toggle earlier
        // unlocked the achievement listed.
        Assert.Equal(1, Printed("[games] leaderboard LEADERBOARD_LEVELS_ID: 2"));
    }

    [Fact]
    public void TrailFollowsTheBallFixedToTheSceneryAndFades()
    {
        Host.Launch();
        PlayFor(5f);

        Vector3[] points = Scene.trail.positions;
        Assert.Equal(Scene.trail.positionCount, points.Length);
        // After 5 seconds the trail holds 15 to 25 points and starts at the ball's z. Its last
        // point lies about 10 units behind, moving with the scenery, and it ends fully
        // transparent.
        Assert.InRange(points.Length, 15, 25);
        Assert.Equal(Scene.ball.transform.position.z, points[0].z);
        Assert.Equal(Scene.ball.transform.position.z - 10f, points.Last().z, 0);
        Assert.Equal(0f, Scene.trail.endColor.a);
    }

    [Fact]
    public void ButtonPressAnimationComesBackOnlyForAPressThatBeganOnIt()
    {
        Host.Launch();
        GameObject play = Scene.buttons["play"][0].button;
        Animator animator = play.GetComponent<Animator>();

        // Hovering alone sets no pressed state. After a press begins on the button, leaving clears
        // the state and re-entering restores it. Once the press is released, re-entering no longer
        // restores it.
        play.SendMessage("OnMouseEnter");
        Assert.False(animator.bools.ContainsKey("ButtonPressed"));
        play.SendMessage("OnMouseDown");
        play.SendMessage("OnMouseExit");
        Assert.False(animator.bools["ButtonPressed"]);
        play.SendMessage("OnMouseEnter");
        Assert.True(animator.bools["ButtonPressed"]);
        play.SendMessage("OnMouseUp");
        play.SendMessage("OnMouseEnter");
        Assert.False(animator.bools["ButtonPressed"]);
    }
}
