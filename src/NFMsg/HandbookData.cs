/*
 * Wraps the opened handbook entries, a repeated list of HandbookInfo sub-messages under tag 1,
 * with filenumber as a required varint under tag 2.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    /// <summary>
    /// Opened handbook entries with the file number.
    /// </summary>
    [Serializable, ProtoContract(Name = @"HandbookData")]
    public class HandbookData : IExtensible
    {
        /// <summary>
        /// Getter-only and built with the object, so it is never null. Deserialization adds entries
        /// to it, appending if it already holds some.
        /// </summary>
        private readonly List<HandbookInfo> _handbooks = new List<HandbookInfo>();
        private int _filenumber;
        private IExtension extensionObject;

        [ProtoMember(1, Name = @"handbooks", DataFormat = DataFormat.Default)]
        public List<HandbookInfo> handbooks
        {
            get { return this._handbooks; }
        }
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
