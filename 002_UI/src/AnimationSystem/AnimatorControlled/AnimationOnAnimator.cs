/*
 * Base for builders that drive a Unity Animator. The created animation first runs the subclass's
 * SetupAnimator on the serialized animator, then waits _duration seconds unless the parameters
 * contain "playWitoutDelay".
 */
namespace AnimationSystem.AnimatorControlled
{
	using M3.Animations;
	using UnityEngine;
	
	
	public abstract class AnimationOnAnimator : AnimationBuilder
	{
		
		[SerializeField]
		protected Animator _animator;
		
		[SerializeField]
		protected float _duration;
		
		protected abstract void SetupAnimator(Animator animator);
		
		private void SetupAnimator() => this.SetupAnimator(_animator);
		
		public override IAnimation CreateAnimation(IAnimationParameters parameters = null)
		{
			var a = new AnimationsPlayedOneByOne();
			a.AppendAction(SetupAnimator);
			
			if (parameters != null && parameters.ContainsParameter("playWitoutDelay"))
			{
				return a;
			}
			
			a.AppendWaitForSeconds(_duration);
			return a;
		}
	}
}
