namespace JigsawPuzzlesPro
{
    /// <summary>
    /// A point of a piece outline in image pixels, with the vector arithmetic PuzzleCreator uses.
    /// </summary>
    public struct Point
    {
        public float x, y;

        public Point(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Point operator +(Point a, Point b)
        {
            return new Point(a.x + b.x, a.y + b.y);
        }

        public static Point operator /(Point a, float d)
        {
            return new Point(a.x / d, a.y / d);
        }

        public static Point operator *(float f, Point a)
        {
            return new Point(f * a.x, f * a.y);
        }
    }
}
