
/*
 * Declares TutorialController in the Campaign namespace as a class with no members.
 */
using Campaign;

using Configuration;



namespace Campaign
{
    public class TutorialController
    {
    }
}
