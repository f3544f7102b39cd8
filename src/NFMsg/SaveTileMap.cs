/*
 * Saves a tilemap's state as four repeated fields: TileData entries, strings, and two int lists
 * named openTile and walkPoint. Unlike most messages here it carries no filenumber and no scalar
 * fields. Each collection is a readonly list exposed through a getter, so none is ever null, and
 * deserialization fills them in place.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"SaveTileMap")]
    public class SaveTileMap : IExtensible
    {
        private IExtension extensionObject;

        /// <summary>
        /// Each field is declared beside its property; only the ProtoMember tags decide the wire
        /// layout.
        /// </summary>
        private readonly System.Collections.Generic.List<TileData> _tileFixArea = new System.Collections.Generic.List<TileData>();

        /// <summary>
        /// Each TileData is written as a nested length-delimited message under tag 1, in list
        /// order.
        /// </summary>
        [ProtoMember(1, Name = @"tileFixArea", DataFormat = DataFormat.Default)]
        public List<TileData> tileFixArea
        {
            get { return this._tileFixArea; }
        }

        private readonly System.Collections.Generic.List<string> _tileUserAreas = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Each string is its own length-delimited tag 2 entry, and the list keeps its order and
        /// any duplicates.
        /// </summary>
        [ProtoMember(2, Name = @"tileUserAreas", DataFormat = DataFormat.Default)]
        public List<string> tileUserAreas
        {
            get { return this._tileUserAreas; }
        }

        private readonly System.Collections.Generic.List<int> _openTile = new System.Collections.Generic.List<int>();

        /// <summary>
        /// openTile and walkPoint are unpacked repeated varints, so each element costs a key byte
        /// plus its value bytes.
        /// </summary>
        [ProtoMember(3, Name = @"openTile", DataFormat = DataFormat.TwosComplement)]
        public List<int> openTile
        {
            get { return this._openTile; }
        }


        private readonly System.Collections.Generic.List<int> _walkPoint = new System.Collections.Generic.List<int>();

        [ProtoMember(4, Name = @"walkPoint", DataFormat = DataFormat.TwosComplement)]
        public List<int> walkPoint
        {
            get { return this._walkPoint; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
