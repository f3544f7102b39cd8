/*
 * Records one selected option within a dialog as two required ints, dialogId under tag 1 and
 * optionId under tag 2, and DialogRecord collects these in a list.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    [Serializable, ProtoContract(Name = @"DialogItem")]
    public class DialogItem : IExtensible
    {
        private int _dialogId;
        private int _optionId;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"dialogId", DataFormat = DataFormat.TwosComplement)]
        public int dialogId
        {
            get { return this._dialogId; }
            set { this._dialogId = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"optionId", DataFormat = DataFormat.TwosComplement)]
        public int optionId
        {
            get { return this._optionId; }
            set { this._optionId = value; }
        }
        /// <summary>
        /// Keeps unknown tags read from the wire so they are written back out, creating the store
        /// only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
