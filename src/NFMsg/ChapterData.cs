/*
 * Top-level story message: a repeated list of ChapterInfo sub-messages under tag 1, then five
 * required counters and filenumber under tags 2 to 7. Every scalar field is written even at zero,
 * so a saved message always carries all six values.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    /// <summary>
    /// Story chapters with the story counters and the file number.
    /// </summary>
    [Serializable, ProtoContract(Name = @"ChapterData")]
    public class ChapterData : IExtensible
    {
        /// <summary>
        /// Readonly list filled in place on deserialize. Reading into an instance that already has
        /// chapters appends the new ones after them.
        /// </summary>
        private readonly List<ChapterInfo> _chapterInfos = new List<ChapterInfo>();
        private int _evilValue;
        private int _goodValue;
        private int _gameReason;
        private int _dialogueParam;
        /// <summary>
        /// eventParam alone is a long. As a varint it round-trips the full 64-bit range, but
        /// assigning it to an int elsewhere would truncate it.
        /// </summary>
        private long _eventParam;
        private int _filenumber;
        private IExtension extensionObject;

        [ProtoMember(1, Name = @"chapterInfos", DataFormat = DataFormat.Default)]
        public List<ChapterInfo> chapterInfos
        {
            get { return this._chapterInfos; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"evilValue", DataFormat = DataFormat.TwosComplement)]
        public int evilValue
        {
            get { return this._evilValue; }
            set { this._evilValue = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"goodValue", DataFormat = DataFormat.TwosComplement)]
        public int goodValue
        {
            get { return this._goodValue; }
            set { this._goodValue = value; }
        }
        [ProtoMember(4, IsRequired = true, Name = @"gameReason", DataFormat = DataFormat.TwosComplement)]
        public int gameReason
        {
            get { return this._gameReason; }
            set { this._gameReason = value; }
        }
        [ProtoMember(5, IsRequired = true, Name = @"dialogueParam", DataFormat = DataFormat.TwosComplement)]
        public int dialogueParam
        {
            get { return this._dialogueParam; }
            set { this._dialogueParam = value; }
        }
        /// <summary>
        /// TwosComplement means no zigzag step, so a negative eventParam is encoded as ten bytes
        /// rather than a short value.
        /// </summary>
        [ProtoMember(6, IsRequired = true, Name = @"eventParam", DataFormat = DataFormat.TwosComplement)]
        public long eventParam
        {
            get { return this._eventParam; }
            set { this._eventParam = value; }
        }
        [ProtoMember(7, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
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
