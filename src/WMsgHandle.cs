/*
 * Base for message-handling logic. It forwards handler registration and sends to the
 * WConnectsManager, which it fetches from WEntry on every call.
 */
using UnityEngine;

public class WMsgHandle : WLogic
{

    protected void AddOnMessageHandler(Protocol.MsgID messageID, System.Action<WReadMessage> handler, bool isRequest)
    {
        WEntry.instance.GetManager<WConnectsManager>().AddOnMessageHandler(messageID, handler, isRequest);
    }

    protected void SendMessage(Protocol.MsgID sendId, object msg)
    {
        WEntry.instance.GetManager<WConnectsManager>().SendMessage<object>(sendId, msg);
    }

    /// <summary>
    /// 发送加锁消息
    /// </summary>
    /// <param name="sendId"></param>
    /// <param name="receiveId"></param>
    /// <param name="msg"></param>
    /// <param name="bOpenCircle"></param>
    protected void SendMessage(Protocol.MsgID sendId, Protocol.MsgID receiveId, object msg, bool bOpenCircle = true)
    {
        // Passes receiveId and bOpenCircle through, with the last argument fixed to false for
        // every call from here.
        WEntry.instance.GetManager<WConnectsManager>().SendMessage<object>(sendId, receiveId, msg, bOpenCircle, false);
    }
}
