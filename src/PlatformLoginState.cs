/*
 * Holds one login platform's identity for the player: the server id, save key and bind count
 * filled in by subclasses, plus success and error flags. Subclasses override the virtual update,
 * bind and unbind hooks and report back through OnCallback, which fires the stored callback once.
 * Destroy resets the fields so each login attempt starts empty.
 */
using UnityEngine;
using System;
using cn.sharesdk.unity3d;

/// <summary> 平台玩家ID信息 (没有登陆不代表没有信息) </summary>
public class PlatformLoginState
{
    public enum LoginPlatformType
    {
        Unkown      = 0,
        QQ          = 1,
        Wechat      = 2,
        iCound      = 3,
        Facebook    = 4,
        Line        = 5,
    }
    public enum LoginErrorType
    {
        None,
        NoBind,         // 没有绑定
    }
    public LoginPlatformType pType;
    public LoginErrorType loginError;
    public string id = "";
    public string key = "";
    /// <summary>
    /// -1 means unknown; HasFullData requires 0 or more.
    /// </summary>
    public int bindCount = -1;
    protected Action<PlatformLoginState> actioniCloudCallback;      // 登陆回调
    protected Action<bool> actionUnBound;                           // 绑定服务器唯一ID回调
    public bool loginSuccess;                                       // 登录是否成功
    /// <summary>
    /// HasUpdataOver treats 3 or more as all data received.
    /// </summary>
    public int dateCount = 0;
    /** 每次登陆都需要处理数据, 需要清空数据 */
    public void Destroy()
    {
        id = "";
        key = "";
        bindCount = -1;
        dateCount = 0;
        loginSuccess = false;
        loginError = LoginErrorType.None;
    }
    /** 是否拥有完整数据 */
    public bool HasFullData()
    {
        return !string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(key) && bindCount >= 0;
    }
    /** 数据是否已经全部更新 */
    public bool HasUpdataOver()
    {
        return dateCount >= 3;
    }
    /** 计数器自增 */
    public virtual void DoIncrement()
    {
    }
    /** 更新 iCloud上的数据 */
    public virtual void UpdateiCloud(Action<PlatformLoginState> _callback = null)
    {
    }
    /** 更新服务器绑定数据 */
    public virtual void UpdateBind(Action<PlatformLoginState> _callback = null)
    {
    }
    // 解绑
    public virtual void Unbound(Action<bool> _callback)
    {
    }
    /** 通知回调 */
    protected void OnCallback()
    {
        if (actioniCloudCallback != null)
        {
            // The field is cleared before the call, so each stored callback runs at most once and
            // may register a new one while running.
            Action<PlatformLoginState> action = actioniCloudCallback;
            actioniCloudCallback = null;
            action(this);
        }
    }
    /// <summary>
    /// Maps to the ShareSDK platform. Unkown and iCound have no mapping and give Unknown.
    /// </summary>
    public static PlatformType GetLoginPlatform(LoginPlatformType type)
    {
        if (type == LoginPlatformType.QQ)
            return PlatformType.QQ;
        else if (type == LoginPlatformType.Wechat)
            return PlatformType.WeChat;
        else if (type == LoginPlatformType.Facebook)
            return PlatformType.Facebook;
        else if (type == LoginPlatformType.Line)
        {
            return PlatformType.Line;
        }
        return cn.sharesdk.unity3d.PlatformType.Unknown;
    }
}
