/// <summary>
/// Defines current state of the game
/// </summary>
public enum TurnState
{
    /// <summary>
    /// Values follow declared order from 0, so default(TurnState) is CollectMinerals.
    /// </summary>
    CollectMinerals,
    AddTileToBoard,
    Action,
    CountScore,
    EndTurn,
    GameOver,
    TradeOutpost,
    ReturnEmissaries
}
