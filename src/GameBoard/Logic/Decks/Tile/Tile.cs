/*
 * Models a two-sided board tile: Sides[0] is side A and Sides[1] is side B, and each is built with
 * a reference back to the tile. UseTile picks the side whose key matches, marks the tile as on the
 * board and stores its grid cell; ResetToDefault clears those three again. PutEmissary and the
 * neighbor getters read CurrentSideOnBoard or Cell, so UseTile must run before them. The neighbor
 * getters combine the cell's SlotPosition, the tile's TopRotation and the cell's IsRotated flag
 * into a neighbouring coordinate and look it up in Board.CellPositions.
 */
using System.Collections.Generic;
using GameBoard.Logic.Areas;
using System.Linq;
using UnityEngine;

namespace GameBoard.Logic.Decks.Tile
{
	public class Tile
	{
		public int Index;
		public List<TileSide> Sides;
		public TileTopPosition TopRotation;
		public bool IsInPreview;

		public Tile()
		{
			Sides = new List<TileSide> {new TileSide(TileSideType.Side_A, this), new TileSide(TileSideType.Side_B, this)};
			TopRotation = TileTopPosition.ORIGIN;
		}

		public bool IsOnBoard { get; protected set; }

		public TileSide CurrentSideOnBoard { get; protected set; }

		/// <summary>
		/// Built from side A only; TrimEnd removes every trailing A or B, so K#12A becomes K#12.
		/// </summary>
		public string KeyPrefix
		{
			get { return Sides[0].Key.TrimEnd('A', 'B'); }
		}

		public GridCell Cell { get; protected set; }

		public bool IsInClosedPlanetaryArea
		{
			get { return Board.ClosedArea.PlanetaryAreas.Any(area => area.Exist(this)); }
		}

		public bool IsInClosedNebulaArea
		{
			get { return Board.ClosedArea.NebulaAreas.Any(area => area.Exist(this)); }
		}

		/// <summary>
		/// If no side has this key, CurrentSideOnBoard is null yet IsOnBoard is still set; HaveKey
		/// tests the same match.
		/// </summary>
		public TileSide UseTile(string key, GridCell cell)
		{
			CurrentSideOnBoard = Sides.Find(i => i.Key == key);
			IsOnBoard = true;
			Cell = cell;
			return CurrentSideOnBoard;
		}

		/// <summary>
		/// Needs CurrentSideOnBoard, so UseTile must come first.
		/// </summary>
		public void PutEmissary(Emissary emissary, TileSlotType tileSlotType)
		{
			CurrentSideOnBoard.EmissarySlot.PutEmissary(emissary, tileSlotType);
			emissary.Use(this);

		}
		public bool HaveKey(string key)
		{
			return Sides.Exists(i => i.Key == key);
		}

		public TileSide GetSide(TileSideType side)
		{
			return (side == TileSideType.Side_A) ? Sides[0] : Sides[1];
		}
		public TileSide GetSide(string key)
		{
			return Sides.Find(i => i.Key == key);
		}

		public void ResetToDefault()
		{
			IsOnBoard = false;
			CurrentSideOnBoard = null;
			Cell = null;
		}

		/// <summary>
		/// For a cell at (2,3) with ORIGIN rotation this gives (2,4) when the cell is not rotated
		/// and (2,2) when it is; RIGHT and LEFT move x by +1 or -1 whatever IsRotated is. Any other
		/// TopRotation leaves the position unchanged, so the lookup uses the tile's own position.
		/// </summary>
		public GridCell GetMyTopNeighborBasedOnMyTopRotation {
			get
			{
				Vector2 pos = Vector2.zero;
				pos.x = Cell.SlotPosition.x;
				pos.y = Cell.SlotPosition.y;
				switch (TopRotation)
				{
					case TileTopPosition.ORIGIN:
                        if (Cell.IsRotated == false)
                            pos.y = pos.y + 1;
                        else
                            pos.y = pos.y - 1;
                        break;
                    case TileTopPosition.RIGHT:
                        if (Cell.IsRotated == false)
                            pos.x = pos.x + 1;
                        else
                            pos.x = pos.x + 1;
                        break;
                    case TileTopPosition.LEFT:
                        if (Cell.IsRotated == false)
                            pos.x = pos.x - 1;
                        else
                            pos.x = pos.x - 1;
                        break;
                    default:
						break;
				}

				return Board.CellPositions[pos];
			}
		}

		/// <summary>
		/// Uses the same scheme as the top neighbor with a different offset table: for ORIGIN, an
		/// unrotated cell at (2,3) gives (3,3) and a rotated one gives (1,3).
		/// </summary>
		public GridCell GetMyRightNeighborBasedOnMyTopRotation {
			get
			{
				Vector2 pos = Vector2.zero;
				pos.x = Cell.SlotPosition.x;
				pos.y = Cell.SlotPosition.y;
				switch (TopRotation)
				{
					case TileTopPosition.ORIGIN:
                        if (Cell.IsRotated == false)
                            pos.x = pos.x + 1;
                        else
                            pos.x = pos.x - 1;
                        break;
                    case TileTopPosition.RIGHT:
                        if (Cell.IsRotated == false)
                            pos.x = pos.x - 1;
                        else
                            pos.y = pos.y - 1;
                        break;
                    case TileTopPosition.LEFT:
                        if (Cell.IsRotated == false)
                            pos.y = pos.y + 1;
                        else
                            pos.x = pos.x + 1;
                        break;
                    default:
						break;
				}

				return Board.CellPositions[pos];
			}
		}

		public GridCell GetMyLeftNeighborBasedOnMyTopRotation
		{
			get
			{
				Vector2 pos = Vector2.zero;
				pos.x = Cell.SlotPosition.x;
				pos.y = Cell.SlotPosition.y;
				switch (TopRotation)
				{
					case TileTopPosition.ORIGIN:
						if (Cell.IsRotated == false)
							pos.x = pos.x -1;
                        else
							pos.x = pos.x + 1;
						break;
					case TileTopPosition.RIGHT:
						if (Cell.IsRotated == false)
							pos.y = pos.y + 1;
						else
							pos.x = pos.x - 1;
						break;
					case TileTopPosition.LEFT:
						if (Cell.IsRotated == false)
							pos.x = pos.x + 1;
						else
							pos.y = pos.y - 1;
						break;
					default:
						break;
				}
				return Board.CellPositions[pos];
			}
		}
        
	}
}
