// Stand-in for DOTween: the tweens the project starts, run on the Host's frame loop, really moving
// the values (eases, loops, yoyo, sequences, kill with complete).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum Ease
    {
        OutQuad,
        Linear,
        OutBack,
        OutQuart
    }

    public abstract class Tween
    {
        internal float Duration;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal Ease Ease = Ease.OutQuad;
        internal float Elapsed;
        private bool _begun;

        protected abstract void OnBegin();
        protected abstract void Apply(float position);

        /// <summary>Sets the tween at a point of one loop, from 0 to 1, through its ease.</summary>
        internal void Goto(float position)
        {
            if (!_begun)
            {
                _begun = true;
                OnBegin();
            }
            float t = Mathf.Clamp01(position), c = 1.70158f;
            switch (Ease)
            {
                case Ease.OutQuad: t = 1 - (1 - t) * (1 - t); break;
                case Ease.OutQuart: t = 1 - Mathf.Pow(1 - t, 4); break;
                case Ease.OutBack: t = 1 + (c + 1) * Mathf.Pow(t - 1, 3) + c * Mathf.Pow(t - 1, 2); break;
            }
            Apply(t);
        }

        /// <summary>Moves the tween on by a frame; false once it has ended.</summary>
        internal bool Advance(float deltaTime)
        {
            Elapsed += deltaTime;
            if (Duration <= 0f || Loops >= 0 && Elapsed >= Duration * Loops)
            {
                Goto(LoopType == LoopType.Yoyo && Loops % 2 == 0 ? 0f : 1f);
                return false;
            }
            int loop = (int)(Elapsed / Duration);
            float fraction = Elapsed / Duration - loop;
            Goto(LoopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - fraction : fraction);
            return true;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action _begin;
        private readonly Action<float> _apply;

        internal Tweener(float duration, Action begin, Action<float> apply)
        {
            Duration = duration;
            _begin = begin;
            _apply = apply;
        }

        protected override void OnBegin() => _begin();
        protected override void Apply(float position) => _apply(position);
    }

    public class Sequence : Tween
    {
        private readonly List<(float At, Tween Tween)> _items = new List<(float, Tween)>();

        public Sequence Append(Tween tween)
        {
            _items.Add((Duration, tween));
            Duration += tween.Duration;
            return this;
        }

        public Sequence Join(Tween tween)
        {
            var at = _items.Count == 0 ? 0f : _items[_items.Count - 1].At;
            _items.Add((at, tween));
            Duration = Mathf.Max(Duration, at + tween.Duration);
            return this;
        }

        protected override void OnBegin() { }

        protected override void Apply(float position)
        {
            foreach (var item in _items)
                item.Tween.Goto(item.Tween.Duration <= 0f ? 1f : (position * Duration - item.At) / item.Tween.Duration);
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _playing = new List<Tween>();

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Play(Tween tween)
        {
            if (!_playing.Contains(tween))
                _playing.Add(tween);
        }

        internal static void Kill(Tween tween)
        {
            _playing.Remove(tween);
        }

        internal static void Tick(float deltaTime)
        {
            foreach (var tween in _playing.ToArray())
                if (_playing.Contains(tween) && !tween.Advance(deltaTime))
                    _playing.Remove(tween);
        }

        internal static void Clear()
        {
            _playing.Clear();
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// A tween here only moves once Play is called on it, whereas DOTween, with its default
        /// settings, starts each new tween or sequence playing by itself.
        /// </summary>
        public static T Play<T>(this T tween) where T : Tween
        {
            DOTween.Play(tween);
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.Loops = loops;
            tween.LoopType = loopType;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        /// <summary>
        /// With complete set, this stub jumps to the end of a single loop, so a Yoyo tween with an
        /// even loop count ends at its end value, whereas DOTween completes every loop and leaves
        /// such a tween back at its start.
        /// </summary>
        public static void Kill(this Tween tween, bool complete = false)
        {
            DOTween.Kill(tween);
            if (complete)
                tween.Goto(1f);
        }

        public static Tweener DOColor(this Graphic target, Color end, float duration)
        {
            return To(() => target.color, v => target.color = v, end, duration, Color.Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float end, float duration)
        {
            return To(() => target.alpha, v => target.alpha = v, end, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOScale(this Transform target, Vector3 end, float duration)
        {
            return To(() => target.localScale, v => target.localScale = v, end, duration, Vector3.Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 end, float duration)
        {
            return To(() => target.eulerAngles, v => target.eulerAngles = v, end, duration, Vector3.Lerp);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 end, float duration)
        {
            return To<Vector3>(() => target.anchoredPosition, v => target.anchoredPosition = v, end, duration, Vector3.Lerp);
        }

        private static Tweener To<T>(Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            return new Tweener(duration, () => start = get(), t => set(lerp(start, end, t)));
        }
    }
}
