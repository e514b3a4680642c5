using NorleTia;
using Model;
using Tutorial.Base;
using Tutorial.Script;
using UI.Windows.Match3.Wnd.MessageBox;
using System.Collections;
using UI.Windows.Match3.Wnd.SelectFaction;

namespace Tutorial.TutorPrize
{
    /// <summary>
    /// Shows the reward-card choice and keeps the scenario waiting until the confirmation message
    /// is closed, or the choice could not be sent.
    /// </summary>
    public class ShowTutorPrizeWindow : TutorialStep 
    {
        private bool _operationComplete;

        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) {
            _model = Main.Game.GetModel();
            _communicator = _model.communicator;
            yield return ShowTutorPrizeWindowAndWaitForItClose();
        }
        
        protected IEnumerator ShowTutorPrizeWindowAndWaitForItClose() {
            
            int[] epicUnits = _model.configuration.startEpicUnits;
            
            // With no configured cards the step logs an error and ends right away, so the scenario
            // goes on without a reward.
            if (epicUnits == null || epicUnits.Length <= 0) {
                Log.Error("user.unit.epicChoice no unit to choose");
                yield break;
            }  
            
            WndSelectFaction.Show(new WndSelectFactioninfo (SendChoosedUnit, epicUnits));

            // Realtime wait, so polling continues while the game time scale is 0.
            var wait = new UnityEngine.WaitForSecondsRealtime(0.3f);

            // The loop ends when the confirmation closes, or when the send fails or times out.
            do {
                yield return wait;
            } while (_operationComplete == false);
            
        }

        private ICommunicator _communicator;
        private IGameModel _model;

        private void SendChoosedUnit(int selectedUnitId)
        {
            // 15f is passed as the message's timeout; an error is logged and ends the step.
            var cor = _communicator.SendMessage("user.unit.epicChoice", "client.ok", new PositionalParam<int>(selectedUnitId),
              (arr) => { OnCardAdded(selectedUnitId); }, 
              (error) => { Log.Error("user.unit.epicChoice:" + error); _operationComplete = true; }, 15f);
            CoroutineHelper.Start(cor);
        }

        private void OnCardAdded(int selectedUnitId)
        {
            
            PuzzleTutorialScript.MarkCongratsTutorialComplete();

            StringTemplate template = Locale.GetText("ET_CARD_ADDED");
            IUnitInfo unit = _model.catalog.GetUnitById(selectedUnitId);
            string message = Locale.GetText(template.ToString(new PositionalValue<string>(unit.title)));
            // The completion flag is set only when the message box is closed.
            WndMessageBox.ShowMessage(message, () => _operationComplete = true);
        }
    }
}
