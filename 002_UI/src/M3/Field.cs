using System;
using System.Collections.Generic;
using System.Linq;

namespace M3
{
    /// <summary>
    /// Gem colour of a match-3 field cell. A field writes each colour as its initial.
    /// </summary>
    public enum Colors
    {
        Red,
        Green,
        Blue,
        Yellow,
        Purple
    }

    /// <summary>
    /// The match-3 grid of coloured gems and the move rules: a move is a chain of at least MinMoveLength adjacent,
    /// distinct cells of one colour; it takes its gems, the gems above fall and the holes left at the top are filled
    /// from the server's resulting state.
    /// </summary>
    public class Field
    {
        public const int MinMoveLength = 3;

        private readonly Colors?[,] _cells;

        public Field(int width, int height)
        {
            _cells = new Colors?[width, height];
        }

        public int width
        {
            get { return _cells.GetLength(0); }
        }

        public int height
        {
            get { return _cells.GetLength(1); }
        }

        /// <summary>
        /// Null for a hole.
        /// </summary>
        public Colors? this[Point p]
        {
            get { return _cells[p.x, p.y]; }
            set { _cells[p.x, p.y] = value; }
        }

        public IEnumerable<Point> cells
        {
            get { return Enumerable.Range(0, width * height).Select(i => new Point(i % width, i / width)); }
        }

        /// <summary>
        /// The field written row by row from the bottom, one initial a cell ('.' for a hole): its wire form.
        /// </summary>
        public static Field Parse(int width, string cells)
        {
            var field = new Field(width, cells.Length / width);
            foreach (var p in field.cells)
            {
                var c = cells[p.y * width + p.x];
                field[p] = Enum.GetValues(typeof(Colors)).Cast<Colors?>().FirstOrDefault(x => x.ToString()[0] == c);
            }
            return field;
        }

        public override string ToString()
        {
            return string.Concat(cells.Select(p => this[p] == null ? '.' : this[p].ToString()[0]));
        }

        public Field Clone()
        {
            var field = new Field(width, height);
            Array.Copy(_cells, field._cells, _cells.Length);
            return field;
        }

        /// <summary>
        /// How many cells of the whole field hold that colour.
        /// </summary>
        public int GetColorsCount(Colors color)
        {
            return cells.Count(p => this[p] == color);
        }

        /// <summary>
        /// Whether next may follow the path: any gem starts one, then each gem touches the last and has the first's
        /// colour.
        /// </summary>
        public bool CanExtend(IList<Point> path, Point next)
        {
            if (next.x < 0 || next.y < 0 || next.x >= width || next.y >= height || this[next] == null ||
                path.Contains(next))
            {
                return false;
            }
            return path.Count == 0 || path[path.Count - 1].IsNextTo(next) && this[path[0]] == this[next];
        }

        public bool IsMove(IList<Point> path)
        {
            var taken = new PointsPath();
            foreach (var p in path)
            {
                if (!CanExtend(taken, p))
                {
                    return false;
                }
                taken.Add(p);
            }
            return taken.Count >= MinMoveLength;
        }

        public void Remove(IEnumerable<Point> path)
        {
            foreach (var p in path)
            {
                this[p] = null;
            }
        }

        /// <summary>
        /// Gems fall into the holes below them, so the holes end at the top. Returns each fall (from, to).
        /// </summary>
        public List<KeyValuePair<Point, Point>> Collapse()
        {
            var falls = new List<KeyValuePair<Point, Point>>();
            for (var x = 0; x < width; x++)
            {
                var to = 0;
                for (var y = 0; y < height; y++)
                {
                    if (_cells[x, y] == null)
                    {
                        continue;
                    }
                    if (y != to)
                    {
                        _cells[x, to] = _cells[x, y];
                        _cells[x, y] = null;
                        falls.Add(new KeyValuePair<Point, Point>(new Point(x, y), new Point(x, to)));
                    }
                    to++;
                }
            }
            return falls;
        }

        /// <summary>
        /// Fills the holes with what the source holds there. Returns the filled cells.
        /// </summary>
        public List<Point> FillHoles(Field source)
        {
            var holes = cells.Where(p => this[p] == null).ToList();
            holes.ForEach(p => this[p] = source[p]);
            return holes;
        }
    }

    /// <summary>
    /// The server's authoritative match-3 state, which the driver builds from and compares against.
    /// </summary>
    public interface IMatch3State
    {
        Field field { get; }
    }

    public class Match3State : IMatch3State
    {
        public Match3State(Field field)
        {
            this.field = field;
        }

        public Field field { get; }
    }
}
