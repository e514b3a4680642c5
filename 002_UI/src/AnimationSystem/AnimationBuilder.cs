using M3.Animations;
using UnityEngine;

namespace AnimationSystem
{
    /// <summary>
    /// An inspector-configured factory: each call returns a fresh animation, the parameters passed down to child builders.
    /// </summary>
    public abstract class AnimationBuilder : MonoBehaviour
    {
        public abstract IAnimation CreateAnimation(IAnimationParameters parameters = null);
    }
}
