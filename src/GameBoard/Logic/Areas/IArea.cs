namespace GameBoard.Logic.Areas
{
    using System.Collections.Generic;
    using Decks.Tile;

    /// <summary>
    /// An area on the board as the rest of the game sees it; implemented by Area&lt;T&gt;.
    /// </summary>
    public interface IArea
    {
        AreaType AreaType { get; }

        int InternalId { get; set; }

        int PlayerClosedAreaId { get; }

        int PlayerControlledId { get; }

        int PlayerControlledWithPreviewId { get; }

        int ScoreValue { get; }

        int InfrastructureScoreValue { get; }

        int EmissaryInAreaCount { get; }

        /// <summary>
        /// Emissaries the closing player had in the area when it was closed.
        /// </summary>
        int ClosingPower { get; }

        AreaFightData FightData { get; }

        List<Tile> Tiles { get; }

        List<Emissary> EmissaryOnArea { get; }

        List<Tile> TilesWithEmissaryOnLevel1 { get; }

        void RefreshControlled();

        int ClosedByNumberOfEmissaries();

        int ClosedByNumberOfShips();
    }
}
