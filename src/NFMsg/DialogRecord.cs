/*
 * Wraps a list of DialogItem entries together with a required filenumber int as a protobuf-net
 * message.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"DialogRecord")]
    public class DialogRecord : IExtensible
    {
        /// <summary>
        /// Readonly and set here, so dialogItems never returns null; reading appends each decoded
        /// DialogItem to this list in wire order.
        /// </summary>
        private readonly System.Collections.Generic.List<DialogItem> _dialogItems = new System.Collections.Generic.List<DialogItem>();
        private int _filenumber;
        private IExtension extensionObject;

        [ProtoMember(1, Name = @"dialogItems", DataFormat = DataFormat.Default)]
        public List<DialogItem> dialogItems
        {
            get { return this._dialogItems; }
        }

        /// <summary>
        /// Required, so a filenumber of zero is still written under tag 2.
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
