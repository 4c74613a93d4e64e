/*
 * Tweens a two-float range with DOTween through a custom plugin. Start animates the range from
 * (0,10) to (20,100) over 4 seconds, and Update writes the current min and max into a text field
 * every frame. The plugin uses the struct's + and - operators to derive start, change and end
 * values, and each step moves both fields by the same eased fraction.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;

public class CustomPluginExampleBrain : MonoBehaviour
{
    public Text txtCustomRange;

    CustomRange customRange = new CustomRange(0, 10);
    /// <summary>
    /// Static, so every instance shares one plugin; its methods use only the tween and values
    /// passed to them.
    /// </summary>
    static CustomRangePlugin customRangePlugin = new CustomRangePlugin();

    void Start()
    {
        // CustomRange is a struct, so the tween can only change the field through the setter
        // lambda, and it reads the current value through the getter.
        DOTween.To(customRangePlugin, () => customRange, x => customRange = x, new CustomRange(20, 100), 4);
    }
    void Update()
    {
        // Update the UI {
        txtCustomRange.text = customRange.min + "\n" + customRange.max;
        // Update the UI }
    }
}

/// <summary>
/// The + and - operators are what the plugin uses for relative end values and change values.
/// </summary>
public struct CustomRange
{
    public float min, max;
    public CustomRange(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
    #region Math
    public static CustomRange operator +(CustomRange c1, CustomRange c2)
    { return new CustomRange(c1.min + c2.min, c1.max + c2.max); }
    public static CustomRange operator -(CustomRange c1, CustomRange c2)
    { return new CustomRange(c1.min - c2.min, c1.max - c2.max); }
    #endregion
}

public class CustomRangePlugin : ABSTweenPlugin<CustomRange, CustomRange, NoOptions>
{
    // ===================================================================================
    // COMPILER-BASED METHODS ------------------------------------------------------------

    public override void Reset(TweenerCore<CustomRange, CustomRange, NoOptions> t) {} //for pooling (specific) stuff //MANDATORY

    /// <summary>
    /// Turns a normal tween into a From tween: the current value becomes the end, and the given
    /// value, or current plus given when relative, becomes the start. For example, current (0,10)
    /// with relative value (5,5) gives start (5,15) and end (0,10). The setter applies the start at
    /// once.
    /// </summary>
    public override void SetFrom(TweenerCore<CustomRange, CustomRange, NoOptions> t, bool isRelative)
    {
        CustomRange prevEndVal = t.endValue;

        t.endValue = t.getter();
        t.startValue = (isRelative) ? t.endValue + prevEndVal : prevEndVal;
        t.setter(t.startValue);
    }

    public override CustomRange ConvertToStartValue(TweenerCore<CustomRange, CustomRange, NoOptions> t, CustomRange value)
    {
        return value;
    }

    public override void SetRelativeEndValue(TweenerCore<CustomRange, CustomRange, NoOptions> t)
    {
        // Relative end is start plus change, so start (0,10) with change (20,90) ends at (20,100).
        t.endValue = t.startValue + t.changeValue;
    }

    public override void SetChangeValue(TweenerCore<CustomRange, CustomRange, NoOptions> t)
    {
        // For (0,10) to (20,100) the change is (20,90).
        t.changeValue = t.endValue - t.startValue;
    }

    /// <summary>
    /// Duration is the length of the change vector over the speed: change (20,90) has length about
    /// 92.2, so at 10 units per second it takes about 9.2 seconds.
    /// </summary>
    public override float GetSpeedBasedDuration(NoOptions options, float unitsXSecond, CustomRange changeValue)
    {
        return new Vector2(changeValue.min, changeValue.max).magnitude / unitsXSecond; // This value is used by SpeedBased tweens to calculate the tween duration
    }

    public override void EvaluateAndApply(NoOptions options, Tween t, bool isRelative, DG.Tweening.Core.DOGetter<CustomRange> getter, DG.Tweening.Core.DOSetter<CustomRange> setter, float elapsed, CustomRange startValue, CustomRange changeValue, float duration, bool usingInversePosition, DG.Tweening.Core.Enums.UpdateNotice updateNotice)
    {
        // changePerc is the eased progress fraction. With linear ease at 2 of 4 seconds it is 0.5,
        // so start (0,10) with change (20,90) gives (10,55). startValue is a copy, so adding to it
        // leaves the tween's stored start as it was.
        float changePerc = EaseManager.Evaluate(t, elapsed, duration, t.easeOvershootOrAmplitude, t.easePeriod);

        // min
        startValue.min += changeValue.min * changePerc;
        // max
        startValue.max += changeValue.max * changePerc;
        setter(startValue);
        // For more complex settings you can also use changeValue as a completely custom object
    }
}
