/*
 * protobuf-net contract whose only content is a required int holder as field 1. Because it is
 * required, protobuf-net writes it even when it is 0, so the encoded message is never zero-length.
 * The extension object holds undeclared fields through a round trip.
 */
using System;
using ProtoBuf;
namespace Protocol
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EmptyMsg")]
	public class EmptyMsg : global::ProtoBuf.IExtensible
	{
		public EmptyMsg() {}
		private int _holder;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"holder", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int holder
		{
			get { return _holder; }
			set { _holder = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
