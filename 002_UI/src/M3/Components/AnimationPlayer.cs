using System;
using M3.Animations;
using UnityEngine;

namespace M3.Components
{
    /// <summary>
    /// A queue runner: added animations play one after another, started as soon as the player is idle.
    /// </summary>
    public class AnimationPlayer : MonoBehaviour, ICompositeOfAnimations
    {
        /// <summary>
        /// True while anything is playing or queued.
        /// </summary>
        public bool isRunning
        {
            get { throw new NotImplementedException("match-3"); }
        }

        public void AddAnimation(IAnimation animation)
        {
            throw new NotImplementedException("match-3");
        }
    }
}
