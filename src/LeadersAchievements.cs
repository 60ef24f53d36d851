/*
 * Button targets that open the Play Games achievements and leaderboard screens through InfoClass.
 */
using UnityEngine;

public class LeadersAchievements : MonoBehaviour
{
    public void showAchievements()
    {
        InfoClass.showAchievements();
    }

    public void showLeaderboard()
    {
        InfoClass.showLeaderboard();
    }
}
