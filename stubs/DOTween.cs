// Stand-in for DOTween (DG.Tweening): tweens and sequences that the engine stand-in advances each
// frame, in scaled time or, with SetUpdate(true), unscaled time. A tween reads its start value
// when it starts playing, and is killed when its target is destroyed.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad
    }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool paused;
        internal bool killed;
        internal bool nested;
        internal bool unscaled;
        internal object id;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;

        public void TogglePause()
        {
            paused = !paused;
        }

        public void Kill(bool complete = false)
        {
            if (!killed && complete)
            {
                Advance(float.MaxValue);
            }
            killed = true;
        }

        internal virtual void Begin()
        {
        }

        internal abstract void Apply(float time);

        internal void Advance(float dt)
        {
            if (killed)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed = Math.Min(elapsed + dt, duration);
            Apply(elapsed);
            if (elapsed >= duration && !killed)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> apply;

        internal override void Begin()
        {
            begin();
        }

        internal override void Apply(float time)
        {
            float f = duration <= 0f ? 1f : time / duration;
            apply(ease == Ease.Linear ? f : f * (2f - f));
        }
    }

    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastStart;

        public Sequence Append(Tween t)
        {
            lastStart = duration;
            return Join(t);
        }

        public Sequence Join(Tween t)
        {
            t.nested = true;
            items.Add(new Item { at = lastStart, tween = t });
            duration = Math.Max(duration, lastStart + t.duration);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Apply(float time)
        {
            foreach (Item item in items)
            {
                if (killed)
                {
                    return;
                }
                if (item.done || time < item.at)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    item.done = true;
                    item.callback();
                }
                else if (item.tween.target is UnityEngine.Object o && !o)
                {
                    killed = true;
                }
                else
                {
                    item.tween.Advance(Math.Min(time - item.at, item.tween.duration) - item.tween.elapsed);
                    item.done = item.tween.killed;
                }
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence { ease = Ease.Linear };
            tweens.Add(s);
            return s;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                // Matches only ids set with SetId, unlike DOTween, which also matches a tween's
                // target.
                if (!t.killed && Equals(t.id, targetOrId))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static Tweener To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            var t = new Tweener { target = target, duration = duration };
            t.begin = () => start = get();
            t.apply = f => set(lerp(start, end, f));
            tweens.Add(t);
            return t;
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target is UnityEngine.Object o && !o)
                {
                    t.killed = true;
                }
                if (!t.killed && !t.nested && !t.paused)
                {
                    t.Advance(t.unscaled ? unscaledDeltaTime : deltaTime);
                }
            }
            tweens.RemoveAll(t => t.killed || t.nested);
        }

        internal static void Clear()
        {
            tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float f) => a + (b - a) * f;
        private static Vector3 Lerp(Vector3 a, Vector3 b, float f) => a + (b - a) * f;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.To(target, () => target.rotation, q => target.rotation = q, endValue, duration, Quaternion.Lerp);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, (a, b, f) => a + (b - a) * f);
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.fieldOfView, v => target.fieldOfView = v, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        private static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return DOTween.To(target, () => get().a, a => set(new Color(get().r, get().g, get().b, a)), endValue, duration, Lerp);
        }
    }
}
