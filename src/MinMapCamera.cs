/*
 * Follows a scene object with a camera that draws a square minimap texture by hand each frame.
 * Start creates the texture and GetRenderTexture hands it out, recreating it if Release has
 * returned it to the pool.
 */
using UnityEngine;
using DraviLix;

/// <summary>
/// 小地图相机
/// </summary>
public class MinMapCamera : MonoBehaviour
{
    public static MinMapCamera Instance;
    public tk2dTileMap tileMap;

    /// <summary> 用于跟随的物件 </summary>
    public SceneObj sceneObj;

    private RenderTexture renderTexture;
    private UnityEngine.Camera mCamera;

    void Awake()
    {
        Instance = this;
        mCamera = gameObject.GetComponent<UnityEngine.Camera>();
        // Disabled so it does not render on its own; LateUpdate calls Render explicitly while a
        // target texture is set.
        mCamera.enabled = false;
    }
    void Start()
    {
        renderTexture = CreateRenderTexture();
    }

    public void SetSize(float size)
    {
        mCamera.orthographicSize = size;
    }

    void Update()
    {
        if (sceneObj != null && mCamera != null)
        {
            Vector3 camerapos = mCamera.transform.position;
            // Only x and y follow the object; z is kept so the camera holds its distance.
            camerapos.x = sceneObj.position.x;
            camerapos.y = sceneObj.position.y;
            mCamera.transform.position = camerapos;
        }
    }

    private RenderTexture CreateRenderTexture()
    {
        if (mCamera != null)
        {
            if (renderTexture == null)
            {
                // 256x256 texture with a 32-bit depth buffer, matching the aspect of 1 set below.
                renderTexture = RenderTexture.GetTemporary(256, 256, 32);
            }
            mCamera.targetTexture = renderTexture;
            mCamera.clearFlags = CameraClearFlags.Color;
            mCamera.aspect = 1f;
            mCamera.Render();
            return renderTexture;
        }
        return null;
    }   

    public static RenderTexture GetRenderTexture()
    {
        if (Instance == null)
        {
            return null;
        }
        if (Instance.renderTexture != null)
        {
            return Instance.renderTexture;
        }
        // Lazily recreates the texture after Release has cleared the field.
        return Instance.renderTexture = Instance.CreateRenderTexture();
    }

    public static void Release()
    {
        if (Instance.renderTexture != null)
        {
            RenderTexture.ReleaseTemporary(Instance.renderTexture);
            Instance.renderTexture = null;
        }
    }

    //相机响应完成
    void LateUpdate()
    {
        //每一针将地图照相机的图像绘制到渲染纹理上
        if (mCamera && mCamera.targetTexture)
        {
            mCamera.Render();
        }
    }  
}
