/*
 * Scene-wide controller that tracks which grid tiles the follow camera currently shows and raises
 * notifOrderChange when that range changes. SetCamera records the camera and computes the first
 * range. LateUpdate recomputes it when the camera's pixelsPerMeter or transform changes. The range
 * is stored as two packed grid points, which minX, maxY and the other properties unpack for
 * CanvasBase's order formula.
 */
using UnityEngine;

public class CanvasOrderCtrl : MonoBehaviour
{
    /// <summary>
    /// Static event raised after the view range changes; CanvasBase subscribes to it while enabled.
    /// </summary>
    public static System.Action notifOrderChange;

    /// <summary>
    /// Set in Awake, so the last instance to awake is the one returned.
    /// </summary>
    public static CanvasOrderCtrl instance;

    private FollowCamera followCamera;

    //计算的范围
    private int minPos = 0;
    private int maxPos = 0;
    //记录摄像机size
    private float cameraSize;

    public int minX
    {
        get
        {
            return DraviLix.GridMap.GetX(minPos);
        }
    }

    public int minY
    {
        get
        {
            return DraviLix.GridMap.GetY(minPos);
        }
    }
    public int maxX
    {
        get
        {
            return DraviLix.GridMap.GetX(maxPos);
        }
    }

    public int maxY
    {
        get
        {
            return DraviLix.GridMap.GetY(maxPos);
        }
    }

    public int centerX
    {
        get
        {
            return (minX + maxX) >> 1;
        }
    }

    public int centerY
    {
        get
        {
            return (minY + maxY) >> 1;
        }
    }

    /// <summary>
    /// Product of the range's width and height. Example: x from 10 to 20 and y from 5 to 9 give 10
    /// * 4 = 40.
    /// </summary>
    public int tileSize
    {
        get
        {
            int width = maxX - minX;
            int height = maxY - minY;
            return width * height;
        }
    }

    protected virtual void Awake()
    {
        instance = this;
    }

    public void SetCamera(FollowCamera _camera)
    {
        followCamera = _camera;
        int _minX, _minY, _maxX, _maxY;
        GetViewRange(out _minX, out _minY, out _maxX, out _maxY);
        minPos = DraviLix.GridMap.GetPoint(_minX, _minY);
        maxPos = DraviLix.GridMap.GetPoint(_maxX, _maxY);
        cameraSize = _camera.pixelsPerMeter;
    }

    public void LateUpdate()
    {
        if (followCamera != null)
        {
            if (followCamera.pixelsPerMeter != cameraSize || followCamera.trans.hasChanged)
            {
                // Resetting hasChanged here means a camera move triggers one recompute until the
                // transform changes again.
                followCamera.trans.hasChanged = false;
                cameraSize = followCamera.pixelsPerMeter;
                int _minX, _minY, _maxX, _maxY;
                GetViewRange(out _minX, out _minY, out _maxX, out _maxY);
                int min = DraviLix.GridMap.GetPoint(_minX, _minY);
                int max = DraviLix.GridMap.GetPoint(_maxX, _maxY);
                // Listeners are notified only when the tile range differs, not on every camera
                // move.
                if (min != minPos || max != maxPos)
                {
                    minPos = min;
                    maxPos = max;
                    if (notifOrderChange != null)
                    {
                        notifOrderChange();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Casts rays from the bottom-left and top-right screen corners onto the z = 0 plane and
    /// converts the hits to tiles. All four outputs stay 0 when there is no tile map manager.
    /// </summary>
    public void GetViewRange(out int _minX, out int _minY, out int _maxX, out int _maxY)
    {
        _minX = _minY = 0;
        _maxX = _maxY = 0;
        TileMapManager tileMapMng = PlayerStage.tileMapMng;
        if (tileMapMng != null)
        {
            Plane plane = new Plane(new Vector3(0, 0, 1), Vector3.zero);
            Ray ray = FollowCamera.Instance.followCamera.ScreenPointToRay(Vector3.zero);
            float rayLength = 0f;
            plane.Raycast(ray, out rayLength);
            int x, y;
            Utils.PointToTileXY(ray.origin + ray.direction * rayLength, out x, out y);
            // minX steps back one column on even rows and minY is lowered by four. Both are
            // clamped between 0 and the map's width or height.
            _minX = Mathf.Clamp(((y % 2 == 0) ? (x - 1) : x), 0, tileMapMng.tileMap.width);
            _minY = Mathf.Clamp(y - 4, 0, tileMapMng.tileMap.height);

            ray = FollowCamera.Instance.followCamera.ScreenPointToRay(new Vector2(Screen.width, Screen.height));
            plane.Raycast(ray, out rayLength);
            Utils.PointToTileXY(ray.origin + ray.direction * rayLength, out x, out y);
            // maxX steps forward one column on odd rows. Both maxima are clamped to the map size.
            _maxX = Mathf.Clamp(((y % 2 == 1) ? (x + 1) : x), 0, tileMapMng.tileMap.width);
            _maxY = Mathf.Clamp(y, 0, tileMapMng.tileMap.height);
        }
    }
}
