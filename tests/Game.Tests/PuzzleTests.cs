/*
 * Plays training puzzles from the main menu. Each test opens the puzzle list through the training
 * button and starts the first puzzle through its tutorial-tagged element. It swipes rows of the
 * match-3 field and checks the goal and moves labels, the solved mark and what the server
 * recorded. Windows open asynchronously, so Opened waits for the newest window of a given type.
 * The last test marks earlier lessons complete, restarts the game and follows the training lessons
 * in order.
 */
using System.Linq;
using M3;
using M3.Components;
using NorleTia.WinSystem;
using Tutorial.Base;
using UI.Puzzles;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PuzzleTests
    {
        /// <summary>
        /// Waits until the last open window is a T and returns it; the test fails if that does not
        /// happen within the limit.
        /// </summary>
        private static T Opened<T>() where T : Window
        {
            T window = null;
            Assert.True(Engine.RunUntil(() => (window = WinManager.instance.windows.LastOrDefault() as T) != null, 5));
            return window;
        }

        /// <summary>
        /// Reads the text of the label on a tutorial-tagged object.
        /// </summary>
        private static string Text(string objectName) => TutorialObject.GetTutorialObject(objectName).GetComponent<UILabel>().text;

        /// <summary>
        /// Takes the three gems of the field's row y, from the left.
        /// </summary>
        private static void TakeRow(PuzzleSolveWindow window, int y)
        {
            TestEngine.Swipe(window.GetComponentInChildren<Match3Driver>(), new[] { new Point(0, y), new Point(1, y), new Point(2, y) });
        }

        private static void Start() =>
            UICamera.Click(TutorialObject.GetTutorialObject("tutorial.puzzle.element").GetComponentInChildren<UIButton>().gameObject);

        /// <summary>
        /// The first entry of the list's private solved marks, which is the first puzzle's mark.
        /// </summary>
        private static GameObject SolvedMark(PuzzleListWindow list) => TestEngine.Field<GameObject[]>(list, "_solvedMarks")[0];

        [Fact]
        public void G15_TrainingPuzzles()
        {
            using var test = TestEngine.MainMenu();
            var button = TutorialObject.GetTutorialObject("tutor.training.button").gameObject;
            UICamera.Click(button);
            var list = Opened<PuzzleListWindow>();
            // The puzzle element sits directly under the list window.
            Assert.Equal(list.transform, TutorialObject.GetTutorialObject("tutorial.puzzle.element").transform.parent);
            Assert.False(SolvedMark(list).activeSelf);

            // Six red gems in two moves: the first row's three, then the three that fell into their place.
            Start();
            var solve = Opened<PuzzleSolveWindow>();
            // The goal label shows the colour and the count still needed, and the moves label
            // shows the moves left.
            Assert.Equal(("Red 6", "2"), (Text("tutor.puzzleGoal.view"), Text("tutor.puzzleGoalMoves.view")));
            TakeRow(solve, 0);
            Assert.Equal(("Red 3", "1"), (Text("tutor.puzzleGoal.view"), Text("tutor.puzzleGoalMoves.view")));
            TakeRow(solve, 1);
            // Meeting the goal closes the solve window, and the server records puzzle 1 as solved.
            Assert.DoesNotContain(solve, WinManager.instance.windows);
            Assert.True(Engine.RunUntil(() => SolvedMark(list).activeSelf, 5));
            Assert.Equal(new[] { 1 }, test.user.solvedPuzzles);

            // The list opened again shows it solved.
            UICamera.Click(TestEngine.Child(list, "close"));
            UICamera.Click(button);
            list = Opened<PuzzleListWindow>();
            Assert.True(Engine.RunUntil(() => SolvedMark(list).activeSelf, 5));
        }

        [Fact]
        public void Moves_used_up_fail_the_puzzle_and_it_starts_over()
        {
            // The first puzzle is limited to a single move, so one move that misses the goal uses
            // them all up.
            using var test = TestEngine.MainMenu(x => x["catalog"]["puzzles"][0]["moves"] = 1);
            TestEngine.Scene<UI.Lobby.LobbyScreen>().ShowTutorialsList();
            Opened<PuzzleListWindow>();
            Start();
            var solve = Opened<PuzzleSolveWindow>();
            var driver = solve.GetComponentInChildren<Match3Driver>();
            TakeRow(solve, 0);
            // After the only move the goal and the moves are back at their starting values, so the
            // puzzle failed and started over.
            Assert.Equal(("Red 6", "1", "RRRGGBBYRRRY"), (Text("tutor.puzzleGoal.view"), Text("tutor.puzzleGoalMoves.view"), driver.field.ToString()));

            // It may be played again.
            var moves = 0;
            // Counts finished moves to show that the restarted puzzle accepts play again.
            driver.OnMoveEnd += _ => moves++;
            TakeRow(solve, 2);
            Assert.Equal(1, moves);
            Engine.RunFrames(10);
            Assert.Contains(solve, WinManager.instance.windows);
            // The window stays open and no solve is recorded.
            Assert.Empty(test.user.solvedPuzzles);
        }

        [Fact]
        public void Training_lessons_from_the_urge_to_continue()
        {
            using var test = TestEngine.MainMenu(x => x["profile"]["losesInRow"] = 2);
            var done = new[] { "explainFirstChest.content", "congratsAfterTutor", "urgeLobbyBattle", "urgeSelectAnotherDeck", "dustDes.toNextScreen", "dustCraft.toNextScreen" };
            TestEngine.Completed(done);
            // The test waits until each completed lesson is stored as "tc.<name>" = "1" in the
            // user settings before restarting.
            Assert.True(Engine.RunUntil(() => done.All(x => (string)test.user.settings["tc." + x] == "1"), 5));
            var model = Main.Game.GetModel();
            // The restart builds the game again, so the tutorial system is read from the
            // re-initialised model.
            Main.Game.RestartGame();
            var system = TestEngine.Initialized(model).tutorialSystem;

            // A tap before the lesson waits for it still ends the lesson, and the list opens.
            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("urgeTrainingWindow"), 10));
            UICamera.Click(TutorialObject.GetTutorialObject("tutor.training.button").gameObject);
            Opened<PuzzleListWindow>();

            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("startFirstTraining"), 5));
            var highlightRoot = TestEngine.Field<Transform>(TestEngine.Scene<Tutorial.TutorialView>(), "_highlightRoot");
            // While the lesson runs, the element is reparented under the highlight root; the
            // frames that follow let the highlight settle before the tap.
            Assert.True(Engine.RunUntil(() => TutorialObject.GetTutorialObject("tutorial.puzzle.element").transform.parent == highlightRoot, 5));
            Engine.RunFrames(10);
            Start();
            var solve = Opened<PuzzleSolveWindow>();

            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("explainPuzzleSolutionUI"), 5));
            Assert.True(Engine.RunUntil(() => TutorialObject.GetTutorialObject("tutor.puzzleGoal.view").transform.parent == highlightRoot, 5));
            Engine.RunFrames(10);
            // Tapping the window ends the explanation lesson, which is then stored as completed.
            UICamera.Click(solve.gameObject);
            Assert.True(Engine.RunUntil(() => (string)test.user.settings["tc.explainPuzzleSolutionUI"] == "1", 5));

            UICamera.Click(TestEngine.Child(solve, "close"));
            // Closing the solve window leaves these three training lessons stored as completed.
            Assert.True(Engine.RunUntil(() => new[] { "sayContinueWithTraining", "urgeTrainingWindow", "startFirstTraining" }
                .All(x => (string)test.user.settings["tc." + x] == "1"), 5));
        }
    }
}
