/*
 * Renders one pooled actor into a temporary render texture through this object's own camera so
 * that UI can display it. CreateRenderTexture allocates the texture and binds it to the camera.
 * SetActorCanvas attaches and resets the actor, and AddWeapon and ShowEffect add extras on the
 * preview layer. OnDrag spins the actor. Recycle returns the actor to its pool and releases the
 * texture. LateUpdate re-renders each frame while the camera has a target texture.
 */
using UnityEngine;

public class Preview : MonoBehaviour
{
    public Camera previewCamera;
    public RenderTexture renderTexture;
    public Transform root;
    /// <summary>
    /// Actor currently shown. SetActorCanvas sets it and Recycle clears it. AddWeapon and
    /// ShowEffect use it directly, so SetActorCanvas has to come first.
    /// </summary>
    private ActorCanvas actorCanvas;

    /// <summary>
    /// 创建预览RenderTexture
    /// </summary>
    /// <param name="_width"></param>
    /// <param name="_height"></param>
    public void CreateRenderTexture(int _width = 512, int _height = 512)
    {
        // Without a camera nothing is allocated or bound, and renderTexture stays as it was.
        if(previewCamera != null)
        {
            // An existing texture is reused, so repeated calls keep whatever size was chosen
            // first.
            if (renderTexture == null)
            {
                // The texture size comes only from this device check: 512 square with a 16-bit
                // depth buffer on low devices, 1024 with 32 bits otherwise. The _width and _height
                // parameters only set the camera aspect.
                if (Utils.IsLowDevice())
                {
                    renderTexture = RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.Default);
                }
                else
                {
                    renderTexture = RenderTexture.GetTemporary(1024, 1024, 32, RenderTextureFormat.Default);
                }
                renderTexture.Create();
            }
            previewCamera.targetTexture = renderTexture;
            previewCamera.clearFlags = CameraClearFlags.Color;
            // The float cast avoids integer division: 400 by 300 gives 1.333 rather than 1.
            previewCamera.aspect = _width / (float)_height;
            //立即渲染一次
            previewCamera.Render();
        }
    }

    /// <summary>
    /// Rendering runs only while a target texture is bound, so after Recycle unbinds it this stops.
    /// </summary>
    private void LateUpdate()
    {
        if(previewCamera != null &&  previewCamera.targetTexture)
            previewCamera.Render();
    }
    /// <summary>
    /// 添加角色
    /// </summary>
    /// <param name="_actorCanvas"></param>
    public void SetActorCanvas(ActorCanvas _actorCanvas, float _scale)
    {
        // Both rotations are reset so the actor starts facing forward in its stand pose under
        // root. The layer is applied last so that the scaled hierarchy ends up on the preview
        // layer.
        actorCanvas = _actorCanvas;

        actorCanvas.fbxRoot.localRotation = Quaternion.identity;
        actorCanvas.actorFBX.localRotation = Quaternion.identity;
        actorCanvas.ForcePlay("stand");
        Utils.SetTransParent(actorCanvas.gameObject, root);
        actorCanvas.transform.localScale = Vector3.one  * _scale;
        actorCanvas.SetLayer(LayerManager.previewLayer);
    }

    /// <summary>
    /// 回收Preview
    /// </summary>
    public void Recycle()
    {
        if(actorCanvas != null)
        {
            // Puts a -22.5 degree x tilt back on fbxRoot before the actor returns to its pool,
            // undoing the identity set in SetActorCanvas.
            actorCanvas.fbxRoot.localRotation = Quaternion.Euler(-22.5f, 0, 0);
            actorCanvas.RemoveWeapon();
            PoolCtrl.Revert(actorCanvas);
            actorCanvas = null;
        }
        if (previewCamera != null)
        {
            // The camera is unbound before the temporary texture is released, so LateUpdate no
            // longer renders into it.
            previewCamera.targetTexture = null;
        }
        if(renderTexture != null)
        {
            RenderTexture.ReleaseTemporary(renderTexture);
            renderTexture = null;
        }
    }

    /// <summary>
    /// 为角色添加武器
    /// </summary>
    /// <param name="_equipInfo"></param>
    public void AddWeapon(EquipItemInfo _equipInfo)
    {
        // Null equipment clears both hands. A right-hand object is loaded only when
        // equipRSpriteName is set. The layer is reapplied in both branches so that newly attached
        // weapons join the preview layer.
        if(_equipInfo != null)
        {
            GameObject normalObj = GameObjectPool.Instance.GetObject("Weapon/" + _equipInfo.equipSpriteName);
            GameObject rightObj = null;
            if (!string.IsNullOrEmpty(_equipInfo.equipRSpriteName))
            {
                rightObj = GameObjectPool.Instance.GetObject("Weapon/" + _equipInfo.equipRSpriteName);
            }
            actorCanvas.AddWeapon(normalObj, rightObj);
            actorCanvas.SetLayer(LayerManager.previewLayer);
        }
        else
        {
            actorCanvas.AddWeapon(null, null);
            actorCanvas.SetLayer(LayerManager.previewLayer);
        }
    }

    /// <summary>
    /// Single-hand overload: a non-empty name loads "Weapon/&lt;name&gt;" into the main hand only,
    /// and null or empty clears both hands.
    /// </summary>
    public void AddWeapon(string _equipname)
    {
        if (!string.IsNullOrEmpty(_equipname))
        {
            GameObject normalObj = GameObjectPool.Instance.GetObject("Weapon/" + _equipname);
            actorCanvas.AddWeapon(normalObj, null);
            actorCanvas.SetLayer(LayerManager.previewLayer);
        }
        else
        {
            actorCanvas.AddWeapon(null, null);
            actorCanvas.SetLayer(LayerManager.previewLayer);
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (actorCanvas == null)
            return;
        // A horizontal drag turns the actor about y. Dragging 10 units right lowers the yaw by 10,
        // for example from 90 to 80.
        Vector3 euler = actorCanvas.transform.localRotation.eulerAngles;
        euler.y -= delta.x;
        actorCanvas.transform.localRotation = Quaternion.Euler(euler);
    }

    /// <summary>
    /// 显示一个特效
    /// </summary>
    /// <param name="_path"></param>
    public void ShowEffect(string _path)
    {
        // The particle is parented to fbxRoot so it moves with the actor. A null result from the
        // pool is ignored.
        ParticleCtrl particle = ParticlePool.Instance.GetObject(_path);
        if(particle != null)
        {
            Utils.SetLayer(particle.gameObject, LayerManager.previewLayer);
            Utils.SetTransParent(particle.gameObject, actorCanvas.fbxRoot);
            particle.TurnOn = true;
        }
    }
}
