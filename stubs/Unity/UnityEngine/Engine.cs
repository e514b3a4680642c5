// Stand-in for the Unity engine (UnityEngine): the frame loop the host and tests drive (the stand-in's own API), message dispatch and object lifetimes.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Engine
{
    private static readonly ConcurrentQueue<Action> _posted = new();
    private static readonly Dictionary<string, Action> _builders = new();
    private static readonly List<Object> _toDestroy = new();
    private static readonly Stopwatch _clock = Stopwatch.StartNew();
    private static double _lastTick;
    private static Action _pendingLoad;
    internal static readonly List<GameObject> _objects = new();
    internal static readonly List<MonoBehaviour> _behaviours = new();
    internal static readonly List<Coroutine> _coroutines = new();
    private static readonly Dictionary<(Type, string), MethodInfo> _messages = new();
    // 0 between frames, 1 in a frame before its end-of-frame step, 2 from that step on.
    internal static int _phase;

    public static float? fixedStep { get; set; }

    public static string[] buildScenes { get; set; } = new string[0];

    public static void Reset()
    {
        foreach (var go in _objects)
        {
            go._destroyed = true;
            go._components.ForEach(c => c._destroyed = true);
        }
        _objects.Clear();
        _behaviours.Clear();
        _coroutines.Clear();
        _toDestroy.Clear();
        _pendingLoad = null;
        _posted.Clear();
        _builders.Clear();
        buildScenes = new string[0];
        fixedStep = null;
        Time.Reset();
        _lastTick = _clock.Elapsed.TotalSeconds;
        SceneManager.Reset();
        Application.Reset();
        Screen.Reset();
        Resources.Reset();
        Facebook.Unity.FB.IsInitialized = false;
    }

    public static void RunFrame()
    {
        double now = _clock.Elapsed.TotalSeconds;
        if (!fixedStep.HasValue && _lastTick + 1.0 / 60 - now > 0.001)
        {
            Thread.Sleep(TimeSpan.FromSeconds(_lastTick + 1.0 / 60 - now));
            now = _clock.Elapsed.TotalSeconds;
        }
        Time.Advance(fixedStep ?? (float)(now - _lastTick));
        _lastTick = now;
        _phase = 1;
        try
        {
            for (int n = _posted.Count; n > 0 && _posted.TryDequeue(out var action); n--)
                Try(action);
            foreach (var b in _behaviours.ToArray())
            {
                if (b._started || !b._awoken || !b.running)
                    continue;
                b._started = true;
                if (Call(b, "Start") is IEnumerator routine)
                    b.StartCoroutine(routine);
            }
            Resume(false);
            Send("Update");
            Send("LateUpdate");
            _phase = 2;
            Resume(true);
            // Queued destroys and any pending scene load are done here, after the end-of-frame
            // coroutines have resumed. Unity destroys objects before rendering, so its
            // WaitForEndOfFrame routines no longer see them; here they still do.
            while (_toDestroy.Count > 0 || _pendingLoad != null)
            {
                var batch = _toDestroy.ToArray();
                _toDestroy.Clear();
                Array.ForEach(batch, DestroyNow);
                var load = _pendingLoad;
                _pendingLoad = null;
                load?.Invoke();
            }
            _behaviours.RemoveAll(b => b._destroyed);
        }
        finally
        {
            _phase = 0;
        }
    }

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
            RunFrame();
    }

    // Engine time here is Time.realtimeSinceStartup: the wall clock, or the sum of fixed steps.
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (!condition() && Time.realtimeSinceStartup < end)
            RunFrame();
        return condition();
    }

    public static void Post(Action action) => _posted.Enqueue(action);

    public static void Quit() => Broadcast("OnApplicationQuit");

    public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

    public static void RegisterScene(string name, Action build) => _builders[name] = build;

    internal static float realtime => fixedStep.HasValue ? Time.unscaledTime : (float)(Time._time + _clock.Elapsed.TotalSeconds - _lastTick);

    // See SceneManager.LoadScene.
    internal static void LoadScene(string name)
    {
        Action load = () =>
        {
            SceneManager.Activate(name);
            foreach (var go in _objects.ToArray())
            {
                if (go.transform._parent == null && !go._keep)
                    DestroyNow(go);
            }
            if (_builders.TryGetValue(name, out var build))
                build();
            SceneManager.Loaded();
        };
        // Unity never loads a scene at once. Here, between frames, the scene is built at once.
        // During a frame it is built at that frame's end, and a later call in the same frame
        // replaces an earlier one.
        if (_phase == 0)
            load();
        else
            _pendingLoad = load;
    }

    internal static void Destroy(Object o)
    {
        if (o)
            _toDestroy.Add(o);
    }

    internal static void DestroyNow(Object o)
    {
        if (o is null || o._destroyed)
            return;
        if (o is GameObject go)
        {
            Walk(go, false, true);
            Finish(go);
            go.transform._parent?._children.Remove(go.transform);
        }
        else if (o is Transform)
        {
            Debug.LogError("Destroying a Transform is not allowed; destroy its GameObject instead.");
        }
        else
        {
            if (o is MonoBehaviour b)
            {
                Deactivate(b, true);
                if (b._awoken)
                    Call(b, "OnDestroy");
            }
            o._destroyed = true;
            if (o is Component c)
                c._gameObject?._components.Remove(c);
        }
    }

    // OnDestroy through a hierarchy whose OnDisable has run, parents first.
    private static void Finish(GameObject go)
    {
        foreach (var c in go._components.ToArray())
        {
            if (c is MonoBehaviour b && b._awoken)
                Call(b, "OnDestroy");
            c._destroyed = true;
        }
        go._destroyed = true;
        _objects.Remove(go);
        foreach (var child in go.transform._children.ToArray())
            Finish(child.gameObject);
    }

    internal static void Attach(GameObject go, Component c)
    {
        c._gameObject = go;
        go._components.Add(c);
        if (go._asset || !(c is MonoBehaviour b))
            return;
        _behaviours.Add(b);
        if (go.activeInHierarchy)
            Activate(b);
    }

    // Sends the messages for a change of activeInHierarchy.
    internal static void Refresh(GameObject go, bool wasActive)
    {
        if (!go._asset && !go._destroyed && go.activeInHierarchy != wasActive)
            Walk(go, !wasActive, false);
    }

    // Awake/OnEnable (on) or OnDisable (off) through the object and its active children; when destroying, through all.
    internal static void Walk(GameObject go, bool on, bool destroying)
    {
        foreach (var c in go._components.ToArray())
        {
            if (!destroying && go.activeInHierarchy != on)
                return;
            if (c is MonoBehaviour b && !b._destroyed)
            {
                if (on)
                    Activate(b);
                else
                    Deactivate(b, true);
            }
        }
        foreach (var child in go.transform._children.ToArray())
        {
            if (child.gameObject._activeSelf || destroying)
                Walk(child.gameObject, on, destroying);
        }
    }

    internal static void Activate(MonoBehaviour b)
    {
        if (!b._awoken)
        {
            b._awoken = true;
            Call(b, "Awake");
        }
        if (b.enabled && !b._onEnabled && !b._destroyed)
        {
            b._onEnabled = true;
            Call(b, "OnEnable");
        }
    }

    // Unity stops coroutines when the object is deactivated or destroyed, not when the behaviour is disabled.
    internal static void Deactivate(MonoBehaviour b, bool stopCoroutines)
    {
        if (b._onEnabled)
        {
            b._onEnabled = false;
            Call(b, "OnDisable");
        }
        if (stopCoroutines)
            b.StopAllCoroutines();
    }

    private static void Send(string message)
    {
        foreach (var b in _behaviours.ToArray().Where(b => b._started && b.running))
            Call(b, message);
    }

    private static void Broadcast(string message, params object[] args)
    {
        foreach (var b in _behaviours.ToArray().Where(b => !b._destroyed))
            Call(b, message, args);
    }

    private static void Resume(bool endOfFrame)
    {
        foreach (var c in _coroutines.ToArray().Where(c => !c._done && c.Ready(endOfFrame)))
            c.Step();
        _coroutines.RemoveAll(c => c._done);
    }

    // Calls a message method, private and inherited ones included (never Reset or OnValidate: they are not asked for).
    // An exception in it is logged and the loop goes on, as in Unity.
    internal static object Call(MonoBehaviour b, string message, params object[] args)
    {
        var key = (b.GetType(), message);
        if (!_messages.TryGetValue(key, out var m))
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = key.Item1; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(message, flags, null, Array.ConvertAll(args, a => a.GetType()), null);
            _messages[key] = m;
        }
        object result = null;
        Try(() => result = m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null));
        return result;
    }

    internal static void Try(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
