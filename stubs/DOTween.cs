// Stand-in for DOTween (DG.Tweening): linear tweens and sequences, played on the host's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening;

public delegate void TweenCallback();
public enum Ease { OutBack }
public enum LoopType { Yoyo }

public class Tween
{
    internal float duration, elapsed;
    internal bool endless;
    internal Action<float> goTo;

    internal Tween(float duration, Action<float> goTo)
    {
        (this.duration, this.goTo) = (duration, goTo);
        DOTween.tweens.Add(this);
    }

    // An endless tween runs forth and back.
    internal bool Update(float deltaTime)
    {
        elapsed += deltaTime;
        int loop = endless ? (int)(elapsed / duration) : 0;
        float time = Math.Min(elapsed - loop * duration, duration);
        goTo(loop % 2 == 1 ? duration - time : time);
        return endless || elapsed < duration;
    }
}

public class Sequence : Tween
{
    private readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

    internal Sequence() : base(0, null) =>
        goTo = time => items.ForEach(i => { if (time >= i.at) i.tween.goTo(Math.Min(time - i.at, i.tween.duration)); });

    public Sequence Append(Tween tween)
    {
        DOTween.tweens.Remove(tween);
        items.Add((duration, tween));
        duration += tween.duration;
        return this;
    }

    public Sequence AppendCallback(TweenCallback callback)
    {
        bool called = false;
        return Append(new Tween(0, _ => { if (!called) callback(); called = true; }));
    }

    public Sequence AppendInterval(float interval)
    {
        duration += interval;
        return this;
    }
}

public static class DOTween
{
    internal static readonly List<Tween> tweens = new List<Tween>();

    public static Sequence Sequence() => new Sequence();

    internal static void Update(float deltaTime)
    {
        foreach (Tween tween in tweens.ToArray())
            if (!tween.Update(deltaTime)) tweens.Remove(tween);
    }
}

public static class ShortcutExtensions
{
    private static Tween To(Func<float> get, Action<float> set, float endValue, float duration)
    {
        float? from = null;
        return new Tween(duration, time =>
        {
            from ??= get();
            set(from.Value + (endValue - from.Value) * (duration > 0 ? time / duration : 1));
        });
    }

    public static Tween DOScaleY(this Transform target, float endValue, float duration) =>
        To(() => target.localScale.y, v => target.localScale.y = v, endValue, duration);

    // The uniform scale follows x.
    public static Tween DOScale(this Transform target, float endValue, float duration) =>
        To(() => target.localScale.x, v => target.localScale = Vector3.one * v, endValue, duration);

    public static Tween DOFade(this Text target, float endValue, float duration) =>
        To(() => target.color.a, v => target.color.a = v, endValue, duration);

    public static Tween DOFade(this CanvasGroup target, float endValue, float duration) =>
        To(() => target.alpha, v => target.alpha = v, endValue, duration);

    /// <summary>
    /// The ease is ignored and every tween stays linear, unlike DOTween, where OutBack overshoots
    /// its end value before settling.
    /// </summary>
    public static T SetEase<T>(this T tween, Ease ease) where T : Tween => tween;

    // Only endless yoyo loops (-1) are served.
    public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
    {
        // A count of two or more gives one plain run here, while DOTween plays the tween that many
        // times.
        tween.endless = loops < 0;
        return tween;
    }
}
