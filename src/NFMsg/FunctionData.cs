/*
 * Keeps the opened functions packed into hashValue, a single 32-bit int under tag 1, with
 * filenumber under tag 2; both are required varints.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    /// <summary>
    /// Opened functions as a bit mask, with the file number.
    /// </summary>
    [Serializable, ProtoContract(Name = @"FunctionData")]
    public class FunctionData : IExtensible
    {
        /// <summary>
        /// As a signed 32-bit mask it holds at most 32 flags. Setting the top bit makes the value
        /// negative, which the plain varint format writes as ten bytes.
        /// </summary>
        private int _hashValue;
        private int _filenumber;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"hashValue", DataFormat = DataFormat.TwosComplement)]
        public int hashValue
        {
            get { return this._hashValue; }
            set { this._hashValue = value; }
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
