namespace JigsawPuzzlesPro
{
    /// <summary>
    /// One side shared by two pieces: a straight side holds its 2 corner points, a curved one 9 points and one handle
    /// length per point. horizontal tells a top/bottom side from a left/right one.
    /// </summary>
    public class PieceSide
    {
        public Point[] points;
        public float[] handles;
        public bool isLine;
        public bool horizontal;

        public PieceSide(Point[] points, bool horizontal)
        {
            this.points = points;
            this.horizontal = horizontal;
            this.isLine = true;
        }

        public PieceSide(Point[] points, float[] handles, bool horizontal)
        {
            this.points = points;
            this.handles = handles;
            this.horizontal = horizontal;
        }
    }
}
