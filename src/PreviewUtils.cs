/*
 * A static entry point that lazily creates one persistent host object and pools Preview instances
 * under it. PreviewActor takes a preview from the idle list or instantiates the Preview prefab,
 * places it at a free x offset, then fetches a pooled actor and binds the two. Recycle reverses
 * this and moves the preview back to the idle list. mCurPreview holds active previews and
 * mListPreviewPool holds idle ones.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 角色模型预览
/// </summary>
public class PreviewUtils : MonoBehaviour
{
    protected static PreviewUtils Instance;
    /// <summary>
    /// Creates the host on first use and keeps it across scene loads. Later calls do nothing while
    /// Instance is alive.
    /// </summary>
    protected static void CreatePreviewUtils()
    {
        if(Instance == null)
        {
            GameObject go = new GameObject("PreviewUtils");
            DontDestroyOnLoad(go);
            Instance = go.AddComponent<PreviewUtils>();
        }
    }

    protected Preview GetPreview()
    {
        // Previews are reused from the free list first. Each active one is offset 50 units on x by
        // a slot index no other active one holds so that cameras do not see each other's actors.
        if(mListPreviewPool.Count > 0)
        {
            Preview result = mListPreviewPool[0];
            result.gameObject.SetActive(true);
            mListPreviewPool.RemoveAt(0);
            result.transform.localPosition = new Vector3(GetFreeOffset(), 0, 0);
            mCurPreview.Add(result);
            return result;
        }

        GameObject go = Instantiate(Resources.Load<GameObject>("Preview/Preview"));
        Preview retPre = go.GetComponent<Preview>();
        Utils.SetTransParent(retPre.gameObject, Instance.transform);
        retPre.transform.localPosition = new Vector3(GetFreeOffset(), 0, 0);
        mCurPreview.Add(retPre);
        return retPre;
    }

    /// <summary>
    /// Returns the lowest multiple of 50 that no active preview sits at. With actives at 0 and 50
    /// it returns 100, and with actives at 0 and 100 it returns 50. It is called before the new
    /// preview joins mCurPreview, so that preview's old position never blocks a slot.
    /// </summary>
    private float GetFreeOffset()
    {
        int slot = 0;
        while (mCurPreview.Exists(p => Mathf.Approximately(p.transform.localPosition.x, slot * 50)))
        {
            slot++;
        }
        return slot * 50;
    }
    
    protected List<Preview> mListPreviewPool = new List<Preview>();
    protected List<Preview> mCurPreview = new List<Preview>();
    /// <summary>
    /// 预览
    /// </summary>
    /// <param name="name">资源名称</param>
    /// <param name="scale">缩放大小</param>
    public static Preview PreviewActor(string name, float scale = 1)
    {
        CreatePreviewUtils();
        Preview preview = Instance.GetPreview();
        ActorCanvas ac = ActorCanvasPool.Instance.GetObject("Actor/" + name);
        ac.canRenderOrder = false;
        ac.gameObject.SetActive(true);
        // The texture is created and rendered once before the actor is attached; LateUpdate then
        // keeps rendering it with the actor.
        preview.CreateRenderTexture(512, 512);
        preview.SetActorCanvas(ac, scale);
        return preview;
    }

    /// <summary>
    /// 回收一个Preview
    /// </summary>
    /// <param name="_preview"></param>
    public static void Recycle(ref Preview _preview)
    {
        if(_preview != null)
        {
            CreatePreviewUtils();
            _preview.Recycle();
            _preview.gameObject.SetActive(false);
            // Only previews that this host handed out go back to the idle list. Any other preview
            // is still recycled and hidden but not stored. Because the parameter is passed by ref,
            // the caller's variable is cleared too.
            if(Instance.mCurPreview.Remove(_preview))
            {
                Instance.mListPreviewPool.Add(_preview);
            }
            _preview = null;
        }
    }
}
