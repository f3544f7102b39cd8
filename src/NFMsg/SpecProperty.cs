/*
 * Carries one special property of an item as a protobuf-net message of six required integers,
 * fields 1 to 6. All six are written as two's-complement varints on every serialization, even when
 * zero. ItemInfo lists these in its field 11. The class applies no range check, so values such as
 * a negative probability pass through unchanged.
 */
namespace NFMsg
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SpecProperty")]
  public partial class SpecProperty : global::ProtoBuf.IExtensible
  {
    public SpecProperty() {}
    
    private int _configId;
    private int _intParam;
    private int _probability;
    private int _countParam;
    private int _rateParam;
    private int _roundParam;
    /// <summary>
    /// Keys for fields 1 to 6 each fit in one byte, from (1 &lt;&lt; 3) | 0 = 8 up to (6 &lt;&lt;
    /// 3) | 0 = 48.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"configId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int configId
    {
      get { return _configId; }
      set { _configId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"intParam", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int intParam
    {
      get { return _intParam; }
      set { _intParam = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"probability", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int probability
    {
      get { return _probability; }
      set { _probability = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"countParam", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int countParam
    {
      get { return _countParam; }
      set { _countParam = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"rateParam", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int rateParam
    {
      get { return _rateParam; }
      set { _rateParam = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"roundParam", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int roundParam
    {
      get { return _roundParam; }
      set { _roundParam = value; }
    }
    /// <summary>
    /// Keeps wire fields whose numbers this class does not declare, so they are written back out on
    /// re-serialization instead of being dropped.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
