/*
 * Forwards a Back button to the model's view controller once the model provider is ready; before
 * that, Back does nothing.
 */
using System.Collections;
using Components;
using JetBrains.Annotations;
using Model;
using UnityEngine;

namespace UI
{
    public class SwitchGameViewsHelper : MonoBehaviour
    {
        public GameModelProvider modelProvider;

        private IGameModel _model;

        protected IEnumerator Start()
        {
            yield return modelProvider.WaitForInitialization();

            _model = modelProvider.GetModel();
        }

        [UsedImplicitly]
        public void Back()
        {
            if (_model != null)
            {
                _model.viewController.Back();
            }
        }
    }
}
