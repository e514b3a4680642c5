using System;
using System.Collections;
using NorleTia;

namespace Tutorial.PuzzleWindow
{
    /// <summary>
    /// Lets the training tutorial delay or sequence the opening of the puzzle list window.
    /// </summary>
    public static class PuzzleTutorial
    {
        private const string TRAINING = "urgeTrainingWindow";

        /// <summary>
        /// Runs openListWindow at once when no training lesson plays, else when that lesson lets go; till then the window
        /// is reported pended each frame, so that the lesson hears of it also when the tap came before it waited.
        /// </summary>
        public static void SyncWithTutorial(Action openListWindow)
        {
            CoroutineHelper.Start(OpenAfterTraining(openListWindow));
        }

        /// <summary>
        /// Raises "SELECT_WINDOW_PENDED".
        /// </summary>
        public static void ReportSolveWindowPended()
        {
            Main.Game.TriggerTutorialEvent("SELECT_WINDOW_PENDED");
        }

        private static IEnumerator OpenAfterTraining(Action openListWindow)
        {
            var system = Main.Game.GetModel().tutorialSystem;
            while (system.IsTutorialPlayedNow(TRAINING))
            {
                ReportSolveWindowPended();
                yield return null;
            }

            openListWindow();
        }
    }
}
