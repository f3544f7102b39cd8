using System;
using UnityEngine;
/// <summary>
/// 跟随摄像机: the map camera. It keeps target in the middle of the view without showing past the map, moves to
/// another target, pans for the cut scene, zooms, and switches the gray and motion blur image effects on its camera.
/// </summary>
public class FollowCamera : MonoBehaviour
{
    public static FollowCamera Instance;

    public Transform target;
    [SerializeField] float mPixelsPerMeter = 40f;   //正常缩放
    public float zoomPixelsPerMeter = 60f;          //拉近时的缩放
    public float moveTime = 0.5f;                   //镜头移动时间
    public float cutSceneTime = 2f;                 //过场时间
    public Behaviour grayEffect;                    //灰屏特效
    public Behaviour motionBlurEffect;              //运动模糊特效

    [NonSerialized] public Camera followCamera;
    [NonSerialized] public Transform trans;

    Rect mRange;
    bool mHasRange;
    bool mMoving;       //镜头移动中, 不跟随
    float mDefPixelsPerMeter;

    /// <summary>
    /// Screen pixels per world unit; the orthographic size follows it.
    /// </summary>
    public float pixelsPerMeter
    {
        get { return mPixelsPerMeter; }
        set
        {
            mPixelsPerMeter = value;
            followCamera.orthographicSize = Screen.height * 0.5f / value;
        }
    }

    void Awake()
    {
        Instance = this;
        trans = transform;
        followCamera = GetComponent<Camera>();
        mDefPixelsPerMeter = mPixelsPerMeter;
        pixelsPerMeter = mPixelsPerMeter;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void LateUpdate()
    {
        if (target != null && !mMoving)
        {
            trans.position = GetCameraPos(target.position);
        }
    }

    /// <summary>
    /// 设置镜头移动范围: the map's world rect.
    /// </summary>
    public void SetCameraMoveRange(TileMapManager _tileMapMng)
    {
        mRange = _tileMapMng.mapRange;
        mHasRange = true;
    }

    /// <summary>
    /// 立即对准目标
    /// </summary>
    public void SetTargetPositon()
    {
        if (target != null)
        {
            trans.position = GetCameraPos(target.position);
        }
    }

    /// <summary>
    /// Where the view meets the z = 0 plane: the bottom left and top right screen corners.
    /// </summary>
    public void GetView(out Vector3 _downLeft, out Vector3 _topRight)
    {
        _downLeft = ScreenToGround(Vector3.zero);
        _topRight = ScreenToGround(new Vector3(Screen.width, Screen.height));
    }

    /// <summary>
    /// Moves over to _target and follows it from then on. False when the camera is already there; _complete
    /// then does not run.
    /// </summary>
    public bool FromToTarget(Transform _target, Action _complete)
    {
        target = _target;
        Vector3 from = trans.position;
        Vector3 to = GetCameraPos(_target.position);
        if ((to - from).sqrMagnitude < 0.0001f)
        {
            return false;
        }
        MoveCamera(from, to, moveTime, _complete);
        return true;
    }

    /// <summary>
    /// 过场: pans from the top of the map down to the target.
    /// </summary>
    public void CutScene(Action _complete)
    {
        Vector3 to = GetCameraPos(target.position);
        Vector3 from = GetCameraPos(new Vector3(target.position.x, mRange.yMax));
        trans.position = from;
        MoveCamera(from, to, cutSceneTime, _complete);
    }

    /// <summary>
    /// 镜头拉近
    /// </summary>
    public void CamerZoomIn(Action _complete)
    {
        Curve.StartCurve(gameObject, Ease.Type.Smooth, mPixelsPerMeter, zoomPixelsPerMeter, moveTime, (v) => { pixelsPerMeter = v; }, _complete);
    }

    /// <summary>
    /// 镜头拉远
    /// </summary>
    public void CamerZoomOut()
    {
        Curve.StartCurve(gameObject, Ease.Type.Smooth, mPixelsPerMeter, mDefPixelsPerMeter, moveTime, (v) => { pixelsPerMeter = v; }, null);
    }

    public void OpenGray(bool _open)
    {
        if (grayEffect != null)
        {
            grayEffect.enabled = _open;
        }
    }

    public void OpenMotionBlur(bool _open)
    {
        if (motionBlurEffect != null)
        {
            motionBlurEffect.enabled = _open;
        }
    }

    void MoveCamera(Vector3 _from, Vector3 _to, float _time, Action _complete)
    {
        mMoving = true;
        Curve.StartCurve(gameObject, Ease.Type.Smooth, _from, _to, _time, (p) => { trans.position = p; }, () =>
        {
            mMoving = false;
            if (_complete != null)
            {
                _complete();
            }
        });
    }

    /// <summary>
    /// Camera position that puts _point in the middle of the view, pushed back so the view stays on the map.
    /// </summary>
    Vector3 GetCameraPos(Vector3 _point)
    {
        Vector3 pos = trans.position;
        Vector3 downLeft, topRight;
        GetView(out downLeft, out topRight);
        downLeft -= pos;
        topRight -= pos;
        pos.x = _point.x - (downLeft.x + topRight.x) * 0.5f;
        pos.y = _point.y - (downLeft.y + topRight.y) * 0.5f;
        if (mHasRange)
        {
            pos.x = Mathf.Clamp(pos.x, mRange.xMin - downLeft.x, mRange.xMax - topRight.x);
            pos.y = Mathf.Clamp(pos.y, mRange.yMin - downLeft.y, mRange.yMax - topRight.y);
        }
        return pos;
    }

    Vector3 ScreenToGround(Vector3 _screen)
    {
        Plane plane = new Plane(new Vector3(0, 0, 1), Vector3.zero);
        Ray ray = followCamera.ScreenPointToRay(_screen);
        float length = 0f;
        plane.Raycast(ray, out length);
        return ray.origin + ray.direction * length;
    }
}
