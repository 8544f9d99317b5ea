// Stand-in for the DOTween package (DG.Tweening): tweens that move values over scaled time, one
// step a frame after the coroutines, with the eases, loops, sequences, ids, targets and shortcuts
// that the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InOutSine, OutBack, OutCubic }

    public enum LoopType { Restart, Yoyo }

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    public class Tween
    {
        internal object id;
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool started;
        private float _elapsed;

        internal Tween(float duration)
        {
            this.duration = duration;
            DOTween.Tweens.Add(this);
        }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        public void Kill(bool complete = false)
        {
            if (!active) return;
            active = false;
            DOTween.Tweens.Remove(this);
            if (!complete) return;
            Begin();
            Goto(loops < 0 ? duration : FullDuration);
            onComplete?.Invoke();
        }

        public CustomYieldInstruction WaitForCompletion() => new WaitForTween(this);

        internal void Advance(float deltaTime)
        {
            Begin();
            _elapsed += deltaTime;
            if (_elapsed < FullDuration)
            {
                Goto(_elapsed);
                return;
            }
            Goto(FullDuration);
            active = false;
            DOTween.Tweens.Remove(this);
            onComplete?.Invoke();
        }

        internal void Begin()
        {
            if (started) return;
            started = true;
            OnBegin();
        }

        internal virtual void Goto(float time)
        {
            if (duration <= 0f)
            {
                Render(1f);
                return;
            }
            int loop = (int)(time / duration);
            float local = time - loop * duration;
            if (loops > 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            float p = local / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            Render(Evaluate(p));
        }

        internal virtual void OnBegin() { }

        internal virtual void Render(float easedProgress) { }

        private float Evaluate(float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * p) - 1f);
                case Ease.OutCubic: p -= 1f; return p * p * p + 1f;
                case Ease.OutBack: p -= 1f; return p * p * (2.70158f * p + 1.70158f) + 1f;
                default: return -p * (p - 2f);
            }
        }

        private sealed class WaitForTween : CustomYieldInstruction
        {
            private readonly Tween _tween;

            public WaitForTween(Tween tween) => _tween = tween;

            public override bool keepWaiting => _tween.active;
        }
    }

    /// <summary>
    /// One value from the start it has when the tween begins to the end given.
    /// </summary>
    public class Tweener : Tween
    {
        private readonly Func<Action<float>> _begin;
        private Action<float> _render;

        internal Tweener(Func<Action<float>> begin, float duration, object target) : base(duration)
        {
            _begin = begin;
            this.target = target;
        }

        internal override void OnBegin() => _render = _begin();

        internal override void Render(float easedProgress) => _render(easedProgress);
    }

    /// <summary>
    /// Appended tweens play one after another; a joined tween plays beside the last appended one.
    /// </summary>
    public class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> _items = new List<(float, Tween)>();
        private float _lastStart;

        internal Sequence() : base(0f) { }

        public Sequence Append(Tween tween) => Insert(duration, tween);

        public Sequence Join(Tween tween) => Insert(_lastStart, tween);

        public Sequence Play() => this;

        private Sequence Insert(float start, Tween tween)
        {
            DOTween.Tweens.Remove(tween);
            _items.Add((start, tween));
            _lastStart = start;
            duration = Math.Max(duration, start + tween.FullDuration);
            return this;
        }

        /// <summary>
        /// SetEase has no effect on a Sequence here, and SetLoops only makes it last longer, with
        /// every item held at its end after the first pass; DOTween eases and repeats whole
        /// sequences.
        /// </summary>
        internal override void Goto(float time)
        {
            foreach ((float start, Tween tween) in _items.Where(i => time >= i.start))
            {
                tween.Begin();
                tween.Goto(Math.Min(time - start, tween.FullDuration));
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new Tweener(() =>
            {
                int start = getter();
                return p => setter((int)Math.Round(start + (endValue - start) * p));
            }, duration, null);

        /// <summary>
        /// Kills the tweens whose id or target is the given object; returns how many.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = Tweens.Where(t => Equals(t.id, targetOrId) || Equals(t.target, targetOrId)).ToList();
            found.ForEach(t => t.Kill(complete));
            return found.Count;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in Tweens.ToList())
            {
                if (tween.active) tween.Advance(deltaTime);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static float L(float a, float b, float p) => a + (b - a) * p;

        private static Color L(Color a, Color b, float p) => new Color(L(a.r, b.r, p), L(a.g, b.g, p), L(a.b, b.b, p), L(a.a, b.a, p));

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(() => { float s = target.alpha; return p => target.alpha = L(s, endValue, p); }, duration, target);

        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            new Tweener(() => { Color s = target.color; return p => target.color = L(s, endValue, p); }, duration, target);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            new Tweener(() => { Color s = target.color; return p => target.color = L(s, endValue, p); }, duration, target);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            new Tweener(() => { float s = target.fillAmount; return p => target.fillAmount = L(s, endValue, p); }, duration, target);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(() => { Vector3 s = target.localScale; return p => target.localScale = s + (endValue - s) * p; }, duration, target);

        /// <summary>
        /// snapping is ignored in this stub, unlike DOTween, where true rounds the moved value to
        /// whole numbers.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(() =>
            {
                float s = target.localPosition.x;
                return p => target.localPosition = new Vector3(L(s, endValue, p), target.localPosition.y, target.localPosition.z);
            }, duration, target);

        /// <summary>
        /// Swings around the start scale, dying out, and ends on it.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            new Tweener(() =>
            {
                Vector3 s = target.localScale;
                // elasticity is ignored in this stub, unlike DOTween, where it sets how far the
                // swing goes back past the start scale.
                return p => target.localScale = s + punch * (Mathf.Sin(p * Mathf.PI * Math.Max(1, vibrato)) * (1f - p));
            }, duration, target);
    }
}
