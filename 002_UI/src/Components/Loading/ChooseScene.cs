/*
 * Picks the first scene after loading. Once the internet is reachable, the model is initialized
 * and the crossfade has finished, it opens the battle view if the model holds an active battle and
 * the main menu otherwise. The three waits run in order, so the view never switches while the
 * overlay is still fading.
 */
using System.Collections;
using NorleTia;
using JetBrains.Annotations;
using Model;
using UnityEngine;

namespace Components.Loading
{
    public class ChooseScene : MonoBehaviour
    {
        public GameModelProvider Model;

        [UsedImplicitly]
        private IEnumerator Start()
        {
            yield return Platform.WaitForInternetConnection();
            yield return Model.WaitForInitialization();
            yield return CrossfadeEffect.EndEffectAndWaitWhileActive();

            var model = Model.GetModel();
            // A battle request that has no battle info yet still counts as no battle, so the main
            // menu opens.
            var currentBattleInfo = (model.activeBattleRequest != null) ? model.activeBattleRequest.activeBattleInfo : null;

            yield return SwitchToNextScene(currentBattleInfo);
        }

        private IEnumerator SwitchToNextScene([CanBeNullAttribute] IActiveBattleInfo currentBattleInfo)
        {
            if (currentBattleInfo == null)
            {
                yield return LoadMainMenu();
                yield break;
            }

            yield return LoadBattleScene(currentBattleInfo);
        }

        private IEnumerator LoadBattleScene([NotNull] IActiveBattleInfo currentBattleInfo)
        {
            Model.GetModel().viewController.SetView(GameViews.Battle, false, false, null);
            yield return null;
        }

        private IEnumerator LoadMainMenu()
        {
            Model.GetModel().viewController.SetView(GameViews.MainMenu, true, false, null);
            yield return null;
        }
    }
}
