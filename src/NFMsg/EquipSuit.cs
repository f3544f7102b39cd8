/*
 * Holds one serializable protobuf-net message with a single required integer, configId, written as
 * field 1 even when zero. ItemInfo keeps a list of these in its field 9, so each instance travels
 * nested inside an item.
 */
namespace NFMsg
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipSuit")]
  public partial class EquipSuit : global::ProtoBuf.IExtensible
  {
    public EquipSuit() {}
    
    private int _configId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"configId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int configId
    {
      get { return _configId; }
      set { _configId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
