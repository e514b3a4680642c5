/*
 * Each frame shows controlledGameObject when having an active battle request matches show, but
 * hides it once that request has battle info. With show true, a request still searching shows it;
 * with show false, having no request shows it.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Components.StartBattleScene
{
    public class ShowWhenActiveRequestInProgress : MonoBehaviour
    {
        public GameObject controlledGameObject;
        public GameModelProvider modelProvider;
        public bool show = false;

        [UsedImplicitly]
        private void Update()
        {
            var model = modelProvider.GetModel();
            var activeRequestInProgress = model.activeBattleRequest != null;
            var itShouldBe = !(activeRequestInProgress ^ show);

            if (show && itShouldBe && model.activeBattleRequest != null && model.activeBattleRequest.activeBattleInfo != null)
                itShouldBe = false;

            controlledGameObject.SetActive(itShouldBe);
        }
    }
}
