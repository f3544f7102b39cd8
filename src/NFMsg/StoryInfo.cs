/*
 * Saves one story as three required varints under tags 1 to 3: configId, isNew and hasOpen. Each
 * one is an entry in ChapterInfo's storyInfos list.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    /// <summary>
    /// Saved state of one story (flags as 0/1).
    /// </summary>
    [Serializable, ProtoContract(Name = @"StoryInfo")]
    public class StoryInfo : IExtensible
    {
        private int _configId;
        private int _isNew;
        /// <summary>
        /// Both flags are ints, so neither the wire format nor this class restricts their values;
        /// only callers give them a 0/1 meaning.
        /// </summary>
        private int _hasOpen;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"configId", DataFormat = DataFormat.TwosComplement)]
        public int configId
        {
            get { return this._configId; }
            set { this._configId = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"isNew", DataFormat = DataFormat.TwosComplement)]
        public int isNew
        {
            get { return this._isNew; }
            set { this._isNew = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"hasOpen", DataFormat = DataFormat.TwosComplement)]
        public int hasOpen
        {
            get { return this._hasOpen; }
            set { this._hasOpen = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
