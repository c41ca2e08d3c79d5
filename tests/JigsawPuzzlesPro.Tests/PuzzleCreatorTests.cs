using Android.Graphics;
using Xunit;

namespace JigsawPuzzlesPro.Tests
{
    public class PuzzleCreatorTests
    {
        const float Width = 400, Height = 300;
        const int Columns = 4, Rows = 3;

        static int Owners(Path[,] pieces, float x, float y)
        {
            int owners = 0;
            foreach (Path piece in pieces)
            {
                if (piece.Sk.Contains(x, y))
                {
                    owners++;
                }
            }
            return owners;
        }

        [Fact]
        public void PiecesCoverTheRectangleEdgeToEdgeOnce()
        {
            Path[,] pieces = PuzzleCreator.Instance.CreatePieces(Width, Height, Columns, Rows);
            int samples = 0, wrong = 0;
            for (float x = 0.7f; x < Width; x += 2.3f)
            {
                for (float y = 0.9f; y < Height; y += 2.3f)
                {
                    samples++;
                    if (Owners(pieces, x, y) != 1)
                    {
                        wrong++;
                    }
                }
                Assert.Equal(0, Owners(pieces, x, -0.5f));
                Assert.Equal(0, Owners(pieces, x, Height + 0.5f));
            }
            // Only points that fall on a curve itself may be counted twice or not at all.
            Assert.True(wrong < samples / 500, wrong + " of " + samples);
        }

        [Fact]
        public void NeighboursShareTheirSideTabIntoBlank()
        {
            Path[,] pieces = PuzzleCreator.Instance.CreatePieces(Width, Height, Columns, Rows);
            // Along the side between columns 0 and 1 of row 1, the tab of one piece crosses the nominal line x = 100;
            // each point past the line belongs to exactly one of the two pieces.
            int crossings = 0;
            for (float y = 110; y < 190; y += 2)
            {
                for (float x = 70; x < 130; x += 2)
                {
                    bool left = pieces[0, 1].Sk.Contains(x, y), right = pieces[1, 1].Sk.Contains(x, y);
                    if ((left && x > 106) || (right && x < 94))
                    {
                        crossings++;
                    }
                    Assert.False(left && right, "overlap at " + x + "," + y);
                }
            }
            Assert.True(crossings > 0);
        }
    }
}
