using System;

namespace Model
{
    public enum GameViews
    {
        Undefined,
        MainMenu,
        Battle,
    }

    /// <summary>
    /// Loads the scene of each view. current starts Undefined; each change raises OnCurrentViewChanged(previous, new).
    /// </summary>
    public interface IViewController
    {
        GameViews current { get; }

        event Action<GameViews, GameViews> OnCurrentViewChanged;

        void SetView(GameViews view, bool unloadOthers, bool additive, Action onLoaded);

        void SetSceneAndUnloadUnused(GameViews activeView, GameViews viewToUnload, Action onReady);

        /// <summary>
        /// Returns to the previous view.
        /// </summary>
        void Back();
    }
}
