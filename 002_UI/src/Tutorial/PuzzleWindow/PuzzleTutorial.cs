using System;

namespace Tutorial.PuzzleWindow
{
    /// <summary>
    /// Lets the training tutorial delay or sequence the opening of the puzzle list window.
    /// </summary>
    public static class PuzzleTutorial
    {
        /// <summary>
        /// Runs openListWindow at once when no training lesson plays, else when that lesson lets go.
        /// </summary>
        public static void SyncWithTutorial(Action openListWindow)
        {
            throw new NotImplementedException("tutorial");
        }

        /// <summary>
        /// Raises "SELECT_WINDOW_PENDED".
        /// </summary>
        public static void ReportSolveWindowPended()
        {
            throw new NotImplementedException("tutorial");
        }
    }
}
