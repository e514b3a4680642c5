using System;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.Wait
{
    public class WaitWindow : MonoBehaviour
    {
        /// <summary>
        /// Shows a modal wait window; the returned action closes it.
        /// </summary>
        public static Action Show()
        {
            throw new NotImplementedException("windows");
        }
    }
}
