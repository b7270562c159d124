/// <summary>
/// Keys of the player's user data on the server.
/// </summary>
public static class PlayerUserDataKeys
{
    public const string AvatarId = "AvatarId";
}
