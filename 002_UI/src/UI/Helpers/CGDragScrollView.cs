using UI.Collection;
using UnityEngine;

namespace UI.Helpers
{
    /// <summary>
    /// Drag-scrolling of the lobby's pages; its scroll view is that of the collection's current page.
    /// </summary>
    public class CGDragScrollView : MonoBehaviour
    {
        public CollectionItemsPagesController pagesController;

        public UIScrollView scrollView { get; private set; }

        /// <summary>
        /// Called after a collection page switch.
        /// </summary>
        public void UpdateScrollMachinery()
        {
            scrollView = pagesController.GetCurrentPage().scrollView;
        }
    }
}
