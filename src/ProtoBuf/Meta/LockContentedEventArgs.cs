/*
 * Delegate signature for lock contention notifications, which carry a LockContentedEventArgs
 * payload.
 */
namespace ProtoBuf.Meta
{
	public delegate void LockContentedEventHandler(object sender, LockContentedEventArgs args);
}
