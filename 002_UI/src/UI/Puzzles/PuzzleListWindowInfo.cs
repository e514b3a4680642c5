/*
 * PuzzleListWindowInfo carries the puzzle collection, the controller and the catalog into the
 * window. On Awake the window creates one labelled element per puzzle, with a start button, and
 * keeps that element's "solved" child. It subscribes to the controller's OnUpdate to refresh those
 * marks and unsubscribes when destroyed. A start press opens a PuzzleSolveWindow for that puzzle
 * with the same controller.
 */
using System.Linq;
using Main;
using Model;
using Model.Profile;
using NorleTia.WinSystem;
using Tutorial.Base;
using UI.Windows;
using UI.Windows.Match3;
using UnityEngine;

namespace UI.Puzzles
{
    /// <summary>
    /// The puzzle (training) list.
    /// </summary>
    public class PuzzleListWindowInfo : WindowInfo<PuzzleListWindow>
    {
        public PuzzleListWindowInfo(IPuzzlesCollection puzzles, IPuzzleController puzzleController, ICatalog catalog)
            : base((M3WindowType)EWindowType.PuzzleList)
        {
            this.puzzles = puzzles;
            this.puzzleController = puzzleController;
            this.catalog = catalog;
        }

        public IPuzzlesCollection puzzles { get; }
        public IPuzzleController puzzleController { get; }
        public ICatalog catalog { get; }
    }

    /// <summary>
    /// An element for each of the catalog's puzzles, with its title, its start button and a mark shown once the controller
    /// reports it solved.
    /// </summary>
    public class PuzzleListWindow : Window<PuzzleListWindowInfo>
    {
        private GameObject[] _solvedMarks;

        private void Awake()
        {
            WindowParts.Button(transform, "close", Close);
            _solvedMarks = info.puzzles.puzzles.Select((puzzle, i) =>
            {
                var element = new GameObject(puzzle.title);
                // Parenting the element to the window means it is destroyed together with the
                // window.
                element.transform.parent = transform;
                element.AddComponent<UILabel>().text = Locale.GetText(puzzle.title);
                if (i == 0)
                {
                    TutorialObject.Mark(element, "tutorial.puzzle.element");
                }
                // The lambda captures this element's index i, so each button starts its own
                // puzzle.
                WindowParts.Button(element.transform, "start", () => StartPuzzle(i));
                // The returned "solved" child becomes _solvedMarks[i], aligned with puzzles[i],
                // which is the index ShowSolved relies on.
                return WindowParts.Child(element.transform, "solved");
            }).ToArray();
            TutorialObject.AddChildren(transform, "tutor.puzzleList.hint", "tutor.puzzleList.arrow");
            info.puzzleController.OnUpdate += ShowSolved;
            // Runs once now so the marks are correct before the controller's first update.
            ShowSolved();
            Game.TriggerTutorialEvent("SELECT_WINDOW_STARTED");
        }

        private void OnDestroy()
        {
            // Without this, the controller would keep calling ShowSolved on a destroyed window.
            info.puzzleController.OnUpdate -= ShowSolved;
        }

        private void ShowSolved()
        {
            for (var i = 0; i < _solvedMarks.Length; i++)
            {
                // A null solved set counts as not solved, through the == true comparison.
                _solvedMarks[i].SetActive(info.puzzleController.solved?.Contains(info.puzzles.puzzles[i].id) == true);
            }
        }

        /// <summary>
        /// The start button of the puzzle at that index: opens its solve window.
        /// </summary>
        public void StartPuzzle(int index)
        {
            Game.TriggerTutorialEvent("START_PUZZLE_BUTTON_PRESSED");
            WinManager.instance.ShowWindow(new PuzzleSolveWindowInfo(info.puzzles.puzzles[index], info.puzzleController));
        }
    }
}
