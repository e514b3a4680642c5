/*
 * Sets a named Animator integer to a fixed value when its animation runs. Initialize lets code
 * supply the animator, parameter name, value and wait duration instead of the inspector.
 */
namespace AnimationSystem.AnimatorControlled
{
	using UnityEngine;
	
	
	public class AnimationOnAnimatorInt : AnimationOnAnimator
	{
		
		[SerializeField]
		protected int _value;
		
		[SerializeField]
		protected string _parameterName;
		
		protected override void SetupAnimator(Animator animator)
		{
			animator.SetInteger(this._parameterName, this._value);
		}
		
		public void Initialize(Animator animator, string intName, int intValue, float duration)
		{
			this._animator = animator;
			this._parameterName = intName;
			this._value = intValue;
			this._duration = duration;
		}
	}
}
