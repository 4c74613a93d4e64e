using UnityEngine;

/// <summary>
/// Single scene-level entry point: owns the request and client managers and turns network-thread
/// events into main-thread UI changes.
/// </summary>
public class GameFacade : MonoBehaviour
{
    private static GameFacade _Instances;

    public GameModle gameModle;//游戏模式

    private RequestManager requetM;
    public ClientManager clientM;
    public FishDicToJson fishDicToJson;

    public bool _isConnect;
    public bool isConnect//断线重连提醒
    {
        get
        {
            return _isConnect;
        }
    }
    public static GameFacade Instances
    {
        get
        {
            return _Instances;
        }
    }

    public bool sharkExist;
    public bool fsihExist;

    public void Awake()
    {
        // Both counters are reset to "0" on every launch, so they never carry over between
        // sessions.
        PlayerPrefs.SetString("rubbish", "0");
        PlayerPrefs.SetString("shark", "0");
        // Set before the managers are built so anything reaching Instances during construction
        // sees this object.
        _Instances = this;
        OnInintManger();//初始化
        // The ConnectSucess listener is added through Loom.RunAsync, so it may not be
        // registered yet when Awake returns.
        Loom.RunAsync(() => 
        {
            EventCenter.AddListener<bool>(JoinEventType.ConnectSucess, ConnectSucess);//连接状态
        });
        //注册本地事件
        EventCenter.AddListener<bool>(JoinEventType.SharkExist, SharkExist);
        EventCenter.AddListener<bool>(JoinEventType.FishExist, FishExist);

    }

    /// <summary>
    /// 网络断开通知
    /// </summary>
    /// <param name="isConnect"></param>
    private void ConnectSucess(bool isConnect)
    {
        // Connection events are broadcast from socket and thread-pool callbacks; the state change
        // and panel push are queued to the main thread because Unity objects must be touched
        // there.
        Loom.QueueOnMainThread((parm) =>
        {
            _isConnect = isConnect;//网络连接的状态
            EventCenter.Broadcast(JoinEventType.ConnectSucessShowUI, isConnect);
            if (!isConnect)
            {
                // A lost link also clears the fish flag, so the fish must be reported present
                // again after reconnecting.
                fsihExist = false;
                UIManager.Instance.PushPanel(UIPanelType.DisConnectPanel);//网络断开
            }
        }, null);
    }
    /// <summary>
    /// 鲨鱼是否离开
    /// </summary>
    /// <param name="isExist"></param>
    public void SharkExist(bool isExist)
    {
        sharkExist = isExist;
    }
    /// <summary>
    /// 鱼是否离开
    /// </summary>
    /// <param name="isExist"></param>
    private void FishExist(bool isExist)
    {
        // Fish presence only matters in Angler mode; in other modes the event is ignored and
        // fsihExist keeps its value.
        if (gameModle == GameModle.Angler)
        {
            fsihExist = isExist;
            EventCenter.Broadcast<bool>(JoinEventType.ShowGoIn, isExist);
            if (isExist == false)
            {
                EventCenter.Broadcast(JoinEventType.ShowFishExistRemid);
            }
        }
    }
    /// <summary>
    /// 初始化管理器
    /// </summary>
    private void OnInintManger()
    {
        requetM = new RequestManager(this);
        clientM = new ClientManager(this);
        fishDicToJson = new FishDicToJson();
        fishDicToJson.Fill();
    }
    /// <summary>
    /// 连接服务器
    /// </summary>
    public void ConnectServer(string IP)
    {
        clientM.ConnectSever(IP);
    }
    /// <summary>
    /// 添加RequestC
    /// </summary>
    /// <param name="code">操作码</param>
    /// <param name="request">zhic</param>
    public void AddRequest(RequestCode code, BaseRequest request)
    {
        requetM.AddReuset(code, request);
    }
    /// <summary>
    /// 移除RequestC
    /// </summary>
    /// <param name="code">操作码</param>
    public void RemoveRequest(RequestCode code)
    {
        requetM.Remove(code);
    }
    /// <summary>
    /// 向服务器发发送请求
    /// </summary>
    /// <param name="requestCode">请求码</param>
    /// <param name="actioncode">动作码</param>
    /// <param name="data">数据</param>
    public void SendRequest(RequestCode requestCode, ActionCode actioncode, byte[] data)
    {
        clientM.SendRequest(data, actioncode, requestCode);
    }
    /// <summary>
    /// 处理返回的请求
    /// </summary>
    /// <param name="requestCode">请求码（那个系统的）</param>
    /// <param name="actionCode">功能吗</param>
    /// <param name="data"></param>
    public void OnHandleResponse(RequestCode requestCode, ActionCode actionCode, byte[] data)
    {

        requetM.HandeResponse(requestCode, actionCode, data);
    }
    /// <summary>
    /// 程序退出
    /// </summary>
    public void OnApplicationQuit()
    {
        Debug.LogError("程序退出");
        clientM.OnDestory();
    }
    /// <summary>
    /// 主动断开连接
    /// </summary>
    public void Back()
    {
        clientM.OnDestory();
    }

    public void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    /// <summary>
    /// 销毁程序
    /// </summary>
    private void OnDestroy()
    {
        // Listeners are removed as the same delegates that were added, so no stale handlers stay
        // behind once this object is destroyed.
        EventCenter.RemoveListener<bool>(JoinEventType.ConnectSucess, ConnectSucess);
        EventCenter.RemoveListener<bool>(JoinEventType.SharkExist, SharkExist);
        EventCenter.RemoveListener<bool>(JoinEventType.FishExist, FishExist);
    }
}
