namespace NorleTia.WinSystem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Object = UnityEngine.Object;

    /// <summary>
    /// Opens the window that matches an info, keeps track of the open windows and closes them by type.
    /// Windows stack: the last opened is the active one.
    /// </summary>
    public class WinManager : Singleton<WinManager>
    {
        private readonly List<Window> _windows = new List<Window>();

        public event Action<WindowInfo> OnWindowOpened;
        public event Action<WindowInfo> OnWindowClosed;

        /// <summary>
        /// Where new windows go; without it they are kept across scene loads on their own.
        /// </summary>
        public Transform root { get; set; }

        /// <summary>
        /// The open windows, the active one last; a window whose object is gone is no longer open.
        /// </summary>
        public IReadOnlyList<Window> windows
        {
            get
            {
                _windows.RemoveAll(x => !x);
                return _windows;
            }
        }

        /// <summary>
        /// While a unique type is open, its window is returned instead of a new one.
        /// </summary>
        public Window ShowWindow(WindowInfo info)
        {
            Window window = Find(info.windowType);
            if (window != null && info.unique)
            {
                return window;
            }

            var host = new GameObject(info.GetType().Name);
            host.SetActive(false);
            if (root)
            {
                host.transform.parent = root;
            }
            else
            {
                Object.DontDestroyOnLoad(host);
            }
            window = info.AddWindow(host);
            window.info = info;
            _windows.Add(window);
            host.SetActive(true);
            OnWindowOpened.Fire(info);
            return window;
        }

        /// <summary>
        /// Closes the last opened window of that type; closing a type that is not open does nothing.
        /// </summary>
        public void CloseWindow(WindowType type)
        {
            Window window = Find(type);
            if (window != null)
            {
                window.Close();
            }
        }

        public bool IsWindowOpened(WindowType type)
        {
            return Find(type) != null;
        }

        /// <summary>
        /// The top open window's info, or null when no window is open.
        /// </summary>
        public WindowInfo GetActiveWindow()
        {
            return windows.LastOrDefault()?.info;
        }

        internal void Close(Window window)
        {
            if (_windows.Remove(window))
            {
                window.gameObject.SetActive(false);
                Object.Destroy(window.gameObject);
                OnWindowClosed.Fire(window.info);
            }
        }

        private Window Find(WindowType type)
        {
            return windows.LastOrDefault(x => x.info.windowType.Equals(type));
        }
    }
}
