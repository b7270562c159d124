using Campaign.Logic;
using Commander.Chanels;
using Commander.Maps;
using Randomizer;
using Tools;

public class NetworkGame
{
    /// <summary>
    /// Has no state or behaviour.
    /// </summary>
    public NetworkGame()
    {
    }
}
