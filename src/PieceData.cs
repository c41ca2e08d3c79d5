/*
 * A value type that bundles x, y, xPos, yPos and rotation for one piece, and it is copied whole on
 * each assignment.
 */
namespace JigsawPuzzlesPro
{
    public struct PieceData
    {
        public int x, y, xPos, yPos, rotation;

        public PieceData(int x, int y, int xPos, int yPos, int rotation)
        {
            this.x = x;
            this.y = y;
            this.xPos = xPos;
            this.yPos = yPos;
            this.rotation = rotation;
        }
    }
}
