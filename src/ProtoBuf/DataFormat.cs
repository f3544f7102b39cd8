/*
 * protobuf-net wire encodings; ZigZag maps -1 to 1, which keeps small negative numbers short.
 */
namespace ProtoBuf
{
    public enum DataFormat
    {
        Default,
        ZigZag,
        TwosComplement,
        FixedSize,
        Group,
    }
}
