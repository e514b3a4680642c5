using UnityEngine;

namespace UI.Windows
{
    /// <summary>
    /// The objects a window makes under its own: a child, a label, and a button that calls back when tapped.
    /// </summary>
    public static class WindowParts
    {
        public static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent;
            return child;
        }

        public static UILabel Label(Transform parent, string text)
        {
            var label = Child(parent, text).AddComponent<UILabel>();
            label.text = text;
            return label;
        }

        public static GameObject Button(Transform parent, string name, EventDelegate.Callback onTap)
        {
            var button = Child(parent, name);
            button.AddComponent<UIButton>().onClick.Add(new EventDelegate(onTap));
            return button;
        }
    }
}
