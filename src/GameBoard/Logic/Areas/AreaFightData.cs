namespace GameBoard.Logic.Areas
{
    using System.Collections.Generic;

    /// <summary>
    /// Result record for one area fight: emissary counts per player and who won.
    /// </summary>
    public class AreaFightData
    {
        public AreaFightData()
        {
            // Starts empty so counts can be added without a null check.
            this.EmissariesCount = new Dictionary<int, int>();
            this.FightPoints = new Dictionary<int, int>();
            this.Fight = new Dictionary<int, int>();
        }

        /// <summary>
        /// Fight points by seat: key + 1 is the player id.
        /// </summary>
        public Dictionary<int, int> FightPoints { get; protected set; }

        /// <summary>
        /// Share of the fight by player id.
        /// </summary>
        public Dictionary<int, int> Fight { get; protected set; }

        public Dictionary<int, int> EmissariesCount { get; protected set; }

        public int PlayerWinId { get; set; }

        public List<int> PlayerWinnersId { get; set; }
    }
}
