/*
 * Describes one tile as a protobuf-net message: an int id, a spriteId, a string naming a scene
 * object type, and two nested messages. sceneObjData is a SenenObjData and dynamicData is a
 * SenenObjDynamic. SaveTileMap stores a list of these as its tileFixArea. The three scalars are
 * required, and the nested messages are written as length-delimited entries under tags 4 and 5.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"TileData")]
    public class TileData : IExtensible
    {
        private int _id;
        private int _spriteId;
        /// <summary>
        /// sceneObjType is a free string; the class does not tie its value to what either nested
        /// message contains.
        /// </summary>
        private string _sceneObjType;
        /// <summary>
        /// Unlike the lists elsewhere these have no initializer, so a freshly constructed TileData
        /// has both nested messages null until they are assigned or read from the wire.
        /// </summary>
        private SenenObjData _sceneObjData;
        private SenenObjDynamic _dynamicData;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = DataFormat.TwosComplement)]
        public int id
        {
            get { return this._id; }
            set { this._id = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"spriteId", DataFormat = DataFormat.TwosComplement)]
        public int spriteId
        {
            get { return this._spriteId; }
            set { this._spriteId = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"sceneObjType", DataFormat = DataFormat.Default)]
        public string sceneObjType
        {
            get { return this._sceneObjType; }
            set { this._sceneObjType = value; }
        }
        [ProtoMember(4, IsRequired = true, Name = @"sceneObjData", DataFormat = DataFormat.Default)]
        public SenenObjData sceneObjData
        {
            get { return this._sceneObjData; }
            set { this._sceneObjData = value; }
        }
        /// <summary>
        /// Holds the nested SenenObjDynamic; when reading, protobuf-net builds or merges it under
        /// tag 5.
        /// </summary>
        [ProtoMember(5, IsRequired = true, Name = @"dynamicData", DataFormat = DataFormat.Default)]
        public SenenObjDynamic dynamicData
        {
            get { return this._dynamicData; }
            set { this._dynamicData = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
