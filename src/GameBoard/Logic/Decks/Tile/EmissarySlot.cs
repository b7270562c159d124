/*
 * Records the emissary placed on one tile side and the slot it occupies, and uses that slot
 * together with the side's features to decide whether the emissary sits on a planet or on a trade
 * outpost.
 */
using System.Linq;
using GameBoard.Logic.Areas;
using UnityEngine;

namespace GameBoard.Logic.Decks.Tile
{
	public class EmissarySlot
	{
		public EmissarySlot(TileSide tileSide)
		{
			TileSide = tileSide;
		}

		public Emissary Emissary { get; protected set; }
		public TileSlotType TileSlot { get; protected set; }
		public TileSide TileSide { get; protected set; }

		public void PutEmissary(Emissary emissary, TileSlotType tileSlotType)
		{
			Emissary = emissary;
			TileSlot = tileSlotType;
			AssignEmissaryToArea();
		}

		private void AssignEmissaryToArea()
		{
			var planetareas = Board.AllPlanetaryAreas.Where(x => x.Tiles.Contains(TileSide.Tile)).ToList();
			var nebulaareas = Board.AllNebulaAreas.Where(x => x.Tiles.Contains(TileSide.Tile)).ToList();
		}

		public bool IsOnPlanet
		{
			get { return (TileSlot == TileSlotType.Center || TileSlot == TileSlotType.Top || TileSlot == TileSlotType.Left || TileSlot == TileSlotType.Right) && TileSide.HavePlanets; }
		}

		public bool IsOnTradeOutpost
		{
			get { return TileSlot == TileSlotType.Center && TileSide.TradeOutpost; }
		}

		/// <summary>
		/// Does nothing when the slot is empty; the slot is cleared only if Emissary.DeUse returns
		/// true, and otherwise the emissary stays.
		/// </summary>
		public void ReturnEmissary()
		{
			if (Emissary == null)
				return;

			if (Emissary.DeUse())
				Emissary= null;
		}


	}
}
