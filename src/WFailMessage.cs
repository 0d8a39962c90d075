/*
 * Stores the resend id, the id of the awaited reply, a payload object and the only flag for one
 * message, the same four values the WWaitMessage constructor takes; only the payload can be
 * replaced afterwards.
 */
using System;
using Protocol;

/// <summary>
/// 发送失败的消息
/// </summary>
public class WFailMessage
{
    private MsgID _resendId;
    private MsgID _waitId;
    private System.Object _msg;
    private bool _only;

    public WFailMessage(MsgID rid, MsgID wid, System.Object msg, bool only)
    {
        _resendId = rid;
        _waitId = wid;
        _msg = msg;
        _only = only;
    }

    public System.Object msg
    {
        get
        {
            return _msg;
        }
        set
        {
            _msg = value;
        }
    }

    public MsgID resendID
    {
        get
        {
            return _resendId;
        }
    }

    public MsgID waitId
    {
        get
        {
            return _waitId;
        }
    }

    public bool only
    {
        get
        {
            return _only;
        }
    }
}
