using System;
using UnityEngine;

namespace UI.Helpers
{
    /// <summary>
    /// Drag-scrolling of the lobby's pages.
    /// </summary>
    public class CGDragScrollView : MonoBehaviour
    {
        /// <summary>
        /// Called after a collection page switch.
        /// </summary>
        public void UpdateScrollMachinery()
        {
            throw new NotImplementedException("lobby");
        }
    }
}
