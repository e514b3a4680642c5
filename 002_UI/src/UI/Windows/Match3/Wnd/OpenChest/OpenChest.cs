using System;
using Model.Impl.Chest;
using NorleTia.WinSystem;
using Tutorial.Base;
using UI.Windows.Match3.Wnd.WinLooseBattle;

namespace UI.Windows.Match3.Wnd.OpenChest
{
    /// <summary>
    /// The content of an opened chest.
    /// </summary>
    public class OpenChestInfo
    {
        public string title;
        public ChestVisualTypes ChestVisual;
        public ChestContent[] Contents;
    }

    /// <summary>
    /// Shows the chest while its content is on its way; the content may arrive before the window exists, so it is kept here.
    /// </summary>
    public class OpenChestWindowInfo : WindowInfo<OpenChestWindow>
    {
        public OpenChestWindowInfo(ChestVisualTypes chestVisual) : base((M3WindowType)EWindowType.OpenChest)
        {
            this.chestVisual = chestVisual;
        }

        public ChestVisualTypes chestVisual { get; }
        public OpenChestInfo content { get; private set; }
        public Action onGetPressed { get; private set; }

        public void OnChestContentRecieved(OpenChestInfo content, Action onGetPressed)
        {
            this.content = content;
            this.onGetPressed = onGetPressed;
        }
    }

    /// <summary>
    /// Shows info.content once it has arrived: a label for each reward (its count and card, or its type), and the Get
    /// button.
    /// </summary>
    public class OpenChestWindow : Window<OpenChestWindowInfo>
    {
        private bool _shown;

        private void Awake()
        {
            TutorialObject.AddChildren(transform, "chest.gatherGoogs");
        }

        private void Update()
        {
            if (_shown || info.content == null)
            {
                return;
            }
            _shown = true;
            foreach (var reward in info.content.Contents)
            {
                WindowParts.Label(transform, reward.Count + " " + (reward.Card != null ? Locale.GetText(reward.Card.title) : reward.ChestContentType.ToString()));
            }
            WindowParts.Button(transform, "get", Get);
        }

        public void Get()
        {
            info.onGetPressed.Fire();
            Close();
        }
    }
}
