/*
 * Guides the player through one prescribed match-3 move using three templates that share a single
 * hint. Two templates fire on the "match3Path" battle tutorial hint. MakeExactMoveStart blocks the
 * field, allocates the hint and raises blocker, blackout and two highlights. MakeExactMoveShowMove
 * only fills in and shows that hint. MakeExactMoveEnd, started by the "correctMatch3Move" event,
 * undoes the Start setup and records the show template's id as completed.
 */
using Tutorial.Base;
using Tutorial.EventTriggers;


namespace Tutorial.Script
{
    
    public class Match3Move
    {
        /// <summary>
        /// Hint key kept separate from the "defaultHint" key used by the battle tutorials, since
        /// its allocation spans more than one template.
        /// </summary>
        const string HINT = "hint1_m3";

        /// <summary>
        /// Never called by the shown code; every member used for registration is static.
        /// </summary>
        public Match3Move()
        {
        }

        /// <summary>
        /// Registers the three templates. The hint's allocate, show and free steps are spread
        /// across them, so they are meant to be registered together.
        /// </summary>
        public static void FillTutorial(TutorialSystem <Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(MakeExactMoveStart);
            tutorialSystem.RegisterTutorial(MakeExactMoveEnd);
            tutorialSystem.RegisterTutorial(MakeExactMoveShowMove);
        }

        /// <summary>
        /// Allocates HINT without showing it; showing is left to MakeExactMoveShowMove. The custom
        /// step receives the "match3Path" hint name and 0.5f. None of the click blocker, blackout
        /// or highlights is released here; MakeExactMoveEnd releases them.
        /// </summary>
        private static readonly TutorialTemplate MakeExactMoveStart = new TutorialTemplate(
                                                                                          "battleMakeExactMove",
                                                                                          new WhenBattleTutorialHint(
                                                                                                                     "match3Path"),
                                                                                          new ScenarioBuilder()
                                                                                              .ActivateClickBlocker()
                                                                                              .AppendStep(
                                                                                                          new Battle.
                                                                                                              BlockMatch3FielsToMove(
                                                                                                                                     "match3Path",
                                                                                                                                     0.5f))
                                                                                              .AllocateHint(HINT)
                                                                                              .DeactivateGameObject(
                                                                                                                    "battle.settings")
                                                                                              .ActivateBlackout()
                                                                                              .StartHighlight(
                                                                                                              "battle.m3Field")
                                                                                              .StartHighlight(
                                                                                                              "battle.match3Result"));

        /// <summary>
        /// Reverses MakeExactMoveStart. It hides HINT, waits 0.3 seconds and then frees it, drops
        /// the blackout and click blocker, and stops both highlights. It marks
        /// "battleMakeExactMoveShow" as completed, not its own id or the Start template's id.
        /// </summary>
        private static readonly TutorialTemplate MakeExactMoveEnd = new TutorialTemplate(
                                                                                        "battleMakeExactMoveEnd",
                                                                                        new WhenTutorialEvent(
                                                                                                              "correctMatch3Move"),
                                                                                        new ScenarioBuilder()
                                                                                            .HideHint(HINT)
                                                                                            .WaitForSeconds(0.3f)
                                                                                            .FreeHint(HINT)
                                                                                            .DeactivateBlackout()
                                                                                            .DeactivateClickBlocker()
                                                                                            .StopHighlight(
                                                                                                           "battle.m3Field")
                                                                                            .StopHighlight(
                                                                                                           "battle.match3Result")
                                                                                            .MarkAsCompletedTutorial(
                                                                                                                     "battleMakeExactMoveShow"));

        /// <summary>
        /// Shares MakeExactMoveStart's trigger but allocates nothing, so it relies on HINT already
        /// being allocated by that template. Its id is the one MakeExactMoveEnd marks completed. It
        /// passes globalStepLimit -1.
        /// </summary>
        private static readonly TutorialTemplate MakeExactMoveShowMove = new TutorialTemplate(
                                                                                             "battleMakeExactMoveShow",
                                                                                             new WhenBattleTutorialHint(
                                                                                                                        "match3Path"),
                                                                                             new ScenarioBuilder()
                                                                                                 .SetHintTextAndShow(HINT,
                                                                                                                     "ET_BT_MAKE_EXACT_MOVE")
                                                                                                 .ShowHint(HINT,
                                                                                                           "battle.hint.center"),
                                                                                             globalStepLimit: -1);
    }
}
