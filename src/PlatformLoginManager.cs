/*
 * Lazily created singleton that connects ShareSDK authorization to per-platform login state. Init
 * must receive the ShareSDK instance first: it hooks the auth and user-info handlers, and DoAuth
 * does nothing without it. GetData keeps one SharePlatformLoginState per platform, created on
 * first request, and DoLogin, DoBind and UpdatePlatformLogin start that state's asynchronous
 * refresh with the caller's callback. The last platform used is kept in PlayerPrefs so a later
 * launch can log in again through UpdatePlatformLogin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using UnityEngine;
public class PlatformLoginManager
{
    #region 单例
    private static PlatformLoginManager _inst;
    public static PlatformLoginManager Instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new PlatformLoginManager();
            }

            return _inst;
        }
    }
    #endregion

    Dictionary<PlatformLoginState.LoginPlatformType, PlatformLoginState> mDatas = new Dictionary<PlatformLoginState.LoginPlatformType, PlatformLoginState>();
    ShareSDK mShare;
    /// <summary>
    /// Only the most recent DoAuth callback is kept; a new request replaces it.
    /// </summary>
    ShareSDK.EventHandler aCallback;
    /// <summary>
    /// Stored as an int in PlayerPrefs; Unkown means no platform has been saved yet.
    /// </summary>
    public PlatformLoginState.LoginPlatformType LastLoginPlatform
    {
        get { return (PlatformLoginState.LoginPlatformType)PlayerPrefs.GetInt("Castle3LastPlatform", (int)(PlatformLoginState.LoginPlatformType.Unkown)); }
        set { PlayerPrefs.SetInt("Castle3LastPlatform", (int)value); }
    }
    const string PathEncryptStr = "YOUR_PATH_ENCRYPT_KEY";

    public void Init(ShareSDK shareSDK)
    {
        mShare = shareSDK;
        mShare.authHandler += OnAuthResultHandler;
        mShare.showUserHandler += OnShowUserHandler;
    }
    private string DKey(string key)
    {
        return GameDataBase.Decrypt(key, PathEncryptStr);
    }

    private string EKey(string key)
    {
        return GameDataBase.Encrypt(key, PathEncryptStr);
    }

    /// <summary>
    /// Diagnostic only: it writes the user-info result through Debug.LogError and changes no state.
    /// </summary>
    void OnShowUserHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            Debug.LogError("get user info result :");
            Debug.LogError(MiniJSON.jsonEncode(result));
            Debug.LogError("AuthInfo:" + MiniJSON.jsonEncode(mShare.GetAuthInfo(type)));
            Debug.LogError("Get userInfo success !Platform :" + type);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            Debug.LogError("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.LogError("cancel !");
        }
    }


    //回调
    void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (aCallback != null)
        {
            Hashtable data = mShare.GetAuthInfo(type);
            aCallback(reqID, state, type, data);
        }
    }

    void TestShareSdkCB(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            Debug.LogError("************ OnAuthResultHandler successfully ***********");
            Debug.LogError("authorize success !Platform :" + type);
        }
        else if (state == ResponseState.Fail)
        {
            Debug.LogError("************ Error !***********");
            Debug.LogError("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.LogError("************cancel !***********");
        }
    }

    //检查icloud缓存是否已经有了绑定账户
    public bool hasBindiCloud
    {
        get
        {
            // True once the cached iCound state reports full data. Reading it creates that state
            // if it does not exist yet.
            return this.GetData(PlatformLoginState.LoginPlatformType.iCound).HasFullData();
        }
    }


    public void OnICloudGameBegin()
    {
    }

    /// <summary>
    /// Each platform maps to a single state object, so repeated logins reuse and update the same
    /// entry.
    /// </summary>
    PlatformLoginState GetData(PlatformLoginState.LoginPlatformType platformType)
    {
        PlatformLoginState _loginInfo;
        if (!this.mDatas.TryGetValue(platformType, out _loginInfo))
        {
            _loginInfo = new SharePlatformLoginState();
            _loginInfo.pType = platformType;
            this.mDatas.Add(platformType, _loginInfo);
        }
        return _loginInfo;
    }


    /// <summary>
    /// Maps the login platform type to the ShareSDK platform and starts authorization. The result
    /// arrives later through OnAuthResultHandler.
    /// </summary>
    public void DoAuth(PlatformLoginState.LoginPlatformType platformType, ShareSDK.EventHandler authorizeCB)
    {
        if (mShare != null)
        {
            aCallback = authorizeCB;

            PlatformType loginPlatformType = PlatformLoginState.GetLoginPlatform(platformType);
            mShare.Authorize(loginPlatformType);
        }
    }

    public void DoLogin(PlatformLoginState.LoginPlatformType platformType, Action<PlatformLoginState> _callback)
    {
        this.GetData(platformType).UpdateiCloud(_callback);
    }

    public void DoBind(PlatformLoginState.LoginPlatformType platformType, Action<PlatformLoginState> _callback)
    {
        this.GetData(platformType).UpdateBind(_callback);
    }

    public void SaveLastPlatform(PlatformLoginState.LoginPlatformType platformType)
    {
        LastLoginPlatform = platformType;
    }

    /// <summary>
    /// Returns false without calling _callback when no platform was saved. Otherwise it starts the
    /// refresh and returns true, and _callback runs later with the state.
    /// </summary>
    public bool UpdatePlatformLogin(Action<PlatformLoginState> _callback)
    {
        if (LastLoginPlatform == PlatformLoginState.LoginPlatformType.Unkown)
        {
            return false;
        }
        this.GetData(this.LastLoginPlatform).UpdateiCloud((PlatformLoginState msg) =>
        {
            _callback(msg);
        });
        return true;
    }
}
