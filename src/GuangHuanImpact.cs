/*
 * Keeps an aura buff on every mob inside the square of tiles within range of the owner. Each mob
 * is mapped to the exact buff instance it received, so that instance can be removed later.
 * Activation subscribes to coordinate changes, shows an effect and runs the first scan one frame
 * later. When the owner moves, mobs now outside the square lose the buff and new mobs gain it;
 * when a single mob moves, only that mob is added or dropped. Disabling removes every tracked
 * buff, hides the effect and unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 光环
/// </summary>
public class GuangHuanImpact : AbilityImpact
{
    /// <summary>
    /// Read from the rank data on every use; with no rank data it is 0, which limits the aura to
    /// the owner's own tile.
    /// </summary>
    public int range
    {
        get
        {
            if (abilityInfo.abilityRankData!=null)
            {
                return abilityInfo.abilityRankData.range;
            }
            return 0;
        }
    }

    /// <summary>
    /// The only record used to take aura buffs off again; a mob missing from it keeps its buff.
    /// </summary>
    Dictionary<Actor, BuffImpact> areaActorBuff = new Dictionary<Actor, BuffImpact>();

    ParticleCtrl particle = null;
    protected override void OnAbilityActive()
    {
        TileMapManager.sceneObjCoordinateChange += PlayerCoordinateChange;
        particle= actor.ShowEffect(ActorPlace.bottom, "guanHuan1", AttachPlace.fbxRoot);
        // The first scan runs one frame after activation, not immediately.
        TimerManager.StartFramer(1, TimeMode.Once, () =>
        {
            areaActorBuff.Clear();               
            // The area is a square: range 1 scans the nine tiles from x-1 to x+1 and y-1 to y+1,
            // including the owner's tile.
            for (int i = actor.xPos - range; i <= actor.xPos + range; i++)
            {
                for (int j = actor.yPos - range; j <= actor.yPos + range; j++)
                {
                    Actor _actor = PlayerStage.Instance.GetSceneObj(i, j, (int)TileMapLayer.Obscured, SceneObjType.Mob) as Actor;
                    if (_actor != null)
                    {
                        // This scan and the owner-move path pass the mob itself as releaser, while
                        // the single-mob path below passes the aura owner.
                        BuffImpact _buffImpact = _actor.AddBuff(_actor, abilityInfo.buffId);
                        if (_buffImpact != null)
                        {
                            _buffImpact.isAreaBuff = true;
                            areaActorBuff[_actor] = _buffImpact;
                        }
                        else
                        {
                            Debuger.LogError("can not find the buffID = " + abilityInfo.buffId);
                        }                   
                    }
                }
            }
        });
       
    }
    protected override void OnAbilityDisable()
    {
        Dictionary<Actor, BuffImpact>.Enumerator iter = areaActorBuff.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Key.RemoveBuff(iter.Current.Value);
        }
        actor.HideEffect(particle);
        TileMapManager.sceneObjCoordinateChange -= PlayerCoordinateChange;
    }
    /// <summary>
    /// 检测坐标变换
    /// </summary>
    /// <param name="_sceneobj"></param>
    /// <param name="_lastX"></param>
    /// <param name="_lastY"></param>
    void PlayerCoordinateChange(SceneObj _sceneobj, int _lastX, int _lastY)
    {
        if (_sceneobj == actor)
        {
            
            // Out-of-range mobs are collected first and removed afterwards, because a dictionary
            // can't be changed while it is being enumerated.
            List<Actor> removeActors = new List<Actor>();
            Dictionary<Actor, BuffImpact>.Enumerator iter = areaActorBuff.GetEnumerator();
            while (iter.MoveNext())
            {
                int xDev = Mathf.Abs(iter.Current.Key.xPos - actor.xPos);
                int yDev = Mathf.Abs(iter.Current.Key.yPos - actor.yPos);

                // Being beyond range on either axis puts a mob outside the square.
                if (xDev > range || yDev > range)
                {
                    removeActors.Add(iter.Current.Key);
                }
            }
            for (int k=0;k<removeActors.Count;k++)
            {
                BuffImpact _buffImpact = null;
                if (areaActorBuff.TryGetValue(removeActors[k],out _buffImpact))
                {
                    removeActors[k].RemoveBuff(_buffImpact);
                    areaActorBuff.Remove(removeActors[k]);
                }
            }

            for (int i = actor.xPos - range; i <= actor.xPos + range; i++)
            {
                for (int j = actor.yPos - range; j <= actor.yPos + range; j++)
                {
                    Actor _actor = PlayerStage.Instance.GetSceneObj(i, j, (int)TileMapLayer.Obscured, SceneObjType.Mob) as Actor;
                    // Mobs already tracked are skipped, so each mob holds only one aura buff from
                    // this impact.
                    if (_actor != null&& !areaActorBuff.ContainsKey(_actor))
                    {
                        BuffImpact _buffImpact = _actor.AddBuff(_actor, abilityInfo.buffId);
                        _buffImpact.isAreaBuff = true;
                        areaActorBuff[_actor] = _buffImpact;                  
                    }
                }
            }
           
        }
        else if (_sceneobj != null && _sceneobj.sceneObjType == SceneObjType.Mob)
        {
            // Any other mob that moved is tested on its own: it is added if it entered the square
            // and removed if it left.
            Actor _actor = _sceneobj as Actor;
            var xDev = Mathf.Abs(_sceneobj.xPos - actor.xPos);
            var yDev = Mathf.Abs(_sceneobj.yPos - actor.yPos);
            if (xDev <=range && yDev <= range)
            {
                if (!areaActorBuff.ContainsKey(_actor))
                {
                    BuffImpact _buffImpact=_actor.AddBuff(actor, abilityInfo.buffId);
                    _buffImpact.isAreaBuff = true;
                    areaActorBuff[_actor] = _buffImpact;
                }
            }
            else 
            {
                if (areaActorBuff.ContainsKey(_actor))
                {
                    _actor.RemoveBuff(areaActorBuff[_actor]);
                    areaActorBuff.Remove(_actor);
                }
            }
        }
    }
}
