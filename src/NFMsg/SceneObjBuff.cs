/*
 * Describes one buff on a scene object as three required ints: buffId, buffRound and overlayCount
 * under tags 1 to 3. SenenObjDynamic and SlaveInfo each carry lists of these.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"SceneObjBuff")]
    public class SceneObjBuff : IExtensible
    {
        private int _buffId;
        private int _buffRound;
        private int _overlayCount;
        private IExtension extensionObject;

        /// <summary>
        /// The class does not check these values; a buffRound or overlayCount of zero or a negative
        /// number is stored and written like any other.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"buffId", DataFormat = DataFormat.TwosComplement)]
        public int buffId
        {
            get { return this._buffId; }
            set { this._buffId = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"buffRound", DataFormat = DataFormat.TwosComplement)]
        public int buffRound
        {
            get { return this._buffRound; }
            set { this._buffRound = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"overlayCount", DataFormat = DataFormat.TwosComplement)]
        public int overlayCount
        {
            get { return this._overlayCount; }
            set { this._overlayCount = value; }
        }
        /// <summary>
        /// Keeps unknown tags for round trips, creating the store only when createIfMissing is
        /// true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
