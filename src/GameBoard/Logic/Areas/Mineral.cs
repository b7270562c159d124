/*
 * Represents one mineral token tied to an area by id, with an owner id and a color that is random
 * for newly generated tokens. For nebula areas, Collect and ReturnMineral take the token out of,
 * or put it back into, the mineral list of the matching closed nebula area.
 */
using System;

namespace GameBoard.Logic.Areas
{
    public class Mineral
    {
        public int AreaInteralId;
        public AreaType AreaType;

        public int OwnerPlayerId;
        public MineralColor Color;
        public bool IsBig;

        public Mineral(int neublaId, bool isBig, AreaType type)
        {
            AreaInteralId = neublaId;
            IsBig = isBig;
            AreaType = type;
            GenerateColor();
        }

        public Mineral(int areaId, int ownerId, MineralColor color, bool isBig, AreaType type)
        {
            AreaInteralId = areaId;
            OwnerPlayerId = ownerId;
            Color = color;
            IsBig = isBig;
            AreaType = type;
        }

        /// <summary>
        /// An owner id of zero means the token is uncollected, and ReturnMineral resets the owner
        /// to zero.
        /// </summary>
        public bool IsCollected { get { return OwnerPlayerId != 0; } }

        private void GenerateColor()
        {
            var v = Enum.GetValues(typeof(MineralColor));
            // With int arguments Random.Range excludes the upper bound, so every drawn index is a
            // valid color.
            var randomIndex = UnityEngine.Random.Range(0, v.Length);
            Color = (MineralColor)v.GetValue(randomIndex);
        }

        public void Collect()
        {
            if (AreaType != AreaType.Nebula) return;

            var area = Board.ClosedArea.NebulaAreas.Find(i => i.InternalId == AreaInteralId);
            area.RemoveMineral(this);
        }

        public void ReturnMineral()
        {
            if (AreaType != AreaType.Nebula) return;

            var area = Board.ClosedArea.NebulaAreas.Find(i => i.InternalId == AreaInteralId);
            OwnerPlayerId = 0;
            area.AddMineral(this);
        }
    }
}
