/*
 * Stores a list of int config ids plus a required filenumber as a protobuf-net message.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"Forge")]
    public class Forge : IExtensible
    {
        private readonly System.Collections.Generic.List<int> _configId = new System.Collections.Generic.List<int>();
        private int _filenumber;
        private IExtension extensionObject;

        /// <summary>
        /// IsPacked is not set, so each id is written with its own tag 1 key. An empty list writes
        /// nothing, and reading appends to the readonly list.
        /// </summary>
        [ProtoMember(1, Name = @"configId", DataFormat = DataFormat.TwosComplement)]
        public List<int> configId
        {
            get { return this._configId; }
        }

        /// <summary>
        /// Required, so it goes on the wire under tag 2 even when it is zero.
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
