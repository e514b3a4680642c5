/*
 * Registers tutorial scenarios with a single tutorial system. It hands that system, in turn, to
 * the FillTutorial method of each listed scenario class. Scenarios holds no state, and each listed
 * class registers its own templates.
 */
using Main;
using Tutorial.Base;
using Tutorial.Base.Triggers;
using Tutorial.EventTriggers;

using Tutorial.EventTriggers.Cards;

using Tutorial.EventTriggers.Common;

using Tutorial.EventTriggers.Lobby;
using Tutorial.Script;
using UI.Chest;
using UI.Lobby;
using UI.Windows.Match3;

namespace Tutorial
{
    public class Scenarios
    {
        /// <summary>
        /// Every call gets the same system instance, and the classes register their templates in
        /// the order of these calls.
        /// </summary>
        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            Match3Move.FillTutorial(tutorialSystem);
            FirstBattle.FillTutorial(tutorialSystem);
            SecondBattle.FillTutorial(tutorialSystem);
            ChestTutorial.FillTutorial(tutorialSystem);
            DeckSelectAndBattleButton.FillTutorial(tutorialSystem);
            PuzzleTutorialScript.FillTutorial(tutorialSystem);
            ArenaWithTimersScript.FillTutorial(tutorialSystem);
            DeckWithNewCardScript.FillTutorial(tutorialSystem);
            DeckEditionModeScript.FillTutorial(tutorialSystem);
            CanDisenchantCard.FillTutorial(tutorialSystem);
            CanCraftCard.FillTutorial(tutorialSystem);
        }
    }
}
