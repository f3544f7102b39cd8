/*
 * Holds a list of QuickBarItem entries plus a required filenumber as a protobuf-net message.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"QuickBar")]
    public class QuickBar : IExtensible
    {
        private readonly System.Collections.Generic.List<QuickBarItem> _quickItem = new System.Collections.Generic.List<QuickBarItem>();
        private int _filenumber;
        private IExtension extensionObject;

        /// <summary>
        /// Getter only: callers add or remove items on this list instead of replacing it, and
        /// deserializing appends to whatever it already holds. An empty list adds no bytes.
        /// </summary>
        [ProtoMember(1, Name = @"quickItem", DataFormat = DataFormat.Default)]
        public List<QuickBarItem> quickItem
        {
            get { return this._quickItem; }
        }

        /// <summary>
        /// Required, so zero is still written under tag 2.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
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
