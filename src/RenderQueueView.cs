/*
 * Records, for every Renderer under this object, each shared material and its render queue value
 * into a serializable list shown in the inspector; the list is rebuilt whenever ResetRenderQueue
 * is run from the component's context menu.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class RenderMat
{
    public Material mat;
    public int renderqueue;
}
[System.Serializable]
public class RenderQueueItem
{
    public Renderer renderer;
    public List<RenderMat> rendermats = new List<RenderMat>();
}
public class RenderQueueView : MonoBehaviour {
    public List<RenderQueueItem> renderQueues = new List<RenderQueueItem>();
    // Use this for initialization
    void Start()
    {
        
    }
    void Update()
    {

    }
    /// <summary>
    /// 重置渲染队列
    /// </summary>
    [ContextMenu("ResetRenderQueue")]
    public void ResetRenderQueue()
    {
        // Passing true also collects renderers on inactive children, so hidden parts are captured
        // too.
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>(true);
        // Cleared first so running the command twice does not append duplicate entries.
        renderQueues.Clear();
        for (int i = 0; i < renderers.Length; i++)
        {
            RenderQueueItem rendOne = new RenderQueueItem();
            rendOne.renderer = renderers[i];
            rendOne.rendermats.Clear();
            for (int j = 0; j < renderers[i].sharedMaterials.Length; j++)
            {
                RenderMat rmOne = new RenderMat();
                rmOne.mat = renderers[i].sharedMaterials[j];
                rmOne.renderqueue = rmOne.mat.renderQueue;
                rendOne.rendermats.Add(rmOne);
            }
            renderQueues.Add(rendOne);
        }
    }
}
