/*
 * Names one mob a summon object can call up: spriteName as a required string under tag 1 and
 * mobInfoId as a required varint under tag 2. Entries fill SenenObjData's summonData list.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    /// <summary>
    /// A mob that a summon object can call up.
    /// </summary>
    [Serializable, ProtoContract(Name = @"SummonData")]
    public class SummonData : IExtensible
    {
        /// <summary>
        /// Starts as null in a new instance, unlike the int field, which starts at zero.
        /// </summary>
        private string _spriteName;
        private int _mobInfoId;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"spriteName", DataFormat = DataFormat.Default)]
        public string spriteName
        {
            get { return this._spriteName; }
            set { this._spriteName = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"mobInfoId", DataFormat = DataFormat.TwosComplement)]
        public int mobInfoId
        {
            get { return this._mobInfoId; }
            set { this._mobInfoId = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
