/*
 * Builds an AnimationsPlayedOneByOne composite by asking each serialized child builder, in array
 * order, for its animation and adding it, passing every child the same parameters.
 */
namespace AnimationSystem
{
	using M3.Animations;
	
	using UnityEngine;
	
	
	public class AnimationPlayedSequental : AnimationBuilder
	{
		
		[SerializeField]
		protected AnimationBuilder[] _animations;

		public override IAnimation CreateAnimation(IAnimationParameters parameters = null)
		{
			var animationList = new AnimationsPlayedOneByOne();
			_animations.ForEach((AnimationBuilder x) => animationList.AddAnimation(x.CreateAnimation(parameters)));
			return animationList;
		}
	}
}
