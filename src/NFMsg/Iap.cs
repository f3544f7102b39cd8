/*
 * Holds a list of CdKey entries together with a required filenumber as a protobuf-net message.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"Iap")]
    public class Iap : IExtensible
    {
        /// <summary>
        /// Readonly and set here, so cdkeys is never null; each CdKey is written as a separate
        /// length-delimited tag 1 entry, and reading appends in wire order.
        /// </summary>
        private readonly System.Collections.Generic.List<CdKey> _cdkeys = new System.Collections.Generic.List<CdKey>();
        private int _filenumber;
        private IExtension extensionObject;

        [ProtoMember(1, Name = @"cdkeys", DataFormat = DataFormat.Default)]
        public List<CdKey> cdkeys
        {
            get { return this._cdkeys; }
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
