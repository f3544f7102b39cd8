/*
 * Enumerates scene object kinds, with implicit values counting up from None = 0.
 */
using DraviLix;

public enum SceneObjType
{
    None,
    Floor,
    Obscured,
    Wall,
    Mob,
    Player,
    Turret,
    Treasure,
    Breaker,
    Buff,
    Trap,
    TileTrigger,
    Door,
    NPC,
    Electricity,
    Bomb,
    Portal,
    Carrying,
    Magma,
    Poison,
    Water,
    Fracture,
    Gravel,
    Pillar,
    Underground,
    Slave,
    Sling,
    BuffFloor,
    Summon,
    Exit,
    PoisonFloor,
    MPWell,
    ClearBuff,
    Hunting,
    Flamethrower,
    Thunder,
    ClearBuffTower,
    YuanSu,
    /// <summary>
    /// All is declared after every other member, so its implicit value, 38, is the largest.
    /// </summary>
    All ,   // 对所有类型都不起作用
}
