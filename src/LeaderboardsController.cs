using UnityEngine;

/// <summary>
/// Signs in on Awake; reports scores to leaderboardId and opens the leaderboard UI once signed in.
/// </summary>
public class LeaderboardsController : MonoBehaviour
{
    public string leaderboardId;

    void Awake()
    {
        Social.localUser.Authenticate(success => { });
    }

    public void ReportScore(int score)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderboardId, success => { });
        }
    }

    public void OpenLeaderboardsScore()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }
}
