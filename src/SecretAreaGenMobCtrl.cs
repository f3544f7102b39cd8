/*
 * Runs mob spawning for a secret-area map, holding one AreaRefreshMobCtrl per configured area
 * keyed by area id. Init builds these, hands existing stage mobs to the area named by their
 * areaId, and subscribes to death and catch events, both of which remove the mob from its area.
 * RoundExe drives every area through range checks, round start, candidate offering and spawning,
 * in that order. Destroy unsubscribes the events.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SecretAreaGenMobCtrl
{
    private Player player;
    private Dictionary<int, AreaRefreshMobCtrl> mobCtrl = new Dictionary<int, AreaRefreshMobCtrl>();
    private EventListener eventListener = new EventListener();
    /// <summary>
    /// Half-size of the square around the player in which cells are offered as spawn points.
    /// AreaRefreshMobCtrl also despawns mobs beyond this value plus 2.
    /// </summary>
    public static int maxRange = 5;
    /// <summary>
    /// Cells within this distance on both axes are never offered, which keeps spawns off the
    /// player's immediate surroundings.
    /// </summary>
    private static int minRange = 2;
    public void Init(TileMapTable _tileMapTable, Player _player)
    {
        for (int i = 0; i < _tileMapTable.areaRefreshMob.Count; i++)
        {
            AreaRefreshMobCtrl areaMobCtrl = new AreaRefreshMobCtrl();
            AreaRefreshMob areaRefreshMob = _tileMapTable.areaRefreshMob[i];
            areaMobCtrl.Init(areaRefreshMob);
            // A repeated area id replaces the earlier controller.
            mobCtrl[areaRefreshMob.id] = areaMobCtrl;
        }
        PlayerStage.Instance.GetSceneObjs(SceneObjType.Mob, (sceneObj) =>
        {
            Mob mob = sceneObj as Mob;
            if (mob != null)
            {
                AreaRefreshMobCtrl ctrl = null;
                if (mobCtrl.TryGetValue(mob.areaId, out ctrl))
                {
                    ctrl.AddMob(mob);
                }
            }
        });
        player = _player;
        eventListener.RegisterEvent(GeneratorType.ActorDeath, OnActorDeath);
        eventListener.RegisterEvent(GeneratorType.CatchMob, OnActorDeath);
    }
    public void Destroy()
    {
        eventListener.UnRegisterAll();
    }
    public void RoundExe()
    {
        var enumerator = mobCtrl.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Despawning and rank updates run first, so the spawn step below sees freed slots and
            // refilled candidates.
            enumerator.Current.Value.CheckMobRange();
            enumerator.Current.Value.RoundStart();
        }
        for (int x = player.xPos - maxRange; x <= player.xPos + maxRange; x++)
        {
            for (int y = player.yPos - maxRange; y <= player.yPos + maxRange; y++)
            {
                int dx = Mathf.Abs(x - player.xPos);
                int dy = Mathf.Abs(y - player.yPos);
                // Only the ring between the two ranges passes: with 5 and 2, that is the 11×11
                // square minus its 5×5 centre, 96 cells.
                if (dx > minRange || dy > minRange)
                {
                    enumerator = mobCtrl.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        int point = DraviLix.GridMap.GetPoint(x, y);
                        enumerator.Current.Value.ResetMobPoint(point);
                    }
                }
            }
        }
        enumerator = mobCtrl.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.TryGenMob();
        }
    }
    /// <summary>
    /// Catch events share this handler, so a caught mob frees its area slot just like a killed one.
    /// </summary>
    protected void OnActorDeath(EventArgs _e)
    {
        EventArgs<Actor> tE = _e as EventArgs<Actor>;
        if (tE == null)
        {
            return;
        }
        if (tE.param1.sceneObjType == SceneObjType.Mob)
        {
            Mob _mob = tE.param1 as Mob;
            var enumerator = mobCtrl.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.Value.OnMobDeath(_mob);
            }
        }
    }
    /** 获取已经存在区域范围 */
    public void GetAreaRank(List<NFMsg.AreaRank> _areaRank)
    {
        // Appends every area's rank to the caller's list without clearing the list first.
        var enumerator = mobCtrl.GetEnumerator();
        while (enumerator.MoveNext())
        {
            _areaRank.Add(enumerator.Current.Value.areaRank);
        }
    }
    public Mob GetRecentlyBoos()
    {
        var enumerator = mobCtrl.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Only the first area whose boos flag is set is searched; later boss areas are not
            // checked.
            if (enumerator.Current.Value.boos)
            {
                return enumerator.Current.Value.GetRecentlyBoos();
            }
        }
        return null;
    }
}
