using UnityEngine;
/// <summary>
/// 界面特效挂点: a small widget that particle effects are parented to, so they draw among the UI at this widget's depth.
/// </summary>
public class UIEffect : UIWidget
{
    /// <summary>
    /// Moves the effect to the UI effect layer and gives all its renderers this widget's depth as sorting order.
    /// </summary>
    public void UpdateUIEffect(GameObject _go)
    {
        Utils.SetLayer(_go, LayerManager.uiEffectLayer);
        Renderer[] renderers = _go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sortingOrder = depth;
        }
    }
}
