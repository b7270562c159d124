/*
 * Models one face of a board tile as a set of boolean feature flags (planets, nebula, gas,
 * planetary connections, special buildings) and derives from them the emissary slots, edge counts
 * and neighbour links used to grow and close areas on the board. Neighbour queries go through the
 * owning Tile's rotation-aware top, right and left neighbour lookups and read each neighbour
 * cell's CurrentTileSide, so most results depend on what is currently placed around the tile. The
 * slot list is built lazily from the flags on first use and cached in a private field. Area
 * lookups combine these slots with the closed planetary and nebula areas held by Board.
 */
using System.Collections.Generic;
using System.Linq;
using GameBoard.Logic.Areas;
using UnityEngine;

namespace GameBoard.Logic.Decks.Tile
{
    /// <summary>
    /// Only three edges are modelled, top, right and left, so every per-edge count here ranges from
    /// 0 to 3.
    /// </summary>
    [System.Serializable]
    public class TileSide
    {
        /// <summary>
        /// Cached slot list built by GenerateSlotsList on first access; no code here clears it, so
        /// flags changed after the first slot query are not reflected.
        /// </summary>
        private List<TileSlot> slots;
        public Tile Tile;
        /// <summary>
        /// PlanetsCount reads these in order: FirstPlanet false means zero planets whatever the
        /// later flags say.
        /// </summary>
        public bool FirstPlanet, SecoundPlanet, ThirdPlanet, FirstSecound, SecoundThird, ThirdFirst, NebulaCentral;
        /// <summary>
        /// TrianExtractor and Exmiter both suppress all emissary slots, and Exmiter also disables
        /// the planet and nebula slot checks below.
        /// </summary>
        public bool Teleport, Wormhole, Exmiter, TradeOutpost, TrianExtractor;

        /// <summary>
        /// Per-edge flags: *Connection is a planetary link on that edge, *Gas and *Nebula mark gas
        /// or nebula touching it; an edge with neither connection nor nebula counts as empty space.
        /// </summary>
        public bool TopConnection, RightConnection, LeftConnection,
           TopGas, RightGas, LeftGas, TopNebula, RightNebula, LeftNebula, ConnectionLeftRight,
          ConnectionTopRight, ConnectionTopleft, HaveConnectionPlanetary, HaveConnectionNebula, HaveConnectionGas,
          HaveEmptySpace, Sun, Crystal;

        public TileSideType Side;
        public string Key;

        /// <summary>
        /// Creates the emissary slot in the constructor so every side has one from the start,
        /// passing this side as its owner.
        /// </summary>
        public TileSide(TileSideType side, Tile masterTile)
        {
            Side = side;
            Tile = masterTile;
            EmissarySlot = new EmissarySlot(this);
        }
        public EmissarySlot EmissarySlot { get; protected set; }

        /// <summary>
        /// True when any planet flag is set and no Exmiter is present.
        /// </summary>
        public bool HavePlanetyEmissarySlot
        {
            get { return (FirstPlanet || SecoundPlanet || ThirdPlanet) && !Exmiter; }
        }

        /// <summary>
        /// A nebula slot needs a nebula connection and none of the blocking features: extractor,
        /// Exmiter, Sun or Crystal.
        /// </summary>
        public bool HaveNebulaEmissarySlot
        {
            get { return HaveConnectionNebula && !TrianExtractor && !Exmiter && !Sun && !Crystal; }
        }

        public bool IsInExmiterRange
        {
            get
            {
                // Takes the side currently shown on each neighbouring tile, so the result changes
                // as neighbours are placed or flipped.
                var listOfTileInExmiterRange = Board.GetNeighborsTiles(Tile).Select(i => i.CurrentSideOnBoard).ToList();

                return listOfTileInExmiterRange.Any(i => i.Exmiter);
            }
        }

        /// <summary>
        /// Gas central means gas on at least two edges, e.g. TopGas and LeftGas gives a count of 2
        /// and so true.
        /// </summary>
        public bool IsGasCentral { get { return GasElementsCount > 1; } }

        public int GasElementsCount
        {
            get
            {
                int count = 0;
                if (TopGas)
                {
                    count += 1;
                }
                if (LeftGas)
                {
                    count += 1;
                }
                if (RightGas)
                {
                    count += 1;
                }

                return count;
            }
        }

        public int PlanetaryConnectionCount
        {
            get
            {
                int count = 0;
                if (TopConnection)
                {
                    count += 1;
                }
                if (LeftConnection)
                {
                    count += 1;
                }
                if (RightConnection)
                {
                    count += 1;
                }

                return count;
            }
        }

        /// <summary>
        /// Returns only the slot positions, building the cached slot list first if it has not been
        /// built yet.
        /// </summary>
        public List<TileSlotType> GetEmissarySlots
        {
            get
            {
                if (slots == null)
                {
                    GenerateSlotsList();
                   
                }
                return slots.Select(x => x.Type).ToList();
            }
        }

        /// <summary>
        /// Fills the slot cache from the flags: at most one planet slot group, then nebula slots by
        /// which edges carry nebula, then a Center slot for a trade outpost.
        /// </summary>
        void GenerateSlotsList()
        {
            slots = new List<TileSlot>();

            // The list stays empty for these sides, so every slot query on them finds nothing.
            if (TrianExtractor || Exmiter) return;

            // A lone planet is placed away from the gas and connections: with gas on top and no
            // left connection it goes to the Right slot.
            if (FirstPlanet && !SecoundPlanet && !ThirdPlanet && TopGas && !LeftConnection)
            {
                slots.Add(new TileSlot(TileSlotType.Right, TileElementType.PLANET_MINI));
            }
            else if (FirstPlanet && !SecoundPlanet && !ThirdPlanet && LeftGas && !RightConnection)
            {
                slots.Add(new TileSlot(TileSlotType.Top, TileElementType.PLANET_MINI));
            }
            else if (FirstPlanet && !SecoundPlanet && !ThirdPlanet && RightGas && !TopGas)
            {
                slots.Add(new TileSlot(TileSlotType.Left, TileElementType.PLANET_MINI));
            }
            else if (FirstPlanet && !SecoundPlanet && !ThirdPlanet)
            {
                slots.Add(new TileSlot(TileSlotType.Center, TileElementType.PLANET_MINI));
            }
            else if (SecoundPlanet || ThirdPlanet)
            {
                if (TopConnection)
                    slots.Add(new TileSlot(TileSlotType.Top, TileElementType.PLANET_MINI));
                if (LeftConnection)
                    slots.Add(new TileSlot(TileSlotType.Left, TileElementType.PLANET_MINI));
                if (RightConnection)
                    slots.Add(new TileSlot(TileSlotType.Right, TileElementType.PLANET_MINI));
            }

            // Nebula slot placement by edge combination: top only or top with right gives
            // TopRight, top with left gives TopLeft, all three gives Center, and any combination
            // without top gives Bottom; no nebula edge gives no nebula slot.
            if (TopNebula && !RightNebula && !LeftNebula)
            {
                slots.Add(new TileSlot(TileSlotType.TopRight, TileElementType.NEBULA));
            }

            if (RightNebula && !LeftNebula && !TopNebula)
            {
                slots.Add(new TileSlot(TileSlotType.Bottom, TileElementType.NEBULA));
            }
            if (LeftNebula && !RightNebula && !TopNebula)
            {
                slots.Add(new TileSlot(TileSlotType.Bottom, TileElementType.NEBULA));
            }

            if (TopNebula && RightNebula && LeftNebula)
            {
                slots.Add(new TileSlot(TileSlotType.Center, TileElementType.NEBULA));
            }

            if (TopNebula && RightNebula && !LeftNebula)
            {
                slots.Add(new TileSlot(TileSlotType.TopRight, TileElementType.NEBULA));
            }
            if (TopNebula && !RightNebula && LeftNebula)
            {
                slots.Add(new TileSlot(TileSlotType.TopLeft, TileElementType.NEBULA));
            }
            if (!TopNebula && RightNebula && LeftNebula)
            {
                slots.Add(new TileSlot(TileSlotType.Bottom, TileElementType.NEBULA));
            }

            // This can give a second Center slot next to a central planet or nebula;
            // GetEmissarySlotArea picks the first match, so the earlier one wins.
            if (TradeOutpost)
            {
                slots.Add(new TileSlot(TileSlotType.Center, TileElementType.TRADE_OUTPOST));
            }
        }

        /// <summary>
        /// Any tile with more than one planet counts as a single fork; otherwise the result is the
        /// number of planetary connection edges, e.g. one planet with top and right connections
        /// gives 2.
        /// </summary>
        public int PlanetaryConnectionForks
        {
            get
            {
                int connections = 0;
                if (PlanetsCount > 1 )
                {
                    return 1;
                }
                if (TopConnection)
                {
                    connections += 1;
                }
                if (RightConnection)
                {
                    connections += 1;

                }
                if (LeftConnection)
                {
                    connections += 1;
                }
                return connections;
            }
        }

        /// <summary>
        /// Example: FirstPlanet and SecoundPlanet set with ThirdPlanet clear gives 2.
        /// </summary>
        public int PlanetsCount
        {
            get
            {
                if (!FirstPlanet)
                {
                    return 0;
                }
                else if (!SecoundPlanet)
                {
                    return 1;
                }
                else if (!ThirdPlanet)
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }
        }

        public int PlanetaryCrossConnectionCount
        {
            get
            {
                int connections = 0;
                if (ConnectionTopRight)
                {
                    connections += 1;
                }
                if (ConnectionTopleft)
                {
                    connections += 1;

                }
                if (ConnectionLeftRight)
                {
                    connections += 1;
                }
                return connections;
            }
        }

        /// <summary>
        /// Counts planetary connection edges whose neighbouring cell already holds a tile side,
        /// i.e. edges that are no longer open.
        /// </summary>
        public int PlanetaryClosedConnectionCount
        {
            get
            {
                int connections = 0;
                if (TopConnection)
                {
                    if (Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide != null)
                        connections += 1;
                }
                if (RightConnection)
                {
                    if (Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide != null)
                        connections += 1;

                }
                if (LeftConnection)
                {
                    if (Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide != null)
                        connections += 1;
                }
                return connections;
            }
        }

        /// <summary>
        /// Returns -1 as a marker for a side with no planets; otherwise planets minus closed
        /// connections, e.g. 2 planets with 1 closed edge gives 1.
        /// </summary>
        public int PlanetsOpen
        {
            get
            {
                if (PlanetsCount == 0)
                {
                    return -1;
                }
                else
                {
                    return PlanetsCount-PlanetaryClosedConnectionCount;
                }
            }
        }

        public bool HavePlanets
        {
            get
            {
                return PlanetsCount > 0;
            }
        }



        /// <summary>
        /// Collects the cells of neighbours reached through this side's planetary edges whose own
        /// side has a planetary connection; empty neighbour cells are skipped.
        /// </summary>
        public List<GridCell> GetMyNeighborsBasedOnPlanetaryConnection
        {
            get

            {
                List<GridCell> neighbors = new List<GridCell>();
                TileSide checkedTile = null;
                if (TopConnection)
                {

                    checkedTile = Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide;

                    if (checkedTile != null && checkedTile.HaveConnectionPlanetary)
                    {
                        neighbors.Add(checkedTile.Tile.Cell);
                    }
                }
                if (RightConnection)
                {
                    checkedTile = Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide;

                    if (checkedTile != null && checkedTile.HaveConnectionPlanetary)
                    {
                        neighbors.Add(checkedTile.Tile.Cell);
                    }

                }
                if (LeftConnection)
                {
                    checkedTile = Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide;

                    // The left edge is checked last, so returning here yields the same list as
                    // skipping it.
                    if (checkedTile == null)
                    {
                        return neighbors;
                    }

                    if (checkedTile.HaveConnectionPlanetary)
                    {
                        neighbors.Add(checkedTile.Tile.Cell);
                    }
                }

                return neighbors;
            }
        }

        /// <summary>
        /// A single-planet side is always treated as connected; otherwise the slot must exist on
        /// this side and the neighbour on that slot's edge must belong to the given area.
        /// </summary>
        public bool IsPlanetSlotInAreaConnected(TileSlotType slot, IArea iArea)
        {
            // The area is read as a planetary area; its Tiles list is compared with the
            // neighbour's tile on the slot's edge.
            PlanetaryArea area = iArea as PlanetaryArea;

            if (PlanetsCount == 1)
            {
                return true;
            }

            if (!GetEmissarySlots.Exists(i => i == slot))
            {
                return false;
            }
            if (slot == TileSlotType.Left && Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide != null && area.Tiles.Exists(i => i.CurrentSideOnBoard.Tile == Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide.Tile))
            {
                return true;
            }
            if (slot == TileSlotType.Right && Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide != null && area.Tiles.Exists(i => i.CurrentSideOnBoard.Tile == Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide.Tile))
            {
                return true;
            }
            if (slot == TileSlotType.Top && Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide != null && area.Tiles.Exists(i => i.CurrentSideOnBoard.Tile == Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide.Tile))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Compares the side shown on the neighbour for each connected edge with the side the given
        /// tile currently shows on the board.
        /// </summary>
        public bool IsPlanetaryConnected(Tile checkedTile)
        {
            if (TopConnection)
            {
                if (Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide == checkedTile.CurrentSideOnBoard)
                {
                    return true;
                }
            }
            if (RightConnection)
            {
                if (Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide == checkedTile.CurrentSideOnBoard)
                {
                    return true;
                }
            }
            if (LeftConnection)
            {
                if (Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide == checkedTile.CurrentSideOnBoard)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Despite its name this only reports whether the side has any planet.
        /// </summary>
        public bool IsPlanetaryConnectionClosedTile
        {
            get { return PlanetsCount > 0; }
        }

        /// <summary>
        /// Same walk as the planetary version but over nebula edges, keeping neighbours whose side
        /// has a nebula connection.
        /// </summary>
        public List<GridCell> GetMyNeighborsBasedOnNebulaConnection
        {
            get

            {
                List<GridCell> neighbors = new List<GridCell>();
                TileSide checkedTile = null;
                if (TopNebula)
                {

                    checkedTile = Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide;

                    if (checkedTile != null && checkedTile.HaveConnectionNebula)
                    {
                        neighbors.Add(checkedTile.Tile.Cell);
                    }
                }
                if (RightNebula)
                {
                    checkedTile = Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide;

                    if (checkedTile != null && checkedTile.HaveConnectionNebula)
                    {
                        neighbors.Add(checkedTile.Tile.Cell);
                    }
                }
                if (LeftNebula)
                {
                    checkedTile = Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide;

                    if (checkedTile == null)
                    {
                        return neighbors;

                    }

                    if (checkedTile.HaveConnectionNebula)
                    {
                        neighbors.Add(checkedTile.Tile.Cell);
                    }
                }
                return neighbors;
            }
        }

        /// <summary>
        /// True when some nebula edge faces the side the given tile currently shows on the board.
        /// </summary>
        public bool IsNebulaConnected(Tile checkedTile)
        {
            if (TopNebula)
            {
                if (Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide == checkedTile.CurrentSideOnBoard)
                {
                    return true;
                }
            }
            if (RightNebula)
            {
                if (Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide == checkedTile.CurrentSideOnBoard)
                {
                    return true;
                }
            }
            if (LeftNebula)
            {
                if (Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide == checkedTile.CurrentSideOnBoard)
                {
                    return true;
                }
            }
            return false;
        }

        public int NebulaConnectionsCount
        {
            get
            {
                int connections = 0;
                if (TopNebula)
                {
                    connections += 1;
                }
                if (RightNebula)
                {
                    connections += 1;

                }
                if (LeftNebula)
                {
                    connections += 1;
                }
                return connections;
            }
        }

        /// <summary>
        /// An edge qualifies for empty-space linking when it is empty, gas or a planetary
        /// connection; the neighbour is returned only if its cell is occupied and the checked
        /// conditions hold, otherwise null.
        /// </summary>
        public TileSide GetMyTopNeighborsBasedOnEmptySpaceConnection()
        {
            TileSide checkedTile = null;
            if (IsEmptySpace(EdgeType.TOP) || TopGas || TopConnection)
            {

                checkedTile = Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide;

                if (checkedTile != null && (checkedTile.HaveEmptySpace || HaveConnectionGas || HaveConnectionPlanetary))
                {
                    return checkedTile;
                }
            }
            return null;
        }

        public TileSide GetMyRightNeighborsBasedOnEmptySpaceConnection()
        {
            TileSide checkedTile = null;
            if (IsEmptySpace(EdgeType.RIGHT) || RightGas || RightConnection)
            {
                checkedTile = Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide;

                if (checkedTile != null && (checkedTile.HaveEmptySpace || HaveConnectionGas || HaveConnectionPlanetary))
                {
                    return checkedTile;
                }
            }
            return null;
        }

        public TileSide GetMyLeftNeighborsBasedOnEmptySpaceConnection()
        {
            TileSide checkedTile = null;

            if (IsEmptySpace(EdgeType.LEFT) || LeftGas || LeftConnection)
            {

                checkedTile = Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide;

                if (checkedTile != null && (checkedTile.HaveEmptySpace || HaveConnectionGas || HaveConnectionPlanetary))
                {
                    return checkedTile;
                }
               
            }

            return null;
        }

        /// <summary>
        /// Gathers the cells from the three per-edge empty-space lookups, skipping any that
        /// returned null.
        /// </summary>
        public List<GridCell> GetMyNeighborsBasedOEmptySpaceConnection
        {

            get

            {
                List<GridCell> neighbors = new List<GridCell>();

                TileSide checkedTile = GetMyTopNeighborsBasedOnEmptySpaceConnection();

                if (checkedTile != null)
                {
                    neighbors.Add(checkedTile.Tile.Cell);
                }
                checkedTile = GetMyRightNeighborsBasedOnEmptySpaceConnection();

                if (checkedTile != null)
                {
                    neighbors.Add(checkedTile.Tile.Cell);
                }
                checkedTile = GetMyLeftNeighborsBasedOnEmptySpaceConnection();

                if (checkedTile != null)
                {
                    neighbors.Add(checkedTile.Tile.Cell);

                }
                return neighbors;

            }
        }

        /// <summary>
        /// Unlike the neighbour lookups, planetary connection edges are not accepted here; only
        /// empty or gas edges can link to the given tile.
        /// </summary>
        public bool IsEmptySpaceConnected(Tile checkedTile)
        {
            if (IsEmptySpace(EdgeType.TOP) || TopGas)
            {
                if (Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide == checkedTile.CurrentSideOnBoard)
                {
                    return true;
                }
            }
            if (IsEmptySpace(EdgeType.RIGHT) || RightGas)
            {
                if (Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide == checkedTile.CurrentSideOnBoard)
                {
                    return true;
                }
            }
            if (IsEmptySpace(EdgeType.LEFT) || LeftGas)
            {
                if (Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide == checkedTile.CurrentSideOnBoard)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts every edge that is not a nebula-only edge, e.g. a side with only TopNebula counts
        /// right and left and gives 2.
        /// </summary>
        public int EmptySpaceConnectionCount
        {
            get
            {
                int connections = 0;
                if (IsEmptySpace(EdgeType.TOP) || TopConnection)
                {

                    connections += 1;

                }
                if (IsEmptySpace(EdgeType.RIGHT) || RightConnection)
                {
                    connections += 1;
                }
                if (IsEmptySpace(EdgeType.LEFT) || LeftConnection)
                {
                    connections += 1;
                }
                return connections;
            }
        }

        /// <summary>
        /// Empty edges carrying gas are left out, and a side with a central nebula collapses any
        /// positive count to 1.
        /// </summary>
        public int EmptySpaceConnectionRealCount
        {
            get
            {
                int connections = 0;
                if ((IsEmptySpace(EdgeType.TOP) && !TopGas) || TopConnection)
                {
                    connections += 1;
                }
                if ((IsEmptySpace(EdgeType.RIGHT) && !RightGas) || RightConnection)
                {
                    connections += 1;
                }
                if ((IsEmptySpace(EdgeType.LEFT) && !LeftGas) || LeftConnection)
                {
                    connections += 1;
                }

                if (connections > 0 && NebulaCentral)
                    return 1;

                return connections;
            }
        }

        /// <summary>
        /// A gas edge always counts as closed; any other counted edge is closed only when the
        /// neighbouring cell holds a side.
        /// </summary>
        public int EmptySpaceConnectionClosedCount
        {
            get
            {
                int connections = 0;

                if (IsEmptySpace(EdgeType.TOP) || TopConnection)
                {
                    if (TopGas)
                    {
                        connections += 1;
                    }
                    else if (Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide != null)
                    {
                        connections += 1;
                    }
                }

                if (IsEmptySpace(EdgeType.RIGHT) || RightConnection)
                {
                    if (RightGas)
                    {
                        connections += 1;
                    }
                    else if (Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide != null)
                        connections += 1;
                }
                if (IsEmptySpace(EdgeType.LEFT) || LeftConnection)
                {
                    if (LeftGas)
                    {
                        connections += 1;
                    }
                    else if (Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide != null)
                        connections += 1;
                }


                return connections;
            }
        }

        /// <summary>
        /// Sides without gas, or with gas central, fall back to the plain closed check; a side with
        /// a single gas edge is also closed when the neighbour on that gas edge is already in the
        /// given area list.
        /// </summary>
        public bool IsEmptySpaceClosedForGas(List<TileSide> tileSidesInArea)
        {
            if (!HaveConnectionGas || GasElementsCount > 1)
                return IsEmptySpaceClosed;

            if (IsEmptySpaceClosed)
                return true;

            if (TopGas)
            {
                TileSide neighbor = GetMyTopNeighborsBasedOnEmptySpaceConnection();
                if (tileSidesInArea.Exists(i => i == neighbor))
                {
                    return true;
                }
            }

            if (RightGas)
            {
                TileSide neighbor = GetMyRightNeighborsBasedOnEmptySpaceConnection();
                if (tileSidesInArea.Exists(i => i == neighbor))
                {
                    return true;
                }
            }

            if (LeftGas)
            {
                TileSide neighbor = GetMyLeftNeighborsBasedOnEmptySpaceConnection();
                if (tileSidesInArea.Exists(i => i == neighbor))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A central nebula closes the side as soon as it has any counted edge; otherwise all
        /// counted edges must be closed, e.g. 3 counted with 2 closed is still open.
        /// </summary>
        public bool IsEmptySpaceClosed
        {
            get
            {
                if (NebulaCentral)
                {
                    if (EmptySpaceConnectionCount > 0)
                        return true;
                }
                if (EmptySpaceConnectionCount > 0)
                {
                    return (EmptySpaceConnectionCount - EmptySpaceConnectionClosedCount) == 0;
                }


                return false;
            }
        }

        /// <summary>
        /// An edge is empty space unless a planetary connection or nebula touches it.
        /// </summary>
        public bool IsEmptySpace(EdgeType edgeType)
        {
            bool emptySpace = true;

            switch (edgeType)
            {
                case EdgeType.TOP:
                    if (TopConnection || TopNebula) emptySpace = false;
                    break;
                case EdgeType.RIGHT:
                    if (RightConnection || RightNebula) emptySpace = false;
                    break;
                // Any edge value other than TOP or RIGHT is handled as LEFT.
                default:
                    if (LeftConnection || LeftNebula) emptySpace = false;
                    break;
            }
            return emptySpace;
        }

        /// <summary>
        /// Resolves the closed area an emissary in the given slot would belong to: null for a
        /// missing slot or a trade outpost, a planetary area for planet slots, otherwise the single
        /// nebula area containing this tile.
        /// </summary>
        public IArea GetEmissarySlotArea(TileSlotType slotType)
        {
            if (slots == null)
            {
                GenerateSlotsList();

            }
            var currentSlot = slots.FirstOrDefault(x => x.Type == slotType);
            if (currentSlot == null)
            {
                return null;
            }

            if (currentSlot.IsOnTradeOutpost)
                return null;

            if (currentSlot.IsOnPlanet)
            {
                // Only planetary areas already registered as closed on the board are considered.
                var planetaryAreas = Board.ClosedArea.PlanetaryAreas.Where(x => x.Tiles.Contains(Tile)).ToList();

                if (planetaryAreas.Count == 1)
                {
                    return planetaryAreas[0];
                }

                if (planetaryAreas.Count == 0)
                {
                    return null;
                }

                // With several planetary areas, an edge slot picks the area holding the neighbour
                // on that edge, or else an area made of one tile; a Center slot or no match falls
                // through to the nebula check below.
                foreach (var planet in planetaryAreas)
                {
                    switch (currentSlot.Type)
                    {
                        case TileSlotType.Top:
                            // The null-conditional passes null when the top cell is empty, so the
                            // neighbour test then fails and only the single-tile test can match.
                            if (planet.Tiles.Contains(Tile.GetMyTopNeighborBasedOnMyTopRotation.CurrentTileSide?.Tile))
                            {
                                return planet;
                            }

                            if (planet.Tiles.Count == 1)
                            {
                                return planet;
                            }
                            break;

                        case TileSlotType.Left:
                            if (planet.Tiles.Contains(Tile.GetMyLeftNeighborBasedOnMyTopRotation.CurrentTileSide?.Tile))
                            {
                                return planet;
                            }

                            if (planet.Tiles.Count == 1)
                            {
                                return planet;
                            }
                            break;

                        case TileSlotType.Right:
                            if (planet.Tiles.Contains(Tile.GetMyRightNeighborBasedOnMyTopRotation.CurrentTileSide?.Tile))
                            {
                                return planet;
                            }

                            if (planet.Tiles.Count == 1)
                            {
                                return planet;
                            }
                            break;
                    }
                }
            }

            // A nebula area is returned only when exactly one closed nebula area contains this
            // tile; zero or several give null.
            var nebulaAreas = Board.ClosedArea.NebulaAreas.Where(x => x.Tiles.Contains(Tile)).ToList();

            if (nebulaAreas.Count() == 1)
            {
                return nebulaAreas[0];
            }
            return null;

        }
    }
}
