/// <summary>
/// The player statistics kept on the server; the name is the statistic's name.
/// </summary>
public enum UserStatisticKeyType
{
    Win,
    Lost
}
