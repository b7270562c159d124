/*
 * Models board regions (planetary, nebula and outer space) as graphs of per-tile AreaElements, and
 * decides who controls a region once it is closed. When a tile side is placed, AddElement tells
 * every existing area that holds the tile to drop its connections. It then builds new single-tile
 * areas for the side, each seeded with one element. Each element's unmatched edges go into
 * OpenConnections before AddConnections passes the tile to the subclass's
 * SetAreaElementConnections. An area is closed when OpenConnections is empty, and
 * CalculateWinnerInArea then counts emissaries per seat, fills AreaFightData, tells the Board and
 * posts OnAreaWasClosed, or with sendToBoard false runs as a preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extensions;
using GameBoard.Logic.Decks.Tile;
using Tools;
using Prime31.MessageKit;

namespace GameBoard.Logic.Areas
{
    /// <summary>
    /// Subclasses supply the emissary queries, scores, station counts and the linking, closing and
    /// loser-return behaviour; this base class holds the shared tile list, element graph and fight
    /// resolution.
    /// </summary>
    public abstract class Area<T> : IArea
    {
        /// <summary>
        /// Lists of T per tile side; this class only creates the dictionary empty and never reads
        /// it.
        /// </summary>
        internal Dictionary<TileSide, List<T>> InternalConnectors;
        /// <summary>
        /// Edges of the area's elements that can connect but have no neighbour yet, one entry per
        /// side and edge type. AddNewOpenConnections adds entries, UpdateOpenConnections removes
        /// matched pairs, and IsClosed is true once the list is empty.
        /// </summary>
        internal List<ConnectionPair> OpenConnections;
        //Elements składające się na obszar, w całości to spójny graf
        internal List<AreaElement> AreaElements;

        /// <summary>
        /// Every collection starts empty, so a freshly built area reports IsClosed as true until
        /// AddNewOpenConnections records its first open edge.
        /// </summary>
        protected Area(int internalId)
        {
            Tiles = new List<Tile>();
            InternalId = internalId;
            InternalConnectors = new Dictionary<TileSide, List<T>>();
            OpenConnections = new List<ConnectionPair>();
            AreaElements = new List<AreaElement>();
        }

        public List<Tile> Tiles { get; protected set; }

        /// <summary>
        /// One entry per emissary reported by the subclass, so a tile appears once for each
        /// emissary on it, and tiles without an emissary never appear.
        /// </summary>
        public List<Tile> TilesWithResources
        {
            get { return EmissaryOnArea.Select(i => i.CurrentTile).ToList(); }
        }

        public List<Tile> TilesWithEmissaryOnLevel1
        {
            get
            {
                // The level is read through the tile's current board side and its single emissary
                // slot, not from the emissary that produced the tile. Levels 2 and 3 below repeat
                // the same query with another level.
                return EmissaryOnArea.Select(i => i.CurrentTile).Where(x => x.CurrentSideOnBoard.EmissarySlot.Emissary.CurrentLevel == 1)
                .ToList();
            }
        }

        public List<Tile> TilesWithEmissaryOnLevel2
        {
            get
            {
                return EmissaryOnArea.Select(i => i.CurrentTile).Where(x => x.CurrentSideOnBoard.EmissarySlot.Emissary.CurrentLevel == 2)
                .ToList();
            }
        }

        public List<Tile> TilesWithEmissaryOnLevel3
        {
            get
            {
                return EmissaryOnArea.Select(i => i.CurrentTile).Where(x => x.CurrentSideOnBoard.EmissarySlot.Emissary.CurrentLevel == 3)
                .ToList();
            }
        }

        public bool EmissaryIsInArea(Emissary emissary)
        {
            // Compares by reference against the subclass's current emissary list.
            return EmissaryOnArea.Exists(i => i == emissary);
        }

        public AreaType AreaType { get; protected set; }

        /// <summary>
        /// Depends only on unmatched edges, so a single tile whose element has no connection flags
        /// counts as closed at once.
        /// </summary>
        public bool IsClosed { get { return OpenConnections.Count == 0; } }

        public int PlayerControlledId { get; protected set; }

        /// <summary>
        /// Assigned only by a preview run of CalculateWinnerInArea that finds exactly one winner,
        /// and it is never cleared in this class.
        /// </summary>
        public int PlayerControlledWithPreviewId { get; private set; }

        /// <summary>
        /// Holds a 1-based player id. ClosingPower subtracts 1 to turn it into the seat index used
        /// by FightPoints, and the zero-winner path passes it to the Board.
        /// </summary>
        public int PlayerClosedAreaId { get; protected set; }

        public AreaFightData FightData { get; protected set; }

        public int InternalId { get; set; }

        /// <summary>
        /// Set after a run of CalculateWinnerInArea that reports to the Board. Later calls then
        /// return at once, preview calls included.
        /// </summary>
        private bool IsCalculatedAfterClosed { get; set; }

        public abstract List<Emissary> EmissaryOnArea { get; }

        public abstract int ScoreValue { get; }

        public abstract int InfrastructureScoreValue { get; }

        public abstract int SpaceStationInAreaCount { get; }

        public abstract int ResearchStationInAreaCount { get; }

        public abstract int EmissaryInAreaCount { get; }

        /// <summary>
        /// Emissaries the closing player had in the area when it was closed, as the fight counted
        /// them.
        /// </summary>
        public int ClosingPower
        {
            get
            {
                int count;
                // Example: with PlayerClosedAreaId 3, seat 2 is looked up, so red's count from the
                // last fight is returned. The result is 0 when no fight has run, when no
                // emissaries were counted (FightPoints stays unfilled), or when PlayerClosedAreaId
                // is 0 and seat -1 has no entry.
                return FightData != null && FightData.FightPoints.TryGetValue(PlayerClosedAreaId - 1, out count) ? count : 0;
            }
        }

        /// <summary>
        /// Gives the same value as ClosedByNumberOfShips, since both return ClosingPower.
        /// </summary>
        public int ClosedByNumberOfEmissaries()
        {
            return ClosingPower;
        }

        public int ClosedByNumberOfShips()
        {
            return ClosingPower;
        }

        public bool Exist(Tile tile)
        {
            // Reference membership test on Tiles. An area can still hold the tile even when no
            // AreaElement points at it; ExistInConnection checks the elements instead.
            return Tiles.Exists(t => t == tile);
        }

        /// <summary>
        /// Entry point for a newly placed tile side. Each existing area of the three kinds that
        /// already lists the tile is told to drop its connections to it, then new single-tile areas
        /// are built for the side.
        /// </summary>
        public static void AddElement(TileSide tileSide)
        {
            // ToList takes a snapshot, so the loop does not enumerate the Board list itself while
            // RemoveConnections runs.
            var tmpListPlanetary = Board.AllPlanetaryAreas.Where(x => x.Tiles.Contains(tileSide.Tile)).ToList();
            foreach (var i in tmpListPlanetary)
            {
                i.RemoveConnections(tileSide.Tile);
            }
            var tmpListNebula = Board.AllNebulaAreas.Where(x => x.Tiles.Contains(tileSide.Tile)).ToList();
            foreach (var i in tmpListNebula)
            {
                i.RemoveConnections(tileSide.Tile);
            }
            var tmpListSpace = Board.AllSpaceAreas.Where(x => x.Tiles.Contains(tileSide.Tile)).ToList();
            foreach (var i in tmpListSpace)
            {
                i.RemoveConnections(tileSide.Tile);
            }
            
            // New areas are created only after all old areas have dropped the tile. They are
            // appended to the same Board lists, so the snapshots above never include them.
            CreateMiniAreasForTile(tileSide);
        }

        /// <summary>
        /// Tiles are appended without a duplicate check, and each one is linked by the subclass
        /// right after it is added. Within one call, a tile can therefore be linked against the
        /// tiles added before it.
        /// </summary>
        public void AddConnections(List<Tile> tiles)
        {
            for (var tileIndex = 0; tileIndex < tiles.Count; tileIndex++)
            {
                Tile createTile = tiles[tileIndex];
                Tiles.Add(createTile);
                SetAreaElementConnections(createTile);
            }
        }

        /// <summary>
        /// With sendToBoard true this settles the area: control is set, the Board is told, losers
        /// get their emissaries back and OnAreaWasClosed is posted. With false it recomputes
        /// FightData and PlayerControlledWithPreviewId but skips the Board and message for Nebula
        /// and Planetary areas.
        /// </summary>
        public void CalculateWinnerInArea(bool sendToBoard = true)
        {
            if (IsCalculatedAfterClosed)
                return;

            // Each run starts from fresh fight data, so a preview never leaves counts from an
            // earlier run.
            FightData = new AreaFightData();
            var emissaries = new List<EmissarySlot>();

            switch (AreaType)
            {
                case AreaType.Nebula:
                    // Nebula fights count only emissaries off planets and off trade outposts,
                    // taking one slot per tile's current side.
                    emissaries = Tiles.Select(i => i.CurrentSideOnBoard.EmissarySlot)
                        .Where(i => i.Emissary != null && !i.IsOnPlanet && !i.IsOnTradeOutpost).ToList();
                    break;
                case AreaType.Planetary:
                    emissaries = Tiles.Select(i => i.CurrentSideOnBoard.EmissarySlot)
                        .Where(i => i.Emissary != null && i.IsOnPlanet && !i.IsOnTradeOutpost).ToList();
                    // Planet emissaries count only if their planet slot is joined into this area.
                    // The ones that are not joined are first collected and then removed, because
                    // removing inside the indexed loop would shift later entries and skip some of
                    // them.
                    List<EmissarySlot> notLinkedEmissaries = new List<EmissarySlot>();
                    for (int i = 0; i < emissaries.Count; i++)
                    {
                        if (!emissaries[i].TileSide.IsPlanetSlotInAreaConnected(emissaries[i].TileSlot, this))
                        {
                            notLinkedEmissaries.Add(emissaries[i]);
                        }
                    }

                    for (int i = 0; i < notLinkedEmissaries.Count; i++)
                    {
                        emissaries.Remove(notLinkedEmissaries[i]);
                    }

                    break;
                case AreaType.OuterSpace:
                    // Outer space has no fight. The player whose turn it is gets a zero entry and
                    // takes control, even in preview mode. PlayerWinnersId stays unset and no
                    // loser action runs.
                    FightData.EmissariesCount.Add(Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId, 0);
                    PlayerControlledId = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId;
                    if (sendToBoard)
                    {
                        Board.PlayerCloseArea(Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId, this);
                        IsCalculatedAfterClosed = true;
                    }
                    if (sendToBoard)
                    {
                        MessageKit<Dictionary<List<int>, AreaType>>.post(MessageTypes.OnAreaWasClosed,
                            new Dictionary<List<int>, AreaType>
                            {
                                {
                                    new List<int> { Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId }, AreaType
                                }
                            });
                    }
                    // Returning here skips the counting below, so the posted list holds only the
                    // current player.
                    return;
                default:
                    // Any other area type is handed to the Board with PlayerClosedAreaId whether
                    // or not sendToBoard is set, and then goes through the counting with no
                    // emissaries.
                    PlayerControlledId = 0;
                    Board.PlayerCloseArea(PlayerClosedAreaId, this);
                    break;
            }

            foreach (var i in emissaries)
            {
                // Keys added here are player ids with value 0. The block below writes seats 0–3
                // through the indexer and overwrites ids 1–3 when they are present, and any entry
                // still at 0 is ignored by the winner loop.
                if (!FightData.EmissariesCount.ContainsKey(i.Emissary.Player.PlayerId))
                {
                    FightData.EmissariesCount.Add(i.Emissary.Player.PlayerId, 0);
                }
            }

            if (emissaries.Count > 0)
            {
                // Player ids 1–4 map to seats 0–3 in the order yellow, blue, red, green. Each
                // indexer write adds the seat if it is missing, so all four seats exist after this
                // block.
                var yellowEmissaryCount = emissaries.Count(i => i.Emissary.Player.PlayerId == 1);
                FightData.EmissariesCount[0] = yellowEmissaryCount;

                var blueEmissaryCount = emissaries.Count(i => i.Emissary.Player.PlayerId == 2);
                FightData.EmissariesCount[1] = blueEmissaryCount;

                var redEmissaryCount = emissaries.Count(i => i.Emissary.Player.PlayerId == 3);
                FightData.EmissariesCount[2] = redEmissaryCount;

                var greenEmissaryCount = emissaries.Count(i => i.Emissary.Player.PlayerId == 4);
                FightData.EmissariesCount[3] = greenEmissaryCount;

                // The fight view reads the same counts by seat and, for each player in the fight,
                // by player id.
                for (var seat = 0; seat < 4; seat++)
                {
                    // Example: yellow has 2 emissaries and red has 2, so the counts are [2,0,2,0].
                    // FightPoints copies them by seat, and Fight gets {1:2, 3:2}, keyed by player
                    // id for only the players who took part.
                    FightData.FightPoints[seat] = FightData.EmissariesCount[seat];
                }
                foreach (var playerId in emissaries.Select(i => i.Emissary.Player.PlayerId).Distinct())
                {
                    FightData.Fight[playerId] = FightData.FightPoints[playerId - 1];
                }
            }


            int maxNumber = 0;
            foreach (KeyValuePair<int, int> n in FightData.EmissariesCount)
            {
                if (n.Value < maxNumber)
                    continue;

                maxNumber = n.Value;
            }

            var listIds = new List<int>();
            // After sorting, the first entry holds the top count. The loop keeps every entry equal
            // to it, skips zero counts so an empty area has no winner, and adds 1 to turn the seat
            // key back into a player id.
            var tmpList = FightData.EmissariesCount.OrderByDescending(i => i.Value).ToList();

            foreach (var seatCount in tmpList)
            {
                if (seatCount.Value <= 0)
                    continue;

                if (seatCount.Value < tmpList[0].Value)
                    continue;

                // For the yellow/red tie above, listIds becomes the two ids 1 and 3.
                listIds.Add(seatCount.Key + 1);
            }

            FightData.PlayerWinnersId = listIds;

            if (sendToBoard)
            {
                // No winner hands the area to the Board under PlayerClosedAreaId. One winner takes
                // control. A tie leaves the area uncontrolled and passes the whole list to the
                // Board's list overload.
                switch (listIds.Count)
                {
                    case 0:
                        PlayerControlledId = 0;
                        Board.PlayerCloseArea(PlayerClosedAreaId, this);
                        break;
                    case 1:
                        PlayerControlledId = listIds[0];
                        Board.PlayerCloseArea(listIds[0], this);
                        break;
                    default:
                        if (listIds.Count > 1)
                        {
                            PlayerControlledId = 0;
                            Board.PlayerCloseArea(listIds, this);
                        }
                        break;
                }

                // PlayerWinId and the calculated flag are set before the loser action, so that
                // action sees the final winner and a repeat call returns early.
                FightData.PlayerWinId = PlayerControlledId;
                IsCalculatedAfterClosed = true;
                EmissariesReturnToLoosersAction();
            }
            else if (listIds.Count == 1)
            {
                // A preview tie or an empty area leaves the earlier preview id unchanged.
                PlayerControlledWithPreviewId = listIds[0];
            }
            if (sendToBoard)
            {
                // The posted key is the winner list, which can be empty when nobody had an
                // emissary in the area.
                MessageKit<Dictionary<List<int>, AreaType>>.post(MessageTypes.OnAreaWasClosed,
                    new Dictionary<List<int>, AreaType>
                    {
                        { listIds, AreaType }
                    });
            }
        }

        public abstract void RemoveConnections(Tile tile);

        public Area<T> ExistInConnection(Tile tile)
        {
            // Returns this area when one of its elements sits on the tile, otherwise null. This
            // allows a null check or a null-conditional chain at the call site.
            return AreaElements.Any(x => x.ActualTile == tile) ? this : null;
        }

        /// <summary>
        /// Requires an element on the tile, since First throws otherwise. Only the neighbours'
        /// back-links are cleared: a top neighbour is joined top to top, the left neighbour through
        /// its Right and the right neighbour through its Left. The element's own fields are left as
        /// they are.
        /// </summary>
        protected void RemoveElementConnections(Tile tile)
        {
            var myElement = AreaElements.First(x => x.ActualTile == tile);
            var myTop = myElement.Top;
            var myLeft = myElement.Left;
            var myRight = myElement.Right;
            if (myTop != null)
                myTop.Top = null;
            if (myLeft != null)
                myLeft.Right = null;
            if (myRight != null)
                myRight.Left = null;
        }

        protected abstract void SetAreaElementConnections(Tile tile);

        public abstract void CheckIsClosed();

        protected abstract void ActionAfterCloseArea();

        protected abstract void EmissariesReturnToLoosersAction();

        /// <summary>
        /// Records only edges the element can connect on but has no neighbour for, tagged with the
        /// tile's current board side. An element linked on all its flagged edges adds nothing.
        /// </summary>
        protected void AddNewOpenConnections(AreaElement element)
        {
            if (element.ConnectionTop && element.Top == null)
            {
                var newConnection = new ConnectionPair();
                newConnection.EdgeType = EdgeType.TOP;
                newConnection.Side = element.ActualTile.CurrentSideOnBoard;
                OpenConnections.AddDistinct(newConnection);
            }
            if (element.ConnectionLeft && element.Left == null)
                OpenConnections.AddDistinct(new ConnectionPair()
                {
                    EdgeType = EdgeType.LEFT,
                    Side = element.ActualTile.CurrentSideOnBoard
                });
            if (element.ConnectionRight && element.Right == null)
                OpenConnections.AddDistinct(new ConnectionPair()
                {
                    EdgeType = EdgeType.RIGHT,
                    Side = element.ActualTile.CurrentSideOnBoard
                });
        }

        /// <summary>
        /// Requires an element on the tile. Each existing link closes two open edges, one on each
        /// tile. A top link pairs TOP with TOP, and the element's LEFT pairs with the left
        /// neighbour's RIGHT. Example: with only a right neighbour, that neighbour's LEFT entry and
        /// this tile's RIGHT entry are removed. The links must already be set when this runs.
        /// </summary>
        protected void UpdateOpenConnections(Tile tile)
        {
            var element = AreaElements.First(x => x.ActualTile == tile);
            var topNeighbour = element.Top;
            var leftNeighbour = element.Left;
            var rightNeighbour = element.Right;
            if (topNeighbour != null)
            {
                OpenConnections.RemoveAll(
                    x => x.Side == topNeighbour.ActualTile.CurrentSideOnBoard && x.EdgeType == EdgeType.TOP);
                OpenConnections.RemoveAll(
                    t => t.Side == element.ActualTile.CurrentSideOnBoard && t.EdgeType == EdgeType.TOP);
            }

            if (leftNeighbour != null)
            {
                OpenConnections.RemoveAll(
                    x => x.Side == leftNeighbour.ActualTile.CurrentSideOnBoard && x.EdgeType == EdgeType.RIGHT);
                OpenConnections.RemoveAll(
                    t => t.Side == element.ActualTile.CurrentSideOnBoard && t.EdgeType == EdgeType.LEFT);
            }

            if (rightNeighbour != null)
            {
                OpenConnections.RemoveAll(
                    x => x.Side == rightNeighbour.ActualTile.CurrentSideOnBoard && x.EdgeType == EdgeType.LEFT);
                OpenConnections.RemoveAll(
                    t => t.Side == element.ActualTile.CurrentSideOnBoard && t.EdgeType == EdgeType.RIGHT);
            }
        }

        public abstract void RefreshControlled();

        /// <summary>
        /// Order is planetary, then nebula, then space. Each step appends its new areas to the
        /// matching Board list.
        /// </summary>
        protected static void CreateMiniAreasForTile(TileSide tileSide)
        {
            CreateAreaElementsForPlanetarySystems(tileSide);
            CreateAreaElementsForNebula(tileSide);
            CreateAreaElementsForSpace(tileSide);
        }

        /// <summary>
        /// The branches are tried in order, so the first match decides the split. A side with three
        /// nebula connections and at most one gas element matches none of them and gets no space
        /// area.
        /// </summary>
        private static void CreateAreaElementsForSpace(TileSide tileSide)
        {
            // Two nebula connections leave one space region, whose edges come from the nebula
            // divide.
            if (tileSide.NebulaConnectionsCount == 2)
            {
                var emptySpaceArea = new EmptySpaceArea(0);
                var myAreaElement = new AreaElement
                {
                    ElementType = AreaElementType.Terminal,
                    ActualTile = tileSide.Tile,
                };
                myAreaElement.SetElementsSpaceConnectionsFieldsByNebulaDivide();
                // The element and its open edges are in place, and the area is listed on the
                // Board, before AddConnections runs the subclass linking for the tile.
                emptySpaceArea.AreaElements.Add(myAreaElement);
                emptySpaceArea.AddNewOpenConnections(myAreaElement);
                Board.AllSpaceAreas.Add(emptySpaceArea);
                emptySpaceArea.AddConnections(new List<Tile> { tileSide.Tile });
            }
            else if (tileSide.GasElementsCount > 1)
            {
                // With several gas elements, the edge split depends on the nebula count. No nebula
                // gives one area per edge, one central nebula gives two areas, and sides with two
                // or three nebulae are logged and get no space area.
                switch (tileSide.NebulaConnectionsCount)
                {
                    case 0:
                        // The constructor arguments 0, 1 and 2 give the areas made for the same
                        // tile different InternalId values.
                        var newSpaceArea0 = new EmptySpaceArea(0);
                        var newSpaceArea1 = new EmptySpaceArea(1);
                        var newSpaceArea2 = new EmptySpaceArea(2);
                        var myAreaElement0 = new AreaElement
                        {
                            ElementType = AreaElementType.Terminal,
                            ActualTile = tileSide.Tile,
                        };
                        var myAreaElement1 = new AreaElement
                        {
                            ElementType = AreaElementType.Terminal,
                            ActualTile = tileSide.Tile,
                        };
                        var myAreaElement2 = new AreaElement
                        {
                            ElementType = AreaElementType.Terminal,
                            ActualTile = tileSide.Tile,
                        };
                        myAreaElement0.ConnectionTop = true;
                        myAreaElement1.ConnectionLeft = true;
                        myAreaElement2.ConnectionRight = true;
                        newSpaceArea0.AreaElements.Add(myAreaElement0);
                        newSpaceArea1.AreaElements.Add(myAreaElement1);
                        newSpaceArea2.AreaElements.Add(myAreaElement2);
                        newSpaceArea0.AddNewOpenConnections(myAreaElement0);
                        newSpaceArea1.AddNewOpenConnections(myAreaElement1);
                        newSpaceArea2.AddNewOpenConnections(myAreaElement2);
                        Board.AllSpaceAreas.Add(newSpaceArea0);
                        Board.AllSpaceAreas.Add(newSpaceArea1);
                        Board.AllSpaceAreas.Add(newSpaceArea2);
                        newSpaceArea0.AddConnections(new List<Tile> { tileSide.Tile });
                        newSpaceArea1.AddConnections(new List<Tile> { tileSide.Tile });
                        newSpaceArea2.AddConnections(new List<Tile> { tileSide.Tile });
                        break;
                    case 1:
                        CreateTwoSpaceAreasForTileWithCentralDivide(tileSide.Tile);
                        break;
                    case 2:
                        GoTrianLog.LogError("Próba użycia klocka z dwoma/trzema gazami i dwoma nebulami - tego nie obsługujemy");
                        break;
                    case 3:
                        GoTrianLog.LogError("Próba użycia klocka z dwoma/trzema gazami i trzema nebulami - tego nie obsługujemy");
                        break;
                }
            }
            else if (tileSide.NebulaConnectionsCount == 1 && tileSide.NebulaCentral)
            {
                CreateTwoSpaceAreasForTileWithCentralDivide(tileSide.Tile);
            }
            else if (tileSide.NebulaConnectionsCount == 0 && tileSide.GasElementsCount == 1)
            {
                CreateTwoSpaceAreasForTile(tileSide.Tile);
            }
            else if (tileSide.NebulaConnectionsCount <= 1)
            {
                var emptySpaceArea0 = new EmptySpaceArea(0);
                var myAreaElement0 = new AreaElement
                {
                    ElementType = tileSide.NebulaConnectionsCount == 0 ? AreaElementType.Singleton : AreaElementType.Extension,
                    ActualTile = tileSide.Tile,
                };
                myAreaElement0.SetElementsSpaceConnectionsFieldsByNebulaDivide();
                emptySpaceArea0.AreaElements.Add(myAreaElement0);
                emptySpaceArea0.AddNewOpenConnections(myAreaElement0);
                Board.AllSpaceAreas.Add(emptySpaceArea0);
                emptySpaceArea0.AddConnections(new List<Tile> { tileSide.Tile });
            }
        }

        /// <summary>
        /// Splits the edges found by a scratch element between two areas. Top goes to area 0. Left
        /// goes to area 1 if area 0 took top, otherwise to area 0. Right goes to area 1 only when
        /// area 1 has no left. Example: top+right gives area 0 top and area 1 right; left+right
        /// gives area 0 left and area 1 right.
        /// </summary>
        private static void CreateTwoSpaceAreasForTileWithCentralDivide(Tile tile)
        {
            var emptySpaceArea0 = new EmptySpaceArea(0);
            var emptySpaceArea1 = new EmptySpaceArea(1);
            var myAreaElement0 = new AreaElement()
            {
                ElementType = AreaElementType.Terminal,
                ActualTile = tile,
            };
            var myAreaElement1 = new AreaElement()
            {
                ElementType = AreaElementType.Terminal,
                ActualTile = tile,
            };
            // Used only to read the nebula-divide edges, and never added to an area.
            var tempElement = new AreaElement()
            {
                ElementType = AreaElementType.Terminal,
                ActualTile = tile,
            };
            tempElement.SetElementsSpaceConnectionsFieldsByNebulaDivide();
            myAreaElement0.ConnectionTop = tempElement.ConnectionTop;
            if (myAreaElement0.ConnectionTop)
            {
                myAreaElement1.ConnectionLeft = tempElement.ConnectionLeft;
            }
            else
            {
                myAreaElement0.ConnectionLeft = tempElement.ConnectionLeft;
            }
            if (!myAreaElement1.ConnectionLeft)
            {
                myAreaElement1.ConnectionRight = tempElement.ConnectionRight;
            }

            emptySpaceArea0.AreaElements.Add(myAreaElement0);
            emptySpaceArea1.AreaElements.Add(myAreaElement1);
            emptySpaceArea0.AddNewOpenConnections(myAreaElement0);
            emptySpaceArea1.AddNewOpenConnections(myAreaElement1);
            Board.AllSpaceAreas.Add(emptySpaceArea0);
            Board.AllSpaceAreas.Add(emptySpaceArea1);
            emptySpaceArea0.AddConnections(new List<Tile> { tile });
            emptySpaceArea1.AddConnections(new List<Tile> { tile });
        }

        /// <summary>
        /// The two halves of a gas-split side differ in element type and in which half the
        /// gas-divide setter is asked for: false for the Extension, true for the Terminal.
        /// </summary>
        private static void CreateTwoSpaceAreasForTile(Tile tile)
        {
            var emptySpaceArea0 = new EmptySpaceArea(0);
            var emptySpaceArea1 = new EmptySpaceArea(1);
            var myAreaElement0 = new AreaElement()
            {
                ElementType = AreaElementType.Extension,
                ActualTile = tile,
            };
            var myAreaElement1 = new AreaElement()
            {
                ElementType = AreaElementType.Terminal,
                ActualTile = tile,
            };
            myAreaElement0.SetElementsSpaceConnectionsFieldsByGasDivide(false);
            myAreaElement1.SetElementsSpaceConnectionsFieldsByGasDivide(true);
            emptySpaceArea0.AreaElements.Add(myAreaElement0);
            emptySpaceArea1.AreaElements.Add(myAreaElement1);
            emptySpaceArea0.AddNewOpenConnections(myAreaElement0);
            emptySpaceArea1.AddNewOpenConnections(myAreaElement1);
            Board.AllSpaceAreas.Add(emptySpaceArea0);
            Board.AllSpaceAreas.Add(emptySpaceArea1);
            emptySpaceArea0.AddConnections(new List<Tile> { tile });
            emptySpaceArea1.AddConnections(new List<Tile> { tile });
        }

        private static void CreateAreaElementsForNebula(TileSide tileSide)
        {
            // With no nebula connection, the area built here is dropped at the return and never
            // reaches the Board.
            var nebulaArea = new NebulaArea(0);
            var myAreaElement = new AreaElement();
            // The element type follows the connection count: 1 is Terminal, 2 is Extension and 3
            // is Fork. Any other count leaves the type and tile unset.
            switch (tileSide.NebulaConnectionsCount)
            {
                case 0:
                    return;
                case 1:
                    myAreaElement.ElementType = AreaElementType.Terminal;
                    myAreaElement.ActualTile = tileSide.Tile;
                    break;
                case 2:
                    myAreaElement.ElementType = AreaElementType.Extension;
                    myAreaElement.ActualTile = tileSide.Tile;
                    break;
                case 3:
                    myAreaElement.ElementType = AreaElementType.Fork;
                    myAreaElement.ActualTile = tileSide.Tile;
                    break;
            }
            myAreaElement.SetElementsNebulaConnectionsFields();
            nebulaArea.AreaElements.Add(myAreaElement);
            nebulaArea.AddNewOpenConnections(myAreaElement);
            Board.AllNebulaAreas.Add(nebulaArea);
            nebulaArea.AddConnections(new List<Tile> { tileSide.Tile });
        }

        private static void CreateAreaElementsForPlanetarySystems(TileSide tileSide)
        {
            // Counts other than 1, 2 or 3 create no planetary area.
            switch (tileSide.PlanetaryConnectionCount)
            {
                case 1:
                    var planetaryArea = new PlanetaryArea(0);
                    var myAreaElement = new AreaElement
                    {
                        ElementType = AreaElementType.Terminal,
                        ActualTile = tileSide.Tile,
                    };
                    myAreaElement.SetElementsPlanetaryConnectionFields();
                    planetaryArea.AreaElements.Add(myAreaElement);
                    planetaryArea.AddNewOpenConnections(myAreaElement);
                    Board.AllPlanetaryAreas.Add(planetaryArea);
                    planetaryArea.AddConnections(new List<Tile> { tileSide.Tile });
                    break;
                case 2:
                    //Jeżeli na płytce jest jedna planeta z dwoma połączeniami planetarnymi
                    if (tileSide.PlanetsCount < 2)
                    {
                        var newPlanetaryArea = new PlanetaryArea(0);
                        var myAreaElement0 = new AreaElement
                        {
                            ElementType = AreaElementType.Extension,
                            ActualTile = tileSide.Tile,
                        };
                        myAreaElement0.SetElementsPlanetaryConnectionFields();
                        newPlanetaryArea.AreaElements.Add(myAreaElement0);
                        newPlanetaryArea.AddNewOpenConnections(myAreaElement0);
                        Board.AllPlanetaryAreas.Add(newPlanetaryArea);
                        newPlanetaryArea.AddConnections(new List<Tile> { tileSide.Tile });
                        break;
                    }
                    {
                    var newPlanetaryArea0 = new PlanetaryArea(0);
                    var newPlanetaryArea1 = new PlanetaryArea(1);
                    var myElement0 = new AreaElement
                    {
                        ElementType = AreaElementType.Terminal,
                        ActualTile = tileSide.Tile,
                    };
                    var myElement1 = new AreaElement
                    {
                        ElementType = AreaElementType.Terminal,
                        ActualTile = tileSide.Tile,
                    };
                    var myElement2 = new AreaElement
                    {
                        ElementType = AreaElementType.Terminal,
                        ActualTile = tileSide.Tile,
                    };
                    // The scratch element supplies the two edges. The first found (top, else left)
                    // goes to area 0 and the second (left after top, else right) to area 1.
                    // Example: top+left gives area 0 top and area 1 left; left+right gives area 0
                    // left and area 1 right.
                    myElement2.SetElementsPlanetaryConnectionFields();
                    var cnt = 0;
                    if (myElement2.ConnectionTop)
                    {
                        cnt++;
                        myElement0.ConnectionTop = true;
                    }
                    if (myElement2.ConnectionLeft)
                    {
                        if (cnt == 0)
                        {
                            myElement0.ConnectionLeft = true;
                        }
                        else
                        {
                            myElement1.ConnectionLeft = true;
                        }
                    }
                    if (myElement2.ConnectionRight)
                    {
                        myElement1.ConnectionRight = true;
                    }
                    newPlanetaryArea0.AreaElements.Add(myElement0);
                    newPlanetaryArea1.AreaElements.Add(myElement1);
                    newPlanetaryArea0.AddNewOpenConnections(myElement0);
                    newPlanetaryArea1.AddNewOpenConnections(myElement1);
                    Board.AllPlanetaryAreas.Add(newPlanetaryArea0);
                    Board.AllPlanetaryAreas.Add(newPlanetaryArea1);
                    newPlanetaryArea0.AddConnections(new List<Tile> { tileSide.Tile });
                    newPlanetaryArea1.AddConnections(new List<Tile> { tileSide.Tile });
                    }
                    break;
                case 3:
                    // Three planets split the side into three one-edge areas, and a single planet
                    // gives a Terminal part and an Extension part. Any other planet count joins
                    // all three edges into one Fork element.
                    if (tileSide.PlanetsCount == 3)
                    {
                        var newPlanetaryArea0 = new PlanetaryArea(0);
                        var newPlanetaryArea1 = new PlanetaryArea(1);
                        var newPlanetaryArea2 = new PlanetaryArea(2);
                        var myElement0 = new AreaElement
                        {
                            ElementType = AreaElementType.Terminal,
                            ActualTile = tileSide.Tile,
                        };
                        var myElement1 = new AreaElement
                        {
                            ElementType = AreaElementType.Terminal,
                            ActualTile = tileSide.Tile,
                        };
                        var myElement2 = new AreaElement
                        {
                            ElementType = AreaElementType.Terminal,
                            ActualTile = tileSide.Tile,
                        };
                        myElement0.ConnectionTop = true;
                        myElement1.ConnectionLeft = true;
                        myElement2.ConnectionRight = true;
                        newPlanetaryArea0.AreaElements.Add(myElement0);
                        newPlanetaryArea1.AreaElements.Add(myElement1);
                        newPlanetaryArea2.AreaElements.Add(myElement2);
                        newPlanetaryArea0.AddNewOpenConnections(myElement0);
                        newPlanetaryArea1.AddNewOpenConnections(myElement1);
                        newPlanetaryArea2.AddNewOpenConnections(myElement2);
                        Board.AllPlanetaryAreas.Add(newPlanetaryArea0);
                        Board.AllPlanetaryAreas.Add(newPlanetaryArea1);
                        Board.AllPlanetaryAreas.Add(newPlanetaryArea2);
                        newPlanetaryArea0.AddConnections(new List<Tile> { tileSide.Tile });
                        newPlanetaryArea1.AddConnections(new List<Tile> { tileSide.Tile });
                        newPlanetaryArea2.AddConnections(new List<Tile> { tileSide.Tile });
                    }
                    else if (tileSide.PlanetsCount == 1)
                    {
                        var newPlanetaryArea0 = new PlanetaryArea(0);
                        var newPlanetaryArea1 = new PlanetaryArea(1);
                        var myElement0 = new AreaElement
                        {
                            ElementType = AreaElementType.Terminal,
                            ActualTile = tileSide.Tile,
                        };
                        var myElement1 = new AreaElement
                        {
                            ElementType = AreaElementType.Extension,
                            ActualTile = tileSide.Tile,
                        };
                        myElement0.SetElementsPlanetaryConnectionFieldsForPlanetWithExtension(true);
                        myElement1.SetElementsPlanetaryConnectionFieldsForPlanetWithExtension(false);
                        newPlanetaryArea0.AreaElements.Add(myElement0);
                        newPlanetaryArea1.AreaElements.Add(myElement1);
                        newPlanetaryArea0.AddNewOpenConnections(myElement0);
                        newPlanetaryArea1.AddNewOpenConnections(myElement1);
                        Board.AllPlanetaryAreas.Add(newPlanetaryArea0);
                        Board.AllPlanetaryAreas.Add(newPlanetaryArea1);
                        newPlanetaryArea0.AddConnections(new List<Tile> { tileSide.Tile });
                        newPlanetaryArea1.AddConnections(new List<Tile> { tileSide.Tile });
                    }
                    else
                    {
                        var newPlanetaryArea0 = new PlanetaryArea(0);
                        var myElement0 = new AreaElement
                        {
                            ElementType = AreaElementType.Fork,
                            ActualTile = tileSide.Tile,
                            ConnectionLeft = true,
                            ConnectionRight = true,
                            ConnectionTop = true,
                        };
                        newPlanetaryArea0.AreaElements.Add(myElement0);
                        newPlanetaryArea0.AddNewOpenConnections(myElement0);
                        Board.AllPlanetaryAreas.Add(newPlanetaryArea0);
                        newPlanetaryArea0.AddConnections(new List<Tile> { tileSide.Tile });
                    }
                    break;
            }
        }
    }
}
