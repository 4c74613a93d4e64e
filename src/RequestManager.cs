/*
 * Routes each incoming response to the single request component registered for its RequestCode.
 * BaseRequest objects add themselves in Start and remove themselves in OnDestroy through
 * GameFacade.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequestManager : BaseManager
{
    private Dictionary<RequestCode, BaseRequest> requesDic = new Dictionary<RequestCode, BaseRequest>();

    public RequestManager(GameFacade facade) : base(facade)
    {
    }
    /// <summary>
    /// 将相应的代理对象加入是字典容器
    /// </summary>
    /// <param name="code"></param>
    /// <param name="request"></param>
    public void AddReuset(RequestCode code, BaseRequest request)
    {
        // Dictionary.Add throws ArgumentException if the code is already registered, so two live
        // components cannot share a request code.
        requesDic.Add(code, request);
    }
    /// <summary>
    /// 移除代理对象
    /// </summary>
    /// <param name="code"></param>
    public void Remove(RequestCode code)
    {
        // Removing a code that is not registered does nothing.
        if (requesDic.ContainsKey(code))
        {
            requesDic.Remove(code);
        }
    }
    /// <summary>
    /// 向服务器发送请求
    /// </summary>
    /// <param name="requestCode"></param>
    /// <param name="actionCode"></param>
    /// <param name="data"></param>
    public void SendRequest(RequestCode requestCode, ActionCode actionCode, byte[] data)
    {
        // Passes straight to the facade, which hands it to ClientManager.
        facade.SendRequest(requestCode, actionCode, data);
    }
    /// <summary>
    /// 处理相应的动作
    /// </summary>
    /// <param name="requestCode"></param>
    /// <param name="actionCode"></param>
    /// <param name="data"></param>
    public void HandeResponse(RequestCode requestCode, ActionCode actionCode, byte[] data)
    {
        BaseRequest baseRequest;
        // A response whose code has no registered component is logged and dropped.
        requesDic.TryGetValue(requestCode, out baseRequest);
        if (baseRequest == null)
        {
            Debug.LogError("无法得到actioncode[" + requestCode + " ]对应的request类");
            return;
        }
        baseRequest.OnHandleResponse(requestCode, actionCode, data);
    }
}
