/*
 * Ranking categories numbered implicitly, from level = 0 through achievement = 3.
 */
namespace DraviLix
{
    [System.Serializable]
    public enum RankType
    {
        level,
        combatvalue,
        floor,
        achievement
    }
}
