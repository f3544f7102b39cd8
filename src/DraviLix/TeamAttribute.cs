/*
 * Two team attribute keys declared on one line: level = 0 and exp = 1.
 */
namespace DraviLix
{
    [System.Serializable]
    public enum TeamAttribute
    {
        level, exp
    }
}
