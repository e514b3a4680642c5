using System.Collections.Generic;
using System.Diagnostics;

namespace M3.AI.API
{
    /// <summary>
    /// One solve request: alternative goal sets, strongest first. The stopwatch starts when the task is created.
    /// </summary>
    public interface ITask
    {
        Field field { get; }
        List<IList<Goal>> goals { get; }
        AISettings settings { get; }
        Token token { get; }
        Stopwatch timeFromDataReceived { get; }
    }

    /// <summary>
    /// Exactly one of the two is called per task, with the task's token and stopwatch.
    /// </summary>
    public interface IResultConsumer
    {
        void Result(Token token, PointsPath result, IEnumerable<Goal> goal, DeviceInfo deviceInfo, double solveSeconds,
            Stopwatch timeFromDataReceived);

        void NoResult(Token token, DeviceInfo deviceInfo, double solveSeconds, Stopwatch timeFromDataReceived);
    }

    /// <summary>
    /// Collect at least count gems of color.
    /// </summary>
    public class Goal
    {
        public Colors color { get; set; }
        public int count { get; set; }
    }

    /// <summary>
    /// The solver's search limits: the longest path, the search steps in thousands, the seconds, and how many goal
    /// sets (from the first) are tried.
    /// </summary>
    public class AISettings
    {
        public AISettings(int maxPathLength, int thousandsOfSteps, int maxSeconds, int maxGoalSets)
        {
            this.maxPathLength = maxPathLength;
            maxSteps = thousandsOfSteps * 1000;
            this.maxSeconds = maxSeconds;
            this.maxGoalSets = maxGoalSets;
        }

        public int maxPathLength { get; }
        public int maxSteps { get; }
        public int maxSeconds { get; }
        public int maxGoalSets { get; }
    }

    /// <summary>
    /// Identifies a server-issued solver task; null for local tasks.
    /// </summary>
    public class Token
    {
        public Token(long id)
        {
            this.id = id;
        }

        /// <summary>
        /// The server's task id.
        /// </summary>
        public long id { get; }
    }

    /// <summary>
    /// The device that solved a task, for server-side reporting.
    /// </summary>
    public class DeviceInfo
    {
    }
}
