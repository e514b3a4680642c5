using System;
using Model;
using UI.Components;
using User;
using UnityEngine;

namespace UI.Collection
{
    /// <summary>
    /// One faction page of cards.
    /// </summary>
    public class CollectionWindowItems : MonoBehaviour
    {
        public UIScrollView scrollView;

        public void Set(UserCollectionInfo info, ItemsFilter filter, Action<IUnitInfo> onTap)
        {
            throw new NotImplementedException("lobby");
        }
    }
}
