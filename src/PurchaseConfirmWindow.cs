/*
 * Lets the player pick a payment platform and passes the choice to a callback given as the first
 * window parameter. Picking a platform does not close the window; only OnClickClose does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseConfirmWindow : MyWindow
{
    Action<PurchasePlatform> callback;
    protected override void OnSetWndParamList(List<object> _params)
    {
        // Expects the first parameter to be an Action<PurchasePlatform>; any other value fails the
        // cast.
        callback = (Action<PurchasePlatform>)_params[0];
    }
    public void OnClickWechat()
    {
        callback?.Invoke(PurchasePlatform.wechat);
    }
    public void OnClickAli()
    {
        callback?.Invoke(PurchasePlatform.ali);
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PurchaseConfirmWindow>();
    }
}
