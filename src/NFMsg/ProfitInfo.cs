/*
 * Pairs a profit configid under tag 1 with the amount num under tag 2; both are required ints
 * written even when zero.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    /// <summary>
    /// Amount held of one profit.
    /// </summary>
    [Serializable, ProtoContract(Name = @"ProfitInfo")]
    public class ProfitInfo : IExtensible
    {
        private int _configid;
        /// <summary>
        /// num is signed and unchecked, so a negative amount round-trips as is, costing ten bytes
        /// in the plain varint format.
        /// </summary>
        private int _num;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"configid", DataFormat = DataFormat.TwosComplement)]
        public int configid
        {
            get { return this._configid; }
            set { this._configid = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"num", DataFormat = DataFormat.TwosComplement)]
        public int num
        {
            get { return this._num; }
            set { this._num = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
