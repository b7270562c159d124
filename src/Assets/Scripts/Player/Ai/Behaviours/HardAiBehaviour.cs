using GameBoard.Logic;

namespace Assets.Scripts.Player.Ai.Behaviours
{
    /// <summary>
    /// Adds nothing to the base behaviour.
    /// </summary>
    public class HardAiBehaviour : AiBehaviour
    {
        #region Constructors

        public HardAiBehaviour(global::Player player) : base(player)
        {

        }

        #endregion
    }
}
