/*
 * Describes one item as a protobuf-net message with seven required integers and five repeated
 * lists of nested messages: properties, forge properties, abilities, suits and spec properties.
 * PlayerInfo holds items in its equipInfos and secondEquipInfos lists, so a player snapshot
 * carries every item nested inside it. Each property only stores what it is given; no setter
 * checks or adjusts a value.
 */
namespace NFMsg
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ItemInfo")]
  public partial class ItemInfo : global::ProtoBuf.IExtensible
  {
    public ItemInfo() {}
    
    private int _configId;
    private int _quality;
    private int _count;
    private int _isNew;
    /// <summary>
    /// Each repeated field is backed by a readonly list created with the object and exposed without
    /// a setter, so it is never null and the serializer adds decoded entries into it. Reading into
    /// an instance that already has entries appends rather than replaces.
    /// </summary>
    private readonly global::System.Collections.Generic.List<Property> _propertys = new global::System.Collections.Generic.List<Property>();
    private readonly global::System.Collections.Generic.List<Property> _forgepropertys = new global::System.Collections.Generic.List<Property>();
    private readonly global::System.Collections.Generic.List<AbilityProperty> _abilitys = new global::System.Collections.Generic.List<AbilityProperty>();
    private int _typeFlag;
    private readonly global::System.Collections.Generic.List<EquipSuit> _suits = new global::System.Collections.Generic.List<EquipSuit>();
    private int _strengthenLevel;
    private readonly global::System.Collections.Generic.List<SpecProperty> _specPropertys = new global::System.Collections.Generic.List<SpecProperty>();
    private int _eatConfigID;
    /// <summary>
    /// IsRequired makes the serializer write this field even when it is zero. Its key byte is (1
    /// &lt;&lt; 3) | 0 = 8, followed by the varint value, so configId 300 takes three bytes in all.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"configId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int configId
    {
      get { return _configId; }
      set { _configId = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"quality", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int quality
    {
      get { return _quality; }
      set { _quality = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int count
    {
      get { return _count; }
      set { _count = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"isNew", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int isNew
    {
      get { return _isNew; }
      set { _isNew = value; }
    }
    /// <summary>
    /// Each Property is written as its own length-prefixed entry under key (5 &lt;&lt; 3) | 2 = 42,
    /// and an empty list writes nothing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, Name=@"propertys", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Property> propertys
    {
      get { return _propertys; }
    }

    [global::ProtoBuf.ProtoMember(6, Name=@"forgepropertys", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Property> forgepropertys
    {
      get { return _forgepropertys; }
    }

    [global::ProtoBuf.ProtoMember(7, Name=@"abilitys", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<AbilityProperty> abilitys
    {
      get { return _abilitys; }
    }

    [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"typeFlag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int typeFlag
    {
      get { return _typeFlag; }
      set { _typeFlag = value; }
    }
    [global::ProtoBuf.ProtoMember(9, Name=@"suits", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<EquipSuit> suits
    {
      get { return _suits; }
    }

    [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name=@"strengthenLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int strengthenLevel
    {
      get { return _strengthenLevel; }
      set { _strengthenLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(11, Name=@"specPropertys", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<SpecProperty> specPropertys
    {
      get { return _specPropertys; }
    }

    /// <summary>
    /// Field 12 is the highest number here, and every number up to 15 keeps a one-byte key, so all
    /// keys of this message are single bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(12, IsRequired = true, Name=@"eatConfigID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int eatConfigID
    {
      get { return _eatConfigID; }
      set { _eatConfigID = value; }
    }
    /// <summary>
    /// Holds wire fields whose numbers this class does not declare, so unknown data survives a read
    /// and a re-write. The interface method below creates this store only when createIfMissing is
    /// true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
