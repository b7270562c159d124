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
        }

        public Dictionary<int, int> EmissariesCount { get; protected set; }

        public int PlayerWinId { get; set; }

        public List<int> PlayerWinnersId { get; set; }
    }
}
