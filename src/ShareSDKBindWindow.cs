/*
 * Lets the player pick QQ or WeChat. It passes the bind flag received as the first window
 * parameter to MainGame.StartPlatform, then closes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 分享绑定界面
/// </summary>
public class ShareSDKBindWindow : MyWindow
{
    bool bind;

    protected override void OnSetWndParamList(List<object> _params)
    {
        // The first parameter must be a boxed bool. Any other type makes the unboxing cast throw.
        bind = (bool)_params[0];
    }

    public void OnClickQQ()
    {
        MainGame.Instance.StartPlatform(PlatformLoginState.LoginPlatformType.QQ, bind);
        UIManager.Instance.CloseWindow<ShareSDKBindWindow>();
    }

    public void OnClickWechat()
    {
        MainGame.Instance.StartPlatform(PlatformLoginState.LoginPlatformType.Wechat, bind);
        UIManager.Instance.CloseWindow<ShareSDKBindWindow>();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ShareSDKBindWindow>();
    }

}
