/*
 * Handles responses for RequestCode.Drawing. The receive thread stores the action code and sets a
 * flag, and Update acts on it on the main thread, only in Angler mode. There, shark, rubbish and
 * fish-death codes become local events such as SharkExist and FishExist, which GameFacade listens
 * to.
 */
using UnityEngine;

public class PaintingRequest : BaseRequest
{
    /// <summary>
    /// Only the latest code is kept, so two responses before the next frame produce one action.
    /// </summary>
    ActionCode reciveCode;
    bool isrecive;
    public override void Start()
    {
        actionCode = ActionCode.SendChartlet;
        requestCode = RequestCode.Drawing;
        base.Start();
    }



    public override void SendRequest(RequestCode requestCode, ActionCode actionCode, byte[] data)
    {

        base.SendRequest(requestCode, actionCode, data);
    }

    public override void OnHandleResponse(RequestCode requestCode, ActionCode actionCode, byte[] data)
    {
        reciveCode = actionCode;

        isrecive = true;

    }

    private void Update()
    {
        if (isrecive)
        {
            // Cleared before the code is read, so a response arriving meanwhile is handled next frame.
            isrecive = false;
            // In other modes the response is dropped, and codes not listed below are ignored.
            if (GameFacade.Instances.gameModle == GameModle.Angler)
                switch (reciveCode)
                {
                    case ActionCode.SharkShow: //鲨鱼提示
                        EventCenter.Broadcast<bool>(JoinEventType.SharkExist, true);
                        break;
                    case ActionCode.SharkDie:
                        EventCenter.Broadcast<bool>(JoinEventType.SharkExist, false);
                        break;
                    case ActionCode.ClickRubbish:
                        Debug.LogError("消除了一个垃圾");
                        EventCenter.Broadcast(JoinEventType.AddRubbish);
                        //魔法鱼垃圾+1
                        break;
                    case ActionCode.FishDie:
                        Debug.LogError("鱼死了");
                        EventCenter.Broadcast<bool>(JoinEventType.FishExist, false);
                        //魔法鱼死亡
                        break;
                }
        }
    }
}
