/*
 * protobuf-net message contracts. EmptyMsg carries one required int, holder, and SampleMsg one
 * required int, msg_id, each as field number 1 in plain varint (TwosComplement) encoding.
 */
using System;
using ProtoBuf;
namespace Protocol
{
	[Serializable, ProtoContract(Name = @"EmptyMsg")]
	public class EmptyMsg : IExtensible
	{
		private int _holder;
		[ProtoMember(1, IsRequired = true, Name = @"holder", DataFormat = DataFormat.TwosComplement)]
		public int holder
		{
			get { return _holder; }
            set { _holder = value; }
		}
		private IExtension extensionObject;
		/// <summary>
		/// Lazily creates the extension store that holds fields not defined here, so unknown fields
		/// survive a read and re-write.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
namespace Protocol
{
	[Serializable, ProtoContract(Name = @"SampleMsg")]
	public class SampleMsg : IExtensible
	{
		private int _msg_id;
		[ProtoMember(1, IsRequired = true, Name = @"msg_id", DataFormat = DataFormat.TwosComplement)]
		public int msg_id
		{
			get { return _msg_id; }
            set { _msg_id = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
