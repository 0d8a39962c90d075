/*
 * Runs one TCP connection to a game server and frames protobuf messages with a 4-byte header
 * holding the message ID and the body length. Callers queue outgoing messages with SendMessage and
 * register reply handlers with AddOnMessageHandler. DoUpdate, on the caller's thread, writes the
 * send queue, dispatches messages gathered by the asynchronous read callbacks, and times out
 * requests waiting for replies. Connect, fail, disconnect and no-response conditions become
 * synthetic messages in the same receive list, so they reach the public events from DoUpdate
 * rather than from socket callback threads.
 */
using System;
using System.Net.Sockets;
using System.IO;
using Protocol;
using System.Collections.Generic;
using System.Text;
using ProtoBuf;
using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// 协议格式 NetPackage +　Buff
/// <see cref="MsgID"/>
/// </summary>
public class WNetConnect : WLogic
{
    /// <summary>
    /// Read state for one connection, passed through every BeginRead. bufs receives either a 4-byte
    /// header or a body, total is how many bytes that phase needs, current is how many have
    /// arrived, and msgid is the ID from the last header while its body is read.
    /// </summary>
    class RecvItemObject
    {
        public RecvItemObject(TcpClient client, byte[] bufs, int total)
        {
            this.client = client;
            this.bufs = bufs;
            this.total = total;

            // msgid is reset to Min as the value used between messages.
            current = 0;
            state = EReadState.ReadHeader;
            msgid = MsgID.Min;
        }
        /// <summary>
        /// ReadHeader expects the 4 header bytes; ReadData expects the body length that the header
        /// gave.
        /// </summary>
        public enum EReadState
        {
            ReadData,
            ReadHeader
        }
        public byte[] bufs;
        public int total;
        public int current;
        public EReadState state;
        public TcpClient client;
        public MsgID msgid;
    }
    /// <summary>
    /// Two bytes of message ID followed by two bytes of body length, both low byte first.
    /// </summary>
    private const int HEAD_SIZE = 4;        // message header

    /// <summary>
    /// The client key is the first 32 characters of a new GUID's text, so each instance gets its
    /// own.
    /// </summary>
    public WNetConnect()
    {
        _clientAESKey = Guid.NewGuid().ToString().Substring(0, 32);
    }

    /// <summary>
    /// These events are raised only while DoUpdate processes queued messages, or from DoUpdate
    /// itself when retries run out.
    /// </summary>
    public event Action<WNetConnect> onConnectSuccess;
    public event Action<WNetConnect> onConnectFail;
    public event Action<WNetConnect> onDisConnect;
    public event Action<WNetConnect> onNoResponse;
    

    #region 属性
    /// <summary>
    /// Ip 地址信息的
    /// </summary>
    public string ip { get { return _ip; } }
    /// <summary>
    /// 端口号
    /// </summary>
    public int port { get { return _port; } }
    /// <summary>
    /// 当前连接状态
    /// </summary>
    public ClientState state { get { return _state; } }
    /// <summary>
    /// 当前服务器UTC的时间，实际是和最后一次登陆的时间一起获取到的
    /// </summary>
    public DateTime serverUTCNow
    {
        // Adds the local time elapsed since the last sync to the server time recorded then. For
        // example, a server time of 12:00:00 synced at local 08:00:00 UTC reads 12:00:30 when the
        // local clock shows 08:00:30.
        get { return (_preSyncServerUtcDateTime.Add((DateTime.UtcNow - _preSyncLocalUtcDateTime))); }
    }
    /// <summary>
    /// 服务器的当前时间( 实际是和最后一次登陆的时间一起获取到的)
    /// </summary>
    public DateTime serverNow
    {
        get
        {
            // Converts that estimate to the device's current time zone.
            return TimeZone.CurrentTimeZone.ToLocalTime(serverUTCNow);
        }
    }
    public string clientAESKey { get { return _clientAESKey; } }
    public byte[] serverAESKey { set { _serverAESKey = value; } }
    #endregion
    #region 内部数据
    private string _ip = string.Empty;
    private int _port;

    /// <summary>
    /// Retries left after an attempt times out; each Connect call overwrites this with its
    /// argument.
    /// </summary>
    private int _reConnectCount = 5;
    /// <summary>
    /// How long a connect attempt may take before DoUpdate closes it and retries; the retry log
    /// reports it in seconds.
    /// </summary>
    private float _delayCheckInterval = 5f;
    private WTimer _delayCheckTimer;

    /// <summary>
    /// Written both on the update thread and in the socket callbacks OnEndConnect, OnEndRead and
    /// OnEndWrite.
    /// </summary>
    private ClientState _state;

    private DateTime _preSyncServerUtcDateTime;         // 最近一次登录时同步的服务器时间
    private DateTime _preSyncLocalUtcDateTime;          // 最近一次登录时同步的本机时间

    //所有消息的回调函数
    private Dictionary<MsgID, WMessageTracker> _msgid2handleDict = new Dictionary<MsgID, WMessageTracker>();
    //读取缓冲
    private List<WReadMessage> _receiveMessageList = new List<WReadMessage>();
    /// <summary>
    /// Swap target for _receiveMessageList: UpdateReceive moves entries here under the lock and
    /// dispatches them after releasing it, so handlers never run while the read callbacks are
    /// blocked.
    /// </summary>
    private List<WReadMessage> _tempReceiveMessageList = new List<WReadMessage>();
    //发送缓冲区
    private List<WSendMessage> _sendMessageList = new List<WSendMessage>();


    //等待返回的消息
    private List<WWaitMessage> _waitMessageList = new List<WWaitMessage>();
    
    /// <summary>
    /// Waits that finished or timed out during this update; they are removed after the scan so the
    /// list isn't changed while it is walked.
    /// </summary>
    private List<WWaitMessage> _temWaitMessageList = new List<WWaitMessage>();

    //发送失败的消息
    private List<WFailMessage> _sendFailMessage = new List<WFailMessage>();
    private string _clientAESKey;                             //发送消息的密钥
    private byte[] _serverAESKey;                               //接收消息的密钥

    private TcpClient _tcpClient;
    /// <summary>
    /// Outgoing IDs that UpdateSend sends as the plain serialized body even when
    /// WConnectsManager.encryptNetMsg is set.
    /// </summary>
    private List<MsgID> _notEncryptReqMsgList = new List<MsgID>();
    /// <summary>
    /// Incoming IDs whose body OnEndRead passes on unchanged even when encryptNetMsg is set.
    /// </summary>
    private List<MsgID> _notEncryptAckMsgList = new List<MsgID>();
    #endregion
    #region 内部操作
    /// <summary>
    /// 模拟网络包 例如连接成功后的网络图，和连接断开后的包
    /// </summary>
    void MakeNetworkMessage(MsgID msdID)
    {
        // The null body marks a locally made message; UpdateReceive reacts to these IDs before it
        // looks up handlers.
        AddReceiveMessage(new WReadMessage(null, msdID));
    }
    #endregion

    //-------------------------------------------接口------------------------------------------------------

    /// <summary>
    /// 添加消息的监听
    /// </summary>
    public void AddOnMessageHandler(MsgID messageID, Action<WReadMessage> handler, bool isRequest )
    {
        // A second, different handler for a registered ID throws. Registering the same handler
        // again only logs a warning and keeps the first tracker, including its isRequest flag.
        if (_msgid2handleDict.ContainsKey(messageID) && _msgid2handleDict[messageID].Haneld != handler)
            throw new Exception("Repeat add MessageID " + messageID);
        if (!_msgid2handleDict.ContainsKey(messageID))
            _msgid2handleDict.Add(messageID, new WMessageTracker(handler, isRequest));
        else
            Debug.LogWarning("同一函数对同一消息不能多次注册!");
    }

    /// <summary>
    /// 添加消息
    /// </summary>
    /// <param name="rm"></param>
    private void AddReceiveMessage(WReadMessage rm)
    {
        // Locked because read callbacks add from socket threads while UpdateReceive drains the
        // list on the update thread.
        lock (_receiveMessageList)
        {
            _receiveMessageList.Add(rm);
        }
    }

    /// <summary>
    /// 通过手动的方式关闭TCP 客户端口
    /// 网络连接状态，移除，
    /// 连接时所以的数据都要清理
    /// </summary>
    void ManaulClose()
    {
        // The state goes to NotConnect and _tcpClient is nulled, so callbacks from the closed
        // client fail their Equals(_tcpClient) checks and queue nothing.
        _state = ClientState.NotConnect;
        try
        {
            if (_tcpClient != null)
                _tcpClient.Close();
        }
        catch (Exception ex)
        {
            Debug.LogError("close tcpclient fail " + ex);
        }
        _tcpClient = null;
    }
    #region 更新
    /// <summary>
    /// 更新， 需要检查链接超时
    /// </summary>
    public override void DoUpdate()
    {
        // Receiving first lets handlers queue replies that UpdateSend writes in the same update;
        // the timeout check runs last.
        UpdateReceive();
        UpdateSend();
        //需要检查连接是否超时
        if (_delayCheckTimer != null && _delayCheckTimer.IsExpired())
        {
            // The timer is cleared first so that the Connect call below creates and arms a fresh
            // one.
            _delayCheckTimer = null;
            if (_state != ClientState.Connected)
            {
                ManaulClose();
                // With Connect(5), the retries run Connect(4) down to Connect(0), because each
                // call resets the count to its argument. When the attempt started by Connect(0)
                // also times out, the count drops to -1 and onConnectFail fires, after six
                // attempts in all.
                _reConnectCount--;
                if (_reConnectCount >= 0)
                {
                    Connect(_reConnectCount);
                    Debug.Log(this.GetType() + " " + _delayCheckInterval + " 秒未连接成功,正在尝试重连,IP:" + _ip + ",端口:" + _port);
                }
                else
                {
                    if (onConnectFail != null)
                        onConnectFail(this);
                    Debug.LogError(this.GetType() + " 多次重连仍未成功!,");
                }
            }
        }
    }
    void UpdateReceive()
    {
        lock (_receiveMessageList)
        {
            _tempReceiveMessageList.AddRange(_receiveMessageList);
            _receiveMessageList.Clear();
        }

        for (int i = 0, max = _tempReceiveMessageList.Count; i < max; i++)
        {
            MsgID msgID = _tempReceiveMessageList[i].messageID;
            //连接断开的处理
            if (msgID == MsgID.CLIENT_DISCONNECT || msgID == MsgID.CLIENT_CONNECT_FAILED ||
                msgID == MsgID.CLIENT_NO_RESPONSE)
            {
                // Each of these three IDs closes the socket and raises its own event. The loop
                // then breaks, and the messages after it in this batch are dropped when the temp
                // list is cleared at the end.
                ManaulClose();
                if (msgID == MsgID.CLIENT_DISCONNECT && onDisConnect != null)
                    onDisConnect(this);
                if (msgID == MsgID.CLIENT_CONNECT_FAILED && onConnectFail != null)
                    
                    onConnectFail(this);
                if (msgID == MsgID.CLIENT_NO_RESPONSE && onNoResponse != null)
                    onNoResponse(this);
                break;
            }
            //连接成功后的回掉
            else if (msgID == MsgID.CLIENT_CONNECTED)
            {
                // WConnectsManager answers this event by replaying its buffered sends, which reach
                // this client's queue now that it is Connected.
                if (onConnectSuccess != null)
                    onConnectSuccess(this);
            }
            //通用处理
            else if (_msgid2handleDict.ContainsKey(msgID))
            {
                // A reply finishes the first wait whose waitId matches and sets the tracker to
                // Finish before the handler runs. A handler exception is logged, and the loop goes
                // on with the next message.
                WMessageTracker tracker = _msgid2handleDict[msgID];
                try
                {
                    for (int j = 0, count = _waitMessageList.Count; j < count; j++) 
                    {
                        if (_waitMessageList[j] != null && _waitMessageList[j].waitId == msgID)
                        {
                            tracker.State = MessageState.Finish;
                            _waitMessageList[j].FinishWait();
                            break;
                        }
                    }
                    tracker.Haneld(_tempReceiveMessageList[i]);
                }
                catch (Exception e)
                {
                    Debug.LogError(GetType() + ":" + e.Message + "\n" + e.StackTrace + "\n" + e.TargetSite + string.Empty);
                }
            }
        }

        // Removal depends on the tracker's state, which is kept per reply ID, so every wait for
        // that ID leaves the list once one reply arrives. The dictionary lookup cannot miss,
        // because a wait is only added for a reply ID already registered.
        for (int i = 0, max = _waitMessageList.Count; i < max; i++)
        {
            if (_msgid2handleDict[_waitMessageList[i].waitId].State == MessageState.Finish)
            {
                _temWaitMessageList.Add(_waitMessageList[i]);
            }
            else
            {
                _waitMessageList[i].Update();
                // Once resendNum is zero or below after Update, the request moves to
                // _sendFailMessage, its tracker is set to TimeOut, and a CLIENT_NO_RESPONSE is
                // queued; the next UpdateReceive turns that into a close and onNoResponse.
                if (_waitMessageList[i].resendNum <= 0)
                {
                    WFailMessage failx = new WFailMessage(_waitMessageList[i].resendID, _waitMessageList[i].waitId, _waitMessageList[i].msg, _waitMessageList[i].only);
                    _sendFailMessage.Add(failx);
                    _msgid2handleDict[_waitMessageList[i].waitId].State = MessageState.TimeOut;
                    _waitMessageList[i].FinishWait();
                    _temWaitMessageList.Add(_waitMessageList[i]);
                    MakeNetworkMessage(MsgID.CLIENT_NO_RESPONSE);
                }
            }
        }
        for (int i = 0, max = _temWaitMessageList.Count; i < max; i++)
        {
            _waitMessageList.Remove(_temWaitMessageList[i]);
        }
        _temWaitMessageList.Clear();
        // Both temp lists must be empty before the next update, or messages would be handled
        // twice.
        _tempReceiveMessageList.Clear();
    }

    void UpdateSend()
    {
        // Only a Connected client with a socket writes anything. Otherwise the queue is still
        // cleared at the end, so sends queued while not connected are discarded.
        if (_state == ClientState.Connected && _tcpClient != null)
        {
            int count = _sendMessageList.Count;
            for (int i = 0; i < count; i++)
            {
                byte[] bufs = _sendMessageList[i].Msg;
                // Body length and msgid are sent as ushort: a body over 65535 bytes can't be framed
                // and is dropped with an error, and an ID over 65535 is truncated.
                if (bufs.Length > ushort.MaxValue)
                {
                    Debug.LogError("消息 " + _sendMessageList[i].messageID + " 长度 " + bufs.Length + " 超过65535,无法发送!");
                    continue;
                }
                ushort length = (ushort)bufs.Length; 
                ushort msgid = (ushort)_sendMessageList[i].messageID;
                byte[] sendBytes= new byte[0];
                
                    // With encryptNetMsg off, or for an ID in _notEncryptReqMsgList, the
                    // serialized body is sent unchanged.
                    if (WEntry.instance.GetManager<WConnectsManager>().encryptNetMsg && !_notEncryptReqMsgList.Contains(_sendMessageList[i].messageID))
                    {
                        length = (ushort)sendBytes.Length;
                    }
                    else
                    {
                        sendBytes = bufs;
                    }

                //　切记， 目前为了小字节，长度和ID 都用　ushort 类型
                byte[] sendbytes = new byte[length + HEAD_SIZE];
                // For example, ID 0x0102 with a 300-byte body gives header bytes 02 01 2C 01,
                // which OnEndRead's ReadUInt16 calls read back as the same two values.
                sendbytes[0] = (byte)(msgid & 0x00ff);
                sendbytes[1] = (byte)((msgid & 0xff00) >> 8);
                sendbytes[2] = (byte)(length & 0xff);
                sendbytes[3] = (byte)((length & 0xff00) >> 8);
                sendBytes.CopyTo(sendbytes, HEAD_SIZE);
                try
                {
                    // Errors raised here set Closing, queue a disconnect and return before the
                    // clear. The next call is no longer Connected, so it skips sending and clears
                    // the rest. Errors from the write itself surface in OnEndWrite.
                    NetworkStream ns = _tcpClient.GetStream();
                    if (ns.CanWrite)
                        ns.BeginWrite(sendbytes, 0, sendbytes.Length, OnEndWrite, _tcpClient);
                }
                catch (SocketException)
                {
                    _state = ClientState.Closing;
                    MakeNetworkMessage(MsgID.CLIENT_DISCONNECT);
                    return;
                }
                catch
                {
                    _state = ClientState.Closing;
                    MakeNetworkMessage(MsgID.CLIENT_DISCONNECT);
                    return;
                }
            }
        }
        _sendMessageList.Clear();
    }

    void OnEndWrite(IAsyncResult ar)
    {
        TcpClient cl = (TcpClient)ar.AsyncState;
        try
        {
            // Only the current client reports a failed write; a stale one left over from
            // ManaulClose or a reconnect is ignored.
            cl.GetStream().EndWrite(ar);
        }
        catch (SocketException)
        {
            if (cl.Equals(_tcpClient))
            {
                _state = ClientState.Closing;
                MakeNetworkMessage(MsgID.CLIENT_DISCONNECT);
            }
        }
        catch
        {
            if (cl.Equals(_tcpClient))
            {
                _state = ClientState.Closing;
                MakeNetworkMessage(MsgID.CLIENT_DISCONNECT);
            }
        }
    }
    #endregion

    public override void DoOnGUI()
    {

    }

    /// <summary>
    /// Only the event handlers are detached here; the socket and the queues stay as they are.
    /// </summary>
    public override void DoDestroy()
    {
        onConnectSuccess = null;
        onConnectFail = null;
        onDisConnect = null;
        onNoResponse = null;
    }
    #region 通讯接口

    /// <summary>
    /// 设置地址
    /// </summary>
    public void SetAddressInfo(string ip, int port)
    {
        // Changing the address closes any open or pending connection but does not reconnect;
        // Connect must be called afterwards.
        if (_state != ClientState.NotConnect)
            ManaulClose();
        _ip = ip;
        _port = port;
    }
    /// <summary>
    /// 发送消息
    /// </summary>
    public void SendMessage<T>(MsgID wProtocolID, T msg)
    {
        // The message's own type is checked, so one that WConnectsManager buffered as an object
        // and replays is accepted too.
        Type msgType = msg != null ? msg.GetType() : typeof(T);
        if (msgType.Namespace.Equals(typeof(EmptyMsg).Namespace))
        {
            // protobuf-net writes the bare message body here; UpdateSend adds the header when the
            // queue is flushed.
            MemoryStream memory = new MemoryStream();
            //二进制序列化
            Serializer.Serialize<T>(memory, msg);
            // ToArray holds only the written bytes, so the sent length is the message's own.
            _sendMessageList.Add(new WSendMessage(memory.ToArray(), wProtocolID));
        }
        else
        {
            Debug.LogError("只允许发送 Protocol 定义的类型对象!");
        }
    }

    /// <summary>
    /// 发送消息并等待返回
    /// </summary>
    /// <param name="sendId">发送消息的协议ID</param>
    /// <param name="only">当前的协议是否只能发一条，多条会报错</param>
    /// <param name="receiveId">接收消息的协议ID</param>
    public void SendMessage<T>(MsgID sendId,MsgID receiveId, T msg,bool openCircle = true,bool only = false)
    {
        // Same Protocol-namespace check as the plain overload, based on the runtime type.
        Type msgType = msg != null ? msg.GetType() : typeof(T);
        if (msgType.Namespace.Equals(typeof(EmptyMsg).Namespace))
        {
            if (state == ClientState.Connected)
            {
                // With only set, a request whose send and reply IDs match one still waiting is
                // refused with a warning.
                if(only)
                {
                    for(int i=0,count = _waitMessageList.Count;i<count;i++)
                    {
                        if(_waitMessageList[i].resendID == sendId && _waitMessageList[i].waitId == receiveId)
                        {
                            Debug.LogWarning("消息 sendID:" + sendId + ",waitID:" + receiveId + "上一次请求还未完成,无法发送!");
                            return;
                        }
                    }
                }

                // If no handler is registered for receiveId, nothing is sent and no wait is
                // recorded. Otherwise the tracker goes to Waiting before the send, and the wait
                // entry is what UpdateReceive later finishes or times out.
                if (_msgid2handleDict.ContainsKey(receiveId))
                {
                    _msgid2handleDict[receiveId].State = MessageState.Waiting;
                    SendMessage(sendId, msg);
                    WWaitMessage waitMsg = new WWaitMessage(sendId, receiveId, msg,only);
                    _waitMessageList.Add(waitMsg);
                }
            }
            else
            {
                // While not connected, the only check compares against earlier failed requests
                // instead of the wait list.
                if(only)
                {
                    for (int i = 0, count = _sendFailMessage.Count; i < count; i++)
                    {
                        if (_sendFailMessage[i].resendID == sendId && _sendFailMessage[i].waitId == receiveId)
                        {
                            Debug.LogWarning("消息 sendID:" + sendId + ",waitID:" + receiveId + "上一次请求还未完成,无法发送!");
                            return;
                        }
                    }
                }

                // When not connected the request is parked as failed and a disconnect is raised
                // instead of connecting; a connect still in progress is left to finish.
                WFailMessage failx = new WFailMessage(sendId, receiveId, msg, only);
                _sendFailMessage.Add(failx);
                if (_state != ClientState.Connecting)
                {
                    _state = ClientState.NotConnect;
                    MakeNetworkMessage(MsgID.CLIENT_DISCONNECT);
                }
            }
        }
        else
        {
            Debug.LogError("只允许发送 Protocol 定义的类型对象!");
        }
    }

    public void ClearMessage()
    {
        // Dropping both lists also hides them from the only checks, so a matching request can be
        // sent again.
        _waitMessageList.Clear();
        _sendFailMessage.Clear();
    }
    #endregion

    #region 连接操作
    public void Connect(int reConnectCount = 500)
    {
        // Any open or pending connection is closed first, so each call starts with a fresh
        // TcpClient.
        if (_state != ClientState.NotConnect)
            ManaulClose();
        if (string.IsNullOrEmpty(_ip) || _port <= 0)
        {
            Debug.LogError(this.GetType() + ",无法建立连接,ip:" + _ip + ",port:" + _port);
            return;
        }
        // This count is the retry budget that DoUpdate draws on; WConnectsManager passes 500.
        _reConnectCount = reConnectCount;
        try
        {
            _tcpClient = new TcpClient();
            // NoDelay turns off Nagle batching so small messages go out without waiting for more
            // data.
            _tcpClient.NoDelay = true;
            _state = ClientState.Connecting;
            _tcpClient.BeginConnect(_ip, _port, OnEndConnect, _tcpClient);
        }
        catch (SocketException ex)
        {
            Debug.Log("Connect failed:" + ex);
            _state = ClientState.NotConnect;
            MakeNetworkMessage(MsgID.CLIENT_CONNECT_FAILED);
        }
        catch (Exception ex)
        {
            Debug.Log("Connect failed:" + ex);
            _state = ClientState.NotConnect;
            MakeNetworkMessage(MsgID.CLIENT_CONNECT_FAILED);
        }
        finally
        {
            // The timeout is armed even when BeginConnect threw, so a failed start is retried
            // after _delayCheckInterval just like a slow one.
            if (_delayCheckTimer == null)
                _delayCheckTimer = new WTimer(-1);
            _delayCheckTimer.SetTimer(_delayCheckInterval);
        }
    }
    void OnEndConnect(IAsyncResult ar)
    {
        TcpClient cl = (TcpClient)ar.AsyncState;
        try
        {
            cl.EndConnect(ar);
            // The first header read starts before the state becomes Connected. CLIENT_CONNECTED is
            // queued so that onConnectSuccess fires from DoUpdate, not on this callback's thread.
            RecvItemObject rio = new RecvItemObject(cl, new byte[HEAD_SIZE],HEAD_SIZE );
            cl.GetStream().BeginRead(rio.bufs, 0, HEAD_SIZE, OnEndRead, rio);
            _state = ClientState.Connected;
            MakeNetworkMessage(MsgID.CLIENT_CONNECTED);
        }
        catch (SocketException ex)
        {
            Debug.LogError(GetType() + " 连接服务器失败 error " + ex.Message);
            // Only the current client may report a failure; a stale attempt closed by a retry is
            // ignored, as in OnEndWrite.
            if (cl.Equals(_tcpClient))
            {
                _state = ClientState.NotConnect;
                MakeNetworkMessage(MsgID.CLIENT_CONNECT_FAILED);
            }
        }
        catch
        {
            if (cl.Equals(_tcpClient))
            {
                _state = ClientState.NotConnect;
                MakeNetworkMessage(MsgID.CLIENT_CONNECT_FAILED);
            }
        }
        finally
        {
            // Clearing the timer on success keeps this attempt's timeout from starting a retry if
            // the connection drops later.
            if (state == ClientState.Connected)
            {
                
                _delayCheckTimer = null;
            }
            
        }
    }
    void OnEndRead(IAsyncResult ar)
    {
        RecvItemObject rio = (RecvItemObject)ar.AsyncState;
        int count;
        try
        {
            // A failed EndRead counts as zero bytes, so both cases take the close path below.
            count = rio.client.GetStream().EndRead(ar);
        }
        catch
        {
            count = 0;
        }
        if (count == 0)
        {
            // A zero-byte or failed read means the peer closed; the current client queues a
            // disconnect, as in OnEndWrite, and reading stops.
            if (rio.client.Equals(_tcpClient))
            {
                _state = ClientState.Closing;
                MakeNetworkMessage(MsgID.CLIENT_DISCONNECT);
            }
            return;
        }
        // A short read continues into the same buffer at offset current until total bytes have
        // arrived.
        rio.current += count;
        if (rio.current < rio.total)
        {
            rio.client.GetStream().BeginRead(rio.bufs, rio.current, rio.total - rio.current, OnEndRead, rio);
        }
        else if (rio.state == RecvItemObject.EReadState.ReadHeader)
        {
            // The header is read as two ushorts, low byte first: the ID, then the body length. The
            // buffer is then replaced by one sized to the body for the data phase.
            BinaryReader reader = new BinaryReader(new MemoryStream(rio.bufs), Encoding.UTF8);
            rio.msgid = (MsgID)reader.ReadUInt16();
            ushort bytes = reader.ReadUInt16();
            rio.bufs = new byte[bytes];
            rio.total = bytes;
            rio.current = 0;
            rio.state = RecvItemObject.EReadState.ReadData;
            // An empty body completes the message with its header: no body read is started, and
            // the next header is read at once.
            if (bytes == 0)
            {
                AddReceiveMessage(new WReadMessage(rio.bufs, rio.msgid));
                rio.bufs = new byte[HEAD_SIZE];
                rio.total = HEAD_SIZE;
                rio.msgid = MsgID.Min;
                rio.state = RecvItemObject.EReadState.ReadHeader;
            }
            // Starts either the body read or, after an empty body, the next header read.
            rio.client.GetStream().BeginRead(rio.bufs, 0, rio.total, OnEndRead, rio);

        }
        else if (rio.state == RecvItemObject.EReadState.ReadData)
        {
            MemoryStream ms = new MemoryStream(rio.bufs);
            BinaryReader reader = new BinaryReader(ms, Encoding.UTF8);
            int length = (int)ms.Length;
            byte[] package =  reader.ReadBytes(length);
           byte[] aesbuf = null;
           // When encryption does not apply to this ID, the body is handed on exactly as it was
           // read.
           if(WEntry.instance.GetManager<WConnectsManager>().encryptNetMsg && !_notEncryptAckMsgList.Contains(rio.msgid)) 
                {
                } else 
                    aesbuf = package;
           

            reader.Close();
            ms.Close();
            // The finished message is queued for UpdateReceive, and the state resets to a fresh
            // 4-byte header buffer before the next read starts, so only one read is outstanding at
            // a time.
            AddReceiveMessage(new WReadMessage(aesbuf, rio.msgid));
            rio.bufs = new byte[HEAD_SIZE];
            rio.total = HEAD_SIZE;
            rio.current = 0;
            rio.msgid = MsgID.Min;
            rio.state = RecvItemObject.EReadState.ReadHeader;

            rio.client.GetStream().BeginRead(rio.bufs, 0, HEAD_SIZE, OnEndRead, rio);
        }
        else
        {
           throw new Exception("unknown read state");
        }
    }
    #endregion
}
