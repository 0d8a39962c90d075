/*
 * Holds serialized bytes with their MsgID and, optionally, the MsgID of the expected reply; the
 * two-argument constructor leaves waitID at default(MsgID).
 */
using Protocol;

/// <summary>
/// 待发送的消息
/// </summary>
public class WSendMessage
{
    private byte[] _pMsg;
    private MsgID _messageID;
    private MsgID _waitID;

    public WSendMessage(byte[] pMsg, MsgID mid)
    {
        _pMsg = pMsg;
        _messageID = mid;
    }

    public WSendMessage(byte[] pMsg, MsgID mid, MsgID wid)
    {
        _pMsg = pMsg;
        _messageID = mid;
        _waitID = wid;
    }

    public byte[] Msg
    {
        get
        {
            return _pMsg;
        }
    }

    public MsgID messageID
    {
        get
        {
            return _messageID;
        }
    }

    public MsgID waitID
    {
        get
        {
            return _waitID;
        }
    }
}
