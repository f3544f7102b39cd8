/*
 * Groups the AchievementInfo entries of one achievement type: configId as a required varint under
 * tag 1 and the entries as repeated sub-messages under tag 2.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    /// <summary>
    /// The achievements of one achievement type.
    /// </summary>
    [Serializable, ProtoContract(Name = @"AchievementTypeInfo")]
    public class AchievementTypeInfo : IExtensible
    {
        private int _configId;
        private readonly List<AchievementInfo> _ahievements = new List<AchievementInfo>();
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"configId", DataFormat = DataFormat.TwosComplement)]
        public int configId
        {
            get { return this._configId; }
            set { this._configId = value; }
        }
        /// <summary>
        /// Not required: an empty list writes nothing, and reading such a message leaves the list
        /// empty rather than null.
        /// </summary>
        [ProtoMember(2, Name = @"ahievements", DataFormat = DataFormat.Default)]
        public List<AchievementInfo> ahievements
        {
            get { return this._ahievements; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
