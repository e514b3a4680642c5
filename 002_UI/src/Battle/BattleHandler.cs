using M3.Animations;
using Model;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// Base of the scene components that receive battle-model events, each with the animation composite they may
    /// append to. Subclasses override only the callbacks they need.
    /// </summary>
    public class BattleHandler : MonoBehaviour
    {
        public virtual void Reset()
        {
        }

        public virtual void OnBattleRequest(IGameModel model, IBattleContext request)
        {
        }

        public virtual void OnInitialState(IBattleState battle, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnBattleState(IBattleState battleState, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnDoAction(IDoAction doAction, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnTimers(ITimerInfo timerInfo, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnUserMatch3FinalTurn(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
        {
        }

        /// <summary>
        /// For a final turn applied without the animation queue.
        /// </summary>
        public virtual void OnUserMatch3FinalTurnImmediate(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
        {
        }

        public virtual void OnUserMatch3PartialTurn(IUserMatch3PatrialTurn turn, ICompositeOfAnimations animations)
        {
        }
    }
}
