/*
 * Abstract base for UI effects: BuildAnimation returns a sequence that runs the subclass's
 * PlayInternal if the object is active in the hierarchy, plays the audio event unless it is
 * Invalid, and optionally waits Duration seconds. Subclasses supply only PlayInternal.
 */
using System;
using NorleTia;
using JetBrains.Annotations;
using M3.Animations;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.UIActions
{
    [Obsolete("Use AnimationBuilder instead")]
    public abstract class UIAction : MonoBehaviour
    {
        [FormerlySerializedAs("duration")]
        [SerializeField]
        protected float Duration;

        [FormerlySerializedAs("type")]
        public UIActionType Type;

        [SerializeField]
        protected Audio.EAudioEventTag _eventAudio;

        public IAnimation BuildAnimation(bool waitForEndOfAnimation = true)
        {
            var animation = new AnimationsPlayedOneByOne();
            animation.AppendAction(PlayInternalWithHierarchyCheck);
            animation.AppendAction(PlayActionSound);

            // Without the wait, the sequence ends as soon as the effect and sound have started.
            if (waitForEndOfAnimation)
            {
                animation.AppendWaitForSeconds(Duration);
            }

            return animation;
        }

        private void PlayInternalWithHierarchyCheck()
        {
            // An inactive object skips its effect, but the sound still plays.
            if (gameObject.activeInHierarchy)
            {
                PlayInternal();
            }
        }

        private void PlayActionSound()
        {
            if (_eventAudio != Audio.EAudioEventTag.Invalid)
            {
                Audio.M3AudioController.PlayEvent(_eventAudio);
            }
        }

        [InspectorButton]
        public void TestPlay()
        {
            PlayInternalWithHierarchyCheck();
        }

        protected abstract void PlayInternal();
    }
}
