using Components.StartBattle;
using Tutorial.Battle;

namespace Tutorial.TutorPrize
{
    /// <summary>
    /// Starts the next battle request.
    /// </summary>
    public class MakeBattleRequest() : TutorialAction(x => new BattleRequestor(Main.Game.GetModel()).MakeRequest());
}
