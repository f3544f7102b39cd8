/*
 * Top-level achievement message: a repeated list of AchievementTypeInfo sub-messages under tag 1,
 * then achievementPoint and filenumber as required varints under tags 2 and 3.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    /// <summary>
    /// All achievement types, the point total and the file number.
    /// </summary>
    [Serializable, ProtoContract(Name = @"AchievementData")]
    public class AchievementData : IExtensible
    {
        /// <summary>
        /// Readonly with no setter, so protobuf-net fills this same list instance on read. Reading
        /// into an object that already holds entries appends to them rather than replacing them.
        /// </summary>
        private readonly List<AchievementTypeInfo> _achievementtypes = new List<AchievementTypeInfo>();
        private int _achievementPoint;
        private int _filenumber;
        private IExtension extensionObject;

        /// <summary>
        /// Tag numbers, not the Name strings, identify fields on the wire, so renumbering breaks
        /// data already saved.
        /// </summary>
        [ProtoMember(1, Name = @"achievementtypes", DataFormat = DataFormat.Default)]
        public List<AchievementTypeInfo> achievementtypes
        {
            get { return this._achievementtypes; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"achievementPoint", DataFormat = DataFormat.TwosComplement)]
        public int achievementPoint
        {
            get { return this._achievementPoint; }
            set { this._achievementPoint = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
        public int filenumber
        {
            get { return this._filenumber; }
            set { this._filenumber = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
