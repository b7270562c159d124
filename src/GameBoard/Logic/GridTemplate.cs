/*
 * Serializable pair of a position and a rotation vector.
 */
using UnityEngine;

namespace GameBoard.Logic
{
    [System.Serializable]
    public class GridTemplate
    {
        public Vector3 Position;
        public Vector3 Rotation;
    }
}
