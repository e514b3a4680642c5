using System;

namespace M3.Animations
{
    /// <summary>
    /// A visual step; its play contract comes with the animation runtime.
    /// </summary>
    public interface IAnimation
    {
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
    /// Plays its children strictly in order: an appended action runs when reached, a wait lasts its seconds.
    /// </summary>
    public class AnimationsPlayedOneByOne : IAnimation, ICompositeOfAnimations
    {
        public void AddAnimation(IAnimation animation)
        {
            throw new NotImplementedException("match-3");
        }

        public void AppendAction(Action action)
        {
            throw new NotImplementedException("match-3");
        }

        public void AppendWaitForSeconds(float seconds)
        {
            throw new NotImplementedException("match-3");
        }
    }

    /// <summary>
    /// Starts all children at once and finishes when all have finished.
    /// </summary>
    public class AnimationsPlayedParallel : IAnimation, ICompositeOfAnimations
    {
        public void AddAnimation(IAnimation animation)
        {
            throw new NotImplementedException("match-3");
        }
    }
}
