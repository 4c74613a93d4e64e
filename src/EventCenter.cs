/*
 * Keeps one delegate per JoinEventType and lets code add, remove and broadcast listeners that take
 * no argument or one typed argument. Each event is bound to the delegate type of its first
 * listener, and adding, removing or broadcasting with another type throws. Add and remove hold
 * m_Lock for the whole check-and-update. A broadcast takes the lock only to fetch the current
 * delegate, then invokes it unlocked.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 本地事件中心：按 JoinEventType 添加、移除、广播监听。
/// 监听会在工作线程添加（Loom RunAsync），广播会来自 socket 线程，所以事件表加锁。
/// 广播在锁外调用监听，监听在哪个线程广播就在哪个线程执行。
/// </summary>
public static class EventCenter
{
    /// <summary>
    /// A missing key and a null value both mean no listeners; the key is dropped again when its
    /// last listener is removed.
    /// </summary>
    private static Dictionary<JoinEventType, Delegate> m_EventTable = new Dictionary<JoinEventType, Delegate>();
    private static readonly object m_Lock = new object();

    //添加监听前检查类型
    private static void OnListenerAdding(JoinEventType eventType, Delegate callBack)
    {
        if (!m_EventTable.ContainsKey(eventType))
        {
            // A null entry makes the cast and combine in AddListener work for the first listener:
            // (Action)null + callBack is just callBack.
            m_EventTable.Add(eventType, null);
        }
        Delegate d = m_EventTable[eventType];
        // For example, if ShowResult has an Action listener, adding an Action<int> to ShowResult
        // throws.
        if (d != null && d.GetType() != callBack.GetType())
        {
            throw new Exception(string.Format("尝试为事件{0}添加不同类型的委托，当前事件所对应的委托是{1}，要添加的委托类型为{2}", eventType, d.GetType(), callBack.GetType()));
        }
    }

    //移除监听前检查类型，返回 false 表示没有可以移除的监听
    private static bool OnListenerRemoving(JoinEventType eventType, Delegate callBack)
    {
        Delegate d;
        // Removing from an event with no listeners does nothing.
        if (!m_EventTable.TryGetValue(eventType, out d) || d == null)
        {
            return false;
        }
        if (d.GetType() != callBack.GetType())
        {
            throw new Exception(string.Format("移除监听错误：尝试为事件{0}移除不同类型的委托，当前委托类型为{1}，要移除的委托类型为{2}", eventType, d.GetType(), callBack.GetType()));
        }
        return true;
    }

    //移除监听后没有委托了就删掉这个事件
    private static void OnListenerRemoved(JoinEventType eventType)
    {
        // Dropping the empty key lets the event later accept a listener of a different delegate
        // type.
        if (m_EventTable[eventType] == null)
        {
            m_EventTable.Remove(eventType);
        }
    }

    //取出广播要调用的委托，类型不一致时抛出异常
    private static T GetBroadcastDelegate<T>(JoinEventType eventType) where T : class
    {
        // Delegates are immutable, so the returned one is a snapshot: listeners added or removed
        // while it runs take effect at the next broadcast.
        lock (m_Lock)
        {
            Delegate d;
            if (!m_EventTable.TryGetValue(eventType, out d) || d == null)
            {
                return null;
            }
            T callBack = d as T;
            if (callBack == null)
            {
                throw new Exception(string.Format("广播事件错误：事件{0}对应委托具有不同的类型，当前委托类型为{1}，广播的委托类型为{2}", eventType, d.GetType(), typeof(T)));
            }
            return callBack;
        }
    }

    //无参
    public static void AddListener(JoinEventType eventType, Action callBack)
    {
        lock (m_Lock)
        {
            OnListenerAdding(eventType, callBack);
            m_EventTable[eventType] = (Action)m_EventTable[eventType] + callBack;
        }
    }

    //一个参数
    public static void AddListener<T>(JoinEventType eventType, Action<T> callBack)
    {
        lock (m_Lock)
        {
            OnListenerAdding(eventType, callBack);
            m_EventTable[eventType] = (Action<T>)m_EventTable[eventType] + callBack;
        }
    }

    //无参
    public static void RemoveListener(JoinEventType eventType, Action callBack)
    {
        lock (m_Lock)
        {
            if (OnListenerRemoving(eventType, callBack))
            {
                // Delegate subtraction removes the last occurrence of callBack; a callback that
                // was never added leaves the delegate unchanged.
                m_EventTable[eventType] = (Action)m_EventTable[eventType] - callBack;
                OnListenerRemoved(eventType);
            }
        }
    }

    //一个参数
    public static void RemoveListener<T>(JoinEventType eventType, Action<T> callBack)
    {
        lock (m_Lock)
        {
            if (OnListenerRemoving(eventType, callBack))
            {
                m_EventTable[eventType] = (Action<T>)m_EventTable[eventType] - callBack;
                OnListenerRemoved(eventType);
            }
        }
    }

    //无参广播，没有监听时不做任何事
    public static void Broadcast(JoinEventType eventType)
    {
        Action callBack = GetBroadcastDelegate<Action>(eventType);
        if (callBack != null)
        {
            // A listener that throws stops the remaining listeners, and the exception reaches the
            // caller of Broadcast.
            callBack();
        }
    }

    //一个参数的广播，没有监听时不做任何事
    public static void Broadcast<T>(JoinEventType eventType, T arg)
    {
        Action<T> callBack = GetBroadcastDelegate<Action<T>>(eventType);
        if (callBack != null)
        {
            callBack(arg);
        }
    }
}
