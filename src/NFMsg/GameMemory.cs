/*
 * Pairs a configId with a 64-bit time as a two-field protobuf-net message. Both fields are
 * required, so both are written even when zero, and PlayerInfo keeps a list of these in its
 * memorys field.
 */
namespace NFMsg
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GameMemory")]
  public partial class GameMemory : global::ProtoBuf.IExtensible
  {
    public GameMemory() {}
    
    private int _configId;
    /// <summary>
    /// A long varint takes one to ten bytes, and any negative time takes all ten.
    /// </summary>
    private long _time;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"configId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int configId
    {
      get { return _configId; }
      set { _configId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long time
    {
      get { return _time; }
      set { _time = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
