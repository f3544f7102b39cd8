/*
 * Records a weapon proficiency as three required ints: id, level and exp under tags 1 to 3, each
 * written as a varint even when zero.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"WeaponProficiency")]
    public class WeaponProficiency : IExtensible
    {
        private int _id;
        private int _level;
        private int _exp;
        private IExtension extensionObject;

        /// <summary>
        /// The class does not relate exp to level or check either for range; both are stored as
        /// given.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = DataFormat.TwosComplement)]
        public int id
        {
            get { return this._id; }
            set { this._id = value; }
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
        /// <summary>
        /// Keeps unknown tags read from the wire so rewriting does not drop them; the store is
        /// created only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
