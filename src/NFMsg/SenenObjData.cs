/*
 * Describes one scene object on a tile as a protobuf-net message with twelve fields. They are
 * relevance ids as a number and a string, an open-area string, current and next tile coordinates,
 * a speed float, direction, trigger id, a pass flag and a repeated list of SummonData. The eleven
 * scalar fields are marked required; the summon list is optional and empty by default.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    /// <summary>
    /// Fixed data of a scene object on a tile: relevance id (number and text), movement and summons.
    /// </summary>
    [Serializable, ProtoContract(Name = @"SenenObjData")]
    public class SenenObjData : IExtensible
    {
        private int _relevanceID;
        /// <summary>
        /// Both string fields start as null in a new object, so code reading them before they are
        /// set or deserialized must allow for null.
        /// </summary>
        private string _relevanceIDStr;
        private string _openArea;
        private int _nextX;
        private int _nextY;
        private float _speed;
        private int _direction;
        private int _triggerID;
        private int _curX;
        private int _curY;
        private bool _pass;
        private readonly List<SummonData> _summonData = new List<SummonData>();
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"relevanceID", DataFormat = DataFormat.TwosComplement)]
        public int relevanceID
        {
            get { return this._relevanceID; }
            set { this._relevanceID = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"relevanceIDStr", DataFormat = DataFormat.Default)]
        public string relevanceIDStr
        {
            get { return this._relevanceIDStr; }
            set { this._relevanceIDStr = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"openArea", DataFormat = DataFormat.Default)]
        public string openArea
        {
            get { return this._openArea; }
            set { this._openArea = value; }
        }
        [ProtoMember(4, IsRequired = true, Name = @"nextX", DataFormat = DataFormat.TwosComplement)]
        public int nextX
        {
            get { return this._nextX; }
            set { this._nextX = value; }
        }
        [ProtoMember(5, IsRequired = true, Name = @"nextY", DataFormat = DataFormat.TwosComplement)]
        public int nextY
        {
            get { return this._nextY; }
            set { this._nextY = value; }
        }
        /// <summary>
        /// FixedSize writes the float as four raw bytes, the standard protobuf encoding for a
        /// float; varint formats do not apply to floats.
        /// </summary>
        [ProtoMember(6, IsRequired = true, Name = @"speed", DataFormat = DataFormat.FixedSize)]
        public float speed
        {
            get { return this._speed; }
            set { this._speed = value; }
        }
        [ProtoMember(7, IsRequired = true, Name = @"direction", DataFormat = DataFormat.TwosComplement)]
        public int direction
        {
            get { return this._direction; }
            set { this._direction = value; }
        }
        [ProtoMember(8, IsRequired = true, Name = @"triggerID", DataFormat = DataFormat.TwosComplement)]
        public int triggerID
        {
            get { return this._triggerID; }
            set { this._triggerID = value; }
        }
        /// <summary>
        /// curX and curY come after nextX and nextY in tag order. Tags alone decide wire identity,
        /// so the order of members in the class has no effect on encoding.
        /// </summary>
        [ProtoMember(9, IsRequired = true, Name = @"curX", DataFormat = DataFormat.TwosComplement)]
        public int curX
        {
            get { return this._curX; }
            set { this._curX = value; }
        }
        [ProtoMember(10, IsRequired = true, Name = @"curY", DataFormat = DataFormat.TwosComplement)]
        public int curY
        {
            get { return this._curY; }
            set { this._curY = value; }
        }
        /// <summary>
        /// A real bool, unlike the int flags in the other messages; it is written as a varint of 0
        /// or 1.
        /// </summary>
        [ProtoMember(11, IsRequired = true, Name = @"pass", DataFormat = DataFormat.Default)]
        public bool pass
        {
            get { return this._pass; }
            set { this._pass = value; }
        }
        /// <summary>
        /// The only non-required field: with no summons nothing is written, and the list reads back
        /// empty, never null.
        /// </summary>
        [ProtoMember(12, Name = @"summonData", DataFormat = DataFormat.Default)]
        public List<SummonData> summonData
        {
            get { return this._summonData; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
