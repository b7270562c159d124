/*
 * Describes one game move in memory and, in most overloads, in a network form. Each constructor
 * fills the properties for one kind of move, then builds NetworkData from a dictionary keyed by
 * the field names SaveMoveDataTemplate uses, with MessageType set to "NewMove". The overload
 * taking a TileSide and an explicit MoveType is the only one that leaves NetworkData null. Value
 * types are mixed: PlayerId goes in as a string, MoveType and AreaType as names, and rotation,
 * slot type, numbers and flags as they are.
 */
using System.Collections.Generic;

using UnityEngine;

using Tools;

using GameBoard.Logic.Areas;
using GameBoard.Logic.Decks.Tile;

namespace GameBoard.Logic
{
    public class MoveData
    {
        public int PlayerId {
            get;
            protected set;
        }
        public Vector2 CellPosition {
            get;
            protected set;
        }
		public TileSide TileSide 
        {
			get;
			protected set;
		}
        public Tile Tile 
        {
            get;
            protected set;
        }
		/// <summary>
		/// TileTopRotation, MoveType and ResearchScore have public setters. Changing them later
		/// does not alter NetworkData, because its dictionary holds the values boxed at
		/// construction.
		/// </summary>
		public TileTopPosition TileTopRotation 
        {
			get;
			set;
		}
		public MoveType MoveType 
        {
			get;
			set;
		}
        public IArea ClosedArea 
        {
            get;
            protected set;
        }
        public EmptySpaceArea EmptySpaceArea 
        {
            get;
            protected set;
        }
        public NebulaArea CollectedNebula
        {
            get;
            protected set;
        }

        public Emissary Emissary 
        {
            get;
            protected set;
        }
        public TileSlotType TileSlotType 
        {
            get;
            protected set;
        }
        public int ResearchScore
        {
            get;
            set;
        }
        public int MineralsCount 
        {
            get;
            protected set;
        }
        public bool UpgradeFromTradeOutpost
        {
            get;
            protected set;
        }
        public SerializeMoveData NetworkData 
        { 
            get; 
            private set; 
        }
        public AreaType AreaType
        {
            get;
            private set;
        }
        public bool IsExmiterAction
        {
            get; 
            private set; 
        }

		/// <summary>
		/// The rotation is read from the tile here, so it reflects the tile's rotation at the
		/// moment the move is created.
		/// </summary>
		public MoveData (int playerId, Vector2 cellPosition, TileSide tileSide, MoveType moveType)
		{
			this.PlayerId = playerId;
			this.CellPosition = cellPosition;
			this.TileSide = tileSide;

            if(this.TileSide == null)
                GoTrianLog.Log("TileSide == null");

            if(this.TileSide.Tile == null)
                GoTrianLog.Log("TileSide.Tile == null");
            
            this.Tile = this.TileSide.Tile;
            this.TileTopRotation = this.Tile.TopRotation;
            this.MoveType = moveType;
		}

        /// <summary>
        /// Tile placement: MoveType is fixed to NewTileOnBoard. The cell X/Y and tile key written
        /// here are what ReadAndExecuteAllMoves uses to put the same tile side back.
        /// </summary>
        public MoveData(int playerId, Vector2 cellPosition, TileSide tileSide)
        {
            this.PlayerId = playerId;
            this.CellPosition = cellPosition;
            this.TileSide = tileSide;
            this.Tile = this.TileSide.Tile;
            this.TileTopRotation = this.Tile.TopRotation;
            this.MoveType = MoveType.NewTileOnBoard;

            this.NetworkData = new SerializeMoveData(new Dictionary<string, object>
            {
                {"PlayerId", playerId.ToString()},
                {"CellPositionX", cellPosition.x},
                {"CellPositionY", cellPosition.y},
                {"TileKey", tileSide.Key},
                {"TileTopRotation", this.TileTopRotation},
                {"MoveType", MoveType.ToString()},
                {"MessageType", "NewMove"}
            });
        }

        /// <summary>
        /// Emissary placement: isTeleport chooses Teleport over NewEmissaryOnBoard. The position
        /// comes from the tile's cell rather than a parameter, so the tile must already sit in a
        /// cell.
        /// </summary>
        public MoveData (int playerId, TileSide tileSide, Emissary emissary, TileSlotType tileSlotType, bool isTeleport = false)
        {
            this.PlayerId = playerId;
            this.TileSide = tileSide;
            this.Tile = this.TileSide.Tile;
            this.MoveType = isTeleport ? MoveType.Teleport : MoveType.NewEmissaryOnBoard;
            this.Emissary = emissary;
            this.TileSlotType = tileSlotType;
            this.CellPosition = tileSide.Tile.Cell.SlotPosition;
            
            this.NetworkData = new SerializeMoveData(new Dictionary<string, object>
            {
                {"PlayerId", playerId.ToString()},
                {"TileKey", tileSide.Key},
                {"MoveType", MoveType.ToString()},
                {"CellPositionX", tileSide.Tile.Cell.SlotPosition.x},
                {"CellPositionY", tileSide.Tile.Cell.SlotPosition.y},
                {"TileSlotType", tileSlotType},
                {"EmissaryInternalId", emissary.InternalId},
                {"IsTeleport", isTeleport},
                {"MessageType", "NewMove"}
            });
        }

        /// <summary>
        /// Upgrade: the caller passes the move type. The position is read from the emissary's
        /// current tile, so the emissary must already be on the board.
        /// </summary>
        public MoveData (int playerId, Emissary emissary, MoveType moveType, bool upgradeFromTradeOutpost = false)
        {
            this.PlayerId = playerId;
            this.Emissary = emissary;
            this.MoveType = moveType;
            this.CellPosition = Emissary.CurrentTile.Cell.SlotPosition;
            this.UpgradeFromTradeOutpost = upgradeFromTradeOutpost;

            this.NetworkData = new SerializeMoveData(new Dictionary<string, object>
            {
                {"PlayerId", playerId.ToString()},
                {"MoveType", MoveType.ToString()},
                {"CellPositionX", Emissary.CurrentTile.Cell.SlotPosition.x},
                {"CellPositionY", Emissary.CurrentTile.Cell.SlotPosition.y},
                {"EmissaryInternalId", emissary.InternalId},
                {"UpgradeFromTradeOutpost", upgradeFromTradeOutpost},
                {"MessageType", "NewMove"}
            });
        }
        
        /// <summary>
        /// Research carries only the player and score; no tile or position is set.
        /// </summary>
        public MoveData (int playerId, int researchScore)
        {
            this.PlayerId = playerId;
            this.ResearchScore = researchScore;
            this.MoveType = MoveType.Research;
            this.NetworkData = new SerializeMoveData(new Dictionary<string, object>
            {
                {"PlayerId", playerId.ToString()}, 
                {"MoveType", MoveType.ToString()}, 
                {"ResearchScore", ResearchScore}, 
                {"MessageType", "NewMove"}
            });
        }

        /// <summary>
        /// Mineral collection: the nebula is stored as both ClosedArea and CollectedNebula. Its
        /// InternalId is what a replay uses to find the area again.
        /// </summary>
        public MoveData(int playerId,NebulaArea nebulaArea,int mineralsCount)
        {
            this.PlayerId = playerId;
            this.ClosedArea = nebulaArea;
            this.CollectedNebula = nebulaArea;
            this.MineralsCount = mineralsCount;
            this.MoveType = MoveType.CollectMinerals;
            this.NetworkData = new SerializeMoveData(new Dictionary<string, object>
            {
                {"PlayerId", playerId.ToString()},
                {"MoveType", MoveType.ToString()},
                {"MineralsCount", mineralsCount},  
                {"AreaInternalId", nebulaArea.InternalId},
                {"MessageType", "NewMove"}
            });
        }

        /// <summary>
        /// Area closing: this overload never sets ResearchScore, so its "ResearchScore" entry is
        /// always 0. AreaType is written as its name, which replay compares with "Nebula".
        /// </summary>
        public MoveData(int playerId, IArea closedArea,AreaType type)
        {
            this.PlayerId = playerId;
            this.MoveType = MoveType.AreaCloseScore;
            this.ClosedArea = closedArea;   
            this.AreaType = type;
            this.NetworkData = new SerializeMoveData(new Dictionary<string, object>
            {
                {"PlayerId", playerId.ToString()},
                {"MoveType", MoveType.ToString()},
                {"ResearchScore", ResearchScore},
                {"AreaInternalId", closedArea.InternalId},
                {"MessageType", "NewMove"},
                {"AreaType",type.ToString()}
            });
        }

        /// <summary>
        /// Return of an emissary. A two-argument call (playerId, emissary) lands here because the
        /// upgrade overload also needs a MoveType. Tile and position are left unset.
        /// </summary>
        public MoveData(int playerId, Emissary emissary,bool isExmiterAction = false)
        {
            this.PlayerId = playerId;
            this.Emissary = emissary;
            this.MoveType = MoveType.ReturnEmissary;
            this.IsExmiterAction = isExmiterAction;
            this.NetworkData = new SerializeMoveData(new Dictionary<string, object>
            {
                {"PlayerId", playerId.ToString()},
                {"MoveType", MoveType.ToString()},
                {"EmissaryInternalId", Emissary.InternalId},
                {"IsExmiterAction", isExmiterAction},
                {"MessageType", "NewMove"}
            });
        }
	}
}
