/*
 * Carries one ability as a protobuf-net message: configId under tag 1 and level under tag 2. Both
 * are plain varints, and because they are marked required they are written even when zero.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    /// <summary>
    /// An ability carried by an item, by config id and level.
    /// </summary>
    [Serializable, ProtoContract(Name = @"AbilityProperty")]
    public class AbilityProperty : IExtensible
    {
        private int _configId;
        private int _level;
        private IExtension extensionObject;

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
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // The store for unknown fields is built only when createIfMissing asks for it. Fields
            // this class lacks survive a read and rewrite, and nothing is allocated when there are
            // none.
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
