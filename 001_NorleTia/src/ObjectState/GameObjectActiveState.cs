/*
 * Remembers a GameObject's activeSelf flag, forces it to a fixed active or inactive state, and can
 * restore the remembered flag. RememberState must be called before RestoreState.
 */
namespace NorleTia.ObjectState
{
    using System;    
    using UnityEngine;

    public class GameObjectActiveState : EntityState
    {
        private bool? _previous;
        private bool _desiredState;
        private GameObject _object;

        #region Public Methods

        public GameObjectActiveState(GameObject obj, bool desiredState)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            _object = obj;
            _desiredState = desiredState;
        }

        public override void RememberState()
        {
            _previous = _object.activeSelf;
        }

        /// <summary>
        /// Throws if nothing was remembered. The snapshot is kept after restoring, so this can be
        /// called again.
        /// </summary>
        public override void RestoreState()
        {
            if (!_previous.HasValue)
            {
                throw new InvalidOperationException("Previous state unknown. Call RememberState first.");
            }

            _object.SetActive(_previous.Value);
        }

        public override void SetToDesiredState()
        {
            _object.SetActive(_desiredState);
        }

        #endregion
    }
}
