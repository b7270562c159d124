/*
 * Represents one board cell at an integer grid position that can hold a tile side, and finds its
 * top, left and right neighbour cells by offsetting that position and looking it up in
 * Board.CellPositions. IsRotated flips every offset, so a rotated cell's top is below it and its
 * left and right are swapped.
 */
using GameBoard.Logic.Decks.Tile;
using UnityEngine;

namespace GameBoard.Logic
{
    public class GridCell
    {
        public Vector2 SlotPosition { get; protected set; }
        /// <summary>
        /// Occupied exactly when a tile side has been put in the cell.
        /// </summary>
        public bool IsInUse
        {
            get
            {
                return !(CurrentTileSide == null);
            }
        }
        public void Put(TileSide tileSide)
        {
            CurrentTileSide = tileSide;
        }

        public void Setup(int positionX, int positionY)
        {
            SlotPosition = new Vector2(positionX, positionY);
           
        }

        /// <summary>
        /// Empties the cell but keeps its position and rotation.
        /// </summary>
        public void ResetToDefault()
        {
            CurrentTileSide = null;

        }

        public TileSide CurrentTileSide;
        public bool IsRotated;

        /// <summary>
        /// Example: an unrotated cell at (2,3) looks up (2,4); a rotated one looks up (2,2).
        /// </summary>
        public GridCell TopNeighbor
        {
            get
            {
                Vector2 positionAbove = Vector2.zero;
                positionAbove.x = SlotPosition.x;
                positionAbove.y = SlotPosition.y;
                if (IsRotated == false)
                {
                    positionAbove.y += 1;
                }
                else
                {
                    positionAbove.y -= 1;
                }

                return Board.CellPositions[positionAbove];
            }
        }

        /// <summary>
        /// Unrotated the left neighbour is one column lower in x, rotated it is one column higher.
        /// </summary>
        public GridCell LeftNeighbor
        {
            get
            {
                Vector2 positionLeft = Vector2.zero;
                positionLeft.x = SlotPosition.x;
                positionLeft.y = SlotPosition.y;
                if (IsRotated == false)
                {
                    positionLeft.x -= 1;
                }
                else
                {
                    positionLeft.x += 1;
                }

                return Board.CellPositions[positionLeft];
            }
        }

        /// <summary>
        /// Mirror of LeftNeighbor: unrotated the right neighbour is at x+1, rotated at x-1.
        /// </summary>
        public GridCell RightNeighbor
        {
            get
            {
                Vector2 positionRight = Vector2.zero;
                positionRight.x = SlotPosition.x;
                positionRight.y = SlotPosition.y; 
                if (IsRotated == false)
                {
                    positionRight.x += 1;
                }
                else
                {
                    positionRight.x -= 1;
                }

                return Board.CellPositions[positionRight];
            }
        }
    }
}
