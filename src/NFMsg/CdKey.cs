/*
 * Pairs a string id with an int count as a protobuf-net message, and Iap holds a list of these
 * under its tag 1.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"CdKey")]
    public class CdKey : IExtensible
    {
        private string _id;
        private int _count;
        private IExtension extensionObject;

        /// <summary>
        /// The id is written under tag 1 as a length-prefixed UTF-8 string, while count under tag 2
        /// is a varint.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = DataFormat.Default)]
        public string id
        {
            get { return this._id; }
            set { this._id = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"count", DataFormat = DataFormat.TwosComplement)]
        public int count
        {
            get { return this._count; }
            set { this._count = value; }
        }
        /// <summary>
        /// Returns the store of unknown fields from a read, creating it only when createIfMissing
        /// is true, so unrecognised data survives a rewrite.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
