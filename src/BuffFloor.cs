/*
 * Gives the actor standing on this floor the buff named by sceneObjData.relevanceID, and darkens
 * the tile while nobody holds it. One actor holds the floor's buff at a time, tracked in
 * mBuffActor and mBuffImp. Movement, death and resurgence events move, drop or restore that hold.
 * Town stages skip all of this.
 */
using System;
using UnityEngine;

public class BuffFloor : FloorBase
{
    private Actor mBuffActor;

    private BuffImpact mBuffImp;

    protected override void OnInit()
    {
        base.OnInit();
        if (PlayerStage.Instance.stageType == StageType.TownStage)
        {
            return;
        }
        // Waits one frame, then checks the scene object at this cell. Only an actor exactly on the
        // cell lights the tile and gets the buff, reusing any impact it already has for this ID.
        TimerManager.StartFramer(1, TimeMode.Once, delegate
        {
            Actor actor = PlayerStage.Instance.GetSceneObj(xPos, yPos, 3) as Actor;
            if (actor != null)
            {
                if (actor.xPos == xPos && actor.yPos == yPos)
                {
                    SetBuffEffect(true);
                    mBuffActor = actor;
                    mBuffImp = actor.FindBuffImpact(sceneObjData.relevanceID);
                    if (mBuffImp == null)
                    {
                        mBuffImp = actor.AddBuff(null, sceneObjData.relevanceID, null, 1);
                    }
                }
                else
                {
                    SetBuffEffect(false);
                }
            }
            else
            {
                SetBuffEffect(false);
            }
        });
        // Handlers are attached only outside town stages; Destroy detaches the coordinate one.
        TileMapManager.sceneObjCoordinateChange += PlayerCoordinateChange;
        RegisterEvent(GeneratorType.ActorDeath, OnActorDeath);
        RegisterEvent(GeneratorType.ActorResurgence, OnActorResurgence);
    }

    public override void ResetData()
    {
        base.ResetData();
        mBuffActor = null;
        mBuffImp = null;
    }

    public override void Destroy()
    {
        base.Destroy();
        // Takes back the one stack this floor is holding before forgetting the holder.
        if (mBuffActor != null && mBuffImp != null)
        {
            mBuffActor.RemoveBuffCount(mBuffImp, 1);
        }
        mBuffActor = null;
        mBuffImp = null;
        TileMapManager.sceneObjCoordinateChange -= PlayerCoordinateChange;
    }

    /// <summary>
    /// Returns false and leaves the floor as it is when no Knock replacement exists.
    /// </summary>
    public bool Knock()
    {
        ReplaceSprite replaceSprite = GetReplaceSprite(TileBehaviorType.Knock, null);
        if (replaceSprite != null)
        {
            ToReplace(TileBehaviorType.Knock);
            return true;
        }
        return false;
    }

    public SceneObjType WellLidType
    {
        get
        {
            ReplaceSprite replaceSprite = GetReplaceSprite(TileBehaviorType.Knock, null);
            if (replaceSprite != null)
            {
                // The replacement's sprite ID is masked to its low 24 bits before the lookup.
                // Missing replacements or definitions give None.
                tk2dSpriteDefinition spriteDefinitionById = PlayerStage.tileMapMng.tileMap.SpriteCollectionInst.GetSpriteDefinitionById(replaceSprite.spriteId & 0xFFFFFF);
                if (spriteDefinitionById != null)
                {
                    return spriteDefinitionById.sceneObjType;
                }
            }
            return SceneObjType.None;
        }
    }

    /// <summary>
    /// The replacement keeps this layer, cell and sceneObjData. This object is destroyed first,
    /// then the new one is created and the map rebuilt.
    /// </summary>
    private void ToReplace(TileBehaviorType _tileBehaviorType)
    {
        ReplaceSprite replaceSprite = GetReplaceSprite(_tileBehaviorType, null);
        if (replaceSprite != null)
        {
            TileData tileData = new TileData(layer, xPos, yPos, replaceSprite.spriteId, sceneObjData);
            DestroyOneself();
            PlayerStage.tileMapMng.CreateSceneObj(tileData, true);
            PlayerStage.tileMapMng.BuildMapTileMap();
        }
        else
        {
            DestroyOneself();
        }
    }

    /// <summary>
    /// Three cases. With no holder, an actor arriving on the cell lights it and gets the buff. When
    /// the holder leaves, the tile darkens and loses one stack. Another actor arriving takes the
    /// buff over while the tile stays lit. Only mobs, players and slaves count.
    /// </summary>
    private void PlayerCoordinateChange(SceneObj _sceneobj, int _lastX, int _lastY)
    {
        if (_sceneobj.sceneObjType != SceneObjType.Mob && _sceneobj.sceneObjType != SceneObjType.Player && _sceneobj.sceneObjType != SceneObjType.Slave)
        {
            return;
        }
        Actor actor = _sceneobj as Actor;
        if (mBuffActor == null)
        {
            if (_sceneobj.xPos == xPos && _sceneobj.yPos == yPos)
            {
                SetBuffEffect(true);
                mBuffImp = actor.AddBuff(this, sceneObjData.relevanceID, null, 1);
                mBuffActor = actor;
            }
        }
        else if (mBuffActor == _sceneobj)
        {
            if (_sceneobj.xPos != xPos || _sceneobj.yPos != yPos)
            {
                SetBuffEffect(false);
                mBuffActor.RemoveBuffCount(mBuffImp, 1);
                mBuffImp = null;
                mBuffActor = null;
            }
        }
        else if (_sceneobj.xPos == xPos && _sceneobj.yPos == yPos)
        {
            mBuffActor.RemoveBuffCount(mBuffImp, 1);
            mBuffImp = actor.AddBuff(this, sceneObjData.relevanceID, null, 1);
            mBuffActor = actor;
        }
    }

    private void OnActorDeath(EventArgs _e)
    {
        // A dying holder loses the whole impact through RemoveBuff, not a single stack.
        if ((_e as EventArgs<Actor>).param1 == mBuffActor)
        {
            SetBuffEffect(false);
            mBuffActor.RemoveBuff(mBuffImp);
            mBuffImp = null;
            mBuffActor = null;
        }
    }

    private void OnActorResurgence(EventArgs _e)
    {
        // Skipped while someone holds the buff; otherwise a revived player standing here gets it
        // back.
        if (mBuffImp != null)
        {
            return;
        }
        EventArgs<Player> eventArgs = _e as EventArgs<Player>;
        if (eventArgs != null && eventArgs.param1.xPos == xPos && eventArgs.param1.yPos == yPos)
        {
            SetBuffEffect(true);
            mBuffImp = eventArgs.param1.AddBuff(this, sceneObjData.relevanceID, null, 1);
            mBuffActor = eventArgs.param1;
        }
    }

    private void SetBuffEffect(bool _show)
    {
        int xIndex, yIndex;
        Utils.CoordinationToTileXY(xPos, yPos, out xIndex, out yIndex);
        // Occupied tiles draw white and empty ones 0.2 per channel, on tile-map layer 2.
        Color color = _show ? Color.white : new Color(0.2f, 0.2f, 0.2f);
        PlayerStage.tileMapMng.tileMap.SetTileColor(xIndex, yIndex, 2, color);
    }
}
