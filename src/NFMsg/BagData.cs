/*
 * Holds two separate item lists of ItemInfo sub-messages, itemInfos under tag 1 and stores under
 * tag 2, plus filenumber as a required varint under tag 3.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    /// <summary>
    /// Bag and store items with the file number.
    /// </summary>
    [Serializable, ProtoContract(Name = @"BagData")]
    public class BagData : IExtensible
    {
        private readonly List<ItemInfo> _itemInfos = new List<ItemInfo>();
        /// <summary>
        /// Both lists are getter-only and created with the object, so they are never null. Callers
        /// change their contents with Add or Clear instead of assigning a new list.
        /// </summary>
        private readonly List<ItemInfo> _stores = new List<ItemInfo>();
        private int _filenumber;
        private IExtension extensionObject;

        [ProtoMember(1, Name = @"itemInfos", DataFormat = DataFormat.Default)]
        public List<ItemInfo> itemInfos
        {
            get { return this._itemInfos; }
        }
        [ProtoMember(2, Name = @"stores", DataFormat = DataFormat.Default)]
        public List<ItemInfo> stores
        {
            get { return this._stores; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
        public int filenumber
        {
            get { return this._filenumber; }
            set { this._filenumber = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
