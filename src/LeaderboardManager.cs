/*
 * Opens the platform's leaderboard screen through Social.ShowLeaderboardUI.
 */
using UnityEngine;

public class LeaderboardManager : Singleton<LeaderboardManager>
{
    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
