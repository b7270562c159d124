/*
 * Editor context-menu commands on a MonoBehaviour that roll the board back by one or two rounds
 * through Board.RevertRounds.
 */
using Campaign.Logic;

using GameBoard.Logic;

using UnityEngine;

namespace Debugs
{
    public class DebugCommands : MonoBehaviour
    {
        [ContextMenu("Revert One Turn In Campaign")]
        public void RevertOneTurnInCampaign()
        {
            Board.RevertRounds(1);
        }

        [ContextMenu("Revert Two Turn In Campaign")]
        public void ReverTwoTurnInCampaign()
        {
            Board.RevertRounds(2);
        }
    }
}
