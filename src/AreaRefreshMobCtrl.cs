/*
 * Spawns and tracks the mobs of one configured area across the rounds of a secret-area run. The
 * owner calls Init once, then each round calls CheckMobRange, RoundStart, ResetMobPoint for nearby
 * cells and TryGenMob. Candidate cells gather in positionMobs and are used up when a mob is
 * placed, while createMob counts the live mobs against the area's cap. areaRank carries a level
 * that grows with rounds and is stamped onto every mob this class owns. It is seeded from the
 * current scene's saved ranks.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary> 范围生成怪物管理 </summary>
public class AreaRefreshMobCtrl
{
    private AreaRefreshMob areaMob;
    /// <summary>
    /// Saved rank for this area. When the scene has no entry with this area's id, a new one is made
    /// starting at rank 1.
    /// </summary>
    public NFMsg.AreaRank areaRank;
    /** 是否生成boos */
    public bool boos
    {
        get { return areaMob.boos; }
    }
    public void Init(AreaRefreshMob _areaMob)
    {
        areaMob = _areaMob;
        NFMsg.CurScene curScene = SceneDataManager.GetInst().curScene;
        areaRank = curScene != null ? curScene.areaRank.Find(a => { return a.areaId == _areaMob.id; }) : null;
        if (areaRank == null)
        {
            areaRank = new NFMsg.AreaRank();
            areaRank.areaId = _areaMob.id;
            areaRank.rank = 1;
        }
        positionMobs.Clear();
        // For areas that are not overall, the allowed cells are kept in hashArea so ResetMobPoint
        // keeps only offered cells inside the area. Overall areas instead refill their candidates
        // from the whole area list in RoundStart.
        if (!_areaMob.overallMob)
        {
            for (int i = 0; i < areaMob.area.Count; i++)
            {
                hashArea.Add(areaMob.area[i]);
            }
        }
    }
    /** 随机怪物, 位置信息 */
    public void RoundStart()
    {
        // Rank rises on every round that is a multiple of rankMobRound, and live mobs are
        // re-levelled at once. For example, rankMobRound 10 raises it on rounds 10, 20 and 30.
        if (PlayerInfo.instance.secreAreaRound > 0 && PlayerInfo.instance.secreAreaRound % areaMob.rankMobRound == 0)
        {
            areaRank.rank++;
            foreach (Mob mob in createMob)
            {
                mob.level = areaRank.rank;
                // Ability level steps up every three ranks: ranks 1–3 give 1, ranks 4–6 give 2,
                // and rank 7 gives (6/3)+1 = 3.
                mob.SetAbilityLevel((areaRank.rank - 1)/3 + 1);
            }
        }
        if (createMob.Count < areaMob.count && areaMob.overallMob)
        {
            // The list is rebuilt from scratch each round, so cells dropped by earlier spawn
            // attempts are offered again while the area is below its cap.
            positionMobs.Clear();
            for (int i = 0; i < areaMob.area.Count; i++)
            {
                positionMobs.Add(areaMob.area[i]);
            }
        }
    }
    public void ResetMobPoint(int _key)
    {
        if (!areaMob.overallMob)
        {
            // Candidates are collected only on rounds where spawning is allowed, so positionMobs
            // stays empty otherwise.
            if (!CanGenMob()) return;
            if (hashArea.Contains(_key))
            {
                positionMobs.Add(_key);
            }
        }
    }
    /** 尝试生成怪物 */
    public void TryGenMob()
    {
        if (!CanGenMob())
        {
            return;
        }
        // Picks random candidates until one mob is placed. Cells with no background tile, or with
        // something already on the obscured layer, are removed from the list.
        while (positionMobs.size > 0)
        {
            int random = Random.Range(0, positionMobs.size);
            int point = positionMobs[random];
            int px = DraviLix.GridMap.GetX(point);
            int py = DraviLix.GridMap.GetY(point);
            if (PlayerStage.Instance.GetSceneObj(px, py, (int)TileMapLayer.Background) == null)
            {
                positionMobs.RemoveAt(random);
                continue;
            }
            if (PlayerStage.Instance.GetSceneObj(px, py, (int)TileMapLayer.Obscured) != null)
            {
                positionMobs.RemoveAt(random);
                continue;
            }
            tk2dRuntime.TileMap.RandomData _data = GetRandomData();
            // No unlocked mob type exists, so the remaining candidates are kept and nothing
            // spawns.
            if (_data == null) break;
            PlayerStage.Instance.CreateMob(px, py, _data.spriteName, _data.id);
            Mob _mob = PlayerStage.Instance.GetSceneObj(px, py, (int)TileMapLayer.Obscured, SceneObjType.Mob) as Mob;
            if (_mob != null)
            {
                createMob.Add(_mob);
                _mob.areaId = areaMob.id;
                _mob.level = areaRank.rank;
                _mob.hp = _mob.maxHp;
                _mob.SetAbilityLevel((areaRank.rank - 1) / 3 + 1);
                // Clearing the candidates limits spawning to one mob per area per call.
                positionMobs.Clear();
                break;
            }
        }
    }
    /// <summary>
    /// Returns a random randomData entry the player may meet: its MobData must exist, and either
    /// its handbook is open or outOf is 1. An eligible first uniform draw is accepted; otherwise
    /// one eligible entry is drawn uniformly, or null is returned when none is eligible. Each
    /// eligible entry ends up equally likely. With 4 entries of which 2 are eligible, each gets 1/4
    /// + (2/4)·(1/2) = 1/2.
    /// </summary>
    public tk2dRuntime.TileMap.RandomData GetRandomData()
    {
        //随机一个怪物信息
        int index = Random.Range(0, areaMob.randomData.Count);
        tk2dRuntime.TileMap.RandomData _data = areaMob.randomData[index];
        MobData mobData = LoaderManager.Instance.GetConfigData<MobData>(_data.id);
        if (mobData != null)
        {
            if (HandbookManager.GetInst().HasOpenHandBook(mobData.handbookID) || mobData.outOf == 1)
            {
                //图鉴有开启 或者可以超出layer
                return _data;
            }
        }

        List<int> indexs = new List<int>();
        for (int i = 0; i < areaMob.randomData.Count; i++)
        {
            mobData = LoaderManager.Instance.GetConfigData<MobData>(areaMob.randomData[i].id);
            if (mobData!=null)
            {
                if (HandbookManager.GetInst().HasOpenHandBook(mobData.handbookID) || mobData.outOf == 1)
                {
                    //随机一个怪物信息
                    indexs.Add(i);
                }
            }
        }
        if (indexs.Count > 0)
        {
            index = Random.Range(0, indexs.Count);
            _data = areaMob.randomData[indexs[index]];
            return _data;
        }
        return null;
    }
    /** 是否能生成怪物 */
    private bool CanGenMob()
    {
        // Spawning is allowed on multiples of fristMobRound up to fristMobRound, then every
        // createMobRound rounds after it, and only while below count. With fristMobRound 3 and
        // createMobRound 2, rounds 1, 2 and 4 fail while rounds 3, 5 and 7 pass. Round 0 never
        // passes.
        if (PlayerInfo.instance.secreAreaRound == 0)
        {
            return false;
        }
        if (PlayerInfo.instance.secreAreaRound > areaMob.fristMobRound)
        {
            if ((PlayerInfo.instance.secreAreaRound - areaMob.fristMobRound) % areaMob.createMobRound != 0)
            {
                return false;
            }
        }
        else if (PlayerInfo.instance.secreAreaRound % areaMob.fristMobRound != 0)
        {
            return false;
        }
        if (createMob.Count >= areaMob.count)
        {
            return false;
        }
        return true;
    }
    public void OnMobDeath(Mob _actor)
    {
        // This runs for every area on each death or catch, so only the area that owns the mob
        // changes.
        if (createMob.Contains(_actor))
        {
            createMob.Remove(_actor);
        }
    }
    public void CheckMobRange()
    {
        // Areas with outOfRange set despawn mobs more than maxRange + 2 cells (7 by default) from
        // the player on either axis. Iterating a copy lets the set be edited inside the loop.
        if (areaMob.outOfRange)
        {
            Player player = PlayerStage.Instance.player;
            Mob[] _mobs = new Mob[createMob.Count];
            createMob.CopyTo(_mobs, 0);
            for (int i = 0; i < _mobs.Length; i++)
            {
                int dx = Mathf.Abs(_mobs[i].xPos - player.xPos);
                int dy = Mathf.Abs(_mobs[i].yPos - player.yPos);
                int max = SecretAreaGenMobCtrl.maxRange + 2;
                if (dx > max || dy > max)
                {
                    _mobs[i].DestroyOneself();
                    createMob.Remove(_mobs[i]);
                }
            }
        }
    }
    /// <summary>
    /// Adopts a mob already on the stage and levels it to the current rank. Duplicates are ignored.
    /// </summary>
    public void AddMob(Mob _mob)
    {
        if (!createMob.Contains(_mob))
        {
            createMob.Add(_mob);
            _mob.level = areaRank.rank;
            _mob.SetAbilityLevel((areaRank.rank - 1) / 3 + 1);
        }
    }
    public Mob GetRecentlyBoos()
    {
        // Returns the boss in createMob nearest the player by Manhattan distance, keeping the
        // first one found on ties. It returns null when the area has no live boss.
        HashSet<Mob>.Enumerator enumerator = createMob.GetEnumerator();
        Mob _boss = null;
        Player player = PlayerStage.Instance.player;
        int min = int.MaxValue;
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.isBoss)
            {
                int _len = Mathf.Abs(enumerator.Current.xPos - player.xPos) + Mathf.Abs(enumerator.Current.yPos - player.yPos);
                if (_len < min)
                {
                    _boss = enumerator.Current;
                    min = _len;
                }
            }
        }
        return _boss;
    }
    /// <summary>
    /// Live mobs owned by this area; its size is what CanGenMob compares with count.
    /// </summary>
    public HashSet<Mob> createMob = new HashSet<Mob>();
    private HashSet<int> hashArea = new HashSet<int>();
    private BetterList<int> positionMobs = new BetterList<int>();
}
