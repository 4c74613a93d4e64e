/*
 * Owns the TCP link to the server on port 6688. ConnectSever starts an asynchronous connect and
 * waits up to two seconds for it; the connect callback then starts the receive loop and a
 * heartbeat thread. Received bytes go to a DataManager, which splits them into frames and passes
 * each one through ProcessDataCallBack to the facade, and SendRequest frames outgoing data the
 * same way. The caller's thread, the socket callback threads and the heartbeat thread all share
 * client, isSendingMsg, response and the static lastConnect. A receive error, a closed peer or a
 * heartbeat timeout broadcasts ConnectSucess false and calls OnDestory.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using UnityEngine;
using System.Timers;

public class ClientManager : BaseManager
{
    private const int PORT = 6688;
    /// <summary>
    /// Time of the last sign of life: DataManager.ReadMessage sets it when a heartbeat frame
    /// arrives, and the heartbeat thread sets it while a send is in flight.
    /// </summary>
    public static DateTime lastConnect = DateTime.Now;//控制发心跳包变量

    /// <summary>
    /// Receive buffer and frame parser; its Data, StartIndex and RemainIndex supply the arguments
    /// for each BeginReceive.
    /// </summary>
    private DataManager message = new DataManager();
    private Socket client;

    private System.Timers.Timer timer;
    /// <summary>
    /// Heartbeat counter shared by the timer path and the heartbeat thread.
    /// </summary>
    public int response;
    private Thread heartThread;

    //验证重连
    private bool isSendingMsg;//用于检查是否在发送消息
    /// <summary>
    /// Counts heartbeat checks that found the link alive; it is only logged.
    /// </summary>
    private int responNum;

    public ClientManager(GameFacade facade) : base(facade)
    {
    }
    /// <summary>
    /// ConnectCallBack signals this in its finally block on success and on failure, so ConnectSever
    /// stops waiting as soon as the attempt ends.
    /// </summary>
    private ManualResetEvent manualResetEvent;
    /// <summary>
    /// 连接服务器
    /// </summary>
    public void ConnectSever(string IP)
    {
        manualResetEvent = new ManualResetEvent(false);
        client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        client.BeginConnect(IP, PORT, ConnectCallBack, client);
        // WaitOne returns false only if the callback has not run within 2000 ms; when the attempt
        // fails sooner, the callback has already reported ShowResult false.
        if (!manualResetEvent.WaitOne(2000, false))
        {
            Debug.LogError("连接超时");
            EventCenter.Broadcast(JoinEventType.ShowResult, false);
            OnDestory();
            return;
        }
    }
    /// <summary>
    /// 连接回调
    /// </summary>
    /// <param name="ar"></param>
    private void ConnectCallBack(IAsyncResult ar)
    {
        try
        {
            client = ar.AsyncState as Socket;
            // EndConnect throws if the connect failed, which sends control to the catch below.
            client.EndConnect(ar);

            if (client != null)
            {
                Start();//开始接受信息
                EventCenter.Broadcast(JoinEventType.ShowResult, true);
                EventCenter.Broadcast(JoinEventType.ConnectSucess, true);
                SendHeart();//发送心跳
                Debug.LogError("连接成功");
            }

        }
        catch (Exception e)
        {
            Debug.LogError("连接失败：" + e);
            EventCenter.Broadcast(JoinEventType.ShowResult, false);
            client.Close();
        }
        finally
        {
            Debug.LogError("重置线程");
            manualResetEvent.Set();
        }
    }

    /// <summary>
    /// 开始接受信息
    /// </summary>
    private void Start()
    {
        // Receives into the free tail of the buffer, starting at StartIndex, so the bytes of an
        // unfinished frame stay in front of the new ones.
        client.BeginReceive(message.Data, message.StartIndex, message.RemainIndex, SocketFlags.None, ReciveCallBack, null);
    }
    /// <summary>
    /// 接收回调
    /// </summary>
    /// <param name="ar"></param>
    private void ReciveCallBack(IAsyncResult ar)
    {
        try
        {
            // OnDestory may have closed the socket while this receive was pending.
            if (client == null || client.Connected == false) return;
            int count = client.EndReceive(ar);
            //发送消息过来服务器断开连接
            if (count == 0)
            {
                EventCenter.Broadcast(JoinEventType.ConnectSucess, false);
                OnDestory();
                return;
            }
            // Dispatches every complete frame now in the buffer. A bad length throws
            // InvalidDataException, which the catch below handles like a socket error. Handlers
            // run on this callback thread, not on Unity's main thread.
            message.ReadMessage(count, ProcessDataCallBack);
            // Re-arms the receive only after parsing, so the buffer offsets are current.
            Start();
        }
        catch (Exception e)
        {
            EventCenter.Broadcast(JoinEventType.ConnectSucess, false);
            OnDestory();
            Debug.LogError("断开连接 或 接收数据时出错：" + e);
        }
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="actionCode"></param>
    /// <param name="requestCode"></param>
    public void SendRequest(byte[] bytes, ActionCode actionCode, RequestCode requestCode)
    {
        // This check filters only a socket that exists but is disconnected.
        if (client != null && client.Connected == false)
        {
            return;
        }

        try
        {
            // Only non-heartbeat sends mark the link as busy; while the flag is set, the heartbeat
            // thread skips its beat and refreshes lastConnect instead.
            if (actionCode != ActionCode.Heartbeat)
            {
                isSendingMsg = true;
            }
            // Prefixes the length, request code and action code; see DataManager.PackageData.
            byte[] datapack = message.PackageData(bytes, actionCode, requestCode);
           
            client.BeginSend(datapack, 0, datapack.Length, SocketFlags.None, (asyncResult) =>
            {
                try
                {
                    client.EndSend(asyncResult);
                    // Cleared when the send completes.
                    isSendingMsg = false;

                }
                catch (Exception e)
                {
                    Debug.LogError("发送数据失败：" + e);
                    // The heartbeat thread takes over again, so a dead link is still found.
                    isSendingMsg = false;
                }
            }, client);
        }
        catch (Exception e)
        {
            Debug.LogError("发送数据失败：" + e);
        }
    }
    /// <summary>
    /// 处理返回消息
    /// </summary>
    /// <param name="requestCode">系统</param>
    /// <param name="actionCode">功能号</param>
    /// <param name="data">数据</param>
    private void ProcessDataCallBack(RequestCode requestCode, ActionCode actionCode, byte[] data)
    {
        // Runs on the receive thread; the facade routes the frame by request code to the
        // registered handler.
        facade.OnHandleResponse(requestCode, actionCode, data);
    }
    /// <summary>
    /// 发送心跳包
    /// </summary>
    private void DelayedTxHeart()
    {
        // Timer path: sends a heartbeat every 10 s and counts the ticks in response.
        timer = new System.Timers.Timer();
        //设置计时
        timer.Enabled = true;
        //定时设置    10s
        timer.Interval = 10000;
        timer.Start();
        timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer1_Elapsed);
    }
    /// <summary>
    /// 发送心跳包
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Timer1_Elapsed(object sender, ElapsedEventArgs e)
    {
        // Nothing in this method lowers response until it passes 3, so the fourth tick (about 40
        // s) resets it, closes the link and broadcasts ConnectSucess false.
        response++;
        Debug.LogError("response:" + response);

        using (MemoryStream stream = new MemoryStream())
        {
            Debug.LogError("发送心跳包");
            Util.WriteUtf8String(stream, "s");
            SendRequest(stream.ToArray(), ActionCode.Heartbeat, RequestCode.Drawing); //发送心跳包
        }
        if (response > 3)
        {
            response = 0;
            OnDestory();
            //停止发送心跳包
            EventCenter.Broadcast(JoinEventType.ConnectSucess, false);
            Debug.LogError("心跳包超过三次");
        }
    }
    private void SendHeart()
    {
        // Started once for each successful connect; as a background thread it does not keep the
        // process alive.
        heartThread = new Thread(SendHeatBeatForThread);
        heartThread.Start();
        heartThread.IsBackground = true;
    }
    public void SendHeatBeatForThread()
    {
        

        do
        {
            // One beat every 3 s.
            Thread.Sleep(3000);
            if (!isSendingMsg)//正在发送消息，不要发心跳包了
            {
                try
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        Util.WriteUtf8String(stream, "s");
                        SendRequest(stream.ToArray(), ActionCode.Heartbeat, RequestCode.Drawing); //发送心跳包
                    }
                }
                catch (SocketException)
                {
                    // A SocketException that reaches this point ends the heartbeat thread.
                    Thread.CurrentThread.Abort();
                }
                // response counts beats, so the age of lastConnect is checked on every third beat,
                // about every 9 s.
                response++;
                if (response >= 3)
                {

                    TimeSpan ts = DateTime.Now - lastConnect;

                    Debug.Log(ts);

                    // Example: if heartbeat replies stop at t = 0, the checks near 9, 18 and 27 s
                    // pass, and the one near 36 s finds more than 30 s and disconnects.
                    if (ts.TotalSeconds > 30)
                    {
                        Debug.Log("与服务器失去联系..." + Environment.NewLine);
                        EventCenter.Broadcast(JoinEventType.ConnectSucess, false);
                        OnDestory();
                    }
                    else
                    {
                        responNum++;

                        Debug.Log("服务器响应第" + responNum + "次," + "响应时间是:" + DateTime.Now + "；" + Environment.NewLine);
                    }

                    response = 0;
                }
            }
            else
            {
                // A send in flight counts as a sign of life, so the 30 s limit is measured from
                // the last busy beat.
                lastConnect = DateTime.Now;
            }
        } while (true);
    }


    /// <summary>
    /// 释放连接
    /// </summary>
    public void OnDestory()
    {
        try
        {
            Debug.LogError("断开连接");

            // Either member may be unset if the connect never completed.
            if(heartThread !=null)
                heartThread.Abort();
            if(client!=null)
                client.Close();
        }
        catch (Exception e)
        {
            Debug.LogError("无法关闭与服务器的连接：" + e);
        }
    }
}
