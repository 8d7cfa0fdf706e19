// Stand-in for DOTween (namespace DG.Tweening). A tween reads its start value when it starts, moves to its
// end value over its duration in game time (easing is linear here), then calls OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutBounce }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float delay, elapsed;
        internal TweenCallback onComplete;

        // Advances by dt; returns the time left over once finished, or a negative value while running.
        internal abstract float Advance(float dt);
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> set;

        internal Tweener(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            DOTween.active.Add(this);
        }

        internal override float Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return -1;
            if (set == null) set = begin();
            float t = duration <= 0 ? 1 : Math.Min(1f, (elapsed - delay) / duration);
            set(t);
            if (t < 1) return -1;
            if (onComplete != null) onComplete();
            return elapsed - delay - duration;
        }

        public Tweener SetDelay(float d) { delay = d; return this; }
        /// <summary>
        /// The ease argument is ignored, so a tween given OutBounce still moves linearly here,
        /// whereas DOTween would bounce near the end value.
        /// </summary>
        public Tweener SetEase(Ease ease) { return this; }
    }

    public class Sequence : Tween
    {
        readonly Queue<Tween> queue = new Queue<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            queue.Enqueue(t);
            return this;
        }
        public Sequence SetDelay(float d) { delay = d; return this; }
        public Sequence OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal override float Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return -1;
            float left = Math.Min(dt, elapsed - delay);
            while (queue.Count > 0)
            {
                left = queue.Peek().Advance(left);
                if (left < 0) return -1;
                queue.Dequeue();
            }
            if (onComplete != null) onComplete();
            return left;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> active = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            active.Add(s);
            return s;
        }

        internal static void Step()
        {
            foreach (Tween t in active.ToArray())
                if (t.Advance(Time.deltaTime) >= 0) active.Remove(t);
        }

        internal static void Clear() { active.Clear(); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                Vector3 from = target.localScale, to = Vector3.one * endValue;
                return t => target.localScale = from + (to - from) * t;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                float from = target.localPosition.y;
                return t => target.localPosition = new Vector3(target.localPosition.x, Mathf.Lerp(from, endValue, t), target.localPosition.z);
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return t => target.anchoredPosition = Vector2.Lerp(from, endValue, t);
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                float from = target.anchoredPosition.x;
                return t => target.anchoredPosition = new Vector2(Mathf.Lerp(from, endValue, t), target.anchoredPosition.y);
            });
        }
    }
}
