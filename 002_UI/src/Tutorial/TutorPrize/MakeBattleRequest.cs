using System.Collections;
using Components.StartBattle;
using Tutorial.Base;

namespace Tutorial.TutorPrize
{
    /// <summary>
    /// Starts the next battle request.
    /// </summary>
    public class MakeBattleRequest : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            new BattleRequestor(Main.Game.GetModel()).MakeRequest();
            yield break;
        }
    }
}
