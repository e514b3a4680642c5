/*
 * Builds the network log hint for client.service.match3Solver.task from board size, color count
 * and goal count; an 8 by 8 board with 5 colors and 2 goals gives "8x8@5 goals:2".
 */
using NorleTia;

namespace Networking.LogHints
{
    public class ClientServiceMatch3SolverTask : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "client.service.match3Solver.task"; }
        }

        public string BuildHint(NorleTia.JSON.JsonObject data)
        {
            var board = data.GetObject("board");
            var task = board.GetInt("width") + "x" + board.GetInt("height") + "@" + board.GetArray("colors").Count;
            var goals = data.GetArray("goals");
            return task + " goals:" + goals.Count;
        }
    }
}
