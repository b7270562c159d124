/// <summary>
/// Has no members beyond an empty constructor.
/// </summary>
public class PlayerNetworkTemplate
{
    public PlayerNetworkTemplate()
    {

    }
}
