/*
 * Carries the changeable state of a scene object as a protobuf-net message. It holds ints named
 * open, light, direction and moveing, a desX/desY destination, four generic int parameters, a
 * splitCount with a splitIds string, and a list of SceneObjBuff entries. TileData embeds one of
 * these as its dynamicData. Each scalar is required and written even when it is zero, while the
 * objbuff list is optional and filled in place when read.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"SenenObjDynamic")]
    public class SenenObjDynamic : IExtensible
    {
        /// <summary>
        /// open, light and moveing are plain ints; the class does not restrict them to 0 or 1, so
        /// any value round-trips.
        /// </summary>
        private int _open;
        private int _light;
        private int _direction;
        private int _moveing;
        private int _desX;
        private int _desY;
        private int _intParam;
        /// <summary>
        /// splitCount and splitIds are independent fields, and nothing here keeps the count in step
        /// with what the string holds.
        /// </summary>
        private int _splitCount;
        private string _splitIds;
        private int _intParam2;
        private int _intParam3;
        /// <summary>
        /// Readonly and set here, so objbuff never returns null; reading appends to it.
        /// </summary>
        private readonly System.Collections.Generic.List<SceneObjBuff> _objbuff = new System.Collections.Generic.List<SceneObjBuff>();
        private int _intParam4;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"open", DataFormat = DataFormat.TwosComplement)]
        public int open
        {
            get { return this._open; }
            set { this._open = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"light", DataFormat = DataFormat.TwosComplement)]
        public int light
        {
            get { return this._light; }
            set { this._light = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"direction", DataFormat = DataFormat.TwosComplement)]
        public int direction
        {
            get { return this._direction; }
            set { this._direction = value; }
        }
        [ProtoMember(4, IsRequired = true, Name = @"moveing", DataFormat = DataFormat.TwosComplement)]
        public int moveing
        {
            get { return this._moveing; }
            set { this._moveing = value; }
        }
        [ProtoMember(5, IsRequired = true, Name = @"desX", DataFormat = DataFormat.TwosComplement)]
        public int desX
        {
            get { return this._desX; }
            set { this._desX = value; }
        }
        [ProtoMember(6, IsRequired = true, Name = @"desY", DataFormat = DataFormat.TwosComplement)]
        public int desY
        {
            get { return this._desY; }
            set { this._desY = value; }
        }
        [ProtoMember(7, IsRequired = true, Name = @"intParam", DataFormat = DataFormat.TwosComplement)]
        public int intParam
        {
            get { return this._intParam; }
            set { this._intParam = value; }
        }
        [ProtoMember(8, IsRequired = true, Name = @"splitCount", DataFormat = DataFormat.TwosComplement)]
        public int splitCount
        {
            get { return this._splitCount; }
            set { this._splitCount = value; }
        }
        /// <summary>
        /// Written under tag 9 as a length-prefixed UTF-8 string.
        /// </summary>
        [ProtoMember(9, IsRequired = true, Name = @"splitIds", DataFormat = DataFormat.Default)]
        public string splitIds
        {
            get { return this._splitIds; }
            set { this._splitIds = value; }
        }
        [ProtoMember(10, IsRequired = true, Name = @"intParam2", DataFormat = DataFormat.TwosComplement)]
        public int intParam2
        {
            get { return this._intParam2; }
            set { this._intParam2 = value; }
        }
        [ProtoMember(11, IsRequired = true, Name = @"intParam3", DataFormat = DataFormat.TwosComplement)]
        public int intParam3
        {
            get { return this._intParam3; }
            set { this._intParam3 = value; }
        }

        /// <summary>
        /// Tag 12 sits between intParam3 at 11 and intParam4 at 13. Not being required, an empty
        /// list adds no bytes, and each buff is a nested tag 12 entry.
        /// </summary>
        [ProtoMember(12, Name = @"objbuff", DataFormat = DataFormat.Default)]
        public List<SceneObjBuff> objbuff
        {
            get { return this._objbuff; }
        }

        [ProtoMember(13, IsRequired = true, Name = @"intParam4", DataFormat = DataFormat.TwosComplement)]
        public int intParam4
        {
            get { return this._intParam4; }
            set { this._intParam4 = value; }
        }
        /// <summary>
        /// Gives protobuf-net the store for fields with tags not declared here, creating it only
        /// when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
