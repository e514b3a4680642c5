using System;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.Wait
{
    public class WaitWindow : Window
    {
        /// <summary>
        /// Shows a modal wait window; the returned action closes it.
        /// </summary>
        public static Action Show()
        {
            return WinManager.instance.ShowWindow(new WindowInfo<WaitWindow>((M3WindowType)EWindowType.Wait)).Close;
        }
    }
}
