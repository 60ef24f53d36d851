/*
 * Sets up Google Play Games sign-in and forwards achievement, score and UI requests to it. Awake
 * writes 0 for three progress keys that are missing, so later reads find a stored value. Start
 * keeps only the first instance, which registers itself with InfoClass and starts authentication.
 * All callbacks ignore their success flag.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayGamesServicesScript : MonoBehaviour
{
    private void Awake()
    {
        // This runs on every instance, including duplicates that Start destroys, but only fills
        // keys that are absent, so existing values are kept.
        if (!PlayerPrefs.HasKey("allDiamonds"))
        {
            PlayerPrefs.SetInt("allDiamonds", 0);
        }
        if (!PlayerPrefs.HasKey("unlockedSkins"))
        {
            PlayerPrefs.SetInt("unlockedSkins", 0);
        }
        if (!PlayerPrefs.HasKey("no_ads"))
        {
            PlayerPrefs.SetInt("no_ads", 0);
        }
    }
    void Start()
    {
        // gpgsOn marks that an instance is already registered, so later copies remove themselves
        // before initialising again.
        if (InfoClass.gpgsOn)
        {
            Destroy(gameObject);
            return;
        }
        InfoClass.gpgsOn = true;
        InfoClass.setGpgs(this);
        AuthenticateUser();
    }

    void AuthenticateUser()
    {
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        PlayGamesPlatform.Activate();
        // The success result is discarded, so a failed sign-in is not reported to the rest of the
        // game.
        Social.localUser.Authenticate((bool success) =>
        {

        });
    }

    public void setAchievement(string id)
    {
        // A progress value of 100 marks the achievement as fully completed.
        Social.ReportProgress(id, 100, (bool success) =>
        {
          
        });
    }

    public void setRecord(long number, string id)
    {
        Social.ReportScore(number, id, (bool success) =>
        {
            
        });
    }

    public void showAchievements()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    public void showLeaderboard()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }
}
