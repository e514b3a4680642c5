/*
 * Defines one tutorial that starts once the new-arena window has closed. With a click blocker and
 * blackout up, it shows two hints one after the other, each waiting for any click before it is
 * hidden, followed by a 0.1 s pause and a free. It then lifts the blackout and click blocker and
 * marks itself completed.
 */
using Main;
using Tutorial.Base;
using Tutorial.EventTriggers.Common;
using UI.Windows.Match3;

namespace Tutorial.Script
{
	public class ArenaWithTimersScript
	{
		public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
		{
			tutorialSystem.RegisterTutorial(NewArenaHint);
		}

		private const string FIRST_HINT_NAME		 = "hint.arena";
		private const string FIRST_HINT_TEMPLATE	 = "ArenaHint";
		private const string SECOND_HINT_NAME		 = "hint.arena.timer";
		private const string SECOND_HINT_TEMPLATE	 = "ArenaHintWithTimer";
		private const string TUTORIAL_NAME 	 		 = "newArenaWithTimers";
		/// <summary>
		/// The first hint is freed before the second is allocated, so only one of the two hint
		/// objects is allocated at a time.
		/// </summary>
		private static readonly TutorialTemplate NewArenaHint = new TutorialTemplate(
			TUTORIAL_NAME,
			new Base.Triggers.AllTriggers(new TriggerWindowClosed(EWindowType.NewArena)), 
			new ScenarioBuilder()
				.ActivateClickBlocker()
				.ActivateBlackout()
				.AllocateHint(FIRST_HINT_NAME, FIRST_HINT_TEMPLATE)
				.SetHintTextAndShow(FIRST_HINT_NAME, "ET_TUTOR_NEW_ARENA_WITH_TIMERS")
				.WaitForTrigger(new TriggerAnyClick())
				.HideHint(FIRST_HINT_NAME)
				.WaitForSeconds(0.1f)
				.FreeHint(FIRST_HINT_NAME)
				.AllocateHint(SECOND_HINT_NAME, SECOND_HINT_TEMPLATE)
				.SetHintTextAndShow(SECOND_HINT_NAME, "ET_TUTOR_NEW_ARENA_WITH_TIMERS2")
				.WaitForTrigger(new TriggerAnyClick())	
				.HideHint(SECOND_HINT_NAME)
				.WaitForSeconds(0.1f)
				.FreeHint(SECOND_HINT_NAME)
				.DeactivateBlackout()
				.DeactivateClickBlocker()
				.MarkAsCompletedTutorial(TUTORIAL_NAME)
			) 
			{
				isFirstStageTutorial = false
			};
	}
}
