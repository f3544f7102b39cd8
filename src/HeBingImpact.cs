/*
 * Gathers the mobs that carry this ability into one shared static list and later merges them into
 * a single new mob. Activation adds the actor and copies its sprite, mob id and merge count into
 * static fields, so the most recently activated instance decides what gets created. Disabling
 * removes the actor from the list. CreateMob kills every listed mob, collects their config ids,
 * and spawns the merged mob on a random walkable floor with hp scaled by how many mobs were
 * merged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能效果：合并技能
/// </summary>
public class HeBingImpact : AbilityImpact
{
    public static int roundCount = 0;
    /// <summary>
    /// 所有合并完成的怪物
    /// </summary>
    public static List<Actor> curMob = new List<Actor>();
    private static string spriteName;
    private static int mobInfoId;
    private static int hebingCount;

    /// <summary>
    /// 技能激活
    /// </summary>
    protected override void OnAbilityActive()
    {
        curMob.Add(actor);
        spriteName = stringParam;
        mobInfoId = intParam;
        hebingCount = countParam;
    }
    
    /// <summary>
    /// 技能关闭
    /// </summary>
    protected override void OnAbilityDisable()
    {
        curMob.Remove(actor);
    }

    /// <summary>
    /// 创建出现的坯子
    /// </summary>
    public static void CreateMob()
    {
        if (curMob.Count > 0)
        {
            int num = curMob.Count;
            string ids = "";
            while (curMob.Count > 0)
            {
                Actor enemy = curMob[0];
                curMob.RemoveAt(0);
                enemy.OnDeath();
                MobInfo mobInfo = enemy.actorInfo as MobInfo;
                if (mobInfo != null)
                {
                    ids += mobInfo.configID + ",";
                }
            }
            // Removes the trailing comma, leaving a comma-separated list such as "101,102,103".
            ids = ids.Substring(0, ids.Length - 1);
            ///找一个坐标，在此位置生成坯子
            List<SceneObj> walkFloors = PlayerStage.tileMapMng.GetAllCanWalkFloor();
            if (walkFloors.Count > 0)
            {
                int randomIndex = UnityEngine.Random.Range(0, walkFloors.Count - 1);
                SceneObj info = walkFloors[randomIndex];
                PlayerStage.tileMapMng.CreateMob(info.xPos, info.yPos, spriteName, mobInfoId);
                Mob ssmob = PlayerStage.tileMapMng.GetSceneObj(3, info.xPos, info.yPos) as Mob;
                if (ssmob != null)
                {
                    // Example: three merged mobs with hebingCount 3 give the full maxHp, and two
                    // give two thirds of it. A count of 0 or less falls back to 3.
                    ssmob.hp = ssmob.maxHp * num / ((hebingCount <= 0) ? 3 : hebingCount);
                    // Stores the merged ids so FenLieImpact can split the new mob back into them
                    // when it dies.
                    ssmob.sceneObjDynamic.splitIds = ids;
                }
            }
        }
    }
}
