/*
 * Fires a named Animator trigger when its animation runs. Initialize lets code supply the
 * animator, trigger name and wait duration instead of the inspector.
 */
namespace AnimationSystem.AnimatorControlled
{
	using UnityEngine;
	
	public class AnimationOnAnimatorTrigger : AnimationOnAnimator
	{
		
		[SerializeField]
		protected string _triggerName;
		
		protected override void SetupAnimator(Animator animator)
		{
			animator.SetTrigger(this._triggerName);
		}
		
		public void Initialize(Animator animator, string trigger, float duration)
		{
			this._animator = animator;
			this._triggerName = trigger;
			this._duration = duration;
		}
	}
}
