/*
 * Integer grid point with value equality on x and y, usable as a dictionary or set key.
 */
using System;

namespace JigsawPuzzlesPro
{
	public class GamePoint
	{
		public int x, y;

		public GamePoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override bool Equals(Object obj)
		{
			if (obj == null || !(obj is GamePoint))
			{
				return false;
			}

			GamePoint point = obj as GamePoint;
			return point.x == x && point.y == y;
		}

		public override int GetHashCode()
		{
			// For example, (2, 3) hashes to 2 * 1000 + 3 = 2003.
			return x * 1000 + y;
		}

		public static GamePoint GetPoint(int x, int y)
		{
			return new GamePoint(x, y);
		}
	}
}
