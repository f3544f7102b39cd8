/*
 * One handbook entry as two required varint fields: configId under tag 1 and the isNew flag,
 * stored as an int, under tag 2.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    /// <summary>
    /// One opened handbook entry (isNew as 0/1).
    /// </summary>
    [Serializable, ProtoContract(Name = @"HandbookInfo")]
    public class HandbookInfo : IExtensible
    {
        private int _configId;
        private int _isNew;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"configId", DataFormat = DataFormat.TwosComplement)]
        public int configId
        {
            get { return this._configId; }
            set { this._configId = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"isNew", DataFormat = DataFormat.TwosComplement)]
        public int isNew
        {
            get { return this._isNew; }
            set { this._isNew = value; }
        }
        /// <summary>
        /// Keeps fields this class does not declare, creating their store only on request, so a
        /// newer sender's data is not lost when the message is saved again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
