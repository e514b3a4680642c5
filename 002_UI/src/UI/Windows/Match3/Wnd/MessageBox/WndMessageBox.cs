using System;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.MessageBox
{
    /// <summary>
    /// Yes, No and Close have standard titles; CustomGreen is green and titled with the localized customButtonTitle.
    /// </summary>
    public enum MessageBoxButtonType
    {
        Yes,
        No,
        CustomGreen,
        Close,
    }

    /// <summary>
    /// A button closes the box, then runs onPressButton if set.
    /// </summary>
    public class MessageBoxButtonInfo
    {
        public MessageBoxButtonType type;
        public Action onPressButton;
        public string customButtonTitle;
    }

    public class WndMessageBox : MonoBehaviour
    {
        /// <summary>
        /// textKey is a locale key.
        /// </summary>
        public static void ShowLocalized(string textKey, MessageBoxButtonInfo[] buttons)
        {
            throw new NotImplementedException("windows");
        }

        /// <summary>
        /// One close button; onClose runs when the box closes.
        /// </summary>
        public static void ShowMessage(string text, Action onClose)
        {
            throw new NotImplementedException("windows");
        }

        public static void ShowMessage(string text, MessageBoxButtonInfo[] buttons)
        {
            throw new NotImplementedException("windows");
        }
    }
}
