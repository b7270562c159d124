/// <summary>
/// The game's achievements.
/// </summary>
public enum AchievementType
{
    BestOfTwo,
    BestOfThree,
    BestOfFour,
    VP100,
    VP200,
    VP300,
    VP400,
    VP500,
    VP1000,
    Challenger,
    TrainedToConquer
}
