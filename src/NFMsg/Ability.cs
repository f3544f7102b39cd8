/*
 * Carries one learned ability between the protobuf-net serializer and game code: each property
 * wraps a private field bound to a fixed wire tag from 1 to 6, and an extension store keeps tags
 * this class does not declare.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    /// <summary>
    /// A learned ability: level, experience, equipped flag, up value and top flag (flags as 0/1).
    /// </summary>
    [Serializable, ProtoContract(Name = @"Ability")]
    public class Ability : IExtensible
    {
        private int _configId;
        private int _level;
        private int _exp;
        private int _isEquip;
        private int _upValue;
        private int _topFlag;
        private IExtension extensionObject;

        /// <summary>
        /// Tags, not names, identify fields on the wire, so renumbering breaks existing data;
        /// IsRequired writes the value even when it is 0, and TwosComplement makes negatives
        /// ten-byte varints.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"configId", DataFormat = DataFormat.TwosComplement)]
        public int configId
        {
            get { return this._configId; }
            set { this._configId = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"level", DataFormat = DataFormat.TwosComplement)]
        public int level
        {
            get { return this._level; }
            set { this._level = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"exp", DataFormat = DataFormat.TwosComplement)]
        public int exp
        {
            get { return this._exp; }
            set { this._exp = value; }
        }
        [ProtoMember(4, IsRequired = true, Name = @"isEquip", DataFormat = DataFormat.TwosComplement)]
        public int isEquip
        {
            get { return this._isEquip; }
            set { this._isEquip = value; }
        }
        [ProtoMember(5, IsRequired = true, Name = @"upValue", DataFormat = DataFormat.TwosComplement)]
        public int upValue
        {
            get { return this._upValue; }
            set { this._upValue = value; }
        }
        [ProtoMember(6, IsRequired = true, Name = @"topFlag", DataFormat = DataFormat.TwosComplement)]
        public int topFlag
        {
            get { return this._topFlag; }
            set { this._topFlag = value; }
        }
        /// <summary>
        /// Lets protobuf-net keep unknown fields across a round trip; the store is created only
        /// when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
