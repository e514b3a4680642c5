/*
 * Starts a battle request from the scene: it takes the model from the provider, throws if there is
 * none, and runs a new BattleRequestor, whose checks and windows handle the rest.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Components.StartBattle
{
    public class StartBattleProcess : MonoBehaviour
    {
        public GameModelProvider ModelProvider;

        [UsedImplicitly]
        private void StartBattleRequest()
        {
            var modelLocal = ModelProvider.GetModel();

            if (modelLocal == null)
                throw new System.InvalidOperationException("modelLocal");

            var requestor = new BattleRequestor(modelLocal);
            requestor.MakeRequest();
        }
    }
}
