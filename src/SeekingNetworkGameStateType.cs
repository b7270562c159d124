/// <summary>
/// Define the state of procedure when players seeking for challenges
/// </summary>
public enum SeekingNetworkGameStateType
{
    /// <summary>
    /// Idle is 0, so an unset state reads as Idle.
    /// </summary>
    Idle,
    FetchingChallenges,
    ChallegensAvailable,
    JoiningToChallenge,
    JoinedToChallenge,
    CreatingGame,
    GameStarted
}
