// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, its coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    internal bool _awoken, _started, _onEnabled;
    internal readonly List<Coroutine> _routines = new();

    // Runs the routine at once up to its first yield.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null)
            throw new ArgumentNullException(nameof(routine));
        if (_gameObject == null || _destroyed || _gameObject._asset || !_gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine(this, routine);
        _routines.Add(c);
        Engine._coroutines.Add(c);
        c.Step();
        return c;
    }

    public void StopCoroutine(Coroutine routine)
    {
        if (routine != null && routine._owner == this)
            routine.Stop();
    }

    public void StopAllCoroutines()
    {
        foreach (var c in _routines.ToArray())
            c.Stop();
    }
}

public class YieldInstruction
{
}

// Drives a routine and the IEnumerators it yields, as a stack. Stopping disposes the iterators, so their finally blocks run.
public sealed class Coroutine : YieldInstruction
{
    private readonly Stack<IEnumerator> _stack = new();
    private object _wait;
    private double _until;
    private bool _running, _stopRequested;
    internal readonly MonoBehaviour _owner;
    internal bool _done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        _owner = owner;
        _stack.Push(routine);
    }

    // _until is a frame number, or a time for WaitForSeconds (the tolerance lets ten 0.1f frames reach 1 s).
    internal bool Ready(bool endOfFrame) => _wait switch
    {
        WaitForSeconds _ => !endOfFrame && Time._time >= _until - 1e-5,
        WaitForEndOfFrame _ => endOfFrame && Time.frameCount >= _until,
        Coroutine c => c._done,
        _ => !endOfFrame && Time.frameCount >= _until,
    };

    internal void Step()
    {
        _running = true;
        try
        {
            while (!_stopRequested)
            {
                var top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    // An exception ends this routine only.
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                        break;
                    continue;
                }
                _wait = top.Current;
                if (_wait is IEnumerator child)
                    _stack.Push(child);
                else if (!_stopRequested && !(_wait is Coroutine c && c._done))
                {
                    _until = _wait is WaitForSeconds s ? Time._time + s._seconds
                        : _wait is WaitForEndOfFrame && Engine._phase == 1 ? Time.frameCount : Time.frameCount + 1;
                    return;
                }
            }
        }
        finally
        {
            _running = false;
        }
        End();
        // Routines waiting on this one resume in the same step.
        foreach (var w in Engine._coroutines.ToArray().Where(w => !w._done && w._wait == this))
            w.Step();
    }

    // A routine that stops itself ends when it next yields.
    internal void Stop()
    {
        if (_running)
            _stopRequested = true;
        else if (!_done)
            End();
    }

    private void End()
    {
        _done = true;
        _owner._routines.Remove(this);
        while (_stack.Count > 0)
        {
            var iterator = _stack.Pop() as IDisposable;
            Engine.Try(() => iterator?.Dispose());
        }
    }
}

// Scaled time; each yield of the same instance waits the full time again.
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float _seconds;

    public WaitForSeconds(float seconds) => _seconds = seconds;
}

public sealed class WaitForEndOfFrame : YieldInstruction
{
}

// Driven as a nested routine: it resumes its parent once keepWaiting turns false.
public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }

    public object Current => null;

    public bool MoveNext() => keepWaiting;

    public virtual void Reset()
    {
    }
}

public class WaitForSecondsRealtime : CustomYieldInstruction
{
    private readonly float _time;
    private float _until = -1;

    public WaitForSecondsRealtime(float time) => _time = time;

    // Restarts after each wait, so a reused instance waits the full time again.
    public override bool keepWaiting
    {
        get
        {
            if (_until < 0)
                _until = Time.realtimeSinceStartup + _time;
            bool wait = Time.realtimeSinceStartup < _until;
            if (!wait)
                _until = -1;
            return wait;
        }
    }
}
