/*
 * One story chapter as a protobuf-net message, nested inside ChapterData. configId and locked are
 * required varints under tags 1 and 2, and its StoryInfo entries are repeated sub-messages under
 * tag 3.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    /// <summary>
    /// A story chapter: locked flag (0/1) and its stories.
    /// </summary>
    [Serializable, ProtoContract(Name = @"ChapterInfo")]
    public class ChapterInfo : IExtensible
    {
        private int _configId;
        /// <summary>
        /// An int flag, not a bool, so the wire carries it as a varint and nothing here rejects
        /// values other than 0 or 1.
        /// </summary>
        private int _locked;
        private readonly List<StoryInfo> _storyInfos = new List<StoryInfo>();
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"configId", DataFormat = DataFormat.TwosComplement)]
        public int configId
        {
            get { return this._configId; }
            set { this._configId = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"locked", DataFormat = DataFormat.TwosComplement)]
        public int locked
        {
            get { return this._locked; }
            set { this._locked = value; }
        }
        [ProtoMember(3, Name = @"storyInfos", DataFormat = DataFormat.Default)]
        public List<StoryInfo> storyInfos
        {
            get { return this._storyInfos; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
