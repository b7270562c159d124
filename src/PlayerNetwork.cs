/// <summary>
/// Holds a networked player's username and PlayFab id, plus an actor id when the three-argument
/// constructor is used; isAsync always returns true.
/// </summary>
public class PlayerNetwork 
{
    public PlayerNetwork(string username, string playFabId)
    {
        Username = username;
        PlayFabId = playFabId;
    }

    public PlayerNetwork(string username, string playFabId, int actorId) : this(username, playFabId)
    {
        ActorId = actorId;
        SetPhotonPlayer();
    }

    public string Username { get; protected set; }

    public string PlayFabId { get; protected set; }

    public int ActorId { get; protected set; }

    public bool isAsync
    {
        get { return true; }
    }

    void SetPhotonPlayer()
    {
    }
}
