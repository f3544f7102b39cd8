/// <summary>
/// Pairs a protobuf message with a canclear flag; a default SaveData holds null and false.
/// </summary>
public struct SaveData
{
    public ProtoBuf.IExtensible protobuf;
    public bool canclear;
}
