/*
 * Selects which unattributed members protobuf-net maps: none, all public members, or all fields.
 */
namespace ProtoBuf
{
    public enum ImplicitFields
    {
        None,
        AllPublic,
        AllFields,
    }
}
