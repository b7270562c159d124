/// <summary>
/// Game modes Campaign, Local, Online and Matchmaking, implicitly numbered 0 to 3.
/// </summary>
public enum GameMode
{
    Campaign,
    Local,
    Online,
    Matchmaking
}
