/*
 * Shows the image target's child renderers and colliders while Vuforia reports the target as
 * found, and hides them while it is lost. Start registers this component with the
 * TrackableBehaviour on the same object and hides the children at once; OnDestroy unregisters it.
 * Each state change goes through OnTrackingFound or OnTrackingLost, which set ismesh and toggle
 * the children, and subclasses can override both.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// 识别图的追踪事件（Vuforia 示例脚本的改写）：识别到时显示子物体，丢失时隐藏，
/// ismesh 表示识别图是否正在被追踪。timeCount 是涂色倒计时文字，count 是拍下的次数。
/// </summary>
public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    /// <summary>
    /// Static, so every handler in the scene shares one label; each handler's Awake looks it up
    /// again.
    /// </summary>
    public static Text timeCount;//倒计时文字
    public static int count;//拍照次数

    public bool ismesh;//识别图是否被追踪

    protected TrackableBehaviour mTrackableBehaviour;

    /// <summary>
    /// GameObject.Find sees only active objects; without an active object named timeCount,
    /// GetComponent is called on null and throws.
    /// </summary>
    void Awake()
    {
        // ColorFruit_applepig 的 Start 会用到 timeCount，所以在 Awake 里取
        timeCount = GameObject.Find("timeCount").GetComponent<Text>();
    }

    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        // Without a TrackableBehaviour no state changes arrive, so the children stay hidden after
        // Start.
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
        // 识别到之前不显示识别图上的东西
        OnTrackingLost();
    }

    void OnDestroy()
    {
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.UnregisterTrackableEventHandler(this);
        }
    }

    /// <summary>
    /// 追踪状态改变：DETECTED、TRACKED、EXTENDED_TRACKED 为识别到，其他为丢失
    /// </summary>
    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            Debug.Log("Trackable " + TrackableName() + " found");
            OnTrackingFound();
        }
        else
        {
            Debug.Log("Trackable " + TrackableName() + " lost");
            OnTrackingLost();
        }
    }

    string TrackableName()
    {
        // Falls back to the object's name for the log when no TrackableBehaviour was found.
        return mTrackableBehaviour ? mTrackableBehaviour.TrackableName : gameObject.name;
    }

    protected virtual void OnTrackingFound()
    {
        ismesh = true;
        SetChildrenEnabled(true);
    }

    protected virtual void OnTrackingLost()
    {
        ismesh = false;
        SetChildrenEnabled(false);
    }

    //打开或关闭子物体的渲染和碰撞
    void SetChildrenEnabled(bool enabled)
    {
        // The true argument includes inactive children, so their components are switched as well
        // and match the tracking state once the children are activated.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = enabled;
        }
        foreach (Collider component in colliderComponents)
        {
            component.enabled = enabled;
        }
    }
}
