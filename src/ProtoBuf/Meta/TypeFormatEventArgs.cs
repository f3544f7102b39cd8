/*
 * Delegate signature for events that pass TypeFormatEventArgs to their handlers.
 */
namespace ProtoBuf.Meta
{
    public delegate void TypeFormatEventHandler(object sender, TypeFormatEventArgs args);

}
