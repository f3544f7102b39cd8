/*
 * Length prefix styles: a Base128 varint, or four bytes in little-endian or big-endian order.
 */
namespace ProtoBuf
{
    public enum PrefixStyle
    {
        None,
        Base128,
        Fixed32,
        Fixed32BigEndian,
    }
}
