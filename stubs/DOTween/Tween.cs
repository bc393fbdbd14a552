// Stand-in for DOTween (DG.Tweening): tweens, their settings and the tween loop, driven by UnityEngine.PlayerLoop.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            PlayerLoop.BeforeUpdate += Update;
            PlayerLoop.OnReset += tweens.Clear;
        }

        /// <summary>
        /// Init does nothing here; in DOTween it creates the DOTween manager and applies the given
        /// options.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        /// <summary>The tweens not yet ended or killed; null when there are none.</summary>
        public static List<Tween> PlayingTweens()
        {
            List<Tween> playing = tweens.FindAll(t => !t.killed && !t.completed);
            return playing.Count > 0 ? playing : null;
        }

        internal static void Add(Tween t) => tweens.Add(t);

        static void Update()
        {
            foreach (Tween t in tweens.ToArray()) if (!t.killed && !t.completed) t.Advance(Time.deltaTime);
            tweens.RemoveAll(t => t.killed);
        }
    }

    public abstract class Tween
    {
        internal Object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, autoKill = true, started, completed, killed;
        internal TweenCallback onComplete;

        internal abstract void Startup();
        internal abstract void FromStartup();
        internal abstract void Apply(float t);

        internal void Advance(float dt)
        {
            if (target is Object o && o == null) { killed = true; return; }
            elapsed += dt;
            float p = elapsed - delay;
            if (p < 0f) return;
            if (loops >= 0 && p >= duration * loops) { Complete(); return; }
            int loop = duration > 0f ? (int)(p / duration) : 0;
            Goto(loop, duration > 0f ? p / duration - loop : 1f);
        }

        void Goto(int loop, float t)
        {
            if (!started) { started = true; Startup(); }
            // LoopType.Incremental plays like Restart here; in DOTween each Incremental loop
            // starts where the last one ended and adds the start-to-end difference again.
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(Evaluate(ease, t));
        }

        /// <summary>Jumps to the end and runs OnComplete (not for endless loops).</summary>
        public void Complete()
        {
            if (killed || completed || loops < 0) return;
            Goto(loops - 1, 1f);
            completed = true;
            killed = autoKill;
            if (onComplete == null) return;
            try { onComplete(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public void Kill(bool complete = false)
        {
            if (complete) Complete();
            killed = true;
        }

        /// <summary>Eases go by families (Sine, Quad ... Bounce) of In, Out and InOut, each built from the family's In curve.</summary>
        static float Evaluate(Ease e, float t)
        {
            if (e == Ease.Unset) e = Ease.OutQuad;
            if (e == Ease.Linear) return t;
            int i = e - Ease.InSine, family = i / 3;
            switch (i % 3)
            {
                case 0: return In(family, t);
                case 1: return 1f - In(family, 1f - t);
                default: return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
            }
        }

        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case 6: return 1f - (float)Math.Sqrt(1 - t * t);
                case 7: return t <= 0f || t >= 1f ? t : -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * 2 * Math.PI / 3));
                case 8: return 2.70158f * t * t * t - 1.70158f * t * t;
                case 9: return 1f - OutBounce(1f - t);
                default: return (float)Math.Pow(t, family + 1);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A tweener of one value of type T, read and written through the target's getter and setter.</summary>
    sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add, fix;
        readonly T value;
        T start, end;

        public TweenerCore(Object target, Func<T> get, Action<T> set, T value, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> fix = null)
        {
            this.target = target; this.get = get; this.set = set; this.value = value; this.duration = duration;
            this.lerp = lerp; this.add = add; this.fix = fix ?? ((s, e) => e);
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            start = get();
            end = fix(start, relative ? add(start, value) : value);
        }

        internal override void FromStartup()
        {
            started = true;
            end = get();
            start = relative ? add(end, value) : value;
            end = fix(start, end);
            set(start);
        }

        internal override void Apply(float t) => set(lerp(start, end, t));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>Sets the target to the given value now and tweens it back to where it was.</summary>
        public static T From<T>(this T t) where T : Tweener { t.FromStartup(); return t; }
    }
}
