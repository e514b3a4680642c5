/*
 * Sets a named Animator bool to a fixed value when its animation runs. Initialize lets code supply
 * the animator, parameter name, value and wait duration instead of the inspector.
 */
namespace AnimationSystem.AnimatorControlled
{
	using UnityEngine;
	
	
	public class AnimationOnAnimatorBool : AnimationOnAnimator
	{
		
		[SerializeField]
		protected bool _value;
		
		[SerializeField]		
		protected string _parameterName;
		
		protected override void SetupAnimator(Animator animator)
		{
			animator.SetBool(this._parameterName, this._value);
		}
		
		public void Initialize(Animator animator, string boolName, bool boolValue, float duration)
		{
			this._animator = animator;
			this._parameterName = boolName;
			this._value = boolValue;
			this._duration = duration;
		}
	}
}
