/*
 * Registers four tutorials that follow the first chest through its slot states. They cover
 * starting the open while the chest is Idle, waiting while it is Active, collecting it when Ready,
 * and gathering the goods received. Each starts from a chest state or content check, not from the
 * previous tutorial, and its waits carry short tags. SetupLobbyChestHint keeps a lobby chest hint
 * from hiding on its usual timer while the start-open tutorial plays. NeedShowHint reports false
 * for a paid-open hint while the wait-for-ready tutorial plays.
 */
using System;
using JetBrains.Annotations;
using Main;
using Model.Chest;
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.Base.Triggers;
using Tutorial.Conditions;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Common;
using UI.Chest;
using UI.Lobby;
using UI.Windows.Match3;
using UnityEngine;

namespace Tutorial.Script
{
    public class ChestTutorial
    {
        private const string HINT     = "defaultHint";
        private const string ARROW    = "defaultArrow";
        /// <summary>
        /// Nothing reads this constant.
        /// </summary>
        private const float DELAY     = 5;
        /// <summary>
        /// These two names are both registered tutorial names and the keys that the static helpers
        /// pass to IsTutorialPlayedNow.
        /// </summary>
        private const string OPEN_TUTOR = "explainFirstChest.startOpen";
        private const string EXPLAIN_FIRSTCHEST_WAITFORREADY = "explainFirstChest.waitForReady";
        
        public const string GATHER_CHEST_CONTENT = "explainFirstChest.content";

        /// <summary>
        /// Throws ArgumentNullException for a null hint. Otherwise it changes the hint only while
        /// the start-open tutorial is playing, and this method never sets defaultTimeToHide back.
        /// </summary>
        public static void SetupLobbyChestHint([NotNull] LobbyChestHint hint)
        {
            if (hint == null)
            {
                throw new ArgumentNullException("hint");
            }
            
            if (Game.GetModel().tutorialSystem.IsTutorialPlayedNow(OPEN_TUTOR))
            {
                hint.defaultTimeToHide = float.MaxValue;
            }
        }
        
        public static bool NeedShowHint(LobbyChestHint.LobbyHintInfo info)
        {
            // Returns false only when both hold. For example, openPay true with the wait-for-ready
            // tutorial playing gives !true || !true = false; any other combination gives true.
            return !info.openPay || !Game.GetModel().tutorialSystem.IsTutorialPlayedNow(EXPLAIN_FIRSTCHEST_WAITFORREADY);
        }

        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(ExplainFirstChestStartOpen);
            tutorialSystem.RegisterTutorial(ExplainFirstChestWaitForReady);
            tutorialSystem.RegisterTutorial(ExplainFirstChestUrgeOpen);
            tutorialSystem.RegisterTutorial(ExplainFirstChestContent);    
        }


        public static TutorialTemplate ExplainFirstChestStartOpen = new TutorialTemplate(
            OPEN_TUTOR,
            new WhenChestInState(1, ChestInSlotState.Idle),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .ActivateBlackout()

                .AllocateHint(HINT)
                .AllocateArrow(ARROW)
                .SetHintTextAndShow(HINT, "ET_CT_START_OPEN")
                .ShowHint(HINT, "chests.slot0.hint")
                .ShowArrow(ARROW, "chests.slot0.arrow", 90)
                .StartHighlight("chests.slot0")

                // user should click on chest.
                .WaitForTrigger(new TriggerAnyClick(), "ch.hideOpenArrow")
                .HideArrow(ARROW)

                .WaitForTrigger(new WhenChestInState(1, ChestInSlotState.Active), "ch.startOpen")

                .StopHighlight("chests.slot0")
                .HideHint(HINT)
                .WaitForSeconds(0.1f)
                .FreeHint(HINT)
                .FreeArrow(ARROW)

                .MarkAsCompletedTutorial(OPEN_TUTOR),
            10)
        {
            // AllWindowsExcept is given no arguments, so no window type is exempted from the
            // conflict check.
            additionalCondition = ConflictsWithM3Windows.AllWindowsExcept()
        };
        
        /// <summary>
        /// Shows no arrow: only the hint and highlight appear while the chest is Active.
        /// </summary>
        public static TutorialTemplate ExplainFirstChestWaitForReady = new TutorialTemplate(
            EXPLAIN_FIRSTCHEST_WAITFORREADY,
            new WhenChestInState(1, ChestInSlotState.Active),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .ActivateBlackout()

                .AllocateHint(HINT)
                .SetHintTextAndShow(HINT, "ET_CT_WAIT_WHILE_OPENS")
                .ShowHint(HINT, "chests.slot0.hint")
                .StartHighlight("chests.slot0")

                .WaitForTrigger(new WhenChestInState(1, ChestInSlotState.Ready), "ch.opening")


                .StopHighlight("chests.slot0")
                .HideHint(HINT)
                .WaitForSeconds(0.1f)
                .FreeHint(HINT)

                .MarkAsCompletedTutorial(EXPLAIN_FIRSTCHEST_WAITFORREADY),
            10)
        {
            additionalCondition = ConflictsWithM3Windows.AllWindowsExcept()
        };

        /// <summary>
        /// The name is written as a literal here and again in MarkAsCompletedTutorial below; the
        /// two must match.
        /// </summary>
        public static TutorialTemplate ExplainFirstChestUrgeOpen = new TutorialTemplate(
            "explainFirstChest.urgeOpen",
            new WhenChestInState(1, ChestInSlotState.Ready),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .ActivateBlackout()

                .AllocateHint(HINT)
                .AllocateArrow(ARROW)
                .SetHintTextAndShow(HINT, "ET_CT_OPEN_CHEST")
                .ShowHint(HINT, "chests.slot0.hint")
                .ShowArrow(ARROW, "chests.slot0.arrow", 90)
                .StartHighlight("chests.slot0")

                // user should click on chest.
                .WaitForTrigger(new TriggerAnyClick(), "ch.hideCollectArrow")
                .HideArrow(ARROW)

                .WaitForTrigger(new WhenChestContentIsGot(), "ch.contentCollect")

                .StopHighlight("chests.slot0")
                .HideHint(HINT)
                .WaitForSeconds(0.1f)
                .FreeHint(HINT)
                .FreeArrow(ARROW)
                .DeactivateBlackout()

                .DeactivateClickBlocker()
                .MarkAsCompletedTutorial("explainFirstChest.urgeOpen"),
            10)
        {
            additionalCondition = ConflictsWithM3Windows.AllWindowsExcept()
        };

        /// <summary>
        /// Unlike the other three, it sets no additionalCondition and activates neither a click
        /// blocker nor a blackout.
        /// </summary>
        public static TutorialTemplate ExplainFirstChestContent = new TutorialTemplate(
            GATHER_CHEST_CONTENT,
            new WhenChestContentIsGot(),
            new ScenarioBuilder()
                .AllocateHint(HINT)

                .SetHintTextAndShow(HINT, "ET_CT_GATHER_GOODS")
                .ShowHint(HINT, "chest.gatherGoogs")

                // user should pick up the reward
                .WaitForTrigger(new WhenChestContentIsCollected(), "ch.goodsCollect")

                .HideHint(HINT)
                .WaitForSeconds(0.1f)
                .FreeHint(HINT)

                .MarkAsCompletedTutorial(GATHER_CHEST_CONTENT),
            10);
    }
}
