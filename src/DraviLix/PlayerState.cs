/*
 * Explicit values keep stand, run and attack numbered 0 to 2 even if the members are reordered.
 */
namespace DraviLix
{
    [System.Serializable]
    public enum PlayerState
    {
        stand = 0,
        run = 1,
        attack = 2
    }
}
