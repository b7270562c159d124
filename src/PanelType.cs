/// <summary>
/// Enumerate all paeles in the scenes
/// </summary>
public enum PanelType
{
    /// <summary>
    /// GamePlay is 0 and so default(PanelType).
    /// </summary>
    GamePlay,
    Actions,
    TradeOutpost,
    PlayersSelect,
    GameOver,
    MainMenu,
    Campaign,
    Mission,
    CloseArea,
    Store,
    CustomGame,
    NetworkGame,
    NetworkGameWithFriends,
    MatchmakingGame,
    Friends
}
