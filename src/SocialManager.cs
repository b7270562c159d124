/*
 * Passes achievement and leaderboard calls to the UM_GameServiceManager singleton. Achievements go
 * by the id that GetStringAchievementId gives, and leaderboards by the enum value's name.
 */
using Extensions;

/// <summary>
/// The platform's game services: achievements and leaderboards of the connected player.
/// </summary>
public static class SocialManager
{
    public static void UnlockAchievement(AchievementType achievement)
    {
        SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(achievement.GetStringAchievementId());
    }

    public static void SubmitLeaderboardScore(LeaderboardType leaderboard, int score)
    {
        SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore(leaderboard.ToString(), score);
    }

    public static void ShowLeaderboard(LeaderboardType leaderboard)
    {
        SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(leaderboard.ToString());
    }

    public static void ShowAchievements()
    {
        SA_Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
    }
}
