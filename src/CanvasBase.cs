/*
 * Base component that turns a layer, a weight and a grid position into a rendering order and
 * passes it to the virtual RenderOrder. The Low and High layers get fixed bands. The Obstacle
 * layer derives the order from the object's tile inside the camera view range kept by
 * CanvasOrderCtrl. While enabled, the component listens to CanvasOrderCtrl.notifOrderChange and,
 * once bound to a SceneObj, to that object's coordinateChange. It recomputes only when the tile or
 * the weight actually changes, and ResetData returns it to Low and unhooks the SceneObj.
 */
using UnityEngine;

public class CanvasBase : MonoBehaviour
{
    private CanvasLayer mLayer;
    private CanvasWeight mWeight;
    //位置
    private int mPos;

    public Transform trans;
    public SceneObj sceneObj;

    public int x
    {
        get
        {
            return DraviLix.GridMap.GetX(mPos);
        }
    }

    public int y
    {
        get
        {
            return DraviLix.GridMap.GetY(mPos);
        }
    }
    //添加下方两个属性作为接口供外部调用
    public int xPos
    {
        get
        {
            int _x = 0;//自身坐标的世界坐标
            int _y = 0;//同上，y坐标
            //通过这个方法转换为自身坐标
            Utils.TileXYToCoordinate(x, y, out _x, out _y);
            return _x;
        }
    }
    public int yPos
    {
        get
        {
            int _x = 0;//自身坐标的世界坐标
            int _y = 0;//同上，y坐标
            //通过这个方法转换为自身坐标
            Utils.TileXYToCoordinate(x, y, out _x, out _y);
            return _y;
        }
    }

    protected virtual void Awake()
    {
        trans = transform;
    }

    protected virtual void OnEnable()
    {
        CanvasOrderCtrl.notifOrderChange += OnNotifOrderChange;
    }

    protected virtual void OnDisable()
    {
        CanvasOrderCtrl.notifOrderChange -= OnNotifOrderChange;
        if (sceneObj != null)
        {
            sceneObj.coordinateChange -= OnSceneObjPosChange;
        }
    }

    public void SetLowLayer(CanvasWeight _weight)
    {
        mLayer = CanvasLayer.Low;
        mWeight = _weight;
        // Example: a weight whose integer value is 2 gives -32768 + 20 = -32748.
        RenderOrder(-32768 + (int)_weight * 10);
    }

    public void SetObstacleLayer(int _xPos, int _yPos, CanvasWeight _weight)
    {
        int xPos, yPos;
        Utils.CoordinationToTileXY(_xPos, _yPos, out xPos, out yPos);
        int pointValue = DraviLix.GridMap.GetPoint(xPos, yPos);
        mLayer = CanvasLayer.Obstacle;
        // Skips the recompute when neither the tile nor the weight changed, so repeated calls with
        // the same position do nothing.
        if (pointValue != mPos || mWeight != _weight)
        {
            mPos = pointValue;
            mWeight = _weight;
            OnNotifOrderChange();
        }
    }

    public void SetObstacleLayer(int _xPos, int _yPos)
    {
        SetObstacleLayer(_xPos, _yPos, mWeight);
    }

    public void SetObstacleLayer(SceneObj _obj, CanvasWeight _weight)
    {
        int xPos, yPos;
        Utils.CoordinationToTileXY(_obj.xPos, _obj.yPos, out xPos, out yPos);
        int pointValue = DraviLix.GridMap.GetPoint(xPos, yPos);
        mLayer = CanvasLayer.Obstacle;
        sceneObj = _obj;
        // OnDisable and ResetData remove this handler. OnSceneObjPosChange ignores events from any
        // object other than the current sceneObj.
        sceneObj.coordinateChange += OnSceneObjPosChange;
        if (pointValue != mPos || mWeight != _weight)
        {
            mPos = pointValue;
            mWeight = _weight;
            OnNotifOrderChange();
        }
    }

    public void SetHighLayer(CanvasWeight _weight)
    {
        mLayer = CanvasLayer.High;
        mWeight = _weight;
        RenderOrder(30000 + (int)_weight * 40);
    }

    private void OnNotifOrderChange()
    {
        // Only obstacle-layer objects whose tile lies inside the current view range get a new
        // order; outside it the previous order stays.
        if (mLayer == CanvasLayer.Obstacle && x >= CanvasOrderCtrl.instance.minX && x <= CanvasOrderCtrl.instance.maxX && y >= CanvasOrderCtrl.instance.minY && y <= CanvasOrderCtrl.instance.maxY)
        {
            // Row-major index within the view, using maxX - minX as the row width. Example: with
            // minX 10, maxX 20 and minY 5, tile (12, 7) gives 10 * 2 + 2 = 22, and a weight value
            // of 1 gives 30000 - 23 * 40 + 10 = 29090.
            int tile = (CanvasOrderCtrl.instance.maxX - CanvasOrderCtrl.instance.minX) * (y - CanvasOrderCtrl.instance.minY) + (x - CanvasOrderCtrl.instance.minX);
            // Each tile gets a 40-wide slot counting down from 30000, so tiles later in the index
            // draw lower, and the weight shifts the order within the slot.
            int order = 30000 - (tile + 1) * 40 + (int)mWeight * 10;
            RenderOrder(order);
        }
    }

    protected void ResetOrder()
    {
        // Re-applies the order for the current layer. CanvasRender calls this after its renderer
        // list changes.
        switch (mLayer)
        {
            case CanvasLayer.Low:
                RenderOrder(-32768 + (int)mWeight * 10);
                break;
            case CanvasLayer.Obstacle:
                int tile = (CanvasOrderCtrl.instance.maxX - CanvasOrderCtrl.instance.minX) * (y - CanvasOrderCtrl.instance.minY) + (x - CanvasOrderCtrl.instance.minX);
                int order = 30000 - (tile + 1) * 40 + (int)mWeight * 10;
                RenderOrder(order);
                break;
            case CanvasLayer.High:
                RenderOrder(30000 + (int)mWeight * 40);
                break;
        }
    }

    /// <summary>
    /// Empty here; CanvasRender overrides it to push the order onto its renderers.
    /// </summary>
    public virtual void RenderOrder(int _order)
    {

    }

    /// <summary>
    /// Recomputes when the bound object enters a different tile, keeping the current weight.
    /// </summary>
    private void OnSceneObjPosChange(SceneObj _obj, int _lastX, int _lastY)
    {
        if (sceneObj == _obj)
        {
            int _xPos, _yPos;
            Utils.CoordinationToTileXY(_obj.xPos, _obj.yPos, out _xPos, out _yPos);
            int pointValue = DraviLix.GridMap.GetPoint(_xPos, _yPos);
            if (pointValue != mPos)
            {
                mPos = pointValue;
                OnNotifOrderChange();
            }
        }
    }

    public virtual void ResetData()
    {
        mLayer = CanvasLayer.Low;
        mWeight = CanvasWeight.Weight1;
        mPos = 0;
        if (sceneObj != null)
        {
            sceneObj.coordinateChange -= OnSceneObjPosChange;
            sceneObj = null;
        }
    }
}
