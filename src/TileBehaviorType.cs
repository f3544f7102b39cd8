/// <summary>
/// Tile behaviors numbered implicitly, from Replace = 0 through Pave = 7.
/// </summary>
public enum TileBehaviorType
{
    Replace,
    Knock,
    FireDissolve,
    PoisonDissove,
    WaterDissove,
    ThunderDissove,
    YuanSuDissove,
    Pave
}
