// Stand-in for DOTween (DG.Tweening): transform tweens advanced by the frame loop, eased, calling OnComplete at the end unless killed. A tween
// whose target is destroyed is dropped without completing, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening;

/// <summary>
/// Only three of DOTween's eases exist here, and their numbers are not the ones DOTween gives them,
/// so a cast between Ease and int does not match DOTween.
/// </summary>
public enum Ease
{
    InCirc,
    OutCirc,
    OutQuad,
}

// DOTween's default ease is OutQuad.
public sealed class Tweener
{
    internal Object _target;
    internal float _duration, _elapsed;
    internal Action<float> _apply;
    internal Ease _ease = Ease.OutQuad;
    internal Action _onComplete;

    public Tweener SetEase(Ease ease)
    {
        _ease = ease;
        return this;
    }

    public Tweener OnComplete(Action action)
    {
        _onComplete = action;
        return this;
    }

    internal float Eased(float t) => _ease switch
    {
        Ease.InCirc => 1 - MathF.Sqrt(1 - t * t),
        Ease.OutCirc => MathF.Sqrt(1 - (t - 1) * (t - 1)),
        _ => t * (2 - t),
    };
}

// Runs the live tweens on a hidden object that survives scene loads.
internal sealed class TweenRunner : MonoBehaviour
{
    private static TweenRunner _runner;
    private static readonly List<Tweener> _tweens = new();

    internal static Tweener Add(Object target, float duration, Action<float> apply)
    {
        if (!_runner)
        {
            _tweens.Clear();
            var go = new GameObject("[DOTween]");
            DontDestroyOnLoad(go);
            _runner = go.AddComponent<TweenRunner>();
        }
        var t = new Tweener { _target = target, _duration = duration, _apply = apply };
        _tweens.Add(t);
        return t;
    }

    internal static int Kill(Object target) => _tweens.RemoveAll(t => ReferenceEquals(t._target, target));

    private void Update()
    {
        foreach (var t in _tweens.ToArray())
        {
            if (!t._target)
            {
                _tweens.Remove(t);
                continue;
            }
            t._elapsed += Time.deltaTime;
            float f = t._duration > 0 ? Math.Min(1, t._elapsed / t._duration) : 1;
            t._apply(t.Eased(f));
            if (f < 1)
                continue;
            _tweens.Remove(t);
            t._onComplete?.Invoke();
        }
    }
}

/// <summary>
/// DOKill here takes no complete argument, unlike DOTween's, so a tween it drops is never first
/// jumped to its end.
/// </summary>
public static class ShortcutExtensions
{
    public static Tweener DOScale(this Transform target, float endValue, float duration)
    {
        var from = target.localScale;
        return TweenRunner.Add(target, duration, t => target.localScale = Lerp(from, new Vector3(endValue, endValue, endValue), t));
    }

    public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
    {
        float from = target.localPosition.x;
        return TweenRunner.Add(target, duration, t =>
        {
            var p = target.localPosition;
            p.x = Snap(from + (endValue - from) * t, snapping);
            target.localPosition = p;
        });
    }

    public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
    {
        var from = target.localPosition;
        return TweenRunner.Add(target, duration, t =>
        {
            var p = Lerp(from, endValue, t);
            target.localPosition = new Vector3(Snap(p.x, snapping), Snap(p.y, snapping), Snap(p.z, snapping));
        });
    }

    // Drops the target's live tweens unfinished, without their OnComplete; the count dropped.
    public static int DOKill(this Component target) => TweenRunner.Kill(target);

    private static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);

    private static float Snap(float v, bool snapping) => snapping ? MathF.Round(v) : v;
}
