using System;
using System.Collections.Generic;

namespace M3
{
    /// <summary>
    /// A cell coordinate, of a match-3 field cell or of a unit board cell. On the field y = 0 is the bottom row.
    /// </summary>
    public struct Point
    {
        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public int x { get; }
        public int y { get; }

        /// <summary>
        /// Touches the other cell by a side or a corner.
        /// </summary>
        public bool IsNextTo(Point other)
        {
            return Math.Max(Math.Abs(x - other.x), Math.Abs(y - other.y)) == 1;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    /// <summary>
    /// An ordered finger path of cells.
    /// </summary>
    public class PointsPath : List<Point>
    {
        public PointsPath()
        {
        }

        public PointsPath(IEnumerable<Point> points) : base(points)
        {
        }

        /// <summary>
        /// A copy the driver may consume or alter without touching the original.
        /// </summary>
        public PointsPath Clone()
        {
            return new PointsPath(this);
        }
    }
}
