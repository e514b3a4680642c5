using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.UIActions
{
    /// <summary>
    /// UIAction base for Animator-driven effects; Start throws InvalidOperationException naming the
    /// object when Animator is unassigned, and subclasses that override Start skip this check
    /// unless they call base.Start.
    /// </summary>
    [Obsolete("Use AnimationOnAnimator instead")]
    public abstract class UiActionAnimator : UIAction
    {
        [FormerlySerializedAs("animator")]
        public Animator Animator;

        protected virtual void Start()
        {
            if (Animator == null)
            {
                throw new InvalidOperationException(string.Format("Field Animator not set on '{0}'", gameObject.name));
            }
        }
    }
}
