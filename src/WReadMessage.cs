/*
 * Pairs raw data bytes with their MsgID; both are set at construction and only readable
 * afterwards.
 */
using Protocol;

/// <summary>
/// 接收到的消息
/// </summary>
public class WReadMessage
{
    private byte[] _dataBytes;
    private MsgID _messageID;

    public WReadMessage(byte[] data, MsgID msgID)
    {
        _dataBytes = data;
        _messageID = msgID;
    }

    public byte[] dataBytes
    {
        get
        {
            return _dataBytes;
        }
    }

    public MsgID messageID
    {
        get
        {
            return _messageID;
        }
    }
}
