/*
 * Base for scene objects built from tile-map sprites. Under, Background and Surface objects are
 * cells of the tk2d tile map, while Obscured objects get their own canvas in world space.
 * SetCanvas places either kind at once, CurveCanvas animates it in, and Explode removes it. isInit
 * turns true when placement ends, which on the animated paths is the animation's callback. OnInit
 * also lights an attached light once the player comes near.
 */
using UnityEngine;
using tk2dRuntime.TileMap;
using System;

public class TileAssembly : SceneObj
{
    /// <summary>
    /// Each instance gets its own curve ID, used by the obscured drop-in animation.
    /// </summary>
    protected long curveId = Curve.GenerInstanceID();

    public bool isInit = false;

    /// <summary>
    /// init method which should derived class override
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        SpriteCanvas spriteCanvas = base.canvas as SpriteCanvas;
        // Only sprites with a light attachment take part. An already lit one shows the light at
        // once; otherwise the player's moves are watched and the current position is checked
        // straight away.
        if (spriteCanvas != null && spriteCanvas.sprite.HasLight())
        {
            if (sceneObjDynamic.light)
            {
                spriteCanvas.sprite.SetAttachShow(AttachType.Light, 1);
            }
            else
            {
                PlayerStage.Instance.player.coordinateChange += PlayerCoordinateChange;
                PlayerCoordinateChange(PlayerStage.Instance.player, 0, 0);
            }
        }
    }

    public override void Destroy()
    {
        // This is also harmless for objects that never subscribed, since removing an absent
        // delegate does nothing.
        PlayerStage.Instance.player.coordinateChange -= PlayerCoordinateChange;
        base.Destroy();
    }

    /// <summary>
    /// 重置场景物件使用数据
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        // isInit returns to false, so only a new placement marks the object ready again.
        isInit = false;
    }

    public override void SetCanvas(tk2dTileMap tileMap)
    {
        // Layers other than these four get no canvas and never run OnInit.
        switch ((TileMapLayer)base.layer)
        {
            case TileMapLayer.Under:
                ImmediatelyGroundCanvas(tileMap);
                break;
            case TileMapLayer.Background:
                ImmediatelyGroundCanvas(tileMap);
                break;
            case TileMapLayer.Surface:
                ImmediatelyGroundCanvas(tileMap);
                break;
            case TileMapLayer.Obscured:
                ImmediatelyObscuredCanvas(tileMap);
                break;
        }
    }

    public override void CurveCanvas(tk2dTileMap tileMap, float delta, Action<SceneObj> _complete)
    {
        switch ((TileMapLayer)base.layer)
        {
            case TileMapLayer.Under:
                CurveGroundCanvas(tileMap, delta, _complete);
                break;
            case TileMapLayer.Background:
                CurveGroundCanvas(tileMap, delta, _complete);
                break;
            case TileMapLayer.Surface:
                CurveGroundCanvas(tileMap, delta, _complete);
                break;
            case TileMapLayer.Obscured:
                CurveObscuredCanvas(tileMap, delta, _complete);
                break;
        }
    }

    public override void Explode(float delta, Action<SceneObj> _complete)
    {
        TileMapManager tileMapMng = PlayerStage.tileMapMng;
        // Does nothing unless a tile manager exists and reports that it removed this object from
        // its data. Unlisted layers stop there too.
        if (tileMapMng == null || !tileMapMng.RemoveSceneObjByData(this, false))
        {
            return;
        }

        switch ((TileMapLayer)base.layer)
        {
            default:
                return;
            case TileMapLayer.Under:
                UnderExplode(delta, _complete);
                return;
            case TileMapLayer.Background:
                GroundExplode(delta, _complete);
                return;
            case TileMapLayer.Surface:
                GroundExplode(delta, _complete);
                return;
            case TileMapLayer.Obscured:
                break;
        }
        ObscuredExplode(delta, _complete);
    }

    private void ImmediatelyGroundCanvas(tk2dTileMap tileMap)
    {
        int xIndex, yIndex;
        Utils.CoordinationToTileXY(xPos, yPos, out xIndex, out yIndex);

        tileMap.SetTile(xIndex, yIndex, layer, -1);
        tileMap.SetTile(xIndex, yIndex, layer, spriteId);

        // OnInit runs only once the cell holds its sprite.
        this.OnInit();
        this.isInit = true;
    }

    /// <summary>
    /// Writes the cell and rebuilds the map, then schedules the landing sound after delta and runs
    /// OnInit at once. It then animates the cell with TileSwiftly, and isInit and _complete wait
    /// for that animation to finish.
    /// </summary>
    private void CurveGroundCanvas(tk2dTileMap tileMap, float delta, Action<SceneObj> _complete)
    {
        TileMapManager tileMapMng = PlayerStage.tileMapMng;

        int xIndex, yIndex;
        Utils.CoordinationToTileXY(xPos, yPos, out xIndex, out yIndex);

        tileMapMng.tileMap.SetTile(xIndex, yIndex, layer, spriteId);
        tileMapMng.BuildMapTileMap();
        TimerManager.StartTimer(delta, TimeMode.Once, delegate ()
        {
            this.PlayerObscuredSound();
        });

        this.OnInit();
        tileMapMng.tileMap.TileSwiftly(xIndex, yIndex, layer, -15f, 0f, 0.3f, delta, false, delegate
        {
            this.isInit = true;
            if (_complete != null)
            {
                _complete.Invoke(this);
            }
        });
    }

    /// <summary>
    /// After delta, plays the crash sound and clears the cell. It then rebuilds the map and, if a
    /// tile manager still exists, destroys the object through it. Finally it shows the explode
    /// effect and reports completion.
    /// </summary>
    private void GroundExplode(float delta, Action<SceneObj> _complete)
    {
        TimerManager.StartTimer(delta, TimeMode.Once, delegate ()
        {
            AudioSourceManager.Instance.PlaySound("wallcrash13", false);

            TileMapManager tileMapMng = PlayerStage.tileMapMng;
            if (tileMapMng != null)
            {
                int xIndex, yIndex;
                Utils.CoordinationToTileXY(xPos, yPos, out xIndex, out yIndex);
                tileMapMng.tileMap.SetTile(xIndex, yIndex, layer, -1);
                tileMapMng.BuildMapTileMap();
                tileMapMng.DestroySceneObj(this);
            }
            this.ShowExplodeEffect();

            if (_complete != null)
            {
                _complete.Invoke(this);
            }
        });
    }

    private void ImmediatelyObscuredCanvas(tk2dTileMap tileMap)
    {
        // The canvas gets its obstacle layer, render layer and world position before OnInit runs.
        base.canvas = base.GetCanvas(tileMap);

        base.canvas.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight1);
        base.canvas.transform.position = base.position;
        base.canvas.gameObject.layer = LayerManager.obstacleLayer;

        this.OnInit();
        this.isInit = true;
    }

    private void CurveObscuredCanvas(tk2dTileMap tileMap, float delta, Action<SceneObj> _complete)
    {
        base.canvas = base.GetCanvas(tileMap);
        base.canvas.gameObject.layer = LayerManager.obstacleLayer;

        base.canvas.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight1);
        base.canvas.transform.position = base.position;

        TileMapManager tileMapMng = PlayerStage.tileMapMng;

        // position keeps the resting point. The canvas starts 15 units higher and fully
        // transparent, and the Curver5 curve brings it down over 0.5 with delta as its last
        // argument, each step setting full opacity.
        Vector3 position = base.canvas.transform.position;
        Vector3 position2 = base.canvas.transform.position;
        position2.y += 15f;
        base.canvas.transform.position = position2;
        base.canvas.Alpha(0f);

        // Mobs and slaves face their configured direction and play stand before dropping.
        this.ResetActorDir();

        TimerManager.StartTimer(delta, TimeMode.Once, delegate ()
        {
            this.PlayerObscuredSound();
        });

        this.OnInit();
        curveCtrl.StartCurve(curveId, "Curver5", position2, position, 0.5f, delegate (Vector3 v)
        {
            base.canvas.Alpha(1f);
            base.canvas.transform.position = v;
        }, delegate
        {
            // On landing, a dropout effect plays at the resting point, then isInit is set and
            // _complete called.
            ParticleCtrl particle = ParticlePool.Instance.GetObject("Prefabs/Effect/DropoutEffect");
            particle.TurnOn = true;
            particle.trans.position = base.position;
            particle.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight3);
            this.isInit = true;
            if (_complete != null)
            {
                _complete.Invoke(this);
            }
        }, delta);
    }

    private void ResetActorDir()
    {
        switch (sceneObjType)
        {
            case SceneObjType.Mob:
            case SceneObjType.Slave:
                if (sceneObjData != null)
                    moveDir = sceneObjData.direction;
                PlayAnimSprite(moveDir, "stand");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Without a tile manager, the object destroys itself instead of being destroyed through the
    /// manager.
    /// </summary>
    private void ObscuredExplode(float delta, Action<SceneObj> _complete)
    {
        TimerManager.StartTimer(delta, TimeMode.Once, delegate ()
        {
            AudioSourceManager.Instance.PlaySound("wallcrash13", false);
            ShowExplodeEffect();

            TileMapManager tileMapMng = PlayerStage.tileMapMng;
            if (tileMapMng != null)
            {
                tileMapMng.DestroySceneObj(this);
            }
            else
            {
                Destroy();
            }

            if (_complete != null)
            {
                _complete.Invoke(this);
            }
        });
    }

    /// <summary>
    /// Picks the landing sound by object type; unlisted types stay silent. Wall, pillar, NPC,
    /// electricity and obscured sounds go through PlaySoundWithSpace, the rest through
    /// AudioSourceManager.
    /// </summary>
    private void PlayerObscuredSound()
    {
        switch (sceneObjType)
        {
            case SceneObjType.Wall:
                GameUtils.PlaySoundWithSpace("wallcrash");
                break;

            case SceneObjType.Pillar:
                GameUtils.PlaySoundWithSpace("pillarfall");
                break;
            case SceneObjType.NPC:
            case SceneObjType.Electricity:
                GameUtils.PlaySoundWithSpace("pillarfall3");
                break;

            case SceneObjType.Obscured:
                GameUtils.PlaySoundWithSpace("pillarfall2");
                break;

            case SceneObjType.Door:
                AudioSourceManager.Instance.PlaySound("wallcrash9", false);
                break;
            case SceneObjType.Floor:
                AudioSourceManager.Instance.PlaySound("flooring", false);
                break;
            case SceneObjType.TileTrigger:
                AudioSourceManager.Instance.PlaySound("wallcrash8", false);
                break;
            case SceneObjType.Breaker:
                AudioSourceManager.Instance.PlaySound("objectfall", false);
                break;
        }
    }

    private void ImmediatelyUnderCanvas(tk2dTileMap tileMap)
    {
    }

    private void CurveUnderCanvas(tk2dTileMap tileMap, float delta, Action<SceneObj> _complete)
    {
    }

    /// <summary>
    /// Under cells sink with TileSwiftly first. The cell is cleared, the map rebuilt and the object
    /// destroyed only when that finishes, and completion is reported last.
    /// </summary>
    public void UnderExplode(float delta, Action<SceneObj> _complete)
    {
        TileMapManager tileMapMng = PlayerStage.tileMapMng;
        int xIndex, yIndex;
        Utils.CoordinationToTileXY(xPos, yPos, out xIndex, out yIndex);

        tileMapMng.tileMap.TileSwiftly(xIndex, yIndex, layer, 0f, -20f, 1f, delta, true, delegate
        {
            tileMapMng.tileMap.SetTile(xIndex, yIndex, layer, -1);
            tileMapMng.BuildMapTileMap();
            tileMapMng.DestroySceneObj(this);
            if (_complete != null)
            {
                _complete.Invoke(this);
            }
        });
    }

    /// <summary>
    /// Looks up the behaviour's replacement in the sprite definition of this object's raw tile, or
    /// of lastSprite when given, so replacements can be followed one step at a time.
    /// </summary>
    public ReplaceSprite GetReplaceSprite(TileBehaviorType tilebehaviorType, ReplaceSprite lastSprite = null)
    {
        if (lastSprite == null)
        {
            int tileFromRawTile = BuilderUtil.GetTileFromRawTile(spriteId);
            return PlayerStage.tileMapMng.tileMap.SpriteCollectionInst.spriteDefinitions[tileFromRawTile].GetReplaceSprite(tilebehaviorType);
        }
        int tileFromRawTile2 = BuilderUtil.GetTileFromRawTile(lastSprite.spriteId);
        return PlayerStage.tileMapMng.tileMap.SpriteCollectionInst.spriteDefinitions[tileFromRawTile2].GetReplaceSprite(tilebehaviorType);
    }

    private void PlayerCoordinateChange(SceneObj _sceneObj, int _lastX, int _lastY)
    {
        int deltaX = _sceneObj.xPos - xPos;
        int deltaY = _sceneObj.yPos - yPos;
        // Lights when the squared distance is at most 16: offsets 3 and 2 give 13 and light it,
        // while 4 and 1 give 17 and don't. The handler detaches first so it fires once. Setting
        // sceneObjDynamic.light makes a later OnInit light it directly.
        if (deltaX * deltaX + deltaY * deltaY <= 16 && canvas != null)
        {
            PlayerStage.Instance.player.coordinateChange -= PlayerCoordinateChange;
            sceneObjDynamic.light = true;
            SpriteCanvas spriteCanvas = GetCanvas<SpriteCanvas>();
            if (spriteCanvas != null)
            {
                spriteCanvas.sprite.SetAttachShow(AttachType.Light, 1);
            }
            AudioSourceManager.Instance.PlaySound("fireopen", false);
        }
    }
}
