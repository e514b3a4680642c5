using System;
using System.Collections;
using Tutorial.Base;

namespace Tutorial.TutorPrize
{
    /// <summary>
    /// Starts the next battle request and ends when it is done.
    /// </summary>
    public class MakeBattleRequest : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }
}
