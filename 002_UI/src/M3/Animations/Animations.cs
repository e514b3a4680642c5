using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace M3.Animations
{
    /// <summary>
    /// A visual step: a routine the host runs as a coroutine.
    /// </summary>
    public interface IAnimation
    {
        IEnumerator Play(MonoBehaviour host);
    }

    public interface IAnimationParameters
    {
        bool ContainsParameter(string name);
    }

    /// <summary>
    /// A sink for animations that play in the order they are added.
    /// </summary>
    public interface ICompositeOfAnimations
    {
        void AddAnimation(IAnimation animation);
    }

    /// <summary>
    /// An animation made of a routine.
    /// </summary>
    public class AnimationOfRoutine : IAnimation
    {
        private readonly Func<IEnumerator> _routine;

        public AnimationOfRoutine(Func<IEnumerator> routine)
        {
            _routine = routine;
        }

        public IEnumerator Play(MonoBehaviour host)
        {
            return _routine();
        }
    }

    /// <summary>
    /// Plays its children strictly in order: an appended action runs when reached, a wait lasts its seconds.
    /// </summary>
    public class AnimationsPlayedOneByOne : IAnimation, ICompositeOfAnimations
    {
        private readonly List<IAnimation> _animations = new List<IAnimation>();

        public void AddAnimation(IAnimation animation)
        {
            _animations.Add(animation);
        }

        public void AppendAction(Action action)
        {
            AddAnimation(new AnimationOfRoutine(() => Run(action)));
        }

        public void AppendWaitForSeconds(float seconds)
        {
            AddAnimation(new AnimationOfRoutine(() => Wait(seconds)));
        }

        public IEnumerator Play(MonoBehaviour host)
        {
            foreach (var animation in _animations)
            {
                yield return animation.Play(host);
            }
        }

        private static IEnumerator Run(Action action)
        {
            action();
            yield break;
        }

        private static IEnumerator Wait(float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }
    }

    /// <summary>
    /// Starts all children at once and finishes when all have finished.
    /// </summary>
    public class AnimationsPlayedParallel : IAnimation, ICompositeOfAnimations
    {
        private readonly List<IAnimation> _animations = new List<IAnimation>();

        public void AddAnimation(IAnimation animation)
        {
            _animations.Add(animation);
        }

        public IEnumerator Play(MonoBehaviour host)
        {
            foreach (var routine in _animations.Select(x => host.StartCoroutine(x.Play(host))).ToList())
            {
                yield return routine;
            }
        }
    }
}
