// Stand-in for DOTween (DG.Tweening): tweens that run over the engine stand-in's frames on scaled time (not DOTween's code).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

public delegate void TweenCallback();

// Accepted; every tween runs linearly.
public enum Ease { Linear }
public enum LoopType { Restart, Yoyo }

public class Tweener
{
    internal static readonly List<Tweener> _all = new List<Tweener>();
    readonly Object _target;
    readonly float _duration;
    readonly System.Action _begin;
    readonly System.Action<float> _apply;
    float _elapsed;
    int _loops = 1;
    LoopType _loopType;
    TweenCallback _onComplete;
    bool _begun;

    // begin takes the start value on the first update; apply sets the value at a 0..1 position.
    internal Tweener(Object target, float duration, System.Action begin, System.Action<float> apply)
    {
        _target = target;
        _duration = duration;
        _begin = begin;
        _apply = apply;
        _all.Add(this);
    }

    public Tweener SetEase(Ease ease) { return this; }
    public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart) { _loops = loops; _loopType = loopType; return this; }
    public Tweener OnComplete(TweenCallback action) { _onComplete = action; return this; }

    internal static void UpdateAll(float dt)
    {
        foreach (var t in _all.ToArray())
            if (t.Step(dt)) _all.Remove(t);
    }

    // True when finished (or its target was destroyed).
    bool Step(float dt)
    {
        if (!ReferenceEquals(_target, null) && _target == null) return true;
        if (!_begun) { _begun = true; _begin(); }
        _elapsed += dt;
        bool end = _loops > 0 && (_duration <= 0f || _elapsed >= _duration * _loops);
        int loop = 0;
        float f = 1f;
        if (end) loop = _loops - 1;
        else if (_duration > 0f) { loop = (int)(_elapsed / _duration); f = _elapsed / _duration - loop; }
        _apply(_loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - f : f);
        if (end && _onComplete != null) _onComplete();
        return end;
    }
}

public static class ShortcutExtensions
{
    // From the material's current colour to endValue.
    public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
    {
        Color from = Color.white;
        return new Tweener(null, duration, () => from = target.GetColor(property),
            t => target.SetColor(property, Color.LerpUnclamped(from, endValue, t)));
    }

    // Random offsets around the start (shrinking with fadeOut); ends where it started.
    public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10,
        float randomness = 90f, bool snapping = false, bool fadeOut = true)
    {
        Vector2 from = Vector2.zero;
        return new Tweener(target, duration, () => from = target.anchoredPosition, t =>
        {
            if (t >= 1f) { target.anchoredPosition = from; return; }
            double a = UnityEngine.Random.Range(0f, 6.2832f), s = strength * (fadeOut ? 1f - t : 1f);
            var p = from + new Vector2((float)(System.Math.Cos(a) * s), (float)(System.Math.Sin(a) * s));
            target.anchoredPosition = snapping ? new Vector2((float)System.Math.Round(p.x), (float)System.Math.Round(p.y)) : p;
        });
    }
}
