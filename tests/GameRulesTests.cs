using System.Collections.Generic;
using GameBoard.Logic;
using GameBoard.Logic.Areas;
using GameBoard.Logic.Decks.Tile;
using SaveData;
using Tools;
using Xunit;

namespace Tests
{
    public class GameRulesTests
    {
        [Fact]
        public void StackDrawSkipsPlacedTilesAndOnlyTheViewsSkipAPreviewedOne()
        {
            var placed = new Tile();
            placed.UseTile(placed.Sides[0].Key, null);
            var previewed = new Tile { IsInPreview = true };
            var fresh = new Tile();
            var stack = new TileStack();
            stack.First.AddRange(new[] { placed, previewed, fresh });

            Assert.Same(fresh, stack.GetNextFromFirstStack());
            Assert.Same(previewed, stack.GetNextFromFirstStack(true));
            Assert.Equal(2, stack.FirstStackAvailableCount);
            Assert.Null(stack.GetNextFromSecoundStack());
        }

        [Fact]
        public void OpenConnectionsAreFoundByTheirSideAndEdge()
        {
            var side = new Tile().Sides[0];
            var open = new List<ConnectionPair> { new ConnectionPair { Side = side, EdgeType = EdgeType.LEFT } };

            Assert.Contains(new ConnectionPair { Side = side, EdgeType = EdgeType.LEFT }, open);
            Assert.DoesNotContain(new ConnectionPair { Side = side, EdgeType = EdgeType.TOP }, open);
            Assert.DoesNotContain(new ConnectionPair { Side = new Tile().Sides[0], EdgeType = EdgeType.LEFT }, open);
        }

        [Fact]
        public void TranslationGivesTheTextOrTheKeyWhenTheTableLacksIt()
        {
            Assert.Equal("Your turn", Translate.GetTranslate("YOURTURN"));
            Assert.Equal("NO_SUCH_KEY", Translate.GetTranslate("NO_SUCH_KEY"));
        }

        [Fact]
        public void StoredValuesComeBackAndAPlainValueReadsAsItIs()
        {
            var secret = DESEncryption.Encrypt("campaign finished", "ENCRYPTION_KEY_PLACEHOLDER");

            Assert.NotEqual("campaign finished", secret);
            Assert.Equal("campaign finished", DESEncryption.TryDecrypt(secret, "ENCRYPTION_KEY_PLACEHOLDER"));
            Assert.Equal("True", DESEncryption.TryDecrypt("True", "ENCRYPTION_KEY_PLACEHOLDER"));
            Assert.Equal("{\"Moves\":[]}", Zipper.UnzipStringToString(Zipper.ZipStringToString("{\"Moves\":[]}")));
        }
    }
}
