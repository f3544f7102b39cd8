//奖励来源
public enum RewardFromType
{
    /// <summary>
    /// none is 0, so an unset reward source reads as none.
    /// </summary>
    none,
    killMob,
    hangUp,
}
