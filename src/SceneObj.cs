/*
 * Holds the runtime state of one object on the tile map: its sprite, layer, grid coordinates,
 * facing, canvas and the grid cells it blocks. SetTileData loads the state from tile data, and
 * GetCanvas picks and pools a matching renderer. Setting position converts world space to tile
 * coordinates. Only when the tile changes does it notify the canvas, the subclass hooks, the
 * coordinateChange listeners and the tile map manager. Assigning spriteDef rebuilds occupyList.
 * ResetData and Destroy prepare the object for reuse or disposal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime.TileMap;

public class SceneObj
{
    public CanvasRender canvas;
    /// <summary>
    /// Receives the object and its previous tile x and y after each tile change caused by the
    /// position setter.
    /// </summary>
    public Action<SceneObj, int, int> coordinateChange;
    protected CanvasRender indicator;
    public bool walkable;
    /// <summary>
    /// Holds the grid offsets this object blocks, relative to its own tile; UpdateOccupyList
    /// rebuilds it.
    /// </summary>
    public List<XyNode> occupyList;
    protected tk2dSpriteDefinition mSpriteDef;
    private EventListener eventListener;

    //是否可走
    public bool canWalk
    {
        get
        {
            return spriteDef != null && spriteDef.canWalkable;
        }
    }

    protected tk2dSpriteDefinition spriteDef
    {
        get
        {
            return mSpriteDef;
        }
        set
        {
            // Only a new definition rebuilds the occupancy list, so assigning the same definition
            // again costs nothing.
            if (mSpriteDef != value)
            {
                mSpriteDef = value;
                UpdateOccupyList();
            }
        }
    }

    public void UpdateOccupyList()
    {
        // Only objects on layers 1 and 3 keep blocked cells; on other layers an existing list is
        // left untouched.
        if (layer == 1 || layer == 3)
        {
            if (occupyList != null)
            {
                occupyList.Clear();
            }
            // A walkable sprite ends with an empty list. Blocked offsets are read from the
            // replacement definition when there is one.
            if (mSpriteDef != null && mSpriteDef.canWalkable == false)
            {
                bool isFlipX = BuilderUtil.IsRawTileFlagSet(spriteId, tk2dTileFlags.FlipX);
                tk2dSpriteDefinition replaceSpriteDef = GetReplaceSpriteDef(mSpriteDef);
                if (replaceSpriteDef.dontcanwalkable.Count > 0)
                {
                    if (occupyList == null)
                    {
                        occupyList = new List<XyNode>();
                    }
                    for (int j = 0; j < replaceSpriteDef.dontcanwalkable.Count; ++j)
                    {
                        int x = DraviLix.GridMap.GetX(replaceSpriteDef.dontcanwalkable[j]);
                        int y = DraviLix.GridMap.GetY(replaceSpriteDef.dontcanwalkable[j]);
                        if (isFlipX)
                        {
                            // The three assignments swap x and y, and the two negations then
                            // mirror both, so (2, 1) becomes (-1, -2).
                            x = y + x;
                            y = x - y;
                            x = x - y;
                            x = -x;
                            y = -y;
                        }
                        occupyList.Add(new XyNode(x, y));
                    }
                }
            }
        }
    }

    protected int mxPos;
    public int xPos
    {
        get
        {
            return mxPos;
        }
    }
    protected int myPos;
    public int yPos
    {
        get
        {
            return myPos;
        }
    }
    public int spriteId
    {
        get;
        private set;
    }
    public SenenObjData sceneObjData
    {
        get;
        private set;
    }
    public SenenObjDynamic sceneObjDynamic
    {
        get;
        private set;
    }
    public int sceneObjID;

    protected SceneObjType mSceneObjType;
    public SceneObjType sceneObjType
    {
        get
        {
            return mSceneObjType;
        }
    }
    protected int mLayer;
    public virtual int layer
    {
        get
        {
            return mLayer;
        }
        set
        {
            if (mLayer != value)
            {
                mLayer = value;
            }
        }
    }
    protected MoveDirection mMoveDir;
    public MoveDirection moveDir
    {
        get
        {
            return mMoveDir;
        }
        set
        {
            mMoveDir = value;
            // Facing is also written into sceneObjDynamic, which SetTileData creates, so the saved
            // direction follows every change.
            sceneObjDynamic.direction = (int)value;
        }
    }

    protected Vector3 mPositon;
    public virtual Vector3 position
    {
        get
        {
            return mPositon;
        }
        set
        {
            if (mPositon != value)
            {
                mPositon = value;
                int x, y;
                PlayerStage.Instance.GetTileCoordinate(mPositon, out x, out y);
                // Everything below runs only when the object moves into another tile, not on every
                // small move within the same tile.
                if (mxPos != x || myPos != y)
                {
                    int lastX = mxPos;
                    int lastY = myPos;
                    mxPos = x;
                    myPos = y;
                    // The id is recomputed from layer and the new tile, so it always matches the
                    // current coordinates.
                    sceneObjID = DraviLix.GridMap.GetPoint(layer, mxPos, myPos);
                    if (canvas != null)
                    {
                        canvas.SetObstacleLayer(mxPos, myPos);
                    }
                    OnPositionChange();
                    if (coordinateChange != null)
                    {
                        coordinateChange(this, lastX, lastY);
                    }
                    // The order is: canvas sorting, then the OnPositionChange hook, then listeners
                    // with the old tile, then TileChange, and last the manager's record from old
                    // to new tile.
                    TileChange(mxPos, myPos, lastX, lastY);

                    if (PlayerStage.tileMapMng != null)
                    {
                        PlayerStage.tileMapMng.UpdateRealSceneObj(this, lastX, lastY, mxPos, myPos);
                    }
                }
            }
        }
    }
    protected virtual void OnPositionChange()
    {
        
    }

    public Transform trans
    {
        get
        {
            if (canvas != null)
            {
                return canvas.transform;
            }
            return null;
        }
    }

    protected virtual void OnInit()
    {

    }

    public virtual void ResetData()
    {
        canvas = null;
        spriteDef = null;
        moveDir = MoveDirection.Forward;
        coordinateChange = null;
        // The pool calls this before storing the object, so a reused object starts with no canvas,
        // no sprite, forward facing, no listeners and no running curves.
        curveCtrl.StopAll();
    }

    public virtual void OnDrawGizmos()
    {

    }

	public virtual void Destroy()
	{
        curveCtrl.StopAll();
        // The canvas goes back to its pool and the reference is cleared, so later calls such as
        // trans return null.
        PoolCtrl.Revert(canvas);
        canvas = null;
        HideGunsight();
        if (eventListener != null)
        {
        	eventListener.UnRegisterAll();
        }
	}

    public virtual void SetPostion(int _xPox, int _yPos)
    {
        // Going through the position setter fires all tile change updates before the canvas is
        // moved to the new world position; canvas must already be assigned.
        position = PlayerStage.Instance.CoordinateToPostion(_xPox, _yPos);
        canvas.transform.position = position;
    }

    public virtual void SetCanvas(tk2dTileMap tileMap)
    {
        
    }
    public virtual void CurveCanvas(tk2dTileMap tileMap, float delta, Action<SceneObj> _complete = null)
    {
        
    }

    public virtual void Explode(float delta, System.Action<SceneObj> _complete = null)
    {
        TileMapManager mNewTileMap = PlayerStage.tileMapMng;
        if (mNewTileMap != null)
        {
            // The base version only unregisters the object, with true as the second argument;
            // Ground overrides it with a delayed removal that passes false.
            mNewTileMap.RemoveSceneObjByData(this, true);
        }
    }

    public virtual void TileChange(int xPos, int yPos, int lastXPos, int lastYPos)
    {

    }

    public void SetTileData(TileData _tileData, tk2dSpriteCollectionData _collectionData)
    {
        spriteId = _tileData.spriteId;
        sceneObjData = _tileData.sceneObjData;
        // Runtime state is copied into a new SenenObjDynamic, so later changes to facing are
        // stored there rather than in _tileData.dynamicData.
        sceneObjDynamic = new SenenObjDynamic(_tileData.dynamicData);
        // The backing fields are set directly, so loading does not fire coordinateChange,
        // TileChange or the manager update.
        mxPos = _tileData.x;
        myPos = _tileData.y;
        mLayer = _tileData.layer;
        mSceneObjType = _tileData.GetSceneObjType(_collectionData);
        mPositon = PlayerStage.Instance.CoordinateToPostion(mxPos, myPos);
        sceneObjID = DraviLix.GridMap.GetPoint(layer, xPos, yPos);
        // spriteDef is assigned last because its setter runs UpdateOccupyList, which reads layer
        // and spriteId. The low 24 bits of spriteId index the collection.
        spriteDef = _collectionData.spriteDefinitions[spriteId & 0x00FFFFFF];
    }

    public virtual CanvasRender GetCanvas(tk2dTileMap _tileMap)
    {
        tk2dSpriteDefinition tmpDefinition = _tileMap.SpriteCollectionInst.spriteDefinitions[spriteId & 0x00FFFFFF];
        // The mask keeps only the top 8 bits of spriteId: 0x01000005 gives index 5 and head tag
        // 0x01000000.
        int mHeadTag = spriteId & -16777216;
		spriteDef = tmpDefinition;
        // There are three kinds of canvas. An FBX guid gives a pooled ActorCanvas, an animation
        // library gives a SpriteAnimCanvas, and anything else gives a static SpriteCanvas.
        if (string.IsNullOrEmpty(tmpDefinition.fbxGUIID))
        {
            if (tmpDefinition.animation == null)
            {
                // The replacement id and collection are used only when the definition names them;
                // otherwise the own sprite id is used, and the collection defaults to "newsence".
                int replaceSpriteId = tmpDefinition.replaceSpriteCollection == null ? spriteId : tmpDefinition.replaceSpriteId;
                string replaceSpriteCollectionName = string.IsNullOrEmpty(tmpDefinition.replaceSpriteCollectionName) ? "newsence" : tmpDefinition.replaceSpriteCollectionName;
                SpriteCanvas tmpCombineMeshObj = SpriteCanvasPool.Instance.GetSpriteCanvas(replaceSpriteCollectionName, replaceSpriteId);
                tmpCombineMeshObj.name = mSceneObjType.ToString();
                tmpCombineMeshObj.headtag = mHeadTag;
                tmpCombineMeshObj.sceneObj = this;
                Utils.SetTransParent(tmpCombineMeshObj.gameObject, _tileMap.transform);
                return tmpCombineMeshObj;
            }
            else
            {
                SpriteAnimCanvas tmpAnimalCanvas = SpriteAnimCanvasPool.Instance.GetSpriteAnimCanvas();
                tmpAnimalCanvas.name = mSceneObjType.ToString();
                tmpAnimalCanvas.playAutomatically = false;
                tmpAnimalCanvas.Library = tmpDefinition.animation;
                tmpAnimalCanvas.DefaultClipId = tmpDefinition.clipId;
                // The clip is shown stopped at frame 0, since automatic play has just been turned
                // off.
                tmpAnimalCanvas.PlayToFrame(0);
                tmpAnimalCanvas.sceneObj = this;
                tmpAnimalCanvas.headtag = mHeadTag;
                Utils.SetTransParent(tmpAnimalCanvas.gameObject, _tileMap.transform);
                return tmpAnimalCanvas;
            }
        }
        else
        {
			ActorCanvas mFBXCam = ActorCanvasPool.Instance.GetObject(tmpDefinition.fbxGUIID);
            Utils.SetTransParent(mFBXCam.gameObject, _tileMap.transform);
            mFBXCam.sceneObj = this;
            mFBXCam.SetLayer(0);
            return mFBXCam;
        }
    }

    protected tk2dSpriteDefinition GetReplaceSpriteDef(tk2dSpriteDefinition _spriteDef)
    {
        if (_spriteDef.replaceSpriteCollection != null)
        {
            return _spriteDef.replaceSpriteCollection.GetSpriteDefinitionById(_spriteDef.replaceSpriteId);
        }
        return _spriteDef;
    }

    protected T GetCanvas<T>() where T : CanvasRender
    {
        return canvas as T;
    }

    public void PlayAnimSprite(MoveDirection _direction, string _clipName)
    {
        moveDir = _direction;
        SpriteAnimCanvas tmpCanvas = GetCanvas<SpriteAnimCanvas>();
        if (tmpCanvas != null)
        {
            // The clip name is built by appending the numeric direction, so "walk" with a
            // direction of value 2 plays "walk2".
            string tmpClipName = _clipName + (int)_direction;
            tmpCanvas.Play(tmpClipName);
        }
    }

    public void PlayAnimSwelneZoFrame(MoveDirection _direction, string _clipName, int frame)
    {
        moveDir = _direction;
        SpriteAnimCanvas tmpCanvas = canvas as SpriteAnimCanvas;
        if (tmpCanvas != null)
        {
            string tmpClipName = _clipName + (int)_direction;
            tmpCanvas.PlayToFrame(tmpClipName, frame);
        }
    }

    public bool DestroyOneself()
    {
        // Returns false without a tile map manager; otherwise returns the manager's removal
        // result.
        return PlayerStage.tileMapMng != null && PlayerStage.tileMapMng.RemoveSceneObjByData(this, true);
    }

    public virtual void ShowGunsight()
    {
        ParticleCtrl mEffect = null;
        // Setup runs only when the indicator is newly taken from the pool; an indicator that
        // already exists is left where it is.
        if (indicator == null)
        {
            indicator = ParticlePool.Instance.GetObject("Prefabs/effect/miaozhunqi");
            mEffect = indicator as ParticleCtrl;
        }
        if (mEffect != null)
        {
            mEffect.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
            mEffect.duration = Mathf.Epsilon;
            mEffect.TurnOn = true;
            // The indicator is parented to the canvas and centred on it, so it follows the object;
            // canvas must not be null here.
            Utils.SetTransParent(mEffect.gameObject, canvas.transform);
            mEffect.transform.position = canvas.GetCenter();
        }
    }

    public virtual void HideGunsight()
    {
        //Revert firstly.
        PoolCtrl.Revert(indicator);
        // Clearing the reference lets the next ShowGunsight fetch and place a fresh indicator.
        indicator = null;
    }

    protected void RegisterEvent(GeneratorType _eventType, Action<EventArgs> _args)
    {
        // The listener is created on first registration, so objects that never register events
        // allocate none.
        if (eventListener == null)
        {
            eventListener = new EventListener();
            eventListener.RegisterEvent(_eventType, _args);
        }
        else
        {
            eventListener.RegisterEvent(_eventType, _args);
        }
    }

    protected CurveCtrl curveCtrl = new CurveCtrl();
    /// <summary>
    /// Each instance gets its own curve id, so the scale curves of different objects do not clash
    /// in curveCtrl.
    /// </summary>
    long mCurveID = Curve.GenerInstanceID();
    public void CurveScale()
    {
        if (canvas != null)
        {
            // Scales the canvas from 1 to 1.2 over 0.5 along the "Curver2" curve; ResetData and
            // Destroy stop it through StopAll.
            curveCtrl.StartCurve(mCurveID, "Curver2", Vector3.one, Vector3.one * 1.2f,
                0.5f, (s) => { canvas.transform.localScale = s; });
        }
    }

    //显示地板碎掉的效果
    protected void ShowExplodeEffect()
    {
        ParticleCtrl explode = ParticlePool.Instance.GetObject("Prefabs/Effect/TileBreak");
        explode.TurnOn = true;
        // The effect is placed at the world position and sorted by the tile coordinates, so it
        // stays valid after the canvas has been released.
        explode.trans.position = position;
        explode.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight1);
    }
}
