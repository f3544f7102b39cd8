/*
 * Logs in through a ShareSDK platform and keeps the platform user id. UpdateiCloud clears prior
 * state, stores the callback and starts authorisation, and OnLoginAuthResult takes the user id
 * from the result and reports through the base callback. OnRequestServerId fills the server id,
 * key and bind count from a bind reply, or marks the login as not bound.
 */
using UnityEngine;
using System.Collections;
using System;
using cn.sharesdk.unity3d;

/** 基于ShareSDK的 平台 玩家信息ID */
public class SharePlatformLoginState : PlatformLoginState
{
    public string uid;

    public string GetPlatformId()
    {
        return uid;
    }
    private void OnRequestServerId(bool isBind, string serverId, string saveKey, string count)
    {
        if (isBind)
        {
            id = serverId;
            key = saveKey;
            // int.Parse throws when count is not a number.
            bindCount = int.Parse(count);
            loginSuccess = true;
            // Only a bound login is saved as the last used platform.
            PlatformLoginManager.Instance.SaveLastPlatform(pType);
            OnCallback();
        }
        else
        {
            loginSuccess = false;
            loginError = LoginErrorType.NoBind;
            OnCallback();
        }
    }
    /// <summary>
    /// Looks for a non-empty id under userID, then openid, then uid, and returns an empty string if
    /// none has one.
    /// </summary>
    public static string FilterUID(Hashtable result)
    {
        if (result.ContainsKey("userID") && !string.IsNullOrEmpty(result["userID"].ToString()))
        {
            return result["userID"].ToString();
        }
        else if (result.ContainsKey("openid") && !string.IsNullOrEmpty(result["openid"].ToString()))
        {
            return result["openid"].ToString();
        }
        else if (result.ContainsKey("uid") && !string.IsNullOrEmpty(result["uid"].ToString()))
        {
            return result["uid"].ToString();
        }
        return string.Empty;
    }
    public override void UpdateiCloud(Action<PlatformLoginState> _callback = null)
    {
        Destroy();
        actioniCloudCallback = _callback;
        PlatformLoginManager.Instance.DoAuth(pType, OnLoginAuthResult);
    }

    private void OnLoginAuthResult(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // Replies for another platform are ignored and leave the callback pending.
        if ((int)GetLoginPlatform(pType) == (int)type)
        {
            if (state == ResponseState.Success)
            {
                uid = FilterUID(result);
                // A success with no usable id still counts as a failed login.
                if (string.IsNullOrEmpty(uid))
                {
                    loginSuccess = false;
                    OnCallback();
                }
                else
                {
                    loginSuccess = true;
                    OnCallback();
                }
            }
            else
            {
                loginSuccess = false;
                OnCallback();
            }
        }
    }
}
