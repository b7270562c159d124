/// <summary>
/// Timing of the game's presentation.
/// </summary>
public static class GameStateManager
{
    /// <summary>
    /// Seconds between showing one player and the next in the area fight window.
    /// </summary>
    public static float _TimeBetweenPlayersInFightView = 0.5f;
}
