/*
 * Pairs an area id with a rank as a protobuf-net message, and CurScene keeps a list of these under
 * its tag 11. Both ints are marked required, so each is written as a varint under tags 1 and 2
 * even when it is zero.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"AreaRank")]
    public class AreaRank : IExtensible
    {
        private int _areaId;
        private int _rank;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"areaId", DataFormat = DataFormat.TwosComplement)]
        public int areaId
        {
            get { return this._areaId; }
            set { this._areaId = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"rank", DataFormat = DataFormat.TwosComplement)]
        public int rank
        {
            get { return this._rank; }
            set { this._rank = value; }
        }
        /// <summary>
        /// Lets protobuf-net keep fields whose tags this class does not declare, so they are
        /// written back out; the store is created only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
