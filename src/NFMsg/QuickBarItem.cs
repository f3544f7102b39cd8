/*
 * Describes one quick bar entry as three required ints: slot, configId and count under tags 1 to
 * 3. QuickBar keeps a list of these.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"QuickBarItem")]
    public class QuickBarItem : IExtensible
    {
        private int _slot;
        private int _configId;
        private int _count;
        private IExtension extensionObject;

        /// <summary>
        /// Nothing here checks that slot or count fall in any range; any int, including a negative
        /// one, is accepted and written as a varint.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"slot", DataFormat = DataFormat.TwosComplement)]
        public int slot
        {
            get { return this._slot; }
            set { this._slot = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"configId", DataFormat = DataFormat.TwosComplement)]
        public int configId
        {
            get { return this._configId; }
            set { this._configId = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"count", DataFormat = DataFormat.TwosComplement)]
        public int count
        {
            get { return this._count; }
            set { this._count = value; }
        }
        /// <summary>
        /// Keeps fields with unknown tags so a read-then-write round trip does not drop them; the
        /// store is created only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
