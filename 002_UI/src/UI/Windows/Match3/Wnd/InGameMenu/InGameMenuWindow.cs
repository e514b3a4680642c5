/*
 * Builds a close button and two toggles, music and sound; each toggle starts at its
 * M3AudioController flag and writes every later change straight back to that flag through the
 * setter lambda it is given.
 */
using System;
using Audio;
using Model;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.InGameMenu
{
    public class InGameMenuWindowInfo : WindowInfo<InGameMenuWindow>
    {
        public InGameMenuWindowInfo(IGameModel model) : base((M3WindowType)EWindowType.InGameMenu)
        {
        }
    }

    /// <summary>
    /// The lobby's options menu: the music and sound switches, kept in the user's audio settings.
    /// </summary>
    public class InGameMenuWindow : Window<InGameMenuWindowInfo>
    {
        private void Awake()
        {
            WindowParts.Button(transform, "close", Close);
            Switch("music", M3AudioController.musicOn, x => M3AudioController.musicOn = x);
            Switch("sound", M3AudioController.audioEffectsOn, x => M3AudioController.audioEffectsOn = x);
        }

        private void Switch(string name, bool on, Action<bool> set)
        {
            var toggle = WindowParts.Child(transform, name).AddComponent<UIToggle>();
            // The value is set before the change delegate is added, so this first assignment does
            // not write the setting back.
            toggle.value = on;
            toggle.onChange.Add(new EventDelegate(() => set(toggle.value)));
        }
    }
}
