/*
 * protobuf-net contract for a message that carries one required int msg_id as field 1. The
 * extension object holds fields the class does not declare, so they can survive a deserialize and
 * serialize round trip.
 */
using System;
using ProtoBuf;
namespace Pprotocol
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SampleMsg")]
	public class SampleMsg : global::ProtoBuf.IExtensible
	{
		public SampleMsg() {}
		private int _msg_id;
		/// <summary>
		/// TwosComplement writes a plain varint, so a negative id takes ten bytes on the wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"msg_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int msg_id
		{
			get { return _msg_id; }
			set { _msg_id = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
