using System.Collections;
using System.Collections.Generic;
using M3.Animations;
using UnityEngine;

namespace M3.Components
{
    /// <summary>
    /// A queue runner: added animations play one after another, started as soon as the player is idle.
    /// </summary>
    public class AnimationPlayer : MonoBehaviour, ICompositeOfAnimations
    {
        private readonly Queue<IAnimation> _queue = new Queue<IAnimation>();
        private bool _playing;

        /// <summary>
        /// True while anything is playing or queued.
        /// </summary>
        public bool isRunning
        {
            get { return _playing || _queue.Count > 0; }
        }

        public void AddAnimation(IAnimation animation)
        {
            _queue.Enqueue(animation);
            if (!_playing)
            {
                StartCoroutine(PlayQueue());
            }
        }

        private IEnumerator PlayQueue()
        {
            _playing = true;
            try
            {
                while (_queue.Count > 0)
                {
                    yield return _queue.Dequeue().Play(this);
                }
            }
            finally
            {
                _playing = false;
            }
        }
    }
}
