/*
 * One stat as two required varints: propertyType under tag 1 and value under tag 2.
 */
using ProtoBuf;
using System;

namespace NFMsg
{
    /// <summary>
    /// One stat as property type id and value.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Property")]
    public class Property : IExtensible
    {
        private int _propertyType;
        private int _value;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = @"propertyType", DataFormat = DataFormat.TwosComplement)]
        public int propertyType
        {
            get { return this._propertyType; }
            set { this._propertyType = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"value", DataFormat = DataFormat.TwosComplement)]
        public int value
        {
            get { return this._value; }
            // Inside this setter, value is the implicit setter argument, not the property of the
            // same name. This line therefore stores the assigned number rather than reading the
            // property back.
            set { this._value = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
