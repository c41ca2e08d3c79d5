/*
 * Holds board state as four two-dimensional int arrays for x position, y position, group and
 * rotation. The constructor stores the caller's array references, so later changes to those arrays
 * show through.
 */
namespace JigsawPuzzlesPro
{
    public class GameData
    {
        public int[,] PieceXPos { get; set; }
        public int[,] PieceYPos { get; set; }
        public int[,] PieceGroup { get; set; }
        public int[,] PieceRotation { get; set; }

        public GameData(int[,] pieceXPos, int[,] pieceYPos, int[,] pieceGroup, int[,] pieceRotation)
        {
            PieceXPos = pieceXPos;
            PieceYPos = pieceYPos;
            PieceGroup = pieceGroup;
            PieceRotation = pieceRotation;
        }

        public GameData() { }
    }
}
