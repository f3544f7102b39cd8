/*
 * Runs a round-based dungeon stage with a mob generator, per-round counters and threshold buffs,
 * layered on DungeonStage's lifecycle. Scene init creates the generator and subscribes to
 * TurnRound. From then on, each of the player's own rounds ticks the torch, round and compass
 * counters, advances the generator and reapplies the round buff. Entering refills HP and MP.
 * Destroying tears down the generator, zeroes the counters and, unless restarting, restores lastHp
 * and lastMp.
 */
using System;
using System.Collections.Generic;
using NFMsg;
using UnityEngine;


public class SecretAreaStage : DungeonStage
{
    /// <summary>
    /// Static so that SaveSecretAreaData can reach it without an instance. It exists from
    /// OnInitScene until OnDestroyStage sets it back to null, and the save call does nothing
    /// outside that window.
    /// </summary>
    static SecretAreaGenMobCtrl genMobCtrl;
    protected override void OnBuildScene(Action _complete)
    {
        // The base gets no callback, so _complete is run here as soon as the base call returns.
        base.OnBuildScene(null);
        if (_complete != null)
        {
            _complete();
        }
    }

    protected override void OnInitScene(Action _complete)
    {
        // The mask window opened here is closed again in OnDestroyStage.
        UIManager.Instance.OpenWindow<MaskWindow>(false);
        genMobCtrl = new SecretAreaGenMobCtrl();
        genMobCtrl.Init(tileMapMng.tileMapTable, player);
        RegisterEvent(GeneratorType.TurnRound, OnTurnRound);
        base.OnInitScene(_complete);
    }

    protected override void OnEnterStage(Action _complete)
    {
        PlayerInfo.instance.hp = PlayerInfo.instance.maxHp;
        PlayerInfo.instance.mp = PlayerInfo.instance.maxMp;
        base.OnEnterStage(_complete);
    }

    protected override void OnRunStart()
    {
        // Game-start args begin with the opposite side's round; every other entry, including
        // missing args, begins with the player's own round.
        StageParam param = stageArgs as StageParam;
        if (param != null && param.gameStart)
        {
            round.Start(player, RoundType.OppositeRound, new SecretAreaCheck());
        }
        else
        {
            round.Start(player, RoundType.OneselfRound, new SecretAreaCheck());
        }
    }

    protected override void OnDestroyStage(bool _restart, Action _complete)
    {
        UIManager.Instance.CloseWindow<MaskWindow>(false);
        genMobCtrl.Destroy();
        genMobCtrl = null;
        PlayerInfo.instance.torchRound = 0;
        PlayerInfo.instance.secreAreaRound = 0;
        PlayerInfo.instance.SetCompasCount(0, false);
        player.RemoveCompass();
        if (SceneDataManager.GetInst().curScene != null)
        {
            SceneDataManager.GetInst().curScene.areaRank.Clear();
        }
        if (!_restart)
        {
            // A restart keeps the current values, which OnEnterStage refills to max anyway.
            PlayerInfo.instance.hp = (int)PlayerInfo.instance.lastHp;
            PlayerInfo.instance.mp = (int)PlayerInfo.instance.lastMp;
        }
        base.OnDestroyStage(_restart, _complete);
    }

    void OnTurnRound(EventArgs _e)
    {
        var args = _e as EventArgs<RoundType>;
        if (args == null)
        {
            return;
        }
        // Only the player's own rounds advance state, so each full cycle ticks the torch, round
        // and compass once.
        if ((int)args.param1 == (int)RoundType.OneselfRound)
        {
            PlayerInfo.instance.torchRound--;
            PlayerInfo.instance.secreAreaRound++;
            if (PlayerInfo.instance.compassCount > 0)
            {
                // Decrements the compass by one, clamped at zero, and keeps the current
                // delicacyCompass flag.
                var count = Mathf.Max(PlayerInfo.instance.compassCount - 1, 0);
                PlayerInfo.instance.SetCompasCount(count, PlayerInfo.instance.delicacyCompass);
            }
            FamManager.GetInst().nowRound++;
            genMobCtrl.RoundExe();
            // Runs after secreAreaRound is incremented, so the buff matches the new round number.
            RoundAddBuff(PlayerInfo.instance.secreAreaRound);
        }
    }

    protected override void OnGameStart(Action _complete)
    {
        // Applies the buff for the saved round count before any TurnRound arrives.
        RoundAddBuff(PlayerInfo.instance.secreAreaRound);
        base.OnGameStart(_complete);
    }

    /// <summary>
    /// Walks the map's roundBuff list, assumed ordered by rising roundCount, and stops at the first
    /// threshold above the round. The last entry passed is added, and the entry before it is
    /// removed. Example with thresholds 3, 6, 9: round 7 passes 3 and 6, so it adds the buff at 6
    /// and removes the one at 3. Round 2 passes none, leaving id 0, and nothing happens. At the
    /// first entry, the predecessor is the entry itself.
    /// </summary>
    private void RoundAddBuff(int _roundCount)
    {
        int addBuffId = 0;
        int removeBuffId = 0;
        List<tk2dRuntime.TileMap.RoundBuff> roundBuffs = tileMapMng.tileMapTable.roundBuff;
        for (int i = 0; i < roundBuffs.Count; i++)
        {
            if(_roundCount < roundBuffs[i].roundCount)
            {
                break;
            }
            addBuffId = roundBuffs[i].buffId;
            removeBuffId = roundBuffs[Mathf.Max(0, i - 1)].buffId;
        }
        if (addBuffId == 0)
        {
            return;
        }
        // Already holding the buff means no new threshold was crossed, so nothing is removed or
        // re-added.
        if (player.HasBuff(addBuffId))
        {
            return;
        }
        player.RemoveBuff(removeBuffId);
        player.AddBuff(null, addBuffId);
    }

    /// <summary>
    /// Valid only between OnInitScene and OnDestroyStage, while the generator exists.
    /// </summary>
    public Mob GetRecentlyBoos()
    {
        return genMobCtrl.GetRecentlyBoos();
    }

    public static void SaveSecretAreaData(List<AreaRank> _areaRank)
    {
        if(genMobCtrl != null)
        {
            genMobCtrl.GetAreaRank(_areaRank);
        }
    }
    protected override void OnPreLoad()
    {
        // Puts one instance of each listed effect prefab into the particle pool.
        ParticlePool.Instance.Preload("Prefabs/Effect/FireMeteorBullet1", 1);
        ParticlePool.Instance.Preload("Prefabs/Effect/FireExplosion1", 1);
        ParticlePool.Instance.Preload("Prefabs/Effect/GreenBullet",1);
        ParticlePool.Instance.Preload("Prefabs/Effect/GreenExplosion",1);
        ParticlePool.Instance.Preload("Prefabs/Effect/FireBullet2", 1);
        ParticlePool.Instance.Preload("Prefabs/Effect/FireExplosion2", 1);
        ParticlePool.Instance.Preload("Prefabs/Effect/FireBullet3",1);
        ParticlePool.Instance.Preload("Prefabs/Effect/FireExplosion3",1);
    }

}
