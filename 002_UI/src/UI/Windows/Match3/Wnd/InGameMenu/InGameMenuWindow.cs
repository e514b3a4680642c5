using System;
using Model;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.InGameMenu
{
    public class InGameMenuWindowInfo
    {
        public InGameMenuWindowInfo(IGameModel model)
        {
            this.model = model;
        }

        public IGameModel model { get; }
    }

    /// <summary>
    /// The lobby's options menu.
    /// </summary>
    public class InGameMenuWindow : MonoBehaviour
    {
        public static void Show(InGameMenuWindowInfo info)
        {
            throw new NotImplementedException("windows");
        }
    }
}
