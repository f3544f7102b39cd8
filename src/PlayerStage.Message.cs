public partial class PlayerStage
{
    public enum EventType
    {
        /// <summary>
        /// These values are sent as state machine event ids; they must not clash with any other
        /// event id registered on the same machine.
        /// </summary>
        Runing = 1005,
        Reconnect = 1006
    }
}
