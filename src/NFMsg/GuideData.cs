/*
 * Lists the root guide ids already done as repeated ints under tag 1, with filenumber as a
 * required varint under tag 2.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    /// <summary>
    /// Root ids of the guides already done, with the file number.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GuideData")]
    public class GuideData : IExtensible
    {
        private readonly List<int> _guideidx = new List<int>();
        private int _filenumber;
        private IExtension extensionObject;

        /// <summary>
        /// Without IsPacked, each id is written with its own field tag. Duplicates are neither
        /// removed nor checked, so the same id can appear twice.
        /// </summary>
        [ProtoMember(1, Name = @"guideidx", DataFormat = DataFormat.TwosComplement)]
        public List<int> guideidx
        {
            get { return this._guideidx; }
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
