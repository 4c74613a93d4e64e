/*
 * Forwards pointer click, down and exit events from the UI event system to delegate fields,
 * passing the GameObject the component sits on. Get reuses an existing listener, so callers can
 * attach handlers to any object with one call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UI 事件监听：挂在按钮物体上，把点击、按下、移出事件交给委托，委托收到这个物体。
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerExitHandler
{
    public delegate void VoidDelegate(GameObject go);
    /// <summary>
    /// Assigning with = replaces any handler set earlier, while += adds to it.
    /// </summary>
    public VoidDelegate onClick;//点击
    public VoidDelegate onDown;//按下
    public VoidDelegate onExit;//移出

    /// <summary>
    /// 取得物体上的监听，没有就添加一个
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(gameObject);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null)
        {
            onExit(gameObject);
        }
    }
}
