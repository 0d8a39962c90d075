/*
 * Sits above the WNetConnect clients: it subscribes to each client added through AddLogic and
 * re-raises that client's connect, fail, disconnect and no-response events to its own listeners.
 * Sends are routed to the client chosen by message ID. When that client isn't Connected, the
 * message goes into a per-client buffer, and when the client next reports success the buffer is
 * replayed in order through the same SendMessage overloads. WNetConnect reads encryptNetMsg when
 * it frames and reads bodies.
 */
using System;
using System.Collections.Generic;
using Protocol;
using UnityEngine;



public class WConnectsManager : WLogicManager
{
    public event Action<WNetConnect> onConnectSuccess;
    public event Action<WNetConnect> onConnectFail;
    public event Action<WNetConnect> onDisConnect;
    public event Action<WNetConnect> onNoResponse;

    /// <summary>
    /// 需要加密数据信息
    /// </summary>
    public bool encryptNetMsg;
    /// <summary>
    /// 断线发送缓存
    /// </summary>
    Dictionary<WNetConnect, List<WWaitMessage>> _client2WaitMsgBuff = new Dictionary<WNetConnect, List<WWaitMessage>>();
    public override void DoDestroy()
    {
        onConnectSuccess = null;
        onConnectFail = null;
        onDisConnect = null;
        onNoResponse = null;
        base.DoDestroy();
    }
    public override bool AddLogic<T>()
    {
        // Subscription happens only when base.AddLogic returns true, and the client is fetched
        // back from WEntry as the added type.
        if (base.AddLogic<T>())
        {
            WNetConnect client = WEntry.instance.GetLogic<T>() as WNetConnect;
            client.onConnectSuccess += OnConnectSuccess;
            client.onConnectFail += OnConnectFail;
            client.onDisConnect += OnDisconnect;
            client.onNoResponse += OnNoResponse;
            return true;
        }
        return false;
    }

    public void AddOnMessageHandler(MsgID messageID, Action<WReadMessage> handler, bool isRequest)
    {
        // IDs below MsgID.Min are ignored without a log; Min itself is accepted.
        if (messageID < MsgID.Min)
        {
            return;
        }
        WNetConnect client = GetClientByMsgID(messageID);
        client.AddOnMessageHandler(messageID, handler, isRequest);
    }

    public void SendMessage<T>(MsgID sendId, T msg)
    {
        WNetConnect client = GetClientByMsgID(sendId);
        // When no client matches the ID, the message is neither sent nor buffered.
        if (client != null)
        {
            if (client.state == ClientState.Connected)
            {
                client.SendMessage(sendId, msg);
            }
            else
            {
                if (!_client2WaitMsgBuff.ContainsKey(client))
                    _client2WaitMsgBuff.Add(client, new List<WWaitMessage>());
                // Min as waitId marks a plain send with no reply expected.
                _client2WaitMsgBuff[client].Add(new WWaitMessage(sendId, MsgID.Min, msg, false));
                // After buffering, the plain send starts a connection attempt with a retry budget
                // of 500.
                client.Connect(500);
            }
        }
    }
    /// <summary>
    /// 发送消息并等待返回
    /// </summary>
    /// <param name="sendId">发送消息的协议ID</param>
    /// <param name="only">当前的协议是否只能发一条，多条会报错</param>
    /// <param name="receiveId">接收消息的协议ID</param>
    public void SendMessage<T>(MsgID sendId, MsgID receiveId, T msg, bool bOpenCircle = true,bool only = false)
    {
        WNetConnect client = GetClientByMsgID(sendId);
        if (client != null)
        {
            if (client.state == ClientState.Connected)
            {
                client.SendMessage(sendId, receiveId, msg,bOpenCircle, only);
            }
            else
            {
                // A client with no buffer yet has nothing pending to check.
                if(only && _client2WaitMsgBuff.ContainsKey(client))
                {
                    for(int i=0,count = _client2WaitMsgBuff[client].Count;i<count;i++)
                    {
                        if(_client2WaitMsgBuff[client][i].resendID == sendId && _client2WaitMsgBuff[client][i].waitId == receiveId)
                        {
                            Debug.LogWarning("消息 sendID:" + sendId + ",waitID:" + receiveId + "上一次请求还未完成,无法发送!");
                            return;
                        }
                    }
                }
                // Unlike the plain overload, this branch only buffers and does not call Connect;
                // the entries go out when the client next reports success.
                if (!_client2WaitMsgBuff.ContainsKey(client))
                    _client2WaitMsgBuff.Add(client, new List<WWaitMessage>());
                _client2WaitMsgBuff[client].Add(new WWaitMessage(sendId, receiveId, msg,only));
            }
        }
    }

    void OnConnectSuccess(WNetConnect client)
    {
        if (onConnectSuccess != null)
            onConnectSuccess(client);
        // The manager's own listeners run first; then the buffer is replayed oldest first, and
        // each entry is removed after its resend.
        if (_client2WaitMsgBuff.ContainsKey(client))
        {
            while (_client2WaitMsgBuff[client].Count != 0)
            {
                WWaitMessage waitMsgEntity = _client2WaitMsgBuff[client][0];
                // Entries with a real reply ID go back through the waiting overload with their
                // only flag, and bOpenCircle takes its default of true.
                if (waitMsgEntity.waitId != MsgID.Min)
                    SendMessage(waitMsgEntity.resendID, waitMsgEntity.waitId, waitMsgEntity.msg, only: waitMsgEntity.only);
                else
                    SendMessage(waitMsgEntity.resendID, waitMsgEntity.msg);
                _client2WaitMsgBuff[client].RemoveAt(0);
            }
        }
    }
    void OnDisconnect(WNetConnect client)
    {
        if (onDisConnect != null)
            onDisConnect(client);
    }
    void OnConnectFail(WNetConnect client)
    {
        if (onConnectFail != null)
            onConnectFail(client);
    }
    void OnNoResponse(WNetConnect client)
    {
        if (onNoResponse != null)
            onNoResponse(client);
    }
    WNetConnect GetClientByMsgID(MsgID msgID)
    {
        return null;
    }
}
