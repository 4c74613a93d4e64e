/*
 * Test component: pressing A sends the int 1 as a 4-byte payload with RequestCode.Test and
 * ActionCode.Test, and responses are ignored.
 */
using UnityEngine;
using System.Text;
using System;
public class TestRequest : BaseRequest
{
    public override void Start()
    {
        // requestCode keeps its default value, so base.Start registers this object under that
        // value.
        actionCode = ActionCode.Test;

        base.Start();
    }


    /// <summary>
    /// 处理返回
    /// </summary>
    /// <param name="code"></param>
    /// <param name="data"></param>
    public override void OnHandleResponse(RequestCode requestCode, ActionCode code, byte[] data)
    {
       

    }


    public override void SendRequest(RequestCode requestCode, ActionCode code, byte[] data)
    {
        base.SendRequest(requestCode, code, data);
    }


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            byte[] bytes = BitConverter.GetBytes(1);
            SendRequest(RequestCode.Test, ActionCode.Test, bytes);
        }
    }


}
