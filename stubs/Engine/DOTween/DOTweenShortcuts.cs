// Replacement for DOTween (Demigiant), written for this project: the members that src/ calls.
// The shortcut tweens on engine objects (move, scale, rotate, punch, path, anchors, fades, colours) and their plugins.
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    /// <summary>
    /// Builds DOTween tweens on transforms, anchored positions, canvas group alpha and material
    /// colours by handing DOTween.Make a getter, a setter, an end value and one of the shared
    /// static plugins. Floats, vectors and colours go through LerpPlugin, which sets start plus
    /// change times eased progress, and Euler angles take each axis the short way round.
    /// DOPunchScale turns punch, vibrato and elasticity into a list of offsets that PunchPlugin
    /// passes through in even time slices, ending on the start scale. DOPath keeps the waypoints,
    /// and PathPlugin builds a Path from the position at tween start, sampled into running lengths
    /// so that At moves at an even speed and can turn the target to look ahead.
    /// </summary>
    public enum PathType { Linear, CatmullRom }

    public static class ShortcutExtensions
    {
        static readonly LerpPlugin<float> Floats = new LerpPlugin<float>((a, b) => a + b, (e, s) => e - s, (c, p) => c * p);
        static readonly LerpPlugin<Vector3> Vectors = new LerpPlugin<Vector3>((a, b) => a + b, (e, s) => e - s, (c, p) => c * p);
        static readonly LerpPlugin<Color> Colors = new LerpPlugin<Color>((a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
            (e, s) => new Color(e.r - s.r, e.g - s.g, e.b - s.b, e.a - s.a), (c, p) => new Color(c.r * p, c.g * p, c.b * p, c.a * p));
        // Euler angles, each axis turning the short way round.
        static readonly LerpPlugin<Vector3> Angles = new LerpPlugin<Vector3>((a, b) => a + b,
            (e, s) => new Vector3(ShortTurn(e.x - s.x), ShortTurn(e.y - s.y), ShortTurn(e.z - s.z)), (c, p) => c * p);
        static readonly PunchPlugin Punch = new PunchPlugin();
        static readonly PathPlugin Paths = new PathPlugin();

        static float ShortTurn(float degrees)
        {
            degrees %= 360;
            return degrees > 180 ? degrees - 360 : degrees < -180 ? degrees + 360 : degrees;
        }

        static TweenerCore<T, T, NoOptions> Make<T>(LerpPlugin<T> plugin, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, UnityEngine.Object target)
        {
            return DOTween.Make(plugin, getter, setter, end, duration, target, default(NoOptions));
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(Vectors, () => target.position, v => target.position = v, endValue, duration, target);
        }

        public static TweenerCore<float, float, NoOptions> DOMoveX(this Transform target, float endValue, float duration)
        {
            return Make(Floats, () => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration, target);
        }

        public static TweenerCore<float, float, NoOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make(Floats, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(Vectors, () => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<float, float, NoOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Make(Floats, () => target.localScale.x, x => { Vector3 s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Make(Angles, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, target);
        }

        // Springs the scale by punch and back, vibrato swings a second, each swing weaker, the back swings
        // reaching elasticity (0..1) of the way past the start; ends on the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            elasticity = Mathf.Clamp01(elasticity);
            var offsets = new Vector3[n]; // the last one stays zero: back to the start
            for (int i = 0; i < n - 1; i++)
            {
                float strength = 1 - (float)i / (n - 1);
                offsets[i] = (i % 2 == 0 ? punch : punch * -elasticity) * strength;
            }
            return DOTween.Make(Punch, () => target.localScale, v => target.localScale = v, offsets, duration, target, default(NoOptions));
        }

        // Moves through the waypoints from where the object is when the tween starts, at an even speed.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            var options = new PathOptions { target = target };
            return DOTween.Make(Paths, () => target.position, v => target.position = v, new Path(pathType, path), duration, target, options);
        }

        public static TweenerCore<float, float, NoOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Make(Floats, () => target.anchoredPosition.x, x => { Vector2 p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration, target);
        }

        public static TweenerCore<float, float, NoOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Make(Floats, () => target.anchoredPosition.y, y => { Vector2 p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration, target);
        }

        public static TweenerCore<float, float, NoOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Make(Floats, () => target.alpha, a => target.alpha = a, endValue, duration, target);
        }

        public static TweenerCore<Color, Color, NoOptions> DOColor(this Material target, Color endValue, float duration)
        {
            return Make(Colors, () => target.color, c => target.color = c, endValue, duration, target);
        }
    }

    public static class PathTweenExtensions
    {
        // closePath: the path goes on from the last waypoint back to where it started.
        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath)
        {
            t.plugOptions.closePath = closePath;
            return t;
        }

        // The object faces the point lookAhead (a part of the whole path) further along.
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead)
        {
            t.plugOptions.hasLookAt = true;
            t.plugOptions.lookAhead = Mathf.Clamp(lookAhead, 0.0001f, 0.9999f);
            return t;
        }
    }

    // start + change * eased progress, for any value type given its + and - and scaling.
    sealed class LerpPlugin<T> : ABSTweenPlugin<T, T, NoOptions>
    {
        readonly Func<T, T, T> add, diff;
        readonly Func<T, float, T> scale;

        public LerpPlugin(Func<T, T, T> add, Func<T, T, T> diff, Func<T, float, T> scale)
        {
            this.add = add; this.diff = diff; this.scale = scale;
        }

        public override void Reset(TweenerCore<T, T, NoOptions> t) { }
        /// <summary>
        /// Left empty, so a From tween keeps its start and end as they are, unlike DOTween's own
        /// plugins, which swap them: the end becomes the current value and the setter jumps to the
        /// given value.
        /// </summary>
        public override void SetFrom(TweenerCore<T, T, NoOptions> t, bool isRelative) { }
        /// <summary>
        /// Gives back the speed itself as the duration and ignores the change value, unlike
        /// DOTween's own plugins, which divide the size of the change by the speed.
        /// </summary>
        public override float GetSpeedBasedDuration(NoOptions options, float unitsXSecond, T changeValue) { return unitsXSecond; }
        public override T ConvertToStartValue(TweenerCore<T, T, NoOptions> t, T value) { return value; }
        public override void SetRelativeEndValue(TweenerCore<T, T, NoOptions> t) { t.endValue = add(t.startValue, t.endValue); }
        public override void SetChangeValue(TweenerCore<T, T, NoOptions> t) { t.changeValue = diff(t.endValue, t.startValue); }

        public override void EvaluateAndApply(NoOptions options, Tween t, bool isRelative, DOGetter<T> getter, DOSetter<T> setter,
            float elapsed, T startValue, T changeValue, float duration, bool usingInversePosition, UpdateNotice updateNotice)
        {
            setter(add(startValue, scale(changeValue, EaseManager.Evaluate(t, elapsed, duration, t.easeOvershootOrAmplitude, t.easePeriod))));
        }
    }

    // Start value: [the value at the start]; end/change value: the offsets to pass through, evenly timed.
    sealed class PunchPlugin : ABSTweenPlugin<Vector3, Vector3[], NoOptions>
    {
        public override void Reset(TweenerCore<Vector3, Vector3[], NoOptions> t) { }
        public override void SetFrom(TweenerCore<Vector3, Vector3[], NoOptions> t, bool isRelative) { }
        public override float GetSpeedBasedDuration(NoOptions options, float unitsXSecond, Vector3[] changeValue) { return unitsXSecond; }
        public override Vector3[] ConvertToStartValue(TweenerCore<Vector3, Vector3[], NoOptions> t, Vector3 value) { return new[] { value }; }
        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3[], NoOptions> t) { }
        public override void SetChangeValue(TweenerCore<Vector3, Vector3[], NoOptions> t) { t.changeValue = t.endValue; }

        public override void EvaluateAndApply(NoOptions options, Tween t, bool isRelative, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            float elapsed, Vector3[] startValue, Vector3[] changeValue, float duration, bool usingInversePosition, UpdateNotice updateNotice)
        {
            int n = changeValue.Length;
            float f = Mathf.Clamp01(EaseManager.Evaluate(t, elapsed, duration, t.easeOvershootOrAmplitude, t.easePeriod)) * n;
            int i = Math.Min((int)f, n - 1);
            Vector3 from = i == 0 ? Vector3.zero : changeValue[i - 1];
            setter(startValue[0] + from + (changeValue[i] - from) * (f - i));
        }
    }

    // End value: the waypoints as given; start/change value: the path built from the start position.
    sealed class PathPlugin : ABSTweenPlugin<Vector3, Path, PathOptions>
    {
        public override void Reset(TweenerCore<Vector3, Path, PathOptions> t) { }
        public override void SetFrom(TweenerCore<Vector3, Path, PathOptions> t, bool isRelative) { }
        /// <summary>
        /// Also gives back the speed as the duration, where DOTween's path plugin divides the path
        /// length by the speed.
        /// </summary>
        public override float GetSpeedBasedDuration(PathOptions options, float unitsXSecond, Path changeValue) { return unitsXSecond; }
        public override Path ConvertToStartValue(TweenerCore<Vector3, Path, PathOptions> t, Vector3 value) { return t.endValue.Build(value, t.plugOptions.closePath); }
        public override void SetRelativeEndValue(TweenerCore<Vector3, Path, PathOptions> t) { }
        public override void SetChangeValue(TweenerCore<Vector3, Path, PathOptions> t) { t.changeValue = t.startValue; }

        public override void EvaluateAndApply(PathOptions options, Tween t, bool isRelative, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            float elapsed, Path startValue, Path changeValue, float duration, bool usingInversePosition, UpdateNotice updateNotice)
        {
            float perc = EaseManager.Evaluate(t, elapsed, duration, t.easeOvershootOrAmplitude, t.easePeriod);
            Vector3 pos = changeValue.At(perc);
            setter(pos);
            if (!options.hasLookAt || options.target == null) return;
            float ahead = perc + options.lookAhead;
            Vector3 dir = changeValue.At(options.closePath ? ahead % 1 : Mathf.Min(ahead, 1)) - pos;
            if (dir.sqrMagnitude < 1e-10f) dir = pos - changeValue.At(Mathf.Max(perc - options.lookAhead, 0));
            if (dir.sqrMagnitude > 1e-10f) options.target.rotation = Quaternion.LookRotation(dir);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        public bool closePath, hasLookAt;
        public float lookAhead;
        public Transform target;
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        const int Steps = 20; // length samples per segment, for the even speed
        readonly PathType type;
        readonly Vector3[] waypoints;
        Vector3[] points;     // built: start, waypoints (, start again when closed)
        bool closed;
        float[] lengths;      // length from the start to sample k (sample k is at segment parameter k / Steps)

        internal Path(PathType type, Vector3[] waypoints) { this.type = type; this.waypoints = waypoints; }

        internal Path Build(Vector3 start, bool closePath)
        {
            var p = new Path(type, waypoints) { closed = closePath };
            int count = waypoints.Length + 1 + (closePath ? 1 : 0);
            p.points = new Vector3[count];
            p.points[0] = start;
            Array.Copy(waypoints, 0, p.points, 1, waypoints.Length);
            if (closePath) p.points[count - 1] = start;
            int samples = Math.Max(count - 1, 0) * Steps;
            p.lengths = new float[samples + 1];
            Vector3 prev = start;
            for (int k = 1; k <= samples; k++)
            {
                Vector3 cur = p.Point((float)k / Steps);
                p.lengths[k] = p.lengths[k - 1] + (cur - prev).magnitude;
                prev = cur;
            }
            return p;
        }

        // The point at a part (0..1) of the path's whole length.
        internal Vector3 At(float perc)
        {
            int last = lengths.Length - 1;
            if (last <= 0) return points[0];
            float d = Mathf.Clamp01(perc) * lengths[last];
            int lo = 0, hi = last;
            while (hi - lo > 1) { int mid = (lo + hi) / 2; if (lengths[mid] <= d) lo = mid; else hi = mid; }
            float span = lengths[hi] - lengths[lo];
            float f = span > 0 ? (d - lengths[lo]) / span : 0;
            return Point((lo + f) / Steps);
        }

        // The point at segment parameter g: segment (int)g, from points[(int)g] to the next.
        Vector3 Point(float g)
        {
            int seg = Math.Min((int)g, points.Length - 2);
            float u = g - seg;
            Vector3 p1 = points[seg], p2 = points[seg + 1];
            if (type == PathType.Linear) return p1 + (p2 - p1) * u;
            int last = points.Length - 1;
            Vector3 p0 = seg > 0 ? points[seg - 1] : closed ? points[last - 1] : p1 + p1 - p2;
            Vector3 p3 = seg + 2 <= last ? points[seg + 2] : closed ? points[1] : p2 + p2 - p1;
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u2 + (3 * p1 - p0 - 3 * p2 + p3) * u3);
        }
    }
}
