/*
 * Declares protobuf-net message contracts for purchase records. WechatPurchase and AliPurchase
 * each carry string fields plus two int fields, and AliList wraps a repeated list of AliPurchase.
 * The tag number in each ProtoMember attribute fixes the wire layout, not the property names or
 * their order, so the numbers must stay the same for sender and receiver. Each class implements
 * IExtensible and keeps an extension object, so fields it does not declare survive a read and a
 * later write.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace NFMsg
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"WechatPurchase")]
    public class WechatPurchase : global::ProtoBuf.IExtensible
    {

        private string _productId;
        /// <summary>
        /// IsRequired = true makes protobuf-net always write this member, even when it holds its
        /// default value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"productId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string productId
        {
            get { return _productId; }
            set { _productId = value; }
        }

        private string _tranId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"tranId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string tranId
        {
            get { return _tranId; }
            set { _tranId = value; }
        }

        private string _timeStamp;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"timeStamp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string timeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        private string _nonceStr;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"nonceStr", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string nonceStr
        {
            get { return _nonceStr; }
            set { _nonceStr = value; }
        }

        private string _sign;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"sign", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string sign
        {
            get { return _sign; }
            set { _sign = value; }
        }

        private int _state;
        /// <summary>
        /// TwosComplement encodes the int as a plain varint, so negative values take ten bytes on
        /// the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int state
        {
            get { return _state; }
            set { _state = value; }
        }

        private int _waitCount;
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name = @"waitCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int waitCount
        {
            get { return _waitCount; }
            set { _waitCount = value; }
        }

        /// <summary>
        /// Holds fields whose tags this contract does not declare; GetExtensionObject creates it on
        /// demand when createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"AliList")]
    public class AliList : global::ProtoBuf.IExtensible
    {


        /// <summary>
        /// The list is readonly and exposed without a setter, so protobuf-net fills the existing
        /// list by adding items, and callers add to it rather than replace it.
        /// </summary>
        private readonly global::System.Collections.Generic.List<AliPurchase> _info = new global::System.Collections.Generic.List<AliPurchase>();
        /// <summary>
        /// Not marked required, so an empty list writes nothing for tag 1.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<AliPurchase> info
        {
            get { return _info; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"AliPurchase")]
    public class AliPurchase : global::ProtoBuf.IExtensible
    {

        private string _productId;
        /// <summary>
        /// Tags 1-5 here are numbered separately from WechatPurchase, so the two messages do not
        /// share a layout.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"productId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string productId
        {
            get { return _productId; }
            set { _productId = value; }
        }

        private string _trade;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"trade", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string trade
        {
            get { return _trade; }
            set { _trade = value; }
        }

        private string _sign;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"sign", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string sign
        {
            get { return _sign; }
            set { _sign = value; }
        }

        private int _state;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int state
        {
            get { return _state; }
            set { _state = value; }
        }

        private int _waitCount;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"waitCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int waitCount
        {
            get { return _waitCount; }
            set { _waitCount = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
