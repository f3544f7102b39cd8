/*
 * Stores one achievement's saved state as four required varint fields under tags 1 to 4: configId,
 * isNew, hasAward and progress. Each one is an entry in AchievementTypeInfo's list.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    /// <summary>
    /// Saved state of one achievement (flags as 0/1).
    /// </summary>
    [Serializable, ProtoContract(Name = @"AchievementInfo")]
    public class AchievementInfo : IExtensible
    {
        private int _configId;
        /// <summary>
        /// The flags are ints rather than bools, and nothing in this class limits them to 0 or 1.
        /// </summary>
        private int _isNew;
        private int _hasAward;
        private int _progress;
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
        [ProtoMember(3, IsRequired = true, Name = @"hasAward", DataFormat = DataFormat.TwosComplement)]
        public int hasAward
        {
            get { return this._hasAward; }
            set { this._hasAward = value; }
        }
        /// <summary>
        /// Plain varint encoding: small positive progress values take one or two bytes, while a
        /// negative value takes ten.
        /// </summary>
        [ProtoMember(4, IsRequired = true, Name = @"progress", DataFormat = DataFormat.TwosComplement)]
        public int progress
        {
            get { return this._progress; }
            set { this._progress = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
