using Model;
using Model.Profile;
using NorleTia.WinSystem;
using UI.Windows.Match3;

namespace UI.Puzzles
{
    /// <summary>
    /// The puzzle (training) list.
    /// </summary>
    public class PuzzleListWindowInfo : WindowInfo
    {
        public PuzzleListWindowInfo(IPuzzlesCollection puzzles, IPuzzleController puzzleController, ICatalog catalog)
            : base((M3WindowType)EWindowType.PuzzleList)
        {
        }
    }
}
