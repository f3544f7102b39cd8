/*
 * Describes one slave as a protobuf-net message: a 64-bit id, a configId, level and exp, four grow
 * values, four point values plus freePoint, growBook, combatState, a name, hp, mp and a flag. It
 * also holds lists of Property, Ability and SceneObjBuff entries. Every scalar is required and
 * written even at zero, while the three lists are optional, readonly, and filled in place during
 * deserialization. Unknown tags are kept in the extension store so they are not lost on rewrite.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"SlaveInfo")]
    public class SlaveInfo : IExtensible
    {
        /// <summary>
        /// This is the only long field; TwosComplement writes it as a varint of up to ten bytes, so
        /// ids beyond the int range survive a round trip.
        /// </summary>
        private long _id;
        private int _configId;
        private int _level;
        private int _exp;
        private int _hpGrow;
        private int _mpGrow;
        private int _atkGrow;
        private int _defgrow;
        /// <summary>
        /// hpPoint, mpPoint, atkPoint, defPoint and freePoint are stored independently, and nothing
        /// here checks that they add up to any total or stay non-negative.
        /// </summary>
        private int _hpPoint;
        private int _mpPoint;
        private int _atkPoint;
        private int _defPoint;
        private int _freePoint;
        /// <summary>
        /// The three lists are created once and never replaced, so their getters never return null,
        /// and deserializing onto a filled instance appends rather than replaces.
        /// </summary>
        private readonly System.Collections.Generic.List<Property> _propertys = new System.Collections.Generic.List<Property>();
        private int _growBook;
        private readonly System.Collections.Generic.List<Ability> _abilityInfos = new System.Collections.Generic.List<Ability>();
        private int _combatState;
        private string _name;
        private int _hp;
        private int _mp;
        private readonly System.Collections.Generic.List<SceneObjBuff> _objbuff = new System.Collections.Generic.List<SceneObjBuff>();
        private int _flag;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = DataFormat.TwosComplement)]
        public long id
        {
            get { return this._id; }
            set { this._id = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"configId", DataFormat = DataFormat.TwosComplement)]
        public int configId
        {
            get { return this._configId; }
            set { this._configId = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"level", DataFormat = DataFormat.TwosComplement)]
        public int level
        {
            get { return this._level; }
            set { this._level = value; }
        }
        [ProtoMember(4, IsRequired = true, Name = @"exp", DataFormat = DataFormat.TwosComplement)]
        public int exp
        {
            get { return this._exp; }
            set { this._exp = value; }
        }
        [ProtoMember(5, IsRequired = true, Name = @"hpGrow", DataFormat = DataFormat.TwosComplement)]
        public int hpGrow
        {
            get { return this._hpGrow; }
            set { this._hpGrow = value; }
        }
        [ProtoMember(6, IsRequired = true, Name = @"mpGrow", DataFormat = DataFormat.TwosComplement)]
        public int mpGrow
        {
            get { return this._mpGrow; }
            set { this._mpGrow = value; }
        }
        [ProtoMember(7, IsRequired = true, Name = @"atkGrow", DataFormat = DataFormat.TwosComplement)]
        public int atkGrow
        {
            get { return this._atkGrow; }
            set { this._atkGrow = value; }
        }
        [ProtoMember(8, IsRequired = true, Name = @"defgrow", DataFormat = DataFormat.TwosComplement)]
        public int defgrow
        {
            get { return this._defgrow; }
            set { this._defgrow = value; }
        }
        [ProtoMember(9, IsRequired = true, Name = @"hpPoint", DataFormat = DataFormat.TwosComplement)]
        public int hpPoint
        {
            get { return this._hpPoint; }
            set { this._hpPoint = value; }
        }
        [ProtoMember(10, IsRequired = true, Name = @"mpPoint", DataFormat = DataFormat.TwosComplement)]
        public int mpPoint
        {
            get { return this._mpPoint; }
            set { this._mpPoint = value; }
        }
        [ProtoMember(11, IsRequired = true, Name = @"atkPoint", DataFormat = DataFormat.TwosComplement)]
        public int atkPoint
        {
            get { return this._atkPoint; }
            set { this._atkPoint = value; }
        }
        [ProtoMember(12, IsRequired = true, Name = @"defPoint", DataFormat = DataFormat.TwosComplement)]
        public int defPoint
        {
            get { return this._defPoint; }
            set { this._defPoint = value; }
        }
        [ProtoMember(13, IsRequired = true, Name = @"freePoint", DataFormat = DataFormat.TwosComplement)]
        public int freePoint
        {
            get { return this._freePoint; }
            set { this._freePoint = value; }
        }

        /// <summary>
        /// Optional repeated tag 14: each Property is written as a nested length-delimited message,
        /// and an empty list writes nothing.
        /// </summary>
        [ProtoMember(14, Name = @"propertys", DataFormat = DataFormat.Default)]
        public List<Property> propertys
        {
            get { return this._propertys; }
        }
        /// <summary>
        /// Tag 15 follows the propertys list; a growBook of zero is still written because it is
        /// required.
        /// </summary>
        [ProtoMember(15, IsRequired = true, Name = @"growBook", DataFormat = DataFormat.TwosComplement)]
        public int growBook
        {
            get { return this._growBook; }
            set { this._growBook = value; }
        }

        /// <summary>
        /// Optional repeated tag 16; each Ability is written as its own nested entry, in list
        /// order.
        /// </summary>
        [ProtoMember(16, Name = @"abilityInfos", DataFormat = DataFormat.Default)]
        public List<Ability> abilityInfos
        {
            get { return this._abilityInfos; }
        }
        [ProtoMember(17, IsRequired = true, Name = @"combatState", DataFormat = DataFormat.TwosComplement)]
        public int combatState
        {
            get { return this._combatState; }
            set { this._combatState = value; }
        }
        /// <summary>
        /// Required string under tag 18, written as length-prefixed UTF-8.
        /// </summary>
        [ProtoMember(18, IsRequired = true, Name = @"name", DataFormat = DataFormat.Default)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        [ProtoMember(19, IsRequired = true, Name = @"hp", DataFormat = DataFormat.TwosComplement)]
        public int hp
        {
            get { return this._hp; }
            set { this._hp = value; }
        }
        [ProtoMember(20, IsRequired = true, Name = @"mp", DataFormat = DataFormat.TwosComplement)]
        public int mp
        {
            get { return this._mp; }
            set { this._mp = value; }
        }

        /// <summary>
        /// Declared before flag but carries tag 22 while flag carries 21. protobuf-net matches
        /// members by tag, so the order of declaration has no effect, but swapping these numbers
        /// would misread data saved before.
        /// </summary>
        [ProtoMember(22, Name = @"objbuff", DataFormat = DataFormat.Default)]
        public List<SceneObjBuff> objbuff
        {
            get { return this._objbuff; }
        }
        [ProtoMember(21, IsRequired = true, Name = @"flag", DataFormat = DataFormat.TwosComplement)]
        public int flag
        {
            get { return this._flag; }
            set { this._flag = value; }
        }
        /// <summary>
        /// Returns or creates on demand the store for unknown tags, so fields this class does not
        /// declare survive a read and write.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }

}
