/*
 * Shows a suggested move to the local player. States from the user's own turns are remembered, and
 * a Match3Move action in an allowed arena then builds goals from the player's units. The goals go
 * to the model's solver, and a coroutine waits the configured delay plus the solver's answer
 * before highlighting the found path. Starting a move, or a turn passing to someone else, cancels
 * the wait and hides the highlight through DiscardTask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using JetBrains.Annotations;

using M3;
using M3.AI.API;
using M3.Components;

using Model;

using UnityEngine;

using Debug = UnityEngine.Debug;


namespace Battle.Match3
{
	public class BattleMatch3Help : BattleHandler
	{
		[SerializeField] protected Match3Driver _driver;
		[SerializeField] protected Match3FieldPathHilite _match3FieldPathHilite;
		/// <summary>
		/// Minimum delay before a hint can appear; after this delay the hint still waits for the
		/// solver.
		/// </summary>
		[SerializeField] protected float _secondsBeforeShowHelp = 5;

		/// <summary>
		/// Hints are offered only in arenas whose id is listed here; the default allows arena 1.
		/// </summary>
		[SerializeField] protected int[] AllowedArenaIds = new[] {1};  	// #mult_arena

		// runtime
		private Coroutine _coroutine;
		private IBattleState _lastState;
		private IGameModel _model;
		private IBattleContext _request;
		private SolutionResult _solutionResult;
		/// <summary>
		/// Set while a hint is on screen; DiscardTask invokes it and then clears it, which removes
		/// the highlight.
		/// </summary>
		private Action _hideEffect;


		/// <summary>
		/// Returns null when no unit yields a goal, so no solver work is pended.
		/// </summary>
		private static HelpTask BuildHelpTask(IBattleState lastState)
		{
			var helpTask = new HelpTask(lastState, lastState.currentPlayer);
			if (helpTask.goals.Count == 0)
			{
				return null;
			}
			return helpTask;
		}


		public override void OnBattleRequest(IGameModel model, IBattleContext request)
		{
			this._model = model;
			this._request = request;
			base.OnBattleRequest(model, request);
		}


		public override void OnInitialState(IBattleState battleState, ICompositeOfAnimations animations)
		{
			base.OnInitialState(battleState, animations);

			RememberBattleState(battleState);
		}


		public override void OnBattleState(IBattleState battleState, ICompositeOfAnimations animations)
		{
			base.OnBattleState(battleState, animations);

			RememberBattleState(battleState);
		}


		/// <summary>
		/// When the turn belongs to someone else, any pending hint is cancelled and no state is
		/// kept. Tutorial states are not stored, which leaves any earlier state in place.
		/// </summary>
		private void RememberBattleState(IBattleState battleState)
		{
			if (battleState.currentPlayer != _model.userInfo.userId)
			{
				DiscardTask();
				_lastState = null;
				return;
			}
			
			if (battleState.gameType == GameTypes.Tutorial)
			{
				// игнор тутора
				return;
			}

			_lastState = battleState;
		}


		/// <summary>
		/// A Match3Move action starts a hint only when a state from the user's turn is remembered,
		/// the arena is allowed, and goals exist.
		/// </summary>
		public override void OnDoAction(IDoAction doAction, ICompositeOfAnimations animations)
		{
			base.OnDoAction(doAction, animations);
			if (doAction.action != BattleAction.Match3Move)
			{
				return;
			}
			if (_lastState == null)
			{
				return;
			}

			if (!this.AllowedArenaIds.Contains(_request.activeBattleInfo.arena.id))
			{ 	// #mult_arena
				return;
			}

			var helpTask = BuildHelpTask(_lastState);
			if (helpTask == null)
			{
				return;
			}
			
			PendSolver(helpTask);
		}

		[UsedImplicitly]
		private void Start()
		{
			_driver.OnMoveStart += DriverOnOnMoveStart;
		}


		/// <summary>
		/// Hands the task to the model's solver with a fresh result object; the coroutine then
		/// polls that same object.
		/// </summary>
		private void PendSolver(ITask helpTask)
		{
			_solutionResult = new SolutionResult();
			Main.Game.GetModel().PendMatch3TaskForSolve(helpTask, _solutionResult);
			_coroutine = StartCoroutine(PendShowHelp(_secondsBeforeShowHelp));
		}


		/// <summary>
		/// Polling also stops if DiscardTask has nulled the result. The path is read before
		/// DiscardTask because that call clears _solutionResult; it also hides any older highlight
		/// before the new one is shown.
		/// </summary>
		private IEnumerator PendShowHelp(float secondsBeforeShowHelp)
		{
			yield return new WaitForSeconds(secondsBeforeShowHelp);
			while (_solutionResult != null && !_solutionResult.isReady)
			{
				yield return null;
			}

			PointsPath solvedPath = null;
			if (_solutionResult != null)
			{
				solvedPath = _solutionResult.solvedPath;
			}

			DiscardTask();
			if (solvedPath != null)
			{
				ShowHelp(solvedPath);
			}
		}


		private void ShowHelp([NotNull] PointsPath solvedPath)
		{
			_match3FieldPathHilite.Setup(solvedPath);
			_match3FieldPathHilite.ShowEffect();
			_hideEffect = () => { _match3FieldPathHilite.ClearEffect(); };
		}


		/// <summary>
		/// Starting a new move cancels the pending wait and hides any visible hint.
		/// </summary>
		private void DriverOnOnMoveStart(Point obj)
		{
			DiscardTask();
		}


		/// <summary>
		/// Resets all hint state: it forgets the result, stops the waiting coroutine, fires the
		/// hide action and then drops it so the action runs only once.
		/// </summary>
		private void DiscardTask()
		{
			_solutionResult = null;
			if (_coroutine != null)
			{
				StopCoroutine(_coroutine);
			}
			_coroutine = null;
			_hideEffect.Fire();
			_hideEffect = null;
		}
		
		class HelpTask : ITask
		{
			/// <summary>
			/// Solver input for the battle's current field; the goal lists come from BuildGoals,
			/// and the stopwatch starts at construction.
			/// </summary>
			public HelpTask(IBattleState battleState, long playerId)
			{
				this.settings = new AISettings(10, 10, 5, 5);
				this.token = null;
				this.timeFromDataReceived = Stopwatch.StartNew();
				this.field = battleState.match3State.field;
				this.goals = BuildGoals(battleState, playerId);
			}

			/// <summary>
			/// Holds one unit's colour demands as goals, plus its damage. It hashes as its demands,
			/// so units with the same demands group together.
			/// </summary>
			class UnitGoalsInfo : List<Goal>
			{
				private readonly int _hash;
				
				public int overallDamage { get; private set; }

				public UnitGoalsInfo(IUnit unit, int opponentUnits)
				{
					this._hash = unit.prototypeUnit.colorDemands.CalcHash();
					foreach (var goal in unit.prototypeUnit.colorDemands)
					{
						base.Add(new Goal
						{
							color = goal.color,
							count = goal.count
						});
					}

					// A Mass attack counts once per opponent unit plus once more: attack 4 against
					// 2 opponent units gives 12. checked makes an overflow throw instead of
					// wrapping.
					overallDamage = unit.attack;
					if (unit.attackType == AttackType.Mass)
					{
						overallDamage = checked(overallDamage * (opponentUnits + 1));
					}
				}
				
				/// <summary>
				/// Adds the other unit's damage into this instance and returns it, so Aggregate
				/// folds a group into its first element.
				/// </summary>
				public UnitGoalsInfo AggregateDamage(UnitGoalsInfo other)
				{
					overallDamage += other.overallDamage;
					return this;
				}
				
				public override int GetHashCode() => _hash;
			}

			/// <summary>
			/// First throws if the player has no board or no other board exists. Opponent units are
			/// counted as occupied cells on the first board not owned by the player.
			/// </summary>
			private static List<IList<Goal>> BuildGoals(IBattleState battleState, long playerId)
			{
				var playerBoard = battleState.playersBoards.First(x => x.playerId == playerId);
				int opponentUnitsCount = battleState.playersBoards.First(x => x.playerId != playerId).cells.Count(x=> x.unit != null);

				var field = battleState.match3State.field;
				// A unit qualifies only if the field holds at least the demanded count of every
				// colour the unit needs.
				Func<UnitGoalsInfo, bool> colorChecker = goals =>
				{
					foreach (var goal in goals)
					{
						var colorsCount = field.GetColorsCount(goal.color);
						if (colorsCount < goal.count)
						{
							return false;
						}
					}
					return true;
				};

				var units = playerBoard.cells.Where(x => x.unit != null).Select(x => x.unit).ToList();
				if (units.Count == 0)
				{
					return new List<IList<Goal>>();
				}
				
				// Qualifying units with equal demand hashes merge and sum their damage; two units
				// with damage 12 and 5 become one goal list worth 17. Groups with positive damage
				// are ordered highest first and then passed through limit(3).
				var goalsPrototype = units.Select(x => new UnitGoalsInfo(x, opponentUnitsCount))
					.Where(colorChecker)
					.GroupBy(x=>x.GetHashCode())
					.Select(x=> x.Aggregate((a,b) => a.AggregateDamage(b)))
					.Where(x=>x.overallDamage > 0).OrderByDescending(x=>x.overallDamage)
					.limit(3)
					.ToList();

				return goalsPrototype.Cast<IList<Goal>>().ToList();
			}

			public Field field { get; private set; }
			public List<IList<Goal>> goals { get; private set; }
			public AISettings settings { get; private set; }
			public Token token { get; private set; }
			public Stopwatch timeFromDataReceived { get; private set; }
		}

		/// <summary>
		/// Receives the solver's answer. Both outcomes mark it ready, and NoResult leaves
		/// solvedPath null, so no hint is shown.
		/// </summary>
		private class SolutionResult : IResultConsumer
		{
			public PointsPath solvedPath { get; private set; }

			void IResultConsumer.Result(Token token, PointsPath result, IEnumerable<Goal> goal, DeviceInfo deviceInfo,
				double solveSeconds,
				Stopwatch timeFromDataReceived)
			{
				this.solvedPath = result;
				this.isReady = true;
			}

			void IResultConsumer.NoResult(Token token, DeviceInfo deviceInfo, double solveSeconds,
				Stopwatch timeFromDataReceived)
			{
				this.isReady = true;
			}

			public bool isReady { get; private set; }
		}
	}
}
