// Stand-in for DOTween (DG.Tweening) with its UI module: tweens and sequences that move a value
// over their duration as the player loop runs frames (scaled time), with SetDelay, From,
// OnComplete and DOComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed = -1f;
        // Eased by OutQuad (DOTween's default) unless linear.
        internal bool linear, nested, started, completed;
        internal TweenCallback onComplete;
        internal readonly int createdFrame = Time.frameCount;

        internal float Span { get { return delay + duration; } }

        // Jumps to the end value and fires OnComplete.
        internal void Complete()
        {
            if (!completed) Goto(Span);
        }

        // The start value is taken when the delay is over; OnComplete fires on reaching the end.
        internal void Goto(float time)
        {
            elapsed = Math.Min(time, Span);
            if (elapsed < delay || completed) return;
            if (!started) { started = true; Startup(); }
            float p = duration > 0f ? (elapsed - delay) / duration : 1f;
            Render(linear ? p : p * (2f - p));
            if (elapsed < Span) return;
            completed = true;
            if (!nested) DOTween.tweens.Remove(this);
            onComplete?.Invoke();
        }

        internal virtual void Startup() { }
        internal abstract void Render(float position);
    }

    public class Tweener : Tween
    {
        internal Action startup, makeFrom;
        internal Action<float> render;

        internal override void Startup() { startup(); }
        internal override void Render(float position) { render(position); }
    }

    // A timeline of tweens, each appended one after the others; it runs linearly.
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        internal Sequence() { linear = true; }

        public Sequence Append(Tween t)
        {
            t.nested = true;
            DOTween.tweens.Remove(t);
            items.Add((duration, t));
            duration += t.Span;
            return this;
        }

        internal override void Render(float position)
        {
            float local = position * duration;
            foreach (var item in items) item.tween.Goto(local - item.at);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        // Called by the player loop each frame; a tween made during a frame starts moving in the next.
        internal static void Step(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
                if (t.createdFrame < Time.frameCount) t.Goto(Math.Max(t.elapsed, 0f) + deltaTime);
        }

        internal static void Complete(object target)
        {
            foreach (Tween t in tweens.ToArray())
                if (ReferenceEquals(t.target, target)) t.Complete();
        }

        internal static void Clear() { tweens.Clear(); }

        // A tween of one value from where it is when the tween starts to the end value.
        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T), from = default(T);
            bool isFrom = false;
            var t = new Tweener { target = target, duration = duration };
            t.startup = () => start = isFrom ? from : get();
            t.render = p => set(lerp(start, end, p));
            t.makeFrom = () => { from = end; end = get(); isFrom = true; set(from); };
            return Add(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        // The target jumps to the given value at once and the tween goes back to where it was.
        public static Tweener From(this Tweener t)
        {
            if (!t.started) t.makeFrom();
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p) { return a + (b - a) * p; }
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return a + (b - a) * p; }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, Lerp);
        }

        // Scales out by punch and springs back to the start scale, vibrato times; elasticity
        // (0..1) is how far it swings back past the start.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Tweener t = DOTween.To(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration, (start, end, p) =>
            {
                float wave = (float)Math.Sin(p * Math.PI * vibrato);
                return start + punch * ((1f - p) * (wave >= 0f ? wave : wave * Mathf.Clamp01(elasticity)));
            });
            t.linear = true;
            return t;
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, Lerp);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To<Vector3>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, Lerp);
        }

        public static Tweener DOColor(this UnityEngine.UI.Graphic target, Color endValue, float duration)
        {
            return DOTween.To(target, () => target.color, c => target.color = c, endValue, duration, (a, b, p) =>
                new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p)));
        }

        public static Tweener DOFade(this UnityEngine.UI.Graphic target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration, Lerp);
        }

        // Completes the tweens of this target: each jumps to its end and fires OnComplete.
        public static void DOComplete(this Component target) { DOTween.Complete(target); }
    }
}
