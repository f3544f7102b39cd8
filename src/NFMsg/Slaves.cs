/*
 * Holds only a list of int config ids as a protobuf-net message, with no filenumber; the readonly
 * list is filled in place when read.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"Slaves")]
    public class Slaves : IExtensible
    {
        private readonly System.Collections.Generic.List<int> _configIds = new System.Collections.Generic.List<int>();
        private IExtension extensionObject;

        /// <summary>
        /// Unpacked: each id carries its own tag 1 key, and an empty list produces an empty
        /// message.
        /// </summary>
        [ProtoMember(1, Name = @"configIds", DataFormat = DataFormat.TwosComplement)]
        public List<int> configIds
        {
            get { return this._configIds; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
