/*
 * Flat serializable record of one move, holding fields for every move kind; only those written for
 * its MoveType carry meaning, and enums are stored as names.
 */
using System;

using UnityEngine;

namespace GameBoard.Logic.LoadAndSave 
{
    [System.Serializable]
    public class SaveMoveDataTemplate
    {
        public int PlayerId;
        public string TileKey = string.Empty;

        public float CellPositionX;
        public float CellPositionY;

        public string TileTopRotation = string.Empty;
        public string MoveType = string.Empty;
        public string MessageType = string.Empty;
        public string TileSlotType = string.Empty;
        public string AreaType = string.Empty;

        public int EmissaryInternalId;
        public bool IsTeleport;
        public bool UpgradeFromTradeOutpost;
        public int ResearchScore;
        public int MineralsCount;
        public int AreaInternalId;
        public int Score;
        public bool IsExmiterAction;
    }
}
