/*
 * Builds jigsaw piece outlines as Android Path objects for a grid of columns by rows over a width
 * by height area. CreatePoints lays out a grid of corners with small random shifts.
 * CreateHorizontalParts and CreateVerticalParts then turn each grid edge into a PieceSide: a
 * straight line on the outer border, or a nine-point tab shape with Bezier handle lengths inside.
 * GetPath joins four sides into one closed outline per piece. Neighbouring pieces reuse the same
 * PieceSide, so their outlines match exactly. Every random value comes from the one Random held by
 * the singleton.
 */
using Android.Graphics;
using System;

namespace JigsawPuzzlesPro
{
    public class PuzzleCreator
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        private static PuzzleCreator instance;

        /// <summary>
        /// Interior grid corners move by up to ±5% of the piece width or height from their regular
        /// positions; corners on the border never move.
        /// </summary>
        private const float MaxWidthChange = 0.05f; //5% change
        private const float MaxHeightChange = 0.05f; //5% change

        /// <summary>
        /// The A to D pairs give offsets of the seven inner tab points from the edge midpoint, as
        /// fractions of piece width, with x along the edge and y across it. A sits 19–21% to either
        /// side and dips 3.5–4.5% away from the knob. B is 5–7% along and 2–2.5% toward it. C is
        /// 14–16% along and 15–17% toward it. D is near the centre and 28–30% toward it.
        /// </summary>
        private const float MinAx = 0.19f; //19% horizontal change
        private const float MaxAx = 0.21f; //21% horizontal change
        private const float MinAy = 0.035f; //3.5% vertical change
        private const float MaxAy = 0.045f; //4.5% vertical change
        /// <summary>
        /// Each Handle pair sets the length of the Bezier control arm at the matching point, as a
        /// fraction of piece width.
        /// </summary>
        private const float MinAHandle = 0.075f; //7.5% handle change
        private const float MaxAHandle = 0.085f; //8.5% handle change
        private const float MinBx = 0.05f; //5% horizontal change
        private const float MaxBx = 0.07f; //7% horizontal change
        private const float MinBy = 0.02f; //2% vertical change
        private const float MaxBy = 0.025f; //2.5% vertical change
        private const float MinBHandle = 0.03f; //3% handle change
        private const float MaxBHandle = 0.04f; //4% handle change
        private const float MinCx = 0.14f; //14% horizontal change
        private const float MaxCx = 0.16f; //16% horizontal change
        private const float MinCy = 0.15f; //15% vertical change
        private const float MaxCy = 0.17f; //17% vertical change
        private const float MinCHandle = 0.09f; //9% handle change
        private const float MaxCHandle = 0.11f; //11% handle change
        /// <summary>
        /// D, the outermost tab point, shifts along the edge by up to ±2% with no minimum, so it
        /// can sit on either side of the midpoint.
        /// </summary>
        private const float MaxDx = 0.02f; //2% horizontal change
        private const float MinDy = 0.28f; //28% vertical change
        private const float MaxDy = 0.30f; //30% vertical change
        private const float MinDHandle = 0.05f; //5% handle change
        private const float MaxDHandle = 0.06f; //6% handle change

        /// <summary>
        /// Handle length at the two corner ends of a curved edge, points 0 and 8.
        /// </summary>
        private const float MinHandleX = 0.1f; //10% horizontal change
        private const float MaxHandleX = 0.14f; //14% horizontal change

        /// <summary>
        /// Shifts the whole tab away from the exact edge midpoint by up to ±5% of piece width on
        /// each axis.
        /// </summary>
        private const float MaxDevX = 0.05f; //5% horizontals change
        private const float MaxDevY = 0.05f; //5% vertical change

        /// <summary>
        /// Every shape value is drawn from this one generator, so each CreatePieces call gives a
        /// different cut.
        /// </summary>
        private Random rnd;

        private PuzzleCreator()
        {
            rnd = new Random();
        }

        public static PuzzleCreator Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PuzzleCreator();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns paths indexed [column, row]; the outer loop variable y runs over columns and x
        /// over rows. Piece (c, r) takes horizontal edge [c, r] as its top and [c, r+1] as its
        /// bottom. It takes vertical edge [c, r] as its left and [c+1, r] as its right.
        /// </summary>
        public Path[,] CreatePieces(float width, float height, int columns, int rows)
        {
            // Tab sizes on both horizontal and vertical edges scale with this one value; for
            // example, width 800 with 4 columns gives 200.
            var pWidth = width / columns;
            Path[,] result = new Path[columns, rows];
            // The corners must exist first, because both edge builders take their end points from
            // this grid.
            var points = CreatePoints(width, height, columns, rows);

            var horizontalParts = CreateHorizontalParts(points, pWidth, columns, rows);
            var verticalParts = CreateVerticalParts(points, pWidth, columns, rows);

            for (int y = 0; y < columns; y++)
            {
                for (int x = 0; x < rows; x++)
                {
                    result[y, x] = GetPath(horizontalParts[y, x], verticalParts[y + 1, x], horizontalParts[y, x + 1], verticalParts[y, x]);
                }
            }
            return result;
        }

        /// <summary>
        /// Traces the outline clockwise. The top runs from points[0] to its last point, and the
        /// right runs downward. Bottom and left are walked backwards, from their last point to
        /// points[0], so each side starts where the previous one ended.
        /// </summary>
        private Path GetPath(PieceSide top, PieceSide right, PieceSide bottom, PieceSide left)
        {

            Path path = new Path();
           
            // The top's first point is the piece's top-left grid corner, which is also where the
            // left side ends.
            path.MoveTo(top.points[0].x, top.points[0].y);

            // A straight side has only its two corners, so one LineTo reaches the end corner.
            if (top.isLine)
            {
                path.LineTo(top.points[1].x, top.points[1].y);
            }
            else
            {
                // Eight cubic segments pass through points 1 to 8. At each point the incoming
                // control is the point minus its handle and the outgoing control is the point plus
                // it, on the same axis, so the tangent does not break. On a top or bottom side,
                // handles at 0, 1, 4, 7 and 8 run along x and those at 2, 3, 5 and 6 run along y.
                path.CubicTo(
                    top.points[0].x + top.handles[0], top.points[0].y,
                    top.points[1].x - top.handles[1], top.points[1].y,
                    top.points[1].x, top.points[1].y);
                // The sign that GetHandles gives handles[2] and handles[3] decides whether this
                // arc heads toward +y or −y.
                path.CubicTo(
                    top.points[1].x + top.handles[1], top.points[1].y,
                    top.points[2].x, top.points[2].y - top.handles[2],
                    top.points[2].x, top.points[2].y);
                path.CubicTo(
                    top.points[2].x, top.points[2].y + top.handles[2],
                    top.points[3].x, top.points[3].y - top.handles[3],
                    top.points[3].x, top.points[3].y);
                path.CubicTo(
                    top.points[3].x, top.points[3].y + top.handles[3],
                    top.points[4].x - top.handles[4], top.points[4].y,
                    top.points[4].x, top.points[4].y);
                path.CubicTo(
                    top.points[4].x + top.handles[4], top.points[4].y,
                    top.points[5].x, top.points[5].y + top.handles[5],
                    top.points[5].x, top.points[5].y);
                path.CubicTo(
                    top.points[5].x, top.points[5].y - top.handles[5],
                    top.points[6].x, top.points[6].y + top.handles[6],
                    top.points[6].x, top.points[6].y);
                path.CubicTo(
                    top.points[6].x, top.points[6].y - top.handles[6],
                    top.points[7].x - top.handles[7], top.points[7].y,
                    top.points[7].x, top.points[7].y);
                path.CubicTo(
                    top.points[7].x + top.handles[7], top.points[7].y,
                    top.points[8].x - top.handles[8], top.points[8].y,
                    top.points[8].x, top.points[8].y);
            }


            // The right side's first point is the same grid corner as the top's last point,
            // points[c+1, r], so no MoveTo is needed.
            if (right.isLine)
            {
                path.LineTo(right.points[1].x, right.points[1].y);
            }
            else
            {

                // On vertical sides the axes swap: handles at 0, 1, 4, 7 and 8 run along y, and
                // those at 2, 3, 5 and 6 run along x.
                path.CubicTo(
                right.points[0].x, right.points[0].y + right.handles[0],
                right.points[1].x, right.points[1].y - right.handles[1],
                right.points[1].x, right.points[1].y);
                path.CubicTo(
                    right.points[1].x, right.points[1].y + right.handles[1],
                    right.points[2].x - right.handles[2], right.points[2].y,
                    right.points[2].x, right.points[2].y);
                path.CubicTo(
                    right.points[2].x + right.handles[2], right.points[2].y,
                    right.points[3].x - right.handles[3], right.points[3].y,
                    right.points[3].x, right.points[3].y);
                path.CubicTo(
                    right.points[3].x + right.handles[3], right.points[3].y,
                    right.points[4].x, right.points[4].y - right.handles[4],
                    right.points[4].x, right.points[4].y);
                path.CubicTo(
                    right.points[4].x, right.points[4].y + right.handles[4],
                    right.points[5].x + right.handles[5], right.points[5].y,
                    right.points[5].x, right.points[5].y);
                path.CubicTo(
                    right.points[5].x - right.handles[5], right.points[5].y,
                    right.points[6].x + right.handles[6], right.points[6].y,
                    right.points[6].x, right.points[6].y);
                path.CubicTo(
                    right.points[6].x - right.handles[6], right.points[6].y,
                    right.points[7].x, right.points[7].y - right.handles[7],
                    right.points[7].x, right.points[7].y);
                path.CubicTo(
                    right.points[7].x, right.points[7].y + right.handles[7],
                    right.points[8].x, right.points[8].y - right.handles[8],
                    right.points[8].x, right.points[8].y);
            }

            // The bottom is walked from points[8] back to points[0], so every handle sign is
            // mirrored against the top formulas; a straight bottom goes to points[0].
            if (bottom.isLine)
            {
                path.LineTo(bottom.points[0].x, bottom.points[0].y);
            }
            else
            {

                // For example, this segment leaves points[8] with control x − h8 and arrives at
                // points[7] through x + h7, the reverse of the top's last segment.
                path.CubicTo(
                    bottom.points[8].x - bottom.handles[8], bottom.points[8].y,
                    bottom.points[7].x + bottom.handles[7], bottom.points[7].y,
                    bottom.points[7].x, bottom.points[7].y);
                path.CubicTo(
                    bottom.points[7].x - bottom.handles[7], bottom.points[7].y,
                    bottom.points[6].x, bottom.points[6].y - bottom.handles[6],
                    bottom.points[6].x, bottom.points[6].y);
                path.CubicTo(
                    bottom.points[6].x, bottom.points[6].y + bottom.handles[6],
                    bottom.points[5].x, bottom.points[5].y - bottom.handles[5],
                    bottom.points[5].x, bottom.points[5].y);
                path.CubicTo(
                    bottom.points[5].x, bottom.points[5].y + bottom.handles[5],
                    bottom.points[4].x + bottom.handles[4], bottom.points[4].y,
                    bottom.points[4].x, bottom.points[4].y);
                path.CubicTo(
                    bottom.points[4].x - bottom.handles[4], bottom.points[4].y,
                    bottom.points[3].x, bottom.points[3].y + bottom.handles[3],
                    bottom.points[3].x, bottom.points[3].y);
                path.CubicTo(
                    bottom.points[3].x, bottom.points[3].y - bottom.handles[3],
                    bottom.points[2].x, bottom.points[2].y + bottom.handles[2],
                    bottom.points[2].x, bottom.points[2].y);
                path.CubicTo(
                    bottom.points[2].x, bottom.points[2].y - bottom.handles[2],
                    bottom.points[1].x + bottom.handles[1], bottom.points[1].y,
                    bottom.points[1].x, bottom.points[1].y);
                path.CubicTo(
                    bottom.points[1].x - bottom.handles[1], bottom.points[1].y,
                    bottom.points[0].x + bottom.handles[0], bottom.points[0].y,
                    bottom.points[0].x, bottom.points[0].y);
            }

            // The left side is walked backwards too, ending at left.points[0], which is the corner
            // where the top began.
            if (left.isLine)
            {
                path.LineTo(left.points[0].x, left.points[0].y);
            }
            else
            {

                path.CubicTo(
                    left.points[8].x, left.points[8].y - left.handles[8],
                    left.points[7].x, left.points[7].y + left.handles[7],
                    left.points[7].x, left.points[7].y);
                path.CubicTo(
                    left.points[7].x, left.points[7].y - left.handles[7],
                    left.points[6].x - left.handles[6], left.points[6].y,
                    left.points[6].x, left.points[6].y);
                path.CubicTo(
                    left.points[6].x + left.handles[6], left.points[6].y,
                    left.points[5].x - left.handles[5], left.points[5].y,
                    left.points[5].x, left.points[5].y);
                path.CubicTo(
                    left.points[5].x + left.handles[5], left.points[5].y,
                    left.points[4].x, left.points[4].y + left.handles[4],
                    left.points[4].x, left.points[4].y);
                path.CubicTo(
                    left.points[4].x, left.points[4].y - left.handles[4],
                    left.points[3].x + left.handles[3], left.points[3].y,
                    left.points[3].x, left.points[3].y);
                path.CubicTo(
                    left.points[3].x - left.handles[3], left.points[3].y,
                    left.points[2].x + left.handles[2], left.points[2].y,
                    left.points[2].x, left.points[2].y);
                path.CubicTo(
                    left.points[2].x - left.handles[2], left.points[2].y,
                    left.points[1].x, left.points[1].y + left.handles[1],
                    left.points[1].x, left.points[1].y);
                path.CubicTo(
                    left.points[1].x, left.points[1].y - left.handles[1],
                    left.points[0].x, left.points[0].y + left.handles[0],
                    left.points[0].x, left.points[0].y);
            }
           
            // No Close call is made; the last segment already ends on the starting corner.
            return path;
        }

        /// <summary>
        /// Index y is a horizontal line of corners, from 0 to rows, so there are rows + 1 edges per
        /// column.
        /// </summary>
        private PieceSide[,] CreateHorizontalParts(Point[,] points, float pWidth, int columns, int rows)
        {
            var result = new PieceSide[columns, rows + 1];

            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows + 1; y++)
                {
                    // The flip is drawn even for border edges, where GetHorizontalPoints ignores
                    // it.
                    var curveUp = RandomRange(0f, 1f) > 0.5f;
                    // The top and bottom lines of the puzzle stay straight and get no handles.
                    if (y == 0 || y == rows)
                    {
                        result[x, y] = new PieceSide(GetHorizontalPoints(pWidth, points[x, y], points[x + 1, y], true, curveUp), true);
                    }
                    else
                    {
                        // The same curveUp value feeds both the points and the handles, so the
                        // point offsets and the handle signs point the same way.
                        result[x, y] = new PieceSide(GetHorizontalPoints(pWidth, points[x, y], points[x + 1, y], false, curveUp), GetHandles(pWidth, curveUp), true);
                    }
                }
            }

            return result;
        }

        private PieceSide[,] CreateVerticalParts(Point[,] points, float pWidth, int columns, int rows)
        {
            var result = new PieceSide[columns + 1, rows];

            for (int x = 0; x < columns + 1; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    var curveUp = RandomRange(0f, 1f) > 0.5f;
                    if (x == 0 || x == columns)
                    {
                        result[x, y] = new PieceSide(GetVerticalPoints(pWidth, points[x, y], points[x, y + 1], true, curveUp), false);
                    }
                    else
                    {
                        // pWidth is passed as the pHeight parameter, so vertical tabs are also
                        // sized by piece width.
                        result[x, y] = new PieceSide(GetVerticalPoints(pWidth, points[x, y], points[x, y + 1], false, curveUp), GetHandles(pWidth, curveUp), false);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Returns nine handle lengths in the order corner, A, B, C, D, C, B, A, corner, matching
        /// the point order. When curveUp is false, only the across-edge handles 2, 3, 5 and 6 are
        /// negated, because the outline passes those points in the opposite direction once the knob
        /// flips sides. The along-edge handles keep their sign. For example, with pWidth 200 the
        /// tip handle is 10–12.
        /// </summary>
        private float[] GetHandles(float pWidth, bool curveUp)
        {
            if (curveUp)
            {
                return new float[]
                {
                    pWidth * RandomRange(MinHandleX, MaxHandleX),
                    pWidth * RandomRange(MinAHandle, MaxAHandle),
                    pWidth * RandomRange(MinBHandle, MaxBHandle),
                    pWidth * RandomRange(MinCHandle, MaxCHandle),
                    pWidth * RandomRange(MinDHandle, MaxDHandle),
                    pWidth * RandomRange(MinCHandle, MaxCHandle),
                    pWidth * RandomRange(MinBHandle, MaxBHandle),
                    pWidth * RandomRange(MinAHandle, MaxAHandle),
                    pWidth * RandomRange(MinHandleX, MaxHandleX)
                };
            }
            else
            {
                return new float[]
                {
                    pWidth * RandomRange(MinHandleX, MaxHandleX),
                    pWidth * RandomRange(MinAHandle, MaxAHandle),
                    -pWidth * RandomRange(MinBHandle, MaxBHandle),
                    -pWidth * RandomRange(MinCHandle, MaxCHandle),
                    pWidth * RandomRange(MinDHandle, MaxDHandle),
                    -pWidth * RandomRange(MinCHandle, MaxCHandle),
                    -pWidth * RandomRange(MinBHandle, MaxBHandle),
                    pWidth * RandomRange(MinAHandle, MaxAHandle),
                    pWidth * RandomRange(MinHandleX, MaxHandleX)
                };
            }
        }

        /// <summary>
        /// Returns two points for a straight edge and nine for a tab; GetPath relies on these exact
        /// counts.
        /// </summary>
        private Point[] GetHorizontalPoints(float pWidth, Point startPoint, Point endPoint, bool isLine, bool curveUp)
        {
            if (isLine)
            {
                return new Point[]
                {
                    startPoint,
                    endPoint,
                };

            }
            else
            {
                // For example, corners (0,200) and (200,205) with pWidth 200 give a midpoint of
                // (100,202.5), then each axis shifts by up to ±10.
                var mid = (startPoint + endPoint) / 2f + pWidth * new Point(RandomRange(-MaxDevX, MaxDevX), RandomRange(-MaxDevY, MaxDevY));
                // With curveUp true, B, C and D lie toward +y and A lies slightly toward −y; the
                // false branch mirrors every y offset. With pWidth 200, D lands 56–60 from the
                // midpoint, C lands 28–32 along and 30–34 across, and B lands 10–14 along.
                if (curveUp)
                {
                    return new Point[]
                    {
                        startPoint,
                        mid + new Point(-pWidth * RandomRange(MinAx, MaxAx), -pWidth * RandomRange(MinAy, MaxAy)),
                        mid + new Point(-pWidth * RandomRange(MinBx, MaxBx), pWidth * RandomRange(MinBy, MaxBy)),
                        mid + new Point(-pWidth * RandomRange(MinCx, MaxCx), pWidth * RandomRange(MinCy, MaxCy)),
                        mid + new Point(pWidth * RandomRange(-MaxDx, MaxDx), pWidth * RandomRange(MinDy, MaxDy)),
                        mid + new Point(pWidth * RandomRange(MinCx, MaxCx), pWidth * RandomRange(MinCy, MaxCy)),
                        mid + new Point(pWidth * RandomRange(MinBx, MaxBx), pWidth * RandomRange(MinBy, MaxBy)),
                        mid + new Point(pWidth * RandomRange(MinAx, MaxAx), -pWidth * RandomRange(MinAy, MaxAy)),
                        endPoint,
                    };
                }
                else
                {
                    return new Point[]
                   {
                        startPoint,
                        mid + new Point(-pWidth * RandomRange(MinAx, MaxAx), pWidth * RandomRange(MinAy, MaxAy)),
                        mid + new Point(-pWidth * RandomRange(MinBx, MaxBx), -pWidth * RandomRange(MinBy, MaxBy)),
                        mid + new Point(-pWidth * RandomRange(MinCx, MaxCx), -pWidth * RandomRange(MinCy, MaxCy)),
                        mid + new Point(pWidth * RandomRange(-MaxDx, MaxDx), -pWidth * RandomRange(MinDy, MaxDy)),
                        mid + new Point(pWidth * RandomRange(MinCx, MaxCx), -pWidth * RandomRange(MinCy, MaxCy)),
                        mid + new Point(pWidth * RandomRange(MinBx, MaxBx), -pWidth * RandomRange(MinBy, MaxBy)),
                        mid + new Point(pWidth * RandomRange(MinAx, MaxAx), pWidth * RandomRange(MinAy, MaxAy)),
                        endPoint,
                   };
                }
            }
        }

        /// <summary>
        /// Uses the same tab shape as GetHorizontalPoints rotated a quarter turn: each x and y
        /// fraction pair is swapped, so along-edge offsets go into y. With curveUp true the knob
        /// lies toward +x.
        /// </summary>
        private Point[] GetVerticalPoints(float pHeight, Point startPoint, Point endPoint, bool isLine, bool curveUp)
        {
            if (isLine)
            {
                return new Point[]
                {
                    startPoint,
                    endPoint
                };
            }
            else
            {
                // Jitter is the same as for horizontal edges, scaled by the passed piece size.
                var mid = (startPoint + endPoint) / 2f + pHeight * new Point(RandomRange(-MaxDevX, MaxDevX), RandomRange(-MaxDevY, MaxDevY));
                if (curveUp)
                {
                    return new Point[]
                    {
                        startPoint,
                        mid + new Point(-pHeight * RandomRange(MinAy, MaxAy), -pHeight * RandomRange(MinAx, MaxAx)),
                        mid + new Point(pHeight * RandomRange(MinBy, MaxBy),  -pHeight * RandomRange(MinBx, MaxBx)),
                        mid + new Point(pHeight * RandomRange(MinCy, MaxCy),  -pHeight * RandomRange(MinCx, MaxCx)),
                        mid + new Point(pHeight * RandomRange(MinDy, MaxDy), pHeight * RandomRange(-MaxDx, MaxDx)),
                        mid + new Point(pHeight * RandomRange(MinCy, MaxCy), pHeight * RandomRange(MinCx, MaxCx)),
                        mid + new Point(pHeight * RandomRange(MinBy, MaxBy), pHeight * RandomRange(MinBx, MaxBx)),
                        mid + new Point(-pHeight * RandomRange(MinAy, MaxAy), pHeight * RandomRange(MinAx, MaxAx)),
                        endPoint
                    };

                }
                else
                {
                    return new Point[]
                    {
                        startPoint,
                        mid + new Point(pHeight * RandomRange(MinAy, MaxAy), -pHeight * RandomRange(MinAx, MaxAx)),
                        mid + new Point(-pHeight * RandomRange(MinBy, MaxBy), -pHeight * RandomRange(MinBx, MaxBx)),
                        mid + new Point(-pHeight * RandomRange(MinCy, MaxCy),  -pHeight * RandomRange(MinCx, MaxCx)),
                        mid + new Point(-pHeight * RandomRange(MinDy, MaxDy), pHeight * RandomRange(-MaxDx, MaxDx)),
                        mid + new Point(-pHeight * RandomRange(MinCy, MaxCy), pHeight * RandomRange(MinCx, MaxCx)),
                        mid + new Point(-pHeight * RandomRange(MinBy, MaxBy), pHeight * RandomRange(MinBx, MaxBx)),
                        mid + new Point(pHeight * RandomRange(MinAy, MaxAy), pHeight * RandomRange(MinAx, MaxAx)),
                        endPoint
                    };
                }
            }
        }

        /// <summary>
        /// Builds a (columns + 1) by (rows + 1) grid of corners shared by all edges. Border corners
        /// are pinned to 0 or the full size, so the outer frame is an exact rectangle. For example,
        /// height 600 with 3 rows gives pHeight 200: y = 1 lands in 190 to 210, and y = 3 is
        /// exactly 600.
        /// </summary>
        private Point[,] CreatePoints(float width, float height, int columns, int rows)
        {
            Point[,] points = new Point[columns + 1, rows + 1];
            float pHeight = height / rows;
            float pWidth = width / columns;

            for (int x = 0; x < columns + 1; x++)
            {
                for (int y = 0; y < rows + 1; y++)
                {
                    float newX, newY;

                    // The y rule does not depend on x, so a corner on the left or right border
                    // still gets a shifted y when it sits on an interior row.
                    if (y == 0)
                    {
                        newY = 0;
                    }
                    else if (y == rows)
                    {
                        newY = pHeight * (rows);
                    }
                    else
                    {
                        newY = pHeight * y + pHeight * RandomRange(-MaxHeightChange, MaxHeightChange);
                    }

                    if (x == 0)
                    {
                        newX = 0;
                    }
                    else if (x == columns)
                    {
                        newX = pWidth * (columns);
                    }
                    else
                    {
                        newX = pWidth * x + pWidth * RandomRange(-MaxWidthChange, MaxWidthChange);
                    }


                    points[x, y] = new Point(newX, newY);
                }
            }

            return points;
        }

        /// <summary>
        /// NextDouble lies in [0, 1), so the result lies in [min, max); for example, (0.28, 0.30)
        /// with a draw of 0.5 gives 0.29.
        /// </summary>
        public float RandomRange(float min, float max)
        {
            return (float)(rnd.NextDouble() * (max - min) + min);
        }
    }
}
