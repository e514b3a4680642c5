/*
 * Defines the lobby tutorials shown after the first battles and registers them through
 * FillTutorial. The lobby congratulation and the training urge both start when the view changes
 * from Undefined to MainMenu. They are told apart by additional conditions on tutorial completion,
 * open windows, lobby tab and a losing streak. The training templates follow a chain of named
 * events: select-window pended and started, start-puzzle pressed, and solve-window started and
 * closed. SayContinueWithTraining, on the last of these, records the earlier training steps as
 * completed.
 */
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.EventTriggers;
using UI.Lobby;
using UI.Windows.Match3;
using Common = Tutorial.EventTriggers.Common;

namespace Tutorial.Script
{
    public static class PuzzleTutorialScript
    {
        const string HINT = "defaultHint";
        const string ARROW = "defaultArrow";
        /// <summary>
        /// Shared id for the congratulation template, its conditions and
        /// MarkCongratsTutorialComplete.
        /// </summary>
        private const string CONGRATS_AFTER_TUTOR = "congratsAfterTutor";
        private const string URGE_TRAINING_WINDOW = "urgeTrainingWindow";
        private const string SAY_CONTINUE_WITH_TRAINING = "sayContinueWithTraining";
        private const string START_FIRST_TRAINING = "startFirstTraining";
        private const string EXPLAIN_PUZZLE_SOLUTION_UI = "explainPuzzleSolutionUI";

        /// <summary>
        /// Records the congratulation tutorial as completed through the game model's tutorial
        /// system, without running its scenario. Once recorded, UrgeLobbyTraining's
        /// TutorialCompleted(CONGRATS_AFTER_TUTOR) condition is met.
        /// </summary>
        public static void MarkCongratsTutorialComplete()
        {
            Main.Game.GetModel().tutorialSystem.MarkTutorialAsCompleted(CONGRATS_AFTER_TUTOR);

        }   

        /// <summary>
        /// Clears isFirstStageTutorial on all five templates before registering them. The
        /// registration order differs from the declaration order, with the congratulation template
        /// registered first.
        /// </summary>
        public static void FillTutorial(TutorialSystem <Model.IGameModel> tutorialSystem)
        {
            UrgeLobbyTraining.isFirstStageTutorial = false;
            ExplainPuzzleSolutionUI.isFirstStageTutorial = false;
            SayContinueWithTraining.isFirstStageTutorial = false;
            UrgeStartFirstTraining.isFirstStageTutorial = false;
            LobbyCongratsAfterTutor.isFirstStageTutorial = false;

            tutorialSystem.RegisterTutorial(LobbyCongratsAfterTutor);
            tutorialSystem.RegisterTutorial(UrgeLobbyTraining);
            tutorialSystem.RegisterTutorial(ExplainPuzzleSolutionUI);
            tutorialSystem.RegisterTutorial(SayContinueWithTraining);
            tutorialSystem.RegisterTutorial(UrgeStartFirstTraining);
        }

        /// <summary>
        /// Shows the tutor prize window, makes the battle request under a click blocker, records
        /// completion, and then posts the "initialTutorCompleted" funnel state and
        /// tutorial-complete analytics.
        /// </summary>
        private static readonly TutorialTemplate LobbyCongratsAfterTutor = new TutorialTemplate(
            CONGRATS_AFTER_TUTOR,
            new WhenViewChanged(Model.GameViews.Undefined, Model.GameViews.MainMenu),
            new ScenarioBuilder().AppendStep(new TutorPrize.ShowTutorPrizeWindow())
                                 .ActivateClickBlocker()
                                 .AppendStep(new TutorPrize.MakeBattleRequest())
                                 .MarkAsCompletedTutorial(CONGRATS_AFTER_TUTOR)
                                 .DeactivateClickBlocker()
                                 .PostFunnelStateWithSuccess("initialTutorCompleted")
                                 .PostTutorialCompleteAnalytics())
        {
            // All five conditions must hold. Passing an empty array to AllWindowsExcept exempts no
            // window type. Because SAY_CONTINUE_WITH_TRAINING must not be completed, this template
            // stops qualifying once that template has run.
            additionalCondition = new AllConditionsAreMet(new ITutorialCondition[]
                                                          {
                                                              Conditions.ConflictsWithM3Windows.AllWindowsExcept(new EWindowType[0]),
                                                              new TutorialCompleted("explainFirstChest.content"),
                                                              new TutorialCompleted("urgeLobbyBattle"),
                                                              new TutorialNotCompleted(SAY_CONTINUE_WITH_TRAINING),
                                                              new Conditions.LobbyScreenTabCondition(LobbyScreen.CurrentScreenState.MainLobby)
                                                          })
        };

        /// <summary>
        /// Highlights the training button and waits for the "SELECT_WINDOW_PENDED" event. The
        /// scenario never marks this id completed; only SayContinueWithTraining records it.
        /// </summary>
        private static readonly TutorialTemplate UrgeLobbyTraining = new TutorialTemplate(
            URGE_TRAINING_WINDOW,
            new WhenViewChanged(Model.GameViews.Undefined, Model.GameViews.MainMenu),
            new ScenarioBuilder().ActivateClickBlocker()
                                 .StartHighlight("tutor.training.button")
                                 .AllocateArrow(ARROW)
                                 .ShowArrow(ARROW, "tutor.training.arrow", 270)
                                 .AllocateHint(HINT)
                                 .SetHintTextAndShow(HINT, "ET_TUTOR_TR_GOTO_TRAINING")
                                 .ShowHint(HINT, "tutor.training.hint")
                                 .WaitForSeconds(0.5f)
                                 .ActivateBlackout()
                                 .WaitForTrigger(new WhenTutorialEvent("SELECT_WINDOW_PENDED"), "tr.trainingPres")
                                 .FreeArrow(ARROW)
                                 .DeactivateBlackout()
                                 .WaitForSeconds(0.5f)
                                 .StopHighlight("tutor.training.button")
                                 .FreeHint(HINT)
                                 .DeactivateClickBlocker())
        {
            // Requires the congratulation tutorial to be completed, so on the same view change it
            // cannot run before that template has finished. It also needs the player to be in a
            // streak of losses.
            additionalCondition = new AllConditionsAreMet(new ITutorialCondition[]
                                                          {
                                                              Conditions.ConflictsWithM3Windows.AllWindowsExcept(new EWindowType[0]),
                                                              new TutorialCompleted("explainFirstChest.content"),
                                                              new TutorialCompleted(CONGRATS_AFTER_TUTOR),
                                                              new TutorialCompleted("urgeLobbyBattle"),
                                                              new Battle.IsInStreakOfLooses()
                                                          })
        };

        /// <summary>
        /// Has no UI steps. On "SOLVE_WINDOW_CLOSED" it posts the "allDone" funnel state and
        /// records itself, the training urge and the start-training tutorial as completed, closing
        /// the training chain.
        /// </summary>
        private static readonly TutorialTemplate SayContinueWithTraining = new TutorialTemplate(
            SAY_CONTINUE_WITH_TRAINING,
            new WhenTutorialEvent("SOLVE_WINDOW_CLOSED"),
            new ScenarioBuilder().PostFunnelStateWithSuccess("allDone")
                                 .MarkAsCompletedTutorial(SAY_CONTINUE_WITH_TRAINING)
                                 .MarkAsCompletedTutorial(URGE_TRAINING_WINDOW)
                                 .MarkAsCompletedTutorial(START_FIRST_TRAINING))
        {
            additionalCondition = new AllConditionsAreMet(new ITutorialCondition[]
                                                          {
                                                              Conditions.ConflictsWithM3Windows.AllWindowsExcept(new EWindowType[] { EWindowType.PuzzleList }),
                                                              new TutorialCompleted("explainFirstChest.content")
                                                          })
        };

        /// <summary>
        /// Runs on "SELECT_WINDOW_STARTED" and waits for "START_PUZZLE_BUTTON_PRESSED". Like the
        /// training urge, it never marks itself completed. Its conditions exempt the PuzzleList
        /// window type.
        /// </summary>
        private static readonly TutorialTemplate UrgeStartFirstTraining = new TutorialTemplate(
            START_FIRST_TRAINING,
            new WhenTutorialEvent("SELECT_WINDOW_STARTED"),
            new ScenarioBuilder().ActivateClickBlocker()
                                 .WaitForSeconds(1f)
                                 .AllocateHint(HINT)
                                 .SetHintTextAndShow(HINT, "ET_TUTOR_TR_START_TRAINING")
                                 .ShowHint(HINT, "tutor.puzzleList.hint")
                                 .AllocateArrow(ARROW)
                                 .ShowArrow(ARROW, "tutor.puzzleList.arrow", 45)
                                 .StartHighlight("tutorial.puzzle.element")
                                 .ActivateBlackout()
                                 .WaitForTrigger(new WhenTutorialEvent("START_PUZZLE_BUTTON_PRESSED"), "tr.startPuzzle")
                                 .DeactivateBlackout()
                                 .FreeArrow(ARROW)
                                 .WaitForSeconds(1.3f)
                                 .StopHighlight("tutorial.puzzle.element")
                                 .FreeHint(HINT)
                                 .DeactivateClickBlocker())
        {
            additionalCondition = new AllConditionsAreMet(new ITutorialCondition[]
                                                          {
                                                              Conditions.ConflictsWithM3Windows.AllWindowsExcept(new EWindowType[] { EWindowType.PuzzleList }),
                                                              new TutorialCompleted("explainFirstChest.content")
                                                          })
        };

        /// <summary>
        /// Runs on "SOLVE_WINDOW_STARTED", explains the puzzle goal until any click, and marks
        /// itself completed as its last step. It is the only template in this file registered
        /// without an additionalCondition.
        /// </summary>
        private static readonly TutorialTemplate ExplainPuzzleSolutionUI = new TutorialTemplate(
            EXPLAIN_PUZZLE_SOLUTION_UI,
            new WhenTutorialEvent("SOLVE_WINDOW_STARTED"),
            new ScenarioBuilder().ActivateClickBlocker()
                                 .ActivateBlackout()
                                 .StartHighlight("tutor.puzzleGoal.view")
                                 .StartHighlight("tutor.puzzleGoalMoves.view")
                                 .AllocateArrow(ARROW)
                                 .ShowArrow(ARROW, "tutor.puzzleGoalMoves.arrow", 90)
                                 .AllocateHint(HINT)
                                 .SetHintTextAndShow(HINT, "ET_TUTOR_TR_SOLUTION_GOAL")
                                 .ShowHint(HINT, "tutor.puzzleGoal.hint")
                                 .WaitForTrigger(new Common.TriggerAnyClick(), "tr.explainUIClick")
                                 .FreeArrow(ARROW)
                                 .FreeHint(HINT)
                                 .DeactivateBlackout()
                                 .WaitForSeconds(1f)
                                 .StopHighlight("tutor.puzzleGoal.view")
                                 .StopHighlight("tutor.puzzleGoalMoves.view")
                                 .DeactivateClickBlocker()
                                 .MarkAsCompletedTutorial(EXPLAIN_PUZZLE_SOLUTION_UI));
    }
}
