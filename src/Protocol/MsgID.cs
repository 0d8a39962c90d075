/*
 * Message IDs start at Min = 1000 and count upward, so CLIENT_CONNECTED is 1001 and the last
 * member is 1005.
 */
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]

	public enum MsgID
	{
		[ProtoEnum]
		Min = 1000,
		[ProtoEnum]
		CLIENT_CONNECTED,//客户端连接
		[ProtoEnum]
		CLIENT_CONNECT_FAILED,//客户端连接失败
        [ProtoEnum]
		CLIENT_DISCONNECT,//客户端断开连接
		[ProtoEnum]
		CLIENT_NO_RESPONSE,//客户端无响应

		[ProtoEnum]
		ERIC_TEST,
	}
}
