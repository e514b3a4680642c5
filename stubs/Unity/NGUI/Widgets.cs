// Stand-in for NGUI's widgets and input (UIWidget, UILabel, UISprite, UIProgressBar, UIToggle, UIInput, EventDelegate, UICamera,
// buttons): they hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [field: SerializeField]
    public Color color { get; set; } = new Color(1, 1, 1, 1);
}

public class UILabel : UIWidget
{
    [field: SerializeField]
    public string text { get; set; }
}

public class UISprite : UIWidget
{
    [field: SerializeField]
    public string spriteName { get; set; }
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField]
    private float _value = 1;

    public float value
    {
        get => _value;
        set => _value = Mathf.Clamp01(value);
    }
}

// A tap flips the value, then runs onChange.
public class UIToggle : MonoBehaviour
{
    public bool value;
    public List<EventDelegate> onChange = new();

    private void OnClick()
    {
        value = !value;
        onChange.ForEach(x => x.Execute());
    }
}

// Setting a new value shows it on the label (the default text when empty) and runs onChange.
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public List<EventDelegate> onChange = new();
    [SerializeField]
    private string _value = "";

    [field: SerializeField]
    public string defaultText { get; set; }

    public string value
    {
        get => _value;
        set
        {
            value ??= "";
            if (value == _value)
                return;
            _value = value;
            if (label)
                label.text = value.Length > 0 ? value : defaultText;
            foreach (var d in onChange.ToArray())
                d.Execute();
        }
    }
}

// Calls the target's method by name, private ones included, or the callback; equal when target, method name and callback are.
// Target and method name are serialized, as NGUI's are, so that a copy of a prefab's button calls the copy's target.
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] private MonoBehaviour _target;
    [SerializeField] private string _methodName;
    private readonly Callback _call;

    public EventDelegate(MonoBehaviour target, string methodName) => (_target, _methodName) = (target, methodName);

    public EventDelegate(Callback call) => _call = call;

    public void Execute()
    {
        _call?.Invoke();
        if (_target)
            _target.GetType().GetMethod(_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?.Invoke(_target, null);
    }

    public override bool Equals(object obj) => obj is EventDelegate d && ReferenceEquals(d._target, _target) && d._methodName == _methodName && Equals(d._call, _call);

    public override int GetHashCode() => HashCode.Combine(_target, _methodName);
}

// NGUI raises onClick with the clicked object and sends it OnClick; no input device exists here, so Click (the stand-in's own)
// is the tap.
public class UICamera : MonoBehaviour
{
    public static Action<GameObject> onClick;

    public static void Click(GameObject go)
    {
        onClick?.Invoke(go);
        foreach (var c in go.GetComponentsInChildren<MonoBehaviour>())
            if (c.gameObject == go)
                new EventDelegate(c, "OnClick").Execute();
    }

    // A finger put on the first object, dragged over the others in turn and lifted: the first gets OnPress(true), each
    // object reached OnDragOver with the first, and the first OnPress(false), as NGUI sends them.
    public static void Swipe(params GameObject[] objects)
    {
        Send(objects[0], "OnPress", true);
        foreach (var go in objects.Skip(1))
            Send(go, "OnDragOver", objects[0]);
        Send(objects[0], "OnPress", false);
    }

    // A finger put on the object, held there while the frame loop runs for that many seconds and lifted: OnPress(true),
    // then OnPress(false) and the tap (Click), as NGUI sends them.
    public static void Hold(GameObject go, float seconds)
    {
        Send(go, "OnPress", true);
        Engine.RunUntil(() => false, seconds);
        Send(go, "OnPress", false);
        Click(go);
    }

    private static void Send(GameObject go, string message, object arg)
    {
        foreach (var c in go.GetComponentsInChildren<MonoBehaviour>())
            if (c.gameObject == go)
                Engine.Call(c, message, arg);
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new();

    private void OnClick() => onClick.ForEach(x => x.Execute());
}

public class UIEventTrigger : MonoBehaviour
{
}

public class UIButtonScale : MonoBehaviour
{
}
