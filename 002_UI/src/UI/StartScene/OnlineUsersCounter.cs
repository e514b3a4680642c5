/*
 * Every frame sets the Value label to a dash, and does nothing when no label is assigned.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace UI.StartScene
{
    public class OnlineUsersCounter : MonoBehaviour
    {
        public UILabel Value;

        [UsedImplicitly]
        private void Update()
        {
            if (Value == null)
                return;

            Value.text = "-";
        }
    }
}
