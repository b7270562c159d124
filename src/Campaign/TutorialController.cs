using BarbarianManaging;

using Campaign.Missions.Scripting;
using Campaign;

using Configuration;

using ConnectivityManaging;


namespace Campaign
{
    /// <summary>
    /// Has no members.
    /// </summary>
    public class TutorialController
    {
    }
}
