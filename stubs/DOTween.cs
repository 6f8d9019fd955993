// Stand-in for the tween library (DG.Tweening): each tween sets its value on every frame that
// Engine.Frame runs, over its duration, and ends exactly on its end value.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening;

public enum Ease { Linear, InOutBack, OutBounce }

public class Tween
{
    internal static readonly List<Tween> running = new();
    internal Component target;
    internal float duration, elapsed;
    internal Action<float> apply;
    Action completed;
    Ease ease;

    public Tween OnComplete(Action action) { completed = action; return this; }
    public Tween SetEase(Ease shape) { ease = shape; return this; }

    internal static void Step()
    {
        running.RemoveAll(tween => tween.target.gameObject.destroyed);
        foreach (var tween in running.ToList().Where(running.Contains))
        {
            var progress = Math.Min((tween.elapsed += Time.deltaTime) / tween.duration, 1);
            tween.apply(progress < 1 ? tween.Eased(progress) : 1);
            if (progress < 1) continue;
            running.Remove(tween);
            tween.completed?.Invoke();
        }
    }

    /// <summary>
    /// These curves only approximate DOTween's InOutBack and OutBounce, whose standard back and
    /// bounce formulas give other values along the way.
    /// </summary>
    float Eased(float p) => ease switch
    {
        Ease.InOutBack => p * p * (3 - 2 * p) - .1f * (float)Math.Sin(2 * Math.PI * p),
        Ease.OutBounce => 1 - (float)Math.Abs(Math.Cos(2.5 * Math.PI * p)) * (1 - p) * (1 - p),
        _ => p,
    };
}

public static class TweenExtensions
{
    static readonly System.Random random = new();

    public static Tween DOMove(this Transform transform, Vector3 to, float duration) =>
        Run(transform, duration, transform.position, to, value => transform.position = value);

    public static Tween DOScale(this Transform transform, Vector3 to, float duration) =>
        Run(transform, duration, transform.localScale, to, value => transform.localScale = value);

    // Swings vibrato times, back past the start by elasticity, dying down.
    public static Tween DOPunchScale(this Transform transform, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
    {
        var from = transform.localScale;
        return Run(transform, duration, p =>
        {
            var swing = (float)Math.Sin(p * vibrato * 2 * Math.PI) * (1 - p);
            transform.localScale = from + punch * (swing < 0 ? swing * elasticity : swing);
        });
    }

    /// <summary>
    /// In this stub the offset is fresh random noise each frame, fading linearly; DOTween's version
    /// also takes vibrato and randomness, which set how often and how far it moves.
    /// </summary>
    public static Tween DOShakePosition(this Transform transform, float duration, float strength)
    {
        var from = transform.position;
        return Run(transform, duration, p => transform.position = from + new Vector3(Shake(), Shake(), Shake()) * (strength * (1 - p)));
    }

    public static Tween DOColor(this SpriteRenderer renderer, Color to, float duration)
    {
        var from = renderer.color;
        return Run(renderer, duration, p => renderer.color = new Color(Mix(from.r, to.r, p), Mix(from.g, to.g, p), Mix(from.b, to.b, p), Mix(from.a, to.a, p)));
    }

    public static void DOKill(this Component target) => Tween.running.RemoveAll(tween => tween.target == target);

    static Tween Run(Component target, float duration, Vector3 from, Vector3 to, Action<Vector3> set) => Run(target, duration, p => set(from * (1 - p) + to * p));
    static float Mix(float from, float to, float p) => from * (1 - p) + to * p;
    static float Shake() => (float)(random.NextDouble() * 2 - 1);

    static Tween Run(Component target, float duration, Action<float> apply)
    {
        var tween = new Tween { target = target, duration = duration, apply = apply };
        Tween.running.Add(tween);
        return tween;
    }
}
