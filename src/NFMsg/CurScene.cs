/*
 * Describes a saved scene state as a protobuf-net message: scene and tilemap names, player X and Y
 * positions, the last portal and last X/Y, a challenge id, hp, a round counter, two more counters
 * and a list of AreaRank entries. Every scalar is marked required, so protobuf-net writes it even
 * when it is zero or its default. Ints use TwosComplement, which is plain varint encoding. The
 * areaRank list has only a getter, so the serializer fills the existing list when reading. Fields
 * with unknown tags go into the extension store, so they survive a read followed by a write.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"CurScene")]
    public class CurScene : IExtensible
    {
        private string _sceneName;
        private int _playerXPos;
        private int _playerYPos;
        private int _lastPortal;
        private int _lastX;
        private int _lastY;
        private string _lastTilemapName;
        private int _challengeId;
        private string _townTilemapName;
        private int _hp;
        /// <summary>
        /// Created once and never replaced, so areaRank never returns null; deserializing onto an
        /// instance that already holds entries appends to them rather than clearing them.
        /// </summary>
        private readonly System.Collections.Generic.List<AreaRank> _areaRank = new System.Collections.Generic.List<AreaRank>();
        private int _curRound;
        private int _heBingCount;
        private int _filenumber;
        private IExtension extensionObject;

        /// <summary>
        /// Tag numbers, not names or the order of declaration, identify fields on the wire, so
        /// renumbering any member breaks reading data saved earlier.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"sceneName", DataFormat = DataFormat.Default)]
        public string sceneName
        {
            get { return this._sceneName; }
            set { this._sceneName = value; }
        }      
        /// <summary>
        /// TwosComplement writes a plain varint, so a small positive coordinate such as 5 takes one
        /// byte but a negative one such as -1 takes ten.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"playerXPos", DataFormat = DataFormat.TwosComplement)]
        public int playerXPos
        {
            get { return this._playerXPos; }
            set { this._playerXPos = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"playerYPos", DataFormat = DataFormat.TwosComplement)]
        public int playerYPos
        {
            get { return this._playerYPos; }
            set { this._playerYPos = value; }
        }
        [ProtoMember(4, IsRequired = true, Name = @"lastPortal", DataFormat = DataFormat.TwosComplement)]
        public int lastPortal
        {
            get { return this._lastPortal; }
            set { this._lastPortal = value; }
        }
        [ProtoMember(5, IsRequired = true, Name = @"lastX", DataFormat = DataFormat.TwosComplement)]
        public int lastX
        {
            get { return this._lastX; }
            set { this._lastX = value; }
        }
        [ProtoMember(6, IsRequired = true, Name = @"lastY", DataFormat = DataFormat.TwosComplement)]
        public int lastY
        {
            get { return this._lastY; }
            set { this._lastY = value; }
        }
        [ProtoMember(7, IsRequired = true, Name = @"lastTilemapName", DataFormat = DataFormat.Default)]
        public string lastTilemapName
        {
            get { return this._lastTilemapName; }
            set { this._lastTilemapName = value; }
        }
        [ProtoMember(8, IsRequired = true, Name = @"challengeId", DataFormat = DataFormat.TwosComplement)]
        public int challengeId
        {
            get { return this._challengeId; }
            set { this._challengeId = value; }
        }
        [ProtoMember(9, IsRequired = true, Name = @"townTilemapName", DataFormat = DataFormat.Default)]
        public string townTilemapName
        {
            get { return this._townTilemapName; }
            set { this._townTilemapName = value; }
        }
        [ProtoMember(10, IsRequired = true, Name = @"hp", DataFormat = DataFormat.TwosComplement)]
        public int hp
        {
            get { return this._hp; }
            set { this._hp = value; }
        }

        /// <summary>
        /// Not marked required, unlike the scalars: an empty list writes nothing under tag 11, and
        /// each AreaRank is written as its own length-delimited tag 11 entry.
        /// </summary>
        [ProtoMember(11, Name = @"areaRank", DataFormat = DataFormat.Default)]
        public List<AreaRank> areaRank
        {
            get { return this._areaRank; }
        }

        [ProtoMember(12, IsRequired = true, Name = @"curRound", DataFormat = DataFormat.TwosComplement)]
        public int curRound
        {
            get { return this._curRound; }
            set { this._curRound = value; }
        }
        [ProtoMember(13, IsRequired = true, Name = @"heBingCount", DataFormat = DataFormat.TwosComplement)]
        public int heBingCount
        {
            get { return this._heBingCount; }
            set { this._heBingCount = value; }
        }
        [ProtoMember(14, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
        public int filenumber
        {
            get { return this._filenumber; }
            set { this._filenumber = value; }
        }
        /// <summary>
        /// protobuf-net calls this to find, or create on demand, the store for fields whose tags
        /// this class does not declare.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
