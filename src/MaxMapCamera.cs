/*
 * Shows the whole tile map through an orthographic camera that renders into a pooled
 * RenderTexture, with zoom, drag panning and coasting momentum. Awake works out the map's world
 * bounds and switches the script off. OpenMaxMap switches it on, builds the texture, places and
 * sizes the view, and hands the texture to the caller. Big zooms relative to the widest view that
 * fits, while Update, OnDrag and OnPress move the camera. ResetView is the shared step after any
 * move or zoom: it caps the view height and clamps the position so the view stays inside the
 * bounds.
 */
using UnityEngine;
using DraviLix;
public class MaxMapCamera : MonoBehaviour
{
    public static MaxMapCamera Instance;
    public tk2dTileMap tileMap;
    public float momentumAmount = 35;//速度
    public float size = 45;//绘制视图宽度
    /// <summary>
    /// Strength handed to NGUIMath.SpringDampen when drag momentum is decayed.
    /// </summary>
    public float f = 9;

    /// <summary>
    /// World rectangle covered by the map, from the origin to the far tile corner; ResetView and
    /// GetMaxSize read it.
    /// </summary>
    private Bounds bound;
    private Vector3 mMomentum = Vector3.zero;
    private UnityEngine.Camera mCam;
    private RenderTexture renderTexture;
    private bool mPressed = false;
    private bool mDragStarted = false;

    void Awake()
    {
        Instance = this;
        mCam = gameObject.GetComponent<UnityEngine.Camera>();

        Vector3 min = Vector3.zero;
        // The far corner is the full tile extent less half a tile in x and a whole tile in y. With
        // 1x1 tiles on a 10x8 map, max is (9.5, 7), so bound is centred at (4.75, 3.5) with size
        // (9.5, 7).
        Vector3 max = new Vector3(min.x + tileMap.data.tileSize.x * tileMap.width - tileMap.data.tileSize.x / 2f, min.y + tileMap.data.tileSize.y * tileMap.height - tileMap.data.tileSize.y, 0);
        bound = new Bounds((max + min) / 2, max - min);

        // Keeps Update and LateUpdate from running until OpenMaxMap enables the script.
        enabled = false;
    }

    /// <summary> 打开最大地图 </summary>
    public static RenderTexture OpenMaxMap(int _width, int _heith, Vector3 _position)
    {
        Instance.enabled = true;
        Instance.renderTexture = Instance.CreateRenderTexture(_width, _heith);
        Instance.transform.position = new Vector3(_position.x, _position.y, Instance.transform.position.z);
        // Runs after CreateRenderTexture has set the camera aspect, because GetMaxSize reads it;
        // the map therefore opens at the largest view that fits.
        Instance.size = Instance.GetMaxSize();
        Instance.ResetView();
        return Instance.renderTexture;
    }

    /// <summary> 放大 </summary>
    public static void Big(float _multiple, Vector3 _position)
    {
        float curSize = Instance.GetMaxSize();
        Instance.transform.position = new Vector3(_position.x, _position.y, Instance.transform.position.z);
        // Zoom is relative to the fully zoomed-out height, not the current one: with a max height
        // of 4.75, _multiple 2 gives 2.375 whatever the previous zoom was.
        Instance.size = curSize / _multiple;
        Instance.ResetView();
    }

    /// <summary> 关闭RenderTexture </summary>
    public static void CloseRenderTexture()
    {
        if (Instance != null)
        {
            // Only the script is disabled, so LateUpdate stops rendering; the texture stays
            // assigned and is reused by the next OpenMaxMap if the size matches.
            Instance.enabled = false;
        }
    }

    void LateUpdate()
    {
        //每一针将地图照相机的图像绘制到渲染纹理上
        if (mCam && mCam.targetTexture)
        {
            mCam.Render();
        }
    }

    void Update()
    {
        float delta = RealTime.deltaTime;

        // Coasting only applies after release; while pressed, OnDrag moves the camera directly.
        if (!mPressed && mMomentum.magnitude > 0.01f)
        {
            transform.position += NGUIMath.SpringDampen(ref mMomentum, f, delta);
        }

        NGUIMath.SpringDampen(ref mMomentum, f, delta);

        // Any position change from drag, momentum or the static calls is pulled back inside the
        // bounds here.
        if (transform.hasChanged)
        {
            transform.hasChanged = false;
            ResetView();
        }
    }

    private RenderTexture CreateRenderTexture(int _width, int _height)
    {
        if (GetComponent<UnityEngine.Camera>() != null)
        {
            // Reuses the pooled texture when the size matches; a new size returns the old one to
            // the pool before taking another with a 32-bit depth buffer.
            if (renderTexture == null)
            {
                renderTexture = RenderTexture.GetTemporary(_width, _height, 32);
            }
            else if (renderTexture.width != _width || renderTexture.height != _height)
            {
                RenderTexture.ReleaseTemporary(renderTexture);
                renderTexture = RenderTexture.GetTemporary(_width, _height, 32);
            }
            GetComponent<UnityEngine.Camera>().targetTexture = renderTexture;
            GetComponent<UnityEngine.Camera>().clearFlags = CameraClearFlags.Color;
            // Aspect follows the texture, e.g. 800x400 gives 2, which later decides whether map
            // width or map height limits the view.
            GetComponent<UnityEngine.Camera>().aspect = (float)_width / _height;
            GetComponent<UnityEngine.Camera>().Render();
            return renderTexture;
        }
        return null;
    }   

    /// <summary> 重置视图 </summary>
    private void ResetView()
    {
        float maxSize;

        // Landscape views are limited by map width, so the height is width divided by aspect;
        // portrait views use the map height.
        if (mCam.aspect >= 1f)
        {
            maxSize = bound.size.x / mCam.aspect;
        }
        else
        {
            maxSize = bound.size.y;
        }

        // With bound (9.5, 7) and aspect 2, maxSize is 4.75, so any larger size gives
        // orthographicSize 2.375.
        float newHight = Mathf.Min(maxSize, size);
        mCam.orthographicSize = newHight / 2;
        // Shrinks the bounds by the view's half-extents to get the legal centres; in that example
        // x is pinned to 4.75 and y ranges from 2.375 to 4.625.
        Vector3 min = bound.min + new Vector3(mCam.orthographicSize * mCam.aspect, mCam.orthographicSize);
        Vector3 max = bound.max - new Vector3(mCam.orthographicSize * mCam.aspect, mCam.orthographicSize);

        Vector3 pos = new Vector3();
        pos.z = transform.position.z;
        pos.x = Mathf.Clamp(transform.position.x, min.x, max.x);
        pos.y = Mathf.Clamp(transform.position.y, min.y, max.y);
        transform.position = pos;
    }

    /// <summary> 处理按下和弹出事件 </summary>
    public void OnPress(bool isPressed)
    {
        mPressed = isPressed;

        if (isPressed)
        {
            // Pressing stops any coasting so the map holds under the pointer.
            mMomentum = Vector3.zero;
        }
        else
        {
            mDragStarted = false;
        }
    }
    /// <summary> 处理拖动事件 </summary>
    public void OnDrag(Vector2 delta)
    {
        float h = UIManager.width / Screen.width;
        float w = UIManager.height / Screen.height;
        Vector3 tempV = new Vector3(delta.x / h, delta.y / w);

        Vector3 worldPos = mCam.ScreenToWorldPoint(Input.mousePosition);
        // World offset from the pointer to the point one delta behind it, so the camera moves
        // against the drag and the map follows the pointer.
        Vector3 offsetPos = (mCam.ScreenToWorldPoint(Input.mousePosition - tempV) - worldPos);

        transform.position += offsetPos;
        // Blends momentum 67% of the way toward adding the offset scaled by 0.01 * momentumAmount,
        // which is 0.35 at the default 35.
        mMomentum = Vector2.Lerp(mMomentum, mMomentum + offsetPos * (0.01f * momentumAmount), 0.67f);
    }

    /// <summary>
    /// Same height cap as ResetView, used as the zoomed-out reference by OpenMaxMap and Big.
    /// </summary>
    private float GetMaxSize()
    {
        float areawidth;
        if (mCam.aspect >= 1f)
        {
            areawidth = bound.size.x / mCam.aspect;
        }
        else
        {
            areawidth = bound.size.y;
        }
        return areawidth;
    }
}
