/*
 * Runs the climbing tower floor as a dungeon stage. On a fresh entry it spawns random mobs in each
 * configured refresh area and scales them to the floor's config. It also saves the floor number
 * and fills HP and MP when arriving from another kind of stage. When gameStart is set, the floor
 * comes from PlayerInfo and the existing mobs keep their HP. Leaving for town resets the tower
 * back to floor 1.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using tk2dRuntime.TileMap;

public class ClimbingTowerStage : DungeonStage
{
    /// <summary>
    /// Base setup gets null, so the base callback is not fired. This stage calls _complete itself
    /// two frames after mobs are placed and scaled.
    /// </summary>
    protected override void OnBuildScene(Action _complete)
    {
        base.OnBuildScene(null);

        StageParam stageParam = stageArgs as StageParam;
        int towerLevel = PlayerInfo.instance.towerLevel;
        // When gameStart is false, mobs are generated and the floor number from the stage
        // arguments replaces the stored one.
        if (!stageParam.gameStart)
        {
            GenMob();
            towerLevel = stageParam.towerLevel;
            PlayerInfo.instance.towerLevel = towerLevel;
            ClimbingTowerData towerData = LoaderManager.Instance.GetConfigData<ClimbingTowerData>(towerLevel);
            if (towerData != null)
            {
                GetSceneObjs(SceneObjType.Mob, (obj) =>
                {
                    Mob mob = obj as Mob;
                    mob.RandomDir();
                    mob.level = towerData.mobLevel;
                    mob.hp = mob.maxHp;
                    // Ability level rises by one for every five mob levels: levels 1 to 5 give 1,
                    // and level 12 gives (11 / 5) + 1 = 3.
                    mob.SetAbilityLevel((towerData.mobLevel - 1) / 5 + 1);
                });
            }
            // HP and MP are filled only on the first floor reached from a different stage type.
            // Climbing from one floor to the next keeps the current values.
            if (lastStage != StageType.ClimbingTowerStage)
            {
                PlayerInfo.instance.hp = PlayerInfo.instance.maxHp;
                PlayerInfo.instance.mp = PlayerInfo.instance.maxMp;
            }
        }
        else
        {
            // Uses the stored floor and leaves mob HP as it is, so damage already taken is kept.
            ClimbingTowerData towerData = LoaderManager.Instance.GetConfigData<ClimbingTowerData>(towerLevel);
            if (towerData != null)
            {
                GetSceneObjs(SceneObjType.Mob, (obj) =>
                {
                    Mob mob = obj as Mob;
                    mob.RandomDir();
                    mob.level = towerData.mobLevel;
                    // Same ability-level rule as above: (mobLevel - 1) / 5 + 1.
                    mob.SetAbilityLevel((towerData.mobLevel - 1) / 5 + 1);
                });
            }
        }

        if (_complete != null)
        {
            TimerManager.StartFramer(2, TimeMode.Once, () =>
            {
                _complete();
            });
        }
    }

    /// <summary>
    /// Same start as the base dungeon but with ClimbingTowerCheck judging the round. gameStart lets
    /// the opposing side move first.
    /// </summary>
    protected override void OnRunStart()
    {
        StageParam param = stageArgs as StageParam;
        if (param != null && param.gameStart)
        {
            round.Start(player, RoundType.OppositeRound, new ClimbingTowerCheck());
        }
        else
        {
            round.Start(player, RoundType.OneselfRound, new ClimbingTowerCheck());
        }
    }

    /// <summary>
    /// Any return to town drops tower progress to floor 1 before the base transition.
    /// </summary>
    public override void ToTownScene(bool _dropout = false)
    {
        PlayerInfo.instance.towerLevel = 1;
        base.ToTownScene(_dropout);
    }
    /// <summary>
    /// Fills each refresh area listed in the current tile map table in turn.
    /// </summary>
    private void GenMob()
    {
        for (int i = 0; i < PlayerStage.tileMapMng.tileMapTable.areaRefreshMob.Count; i++)
        {
            AreaGenMob(PlayerStage.tileMapMng.tileMapTable.areaRefreshMob[i]);
        }
    }

    /// <summary>
    /// Works on a copy of the area's cell list, so removing candidates never changes the config.
    /// Cells with nothing on layer 1, cells already holding something on layer 3, and cells with no
    /// usable mob are dropped. The loop stops once the area's count of mobs is reached or no cell
    /// is left. A filled cell is not removed at once; the next time it is picked, the layer-3 check
    /// drops it.
    /// </summary>
    private void AreaGenMob(AreaRefreshMob _areaRefreshMob)
    {
        var areas = new List<int>(_areaRefreshMob.area);
        int count = 0;
        while (areas.Count > 0)
        {
            int randArea = UnityEngine.Random.Range(0, areas.Count);
            int xPos = DraviLix.GridMap.GetX(areas[randArea]);
            int yPos = DraviLix.GridMap.GetY(areas[randArea]);
            if (PlayerStage.Instance.GetSceneObj(xPos, yPos, 1) == null)
            {
                areas.RemoveAt(randArea);
                continue;
            }
            if (PlayerStage.Instance.GetSceneObj(xPos, yPos, 3) != null)
            {
                areas.RemoveAt(randArea);
                continue;
            }

            RandomData data = GetRandomData(_areaRefreshMob);
            if (data == null)
            {
                areas.RemoveAt(randArea);
                continue;
            }
            PlayerStage.Instance.CreateMob(xPos, yPos, data.spriteName, data.id);
            // The spawn only counts if a Mob can be read back from layer 3 at that cell.
            Mob mob = PlayerStage.Instance.GetSceneObj(xPos, yPos, 3, SceneObjType.Mob) as Mob;
            if (mob != null)
            {
                count++;
                if (count == _areaRefreshMob.count)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A mob is usable if its handbook entry is open or its outOf is 1. One random pick is tried
    /// first. If it fails, all usable entries are collected and one is chosen uniformly, and null
    /// is returned when none are usable.
    /// </summary>
    public RandomData GetRandomData(AreaRefreshMob areaMob)
    {
        int randomIndex = UnityEngine.Random.Range(0, areaMob.randomData.Count);
        RandomData randomData = areaMob.randomData[randomIndex];
        MobData mobData = LoaderManager.Instance.GetConfigData<MobData>(randomData.id);
        if (mobData != null)
        {
            if (HandbookManager.GetInst().HasOpenHandBook(mobData.handbookID) || mobData.outOf == 1)
            {
                return randomData;
            }
        }
        List<int> open = new List<int>();
        for (int i = 0; i < areaMob.randomData.Count; i++)
        {
            mobData = LoaderManager.Instance.GetConfigData<MobData>(areaMob.randomData[i].id);
            if (mobData != null)
            {
                if (HandbookManager.GetInst().HasOpenHandBook(mobData.handbookID) || mobData.outOf == 1)
                {
                    open.Add(i);
                }
            }
        }
        if (open.Count > 0)
        {
            randomIndex = UnityEngine.Random.Range(0, open.Count);
            randomData = areaMob.randomData[open[randomIndex]];
            return randomData;
        }
        return null;
    }
}
