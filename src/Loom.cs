/*
 * Lets worker threads hand work back to Unity's main thread, and lets main-thread code start work
 * on the thread pool. Work from any thread is appended to the static queue under its lock. The
 * Loom component's Update swaps the queue into currentActions and runs each item on the main
 * thread. Initialize, Awake and OnDestroy keep _current pointing at one live Loom component.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// 线程工具：RunAsync 在线程池里执行，QueueOnMainThread 把工作排到主线程的下一帧执行。
/// 主线程上的 "Loom" 物体（DontDestroyOnLoad）每帧执行队列。
/// 这个物体只能在主线程创建：在主线程调用 RunAsync 或 QueueOnMainThread 时创建
/// （GameFacade 的 Awake 调用 RunAsync），之后 socket 线程排进来的工作也会执行。
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom _current;
    private static readonly object initLock = new object();

    //排队等待主线程执行的工作
    private struct QueueItem
    {
        public Action<object> action;
        public object param;
    }
    /// <summary>
    /// Shared by all threads and guarded by locking the list itself; currentActions is used only by
    /// Update on the main thread.
    /// </summary>
    private static readonly List<QueueItem> queue = new List<QueueItem>();
    private readonly List<QueueItem> currentActions = new List<QueueItem>();

    /// <summary>
    /// 主线程上的 Loom 组件，别的类（ExcelParser 读表）用它启动协程。在主线程调用。
    /// </summary>
    public static MonoBehaviour Current
    {
        get
        {
            Initialize();
            return _current;
        }
    }

    /// <summary>
    /// 创建 "Loom" 物体（DontDestroyOnLoad）；已经有了就不做任何事。只能在主线程调用。
    /// </summary>
    public static void Initialize()
    {
        // The unlocked check is a fast path; the second check under initLock stops two callers
        // from each creating an object.
        if (_current != null)
        {
            return;
        }
        lock (initLock)
        {
            if (_current != null)
            {
                return;
            }
            GameObject go = new GameObject("Loom");
            DontDestroyOnLoad(go);
            _current = go.AddComponent<Loom>();
        }
    }

    /// <summary>
    /// 在线程池线程里执行，异常写入日志。在主线程调用（同时创建 Loom 物体）
    /// </summary>
    public static void RunAsync(Action a)
    {
        Initialize();
        // RunAction wraps the call so that an exception is logged instead of escaping on the pool
        // thread.
        ThreadPool.QueueUserWorkItem(RunAction, a);
    }

    private static void RunAction(object action)
    {
        try
        {
            ((Action)action)();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// 排到主线程，下一帧执行 action(param)；任何线程都可以调用
    /// </summary>
    public static void QueueOnMainThread(Action<object> action, object param)
    {
        // socket 回调和心跳线程里不能创建物体：那时 Loom 已经由主线程创建（GameFacade 的 Awake）
        if (!Thread.CurrentThread.IsThreadPoolThread && !Thread.CurrentThread.IsBackground)
        {
            Initialize();
        }
        lock (queue)
        {
            queue.Add(new QueueItem { action = action, param = param });
        }
    }

    private void Awake()
    {
        // 场景里多出来的 Loom 不要
        if (_current != null && _current != this)
        {
            // Only the component is destroyed, not its GameObject.
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        // Clearing the reference lets the next Initialize on the main thread create a new Loom.
        if (_current == this)
        {
            _current = null;
        }
    }

    // 每帧执行排好的工作；执行中新排进来的留到下一帧
    void Update()
    {
        // A Loom that isn't _current runs nothing, so queued work runs once, by a single
        // component.
        if (_current != this)
        {
            return;
        }
        lock (queue)
        {
            // The queue is copied and emptied under the lock and the actions run outside it, so an
            // action can call QueueOnMainThread without blocking.
            currentActions.Clear();
            currentActions.AddRange(queue);
            queue.Clear();
        }
        foreach (QueueItem item in currentActions)
        {
            try
            {
                // Each failure is logged, and the remaining items still run.
                item.action(item.param);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
        currentActions.Clear();
    }
}
