using GameBoard.Logic;

namespace Assets.Scripts.Player.Ai.Behaviours
{
    /// <summary>
    /// Adds nothing to the base behaviour.
    /// </summary>
    public class OverExpansiveAIBehaviour : AiBehaviour
    {
        #region Constructors

        public OverExpansiveAIBehaviour(global::Player player) : base(player)
        {

        }

        #endregion
    }
}
