// Replacement for DOTween (Demigiant), written for this project: the members that src/ calls.
// Tweens, sequences, eases, loops and the custom-plugin API; a hidden "[DOTween]" object drives them each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Core;

namespace DG.Tweening
{
    /// <summary>
    /// Only five eases exist here. DOTween's Ease has many more and starts with Unset, so the
    /// numeric values differ; EaseManager below maps any other value to OutBounce.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public float easeOvershootOrAmplitude = 1.70158f;
        public float easePeriod;
        internal Ease easeType = Ease.OutQuad;
        internal float duration, delay, delayElapsed, position; // position: seconds played after the delay
        internal int loops = 1;                                 // -1: forever
        internal LoopType loopType;
        internal bool autoKill = true, isRelative, active = true, playing = true, started;
        internal bool instant;                                  // end value applied at creation (duration 0)
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal Sequence sequenceParent;

        internal float Span { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }
        internal virtual bool TargetGone { get { return !ReferenceEquals(target, null) && target == null; } }

        internal abstract void Startup();
        internal abstract void ApplyAt(float elapsed); // elapsed: time inside one loop, played forward
        internal virtual void Undo() { }

        // Puts the tween at pos seconds after its delay; true once every loop is done.
        internal bool Goto(float pos)
        {
            if (!started) { started = true; Startup(); }
            if (duration <= 0 || (loops >= 0 && pos >= duration * loops))
            {
                ApplyLoop(duration, Math.Max(loops, 1) - 1);
                return true;
            }
            int loop = (int)(pos / duration);
            ApplyLoop(pos - loop * duration, loop);
            return false;
        }

        void ApplyLoop(float elapsed, int loop)
        {
            ApplyAt(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - elapsed : elapsed);
        }

        internal void Update(float dt)
        {
            if (!playing) return;
            if (instant) { instant = false; Finish(); return; }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            position += dt;
            if (Goto(position)) Finish();
        }

        void Finish()
        {
            playing = false;
            if (onComplete != null) onComplete();
            if (autoKill && !playing) active = false;
        }
    }

    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeEndValue(object newEndValue, bool snapStartValue);
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        readonly List<float> starts = new List<float>();

        internal Sequence() { }
        internal override void Startup() { }
        internal override bool TargetGone { get { return items.Exists(t => t.TargetGone); } }

        internal void Add(float at, Tween t)
        {
            if (t.instant) t.Undo();
            t.sequenceParent = this;
            items.Add(t);
            starts.Add(at);
            duration = Math.Max(duration, at + t.Span);
        }

        internal override void ApplyAt(float elapsed)
        {
            for (int i = 0; i < items.Count; i++)
            {
                Tween t = items[i];
                float p = elapsed - starts[i] - t.delay;
                if (p < 0) { if (!t.started) continue; p = 0; }
                bool done = t.Goto(p);
                if (done && t.playing) { t.playing = false; if (t.onComplete != null) t.onComplete(); }
                else if (!done) t.playing = true;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent component;

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin,
            DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct
        {
            return Make(plugin, getter, setter, endValue, duration, null, default(TPlugOptions));
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        internal static TweenerCore<T1, T2, TPlugOptions> Make<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin,
            DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, UnityEngine.Object target, TPlugOptions options)
            where TPlugOptions : struct
        {
            var t = new TweenerCore<T1, T2, TPlugOptions>
            {
                tweenPlugin = plugin, getter = getter, setter = setter, endValue = endValue,
                duration = duration, target = target, plugOptions = options
            };
            Add(t);
            // A tween with zero or negative duration gets its end value at creation in this stub
            // and completes at the next update. In DOTween, a tween applies its values only once
            // it starts, on an update.
            if (duration <= 0) t.ApplyNow();
            return t;
        }

        static void Add(Tween t)
        {
            if (component == null)
            {
                // The old driver was destroyed with every other object (a fresh start): its tweens go too.
                if (!ReferenceEquals(component, null)) tweens.Clear();
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                component = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static void Step(float dt)
        {
            int n = tweens.Count; // tweens made during this step start at the next one
            for (int i = 0; i < n; i++)
            {
                Tween t = tweens[i];
                if (!t.active || t.sequenceParent != null) continue;
                if (t.TargetGone) { t.active = false; continue; }
                try { t.Update(dt); }
                catch (Exception e) { t.active = false; Debug.LogWarning("DOTween: a tween failed and was killed: " + e); }
            }
            tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        { t.autoKill = autoKillOnCompletion; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        { t.loops = loops == 0 ? 1 : loops; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        { t.loopType = loopType; return t.SetLoops(loops); }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        { t.easeType = ease; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        { t.onComplete = action; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t.instant && delay > 0) t.Undo(); // the end value waits for the delay
            t.delay = delay;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t.instant) t.Undo(); // reapplied, relative, at the next update
            t.isRelative = true;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }
    }

    public static class TweenExtensions
    {
        // Back to the start values (delay included) and playing again; a killed tween stays dead.
        public static void Restart(this Tween t)
        {
            if (!t.active) return;
            t.instant = false;
            t.position = 0;
            t.delayElapsed = 0;
            t.playing = true;
            if (t.started) t.Goto(0);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue, changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal ABSTweenPlugin<T1, T2, TPlugOptions> tweenPlugin;
        T1 valueBeforeInstant;

        internal TweenerCore() { }

        internal override void Startup()
        {
            startValue = tweenPlugin.ConvertToStartValue(this, getter());
            if (isRelative) tweenPlugin.SetRelativeEndValue(this);
            tweenPlugin.SetChangeValue(this);
        }

        internal override void ApplyAt(float elapsed)
        {
            tweenPlugin.EvaluateAndApply(plugOptions, this, isRelative, getter, setter, elapsed, startValue, changeValue,
                duration, false, UpdateNotice.None);
        }

        internal void ApplyNow()
        {
            valueBeforeInstant = getter();
            Goto(0);
            instant = true;
        }

        internal override void Undo()
        {
            setter(valueBeforeInstant);
            started = instant = false;
        }

        public override Tweener ChangeEndValue(object newEndValue, bool snapStartValue)
        {
            endValue = (T2)newEndValue;
            if (started)
            {
                if (snapStartValue) startValue = tweenPlugin.ConvertToStartValue(this, getter());
                tweenPlugin.SetChangeValue(this);
            }
            position = 0; // rewound, still playing
            return this;
        }
    }

    // The hidden component on "[DOTween]" that advances every tween once a frame.
    public class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Tweens advance only in Update, with scaled Time.deltaTime. DOTween also supports late,
        /// fixed, manual and timescale-independent updates and a global DOTween.timeScale, none of
        /// which exist in this stub.
        /// </summary>
        void Update() { DOTween.Step(Time.deltaTime); }
    }
}

namespace DG.Tweening.Core.Enums
{
    public enum UpdateNotice { None, RewindStep }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        public static float Evaluate(Tween t, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0) return 1;
            float x = time / duration;
            switch (t.easeType)
            {
                case Ease.Linear: return x;
                case Ease.InQuad: return x * x;
                case Ease.OutQuad: return x * (2 - x);
                case Ease.InOutQuad: return x < 0.5f ? 2 * x * x : 1 - 2 * (1 - x) * (1 - x);
                default: return OutBounce(x);
            }
        }

        static float OutBounce(float x)
        {
            const float k = 7.5625f, d = 2.75f;
            if (x < 1 / d) return k * x * x;
            if (x < 2 / d) { x -= 1.5f / d; return k * x * x + 0.75f; }
            if (x < 2.5f / d) { x -= 2.25f / d; return k * x * x + 0.9375f; }
            x -= 2.625f / d;
            return k * x * x + 0.984375f;
        }
    }
}

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        /// <summary>
        /// This stub never calls Reset, SetFrom or GetSpeedBasedDuration; DOTween calls them when a
        /// tween is reset, set to play from a value, or made speed-based.
        /// </summary>
        public abstract void Reset(TweenerCore<T1, T2, TPlugOptions> t);
        public abstract void SetFrom(TweenerCore<T1, T2, TPlugOptions> t, bool isRelative);
        public abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);
        public abstract void SetRelativeEndValue(TweenerCore<T1, T2, TPlugOptions> t);
        public abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);
        public abstract float GetSpeedBasedDuration(TPlugOptions options, float unitsXSecond, T2 changeValue);
        public abstract void EvaluateAndApply(TPlugOptions options, Tween t, bool isRelative, DOGetter<T1> getter,
            DOSetter<T1> setter, float elapsed, T2 startValue, T2 changeValue, float duration, bool usingInversePosition,
            UpdateNotice updateNotice);
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
}
