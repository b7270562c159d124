namespace GameBoard.Logic
{
    using System.Collections.Generic;
    using Decks.Tile;

    /// <summary>
    /// The two face-down piles the players draw from. The next tile of a pile is its first tile
    /// not on the board; the stack views skip a tile already opened in the preview.
    /// </summary>
    public class TileStack
    {
        public TileStack()
        {
            First = new List<Tile>();
            Secound = new List<Tile>();
        }

        public List<Tile> First { get; private set; }

        public List<Tile> Secound { get; private set; }

        public int FirstStackAvailableCount
        {
            get { return First.FindAll(i => !i.IsOnBoard).Count; }
        }

        public int SecoundStackAvailableCount
        {
            get { return Secound.FindAll(i => !i.IsOnBoard).Count; }
        }

        /// <summary>
        /// The next tile of the first pile, or null when it is empty. With includeInPreview a
        /// tile opened in the preview counts as next too.
        /// </summary>
        public Tile GetNextFromFirstStack(bool includeInPreview = false)
        {
            return GetNext(First, includeInPreview);
        }

        public Tile GetNextFromSecoundStack(bool includeInPreview = false)
        {
            return GetNext(Secound, includeInPreview);
        }

        /// <summary>
        /// Tells the stack views that a tile left a pile.
        /// </summary>
        public void RefreshStack()
        {
            foreach (var view in UnityEngine.Object.FindObjectsOfType<StackPreviewView>())
            {
                view.RefreshStack();
            }
        }

        private static Tile GetNext(List<Tile> pile, bool includeInPreview)
        {
            return pile.Find(i => !i.IsOnBoard && (includeInPreview || !i.IsInPreview));
        }
    }
}
