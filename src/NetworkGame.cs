/*
 * Declares an empty NetworkGame type whose constructor does nothing.
 */
using Campaign.Logic;
using Tools;

public class NetworkGame
{
    public NetworkGame()
    {
    }
}
