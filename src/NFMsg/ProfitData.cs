/*
 * Wraps the held profits as a repeated list of ProfitInfo sub-messages under tag 1, with
 * filenumber as a required varint under tag 2.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    /// <summary>
    /// Profits with the file number.
    /// </summary>
    [Serializable, ProtoContract(Name = @"ProfitData")]
    public class ProfitData : IExtensible
    {
        /// <summary>
        /// Nothing here merges entries by configid, so two entries for the same profit are both
        /// kept and both written.
        /// </summary>
        private readonly List<ProfitInfo> _profits = new List<ProfitInfo>();
        private int _filenumber;
        private IExtension extensionObject;

        [ProtoMember(1, Name = @"profits", DataFormat = DataFormat.Default)]
        public List<ProfitInfo> profits
        {
            get { return this._profits; }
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
