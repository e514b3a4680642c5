using System;
using NorleTia.WinSystem;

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

    public class MessageBoxInfo : WindowInfo<WndMessageBox>
    {
        public MessageBoxInfo(string text, MessageBoxButtonInfo[] buttons) : base((M3WindowType)EWindowType.MessageBox)
        {
            this.text = text;
            this.buttons = buttons;
        }

        public string text { get; }
        public MessageBoxButtonInfo[] buttons { get; }

        /// <summary>
        /// Boxes stack: a second one opens over the first.
        /// </summary>
        public override bool unique => false;
    }

    /// <summary>
    /// The text, and a button for each of the buttons, named by its type.
    /// </summary>
    public class WndMessageBox : Window<MessageBoxInfo>
    {
        private void Awake()
        {
            WindowParts.Label(transform, info.text);
            for (var i = 0; i < info.buttons.Length; i++)
            {
                var index = i;
                var type = info.buttons[i].type;
                var button = WindowParts.Button(transform, type.ToString().ToLowerInvariant(), () => Press(index));
                WindowParts.Label(button.transform, type == MessageBoxButtonType.CustomGreen ? Locale.GetText(info.buttons[i].customButtonTitle) : type.ToString());
            }
        }

        /// <summary>
        /// textKey is a locale key.
        /// </summary>
        public static void ShowLocalized(string textKey, MessageBoxButtonInfo[] buttons)
        {
            ShowMessage(Locale.GetText(textKey), buttons);
        }

        /// <summary>
        /// One close button; onClose runs when the box closes.
        /// </summary>
        public static void ShowMessage(string text, Action onClose)
        {
            ShowMessage(text, new[] {new MessageBoxButtonInfo {type = MessageBoxButtonType.Close, onPressButton = onClose}});
        }

        public static void ShowMessage(string text, MessageBoxButtonInfo[] buttons)
        {
            WinManager.instance.ShowWindow(new MessageBoxInfo(text, buttons));
        }

        /// <summary>
        /// The player's press of the button at that index.
        /// </summary>
        public void Press(int index)
        {
            Close();
            info.buttons[index].onPressButton.Fire();
        }
    }
}
