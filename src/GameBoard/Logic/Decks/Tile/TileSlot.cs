/*
 * Pairs an emissary slot position with the element it sits on and classifies that element as
 * planet or trade outpost.
 */
namespace GameBoard.Logic.Decks.Tile
{
    public class TileSlot
    {
        public TileSlot(TileSlotType type, TileElementType elementType)
        {
            Type = type;
            ElementType = elementType;
        }

        public TileSlotType Type { get; set; }

        public TileElementType ElementType { get; set; }

        /// <summary>
        /// Both full and mini planets count as planet slots.
        /// </summary>
        public bool IsOnPlanet
        {
            get { return ElementType == TileElementType.PLANET || ElementType == TileElementType.PLANET_MINI; }
        }

        public bool IsOnTradeOutpost
        {
            get { return ElementType == TileElementType.TRADE_OUTPOST; }
        }
    }
}
