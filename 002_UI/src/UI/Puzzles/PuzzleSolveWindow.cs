/*
 * Awake parses the puzzle's field once into _start, and every StartOver reinitialises the driver
 * from it with the full move count. After each move, OnMoveEnd counts the move down and checks the
 * goal by comparing gem counts on _start with those left on the live field. The driver's input is
 * resumed only when play continues. Show refreshes the goal and move labels after each change.
 */
using System;
using System.Linq;
using M3;
using M3.Components;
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
    public class PuzzleSolveWindowInfo : WindowInfo<PuzzleSolveWindow>
    {
        public PuzzleSolveWindowInfo(Puzzle puzzle, IPuzzleController puzzleController)
            : base((M3WindowType)EWindowType.PuzzleSolve)
        {
            this.puzzle = puzzle;
            this.puzzleController = puzzleController;
        }

        public Puzzle puzzle { get; }
        public IPuzzleController puzzleController { get; }
    }

    /// <summary>
    /// Plays a puzzle on the match-3 field, which is not refilled: the gems of the goal's colours taken count toward it.
    /// The goal met within the moves solves the puzzle on the server and closes the window; moves used up fail it, and
    /// it starts over.
    /// </summary>
    public class PuzzleSolveWindow : Window<PuzzleSolveWindowInfo>
    {
        private UILabel _goal;
        private UILabel _moves;
        private Match3Driver _driver;
        private Field _start;
        private int _movesLeft;

        private void Awake()
        {
            WindowParts.Button(transform, "close", Close);
            _goal = View("tutor.puzzleGoal.view", "tutor.puzzleGoal.hint");
            _moves = View("tutor.puzzleGoalMoves.view", "tutor.puzzleGoalMoves.arrow");
            _driver = new GameObject("field").AddComponent<Match3Driver>();
            _driver.transform.parent = transform;
            _driver.OnMoveEnd += OnMoveEnd;
            // Kept unchanged as the baseline; Left measures progress against it.
            _start = Field.Parse(info.puzzle.width, info.puzzle.field);
            StartOver();
            Game.TriggerTutorialEvent("SOLVE_WINDOW_STARTED");
        }

        private void OnDisable()
        {
            Game.TriggerTutorialEvent("SOLVE_WINDOW_CLOSED");
        }

        private UILabel View(string objectName, string anchor)
        {
            var view = TutorialObject.Mark(new GameObject(objectName), objectName).gameObject.AddComponent<UILabel>();
            view.transform.parent = transform;
            TutorialObject.AddChildren(view.transform, anchor);
            return view;
        }

        /// <summary>
        /// The gems of the demand's colour still to collect.
        /// </summary>
        private int Left(UnitColorDemand demand)
        {
            // What remains is the demand count minus the gems of that colour removed so far. For
            // example, with count 5, 12 gems at the start and 9 now, the result is 5-12+9 = 2. It
            // is clamped at 0 once more gems than needed are gone.
            return Math.Max(0, demand.count - _start.GetColorsCount(demand.color) + _driver.field.GetColorsCount(demand.color));
        }

        private void OnMoveEnd(PointsPath path)
        {
            // Decremented before the checks, so a goal met on the last move still solves the
            // puzzle.
            _movesLeft--;
            if (info.puzzle.goal.All(x => Left(x) == 0))
            {
                info.puzzleController.Solve(info.puzzle.id);
                Close();
            }
            else if (_movesLeft == 0)
            {
                // Out of moves, the field and the counter reset to the puzzle's start.
                StartOver();
            }
            else
            {
                // Input is resumed only in this branch; a solved puzzle closes instead, and a
                // failed one is reinitialised.
                _driver.ResumeUserInteractions();
                Show();
            }
        }

        private void StartOver()
        {
            _movesLeft = info.puzzle.moves;
            // Each attempt gets a fresh Match3State built from _start.
            _driver.Initialize(new Match3State(_start), true);
            Show();
        }

        private void Show()
        {
            // Lists each goal entry's colour followed by its remaining count, separated by spaces.
            _goal.text = string.Join(" ", info.puzzle.goal.Select(x => x.color + " " + Left(x)));
            _moves.text = _movesLeft.ToString();
        }
    }
}
