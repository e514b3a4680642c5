using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using M3.AI.API;

namespace M3.AI
{
    /// <summary>
    /// Searches the field for a move that collects, for a goal set, at least count gems of each colour.
    /// </summary>
    public static class Solver
    {
        /// <summary>
        /// Tries the goal sets in order and returns a move for the first one a move can meet within the limits, or null.
        /// </summary>
        public static PointsPath Solve(Field field, IEnumerable<IList<Goal>> goals, AISettings settings,
            out IList<Goal> met)
        {
            var clock = Stopwatch.StartNew();
            var steps = settings.maxSteps;
            foreach (var set in goals.Take(settings.maxGoalSets))
            {
                // A move is of one colour, so a set that needs two colours cannot be met.
                var colors = set.Where(x => x.count > 0).Select(x => x.color).Distinct().ToList();
                var length = Math.Max(Field.MinMoveLength, set.Select(x => x.count).DefaultIfEmpty().Max());
                if (colors.Count > 1 || length > settings.maxPathLength)
                {
                    continue;
                }
                var path = new PointsPath();
                foreach (var start in field.cells.Where(p => colors.Count == 0 || field[p] == colors[0]))
                {
                    if (Find(field, path, start, length, ref steps, clock, settings.maxSeconds))
                    {
                        met = set;
                        return path;
                    }
                }
            }
            met = null;
            return null;
        }

        private static bool Find(Field field, PointsPath path, Point next, int length, ref int steps, Stopwatch clock,
            int seconds)
        {
            if (--steps < 0 || clock.Elapsed.TotalSeconds > seconds || !field.CanExtend(path, next))
            {
                return false;
            }
            path.Add(next);
            for (var i = 0; i < 9 && path.Count < length; i++)
            {
                if (Find(field, path, new Point(next.x + i % 3 - 1, next.y + i / 3 - 1), length, ref steps, clock,
                    seconds))
                {
                    return true;
                }
            }
            if (path.Count == length)
            {
                return true;
            }
            path.RemoveAt(path.Count - 1);
            return false;
        }
    }
}
