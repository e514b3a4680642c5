using System.Collections.Generic;

namespace M3
{
    /// <summary>
    /// A cell coordinate, of a match-3 field cell or of a unit board cell.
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

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    /// <summary>
    /// An ordered finger path of cells.
    /// </summary>
    public class PointsPath
    {
        private readonly List<Point> _points;

        public PointsPath(IEnumerable<Point> points)
        {
            _points = new List<Point>(points);
        }

        public int Count
        {
            get { return _points.Count; }
        }

        /// <summary>
        /// A copy the driver may consume or alter without touching the original.
        /// </summary>
        public PointsPath Clone()
        {
            return new PointsPath(_points);
        }
    }
}
