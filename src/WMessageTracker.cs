/*
 * Holds one message ID's handler, its isRequest flag and a state that WNetConnect moves between
 * Waiting, Finish and TimeOut as requests wait for replies.
 */
using System;

/// <summary>
/// 消息状态
/// </summary>
public class WMessageTracker
{
    private MessageState _state;
    private bool _isNeedRequest;
    private Action<WReadMessage> _handle;

    public WMessageTracker(Action<WReadMessage> mHandle, bool mRequest)
    {
        _handle = mHandle;
        _isNeedRequest = mRequest;
        // A tracker registered with isRequest true starts in Finish; otherwise it starts in
        // Waiting.
        if (mRequest)
            _state = MessageState.Finish;
        else
            _state = MessageState.Waiting;
    }
    public bool IsNeedRequest
    {
        get { return _isNeedRequest; }
    }
    public Action<WReadMessage> Haneld
    {
        get { return _handle; }
    }
    public MessageState State
    {
        get { return _state; }
        set { _state = value; }
    }
}
