/*
 * Protobuf-mapped enum with two members whose wire values are 1 and 2.
 */
using ProtoBuf;

namespace Pprotocol
{
		[ProtoContract]
		public enum SampleEnum
		{
				[ProtoEnum]
				Firest =1,
				[ProtoEnum]
				Second =2,
		}
}
