/*
 * Connects the match-3 board driver to the battle session. The local player's drags flow from
 * Match3Driver events into a FingerPathForLiveView, then out as partial and final moves on the
 * battle request. Turns from other players are replayed on the driver as animations.
 * OnBattleRequest must supply the request and user id, and OnInitialState must initialize the
 * driver, before turns or input arrive; EnsureInitialized throws otherwise.
 */
using System;
using JetBrains.Annotations;
using M3;
using M3.Animations;
using M3.Components;
using M3.Controller;
using Model;
using UnityEngine;


namespace Battle.Match3
{
	
	
	public class BattleMatch3Component : BattleHandler
	{
		public Match3Driver Match3Driver;
		
		[NotNull]
		private IBattleContext _currentBattleRequest;
		
		private long _userId;

		private readonly FingerPathForLiveView _fingerPath = new FingerPathForLiveView();

		/// <summary>
		/// Clears the driver and pauses input. The request is nulled, so OnBattleRequest must run
		/// again before input is handled.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			Match3Driver.Reset();
			Match3Driver.PauseUserInteractions();
			_currentBattleRequest = null;
		}

		/// <summary>
		/// Stores the request used to send moves and the local user id, which is used to skip the
		/// user's own turns.
		/// </summary>
		public override void OnBattleRequest(IGameModel model, IBattleContext request)
		{
			base.OnBattleRequest(model, request);
			
			_currentBattleRequest = request;
			_userId = model.userInfo.userId;
		}
		
		public override void OnInitialState(IBattleState battle, ICompositeOfAnimations animations)
		{
			base.OnInitialState(battle, animations);
			
			Match3Driver.Initialize(battle.match3State, false);
			EnsureInitialized();
		}

		/// <summary>
		/// Runs for every final turn, including the local user's. For any non-bot turn it pends the
		/// driver's completion of the opponent move animation.
		/// </summary>
		public override void OnUserMatch3FinalTurnImmediate(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
		{
			EnsureInitialized();
			base.OnUserMatch3FinalTurnImmediate(turn, animations);
			if (!turn.isBot)
			{
				Match3Driver.PendCompleteMoveAnimationForOpponentWithParts();
			}
		}
		
		/// <summary>
		/// Returns early for the local user's own turn. For other players it animates the path,
		/// then appends a collapse, a check against the logic state and a check against the field
		/// state, in that order, onto the same composite.
		/// </summary>
		public override void OnUserMatch3FinalTurn(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
		{		
			EnsureInitialized();
			base.OnUserMatch3FinalTurn(turn, animations);
			
			if (turn.userId == _userId)
			{
				return;
			}

			CreateAndPendFinalMoveAnimation(turn, animations);
			Match3Driver.MakeMatch3CollapseIfNeeded(animations);
			Match3Driver.AppendCompareWithLogicState(turn.resultingState, animations);
			Match3Driver.AppendCompareFieldWithVisualState(turn.resultingState.field, animations);
		}

		/// <summary>
		/// Throws InvalidOperationException when the driver reference is unset or OnInitialState
		/// has not initialized the driver.
		/// </summary>
		private void EnsureInitialized()
		{
			if (Match3Driver == null)
			{
				throw new InvalidOperationException("Reference to Match3Driver not set.");
			}
			if (!Match3Driver.isInitialized)
			{
				throw new InvalidOperationException("Match3Driver is not initialized");
			}
		}
		
		/// <summary>
		/// Bot turns animate the whole path at once. A human opponent's path is animated as a
		/// partial move only if steps remain; completion is pended either way.
		/// </summary>
		private void CreateAndPendFinalMoveAnimation(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
		{
			if (turn.isBot)
			{
				Match3Driver.MoveWithBotAnimation(turn.path.Clone(), animations);
			}
			else
			{
				if (turn.path.Count > 0)
				{
					Match3Driver.MoveWithOpponentAnimationPartial(turn.path.Clone(), animations);
				}
				
				Match3Driver.PendCompleteMoveAnimationForOpponentWithParts();
			}	
		}

		/// <summary>
		/// Replays another player's partial drag on the board as it arrives; the local user's own
		/// partial turns are ignored.
		/// </summary>
		public override void OnUserMatch3PartialTurn(IUserMatch3PatrialTurn turn, ICompositeOfAnimations animations)
		{
			EnsureInitialized();
			
			base.OnUserMatch3PartialTurn(turn, animations);
			
			if (turn.userId == _userId)
			{
				return;
			}
			
			Match3Driver.MoveWithOpponentAnimationPartial(turn.path.Clone(), animations);
		}

		public void OnM3TurnTimerElapsed()
		{
			EnsureInitialized();
			Match3Driver.M3TurnTimerElapsed();
		}

		/// <summary>
		/// Subscribes driver input events to the finger path, and the finger path's outputs to the
		/// battle request.
		/// </summary>
		[UsedImplicitly]
		private void Awake()
		{
			Match3Driver.OnMoveStart += OnCurrentUserMoveStart;
			Match3Driver.OnMove += OnCurrentUserContinueMove;
			Match3Driver.OnMoveEnd += OnCurrentUserMoveEnd;
			
			_fingerPath.OnContinueMove += OnLiveContinueMove;
			_fingerPath.OnEndMove += OnLiveMoveEnd;
		}
		
		/// <summary>
		/// Sends the remaining path steps as the final move.
		/// </summary>
		private void OnLiveMoveEnd(PointsPath pathRemainings)
		{
			EnsureInitialized();
			_currentBattleRequest.Match3FinalMove(pathRemainings);
		}
		
		/// <summary>
		/// Forwards newly added steps as a partial move.
		/// </summary>
		private void OnLiveContinueMove(PointsPath pathSteps)
		{
			EnsureInitialized();
			_currentBattleRequest.Match3PartialMove(pathSteps);
		}

		/// <summary>
		/// A new touch while a path is in progress interrupts that path first. It then starts a new
		/// path and the match-3 turn timer on the request.
		/// </summary>
		private void OnCurrentUserMoveStart(Point point)
		{
			if (_fingerPath.isStarted)
			{
				_fingerPath.InterruptStartMove();
			}
			_fingerPath.StartMove(point);
			_currentBattleRequest.StartMatch3Timer();
		}
		
		private void OnCurrentUserContinueMove(PointsPath pathObject)
		{
			_fingerPath.ContinueMove(pathObject);
		}
		
		/// <summary>
		/// Input is paused before the overall path is handed to the finger path, so no further
		/// drags reach the driver afterwards.
		/// </summary>
		private void OnCurrentUserMoveEnd(PointsPath overallPath)
		{
			EnsureInitialized();
			Match3Driver.PauseUserInteractions();
	
			_fingerPath.EndMove(overallPath);
		}
	}
}
