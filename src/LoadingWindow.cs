/*
 * Loading screen window whose only set-up is marking itself as a guide-layer window when first
 * initialised.
 */
using UnityEngine;

public class LoadingWindow : MyWindow
{
    #region 生命周期

    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
    }

    protected override void OnOpenWindow()
    {
    
    }

    protected override void OnCloseWindow()
    {

    }

    #endregion

    protected override void OnRegisterEvent()
    {
    }



    public void SetProgress(float _value)
    {
    }

}
