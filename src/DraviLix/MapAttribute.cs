/*
 * Serializable map attribute keys numbered implicitly: name = 0, exploration = 1.
 */
namespace DraviLix
{
    [System.Serializable]
    public enum MapAttribute
    {
        name,
        exploration
    }
}
