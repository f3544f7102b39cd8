/*
 * Runs one platform login or account-binding step at a time and fails it if it runs too long.
 * LoginTransaction.DoStep stores the step and the real time it started, then calls Being on it.
 * LoginPlatformStep asks PlatformLoginManager for the platform's login state. In the callback it
 * posts that account to a web endpoint and writes or re-reads the returned ids through
 * NativeUtils. Update must be called regularly for the 30-second timeout to fire. A step that
 * times out is flagged as failed, so its later callbacks do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;

/// <summary>
/// Base class for one stage of a login transaction. Subclasses start their work in Being and check
/// bFailed in their asynchronous callbacks, because Abort only raises the flag and cannot cancel
/// work already in flight.
/// </summary>
public abstract class LoginStep
{
    public LoginStep(LoginTransaction ctrl)
    {
        mCtrl = ctrl;
    }
    public virtual void Being()
    {
    }

    public virtual void Succeed(object arg = null)
    {
    }

    public virtual void Fail(object arg = null)
    {
    }

    /// <summary>
    /// Returning true lets LoginTransaction.Update fail this step after 30 real seconds. A subclass
    /// that may wait on the user indefinitely can return false to opt out.
    /// </summary>
    public virtual bool NeedOverTimeCheck()
    {
        return true;
    }

    /// <summary>
    /// Called by LoginTransaction when the step times out. Callbacks that arrive afterwards see
    /// bFailed and return without contacting the server.
    /// </summary>
    public void Abort()
    {
        bFailed = true;
    }

    protected bool bFailed = false;
    protected LoginTransaction mCtrl;
}


public class LoginPlatformStep : LoginStep
{
    public LoginPlatformStep(LoginTransaction ctrl) : base(ctrl)
    { }

    /// <summary>
    /// When _bind is true, Being takes the bind path, which also sends the device key and server
    /// id. When false, it takes the sync path, which fetches and stores the game id and key.
    /// </summary>
    public LoginPlatformStep(LoginTransaction ctrl, PlatformLoginState.LoginPlatformType pType, bool _bind) : base(ctrl)
    {
        mPlatformType = pType;
        bind = _bind;
    }

    /// <summary>
    /// Both paths use the same DoLogin call and differ only in the callback that handles the
    /// platform's login state.
    /// </summary>
    public override void Being()
    {
        base.Being();
        if (bind)
        {
            PlatformLoginManager.Instance.DoLogin(mPlatformType, OnBindAccountCallback);
        }
        else
        {
            PlatformLoginManager.Instance.DoLogin(mPlatformType, OnSyncAccountCallback);
        }
    }

    private void OnBindAccountCallback(PlatformLoginState loginInfo)
    {
        if (bFailed)
        {
            return;
        }

        var data = new Dictionary<string, string>();
        // The server gets "1" for QQ and "0" for every other platform type. The uid is read
        // through SharePlatformLoginState, so a state of any other type would fail here.
        data["type"] = loginInfo.pType == PlatformLoginState.LoginPlatformType.QQ ? "1" : "0";
        data["login"] = (loginInfo as SharePlatformLoginState).uid + "";
        data["times"] = MainGame.edsKey;
        data["serverid"] = MainGame.gameServerID;
        // A network failure (r not Success) is ignored silently. On "success", re-reading "gameid"
        // fires NativeUtils.actionKeyiCloudValue with the stored id so listeners refresh. Any
        // other reply shows confirm window 182.
        WebLoader.Instance.DownLoad("bing_account.php?", true, data, (WWWFormResult r, UnityWebRequest www, string _text) =>
        {
            if (r == WWWFormResult.Success)
            {
                if (_text.Equals("success"))
                {
                    NativeUtils.GetiCloud("gameid");
                }
                else
                {
                    GameNotice.ShowConfrimWindow(182);
                }
            }
        });
    }

    private void OnSyncAccountCallback(PlatformLoginState loginInfo)
    {
        if (bFailed)
        {
            return;
        }

        var data = new Dictionary<string, string>();
        data["type"] = loginInfo.pType == PlatformLoginState.LoginPlatformType.QQ ? "1" : "0";
        data["login"] = (loginInfo as SharePlatformLoginState).uid + "";
        WebLoader.Instance.DownLoad("sync_account.php?", true, data, (WWWFormResult r, UnityWebRequest www, string _text) =>
        {
            if (r == WWWFormResult.Success)
            {
                // Any reply other than the literal "failed" is taken as "id|key". For example,
                // "abc|xyz" stores gameid "abc" and gamekey "xyz". A reply with no '|' makes vs[1]
                // throw.
                if (!_text.Equals("failed"))
                {
                    string[] vs = _text.Split(new char[] { '|' });
                    NativeUtils.SetiCloud("gameid", vs[0]);
                    NativeUtils.SetiCloud("gamekey", vs[1]);
                    NativeUtils.SetiCloud("gamecount", "1");
                    // These reads come right after the writes so that actionKeyiCloudValue fires
                    // once for each key with the values just saved.
                    NativeUtils.GetiCloud("gameid");
                    NativeUtils.GetiCloud("gamekey");
                    NativeUtils.GetiCloud("gamecount");
                }
                else
                {
                    // Reports an empty game id so listeners learn that the sync failed.
                    NativeUtils.actionKeyiCloudValue?.Invoke("gameid", "");
                }
            }
        });
    }
    PlatformLoginState.LoginPlatformType mPlatformType;
    bool bind;
}

/// <summary>
/// Holds the currently active step and its start time. Starting a new step replaces the old one
/// without aborting it.
/// </summary>
public class LoginTransaction
{
    LoginStep mStep;
    float mStepBeginTime;
    public List<LoginStep> mSteps = new List<LoginStep>();

    /// <summary>
    /// The start time is taken from realtimeSinceStartup, which is unaffected by Time.timeScale, so
    /// the timeout still runs while the game is paused or slowed.
    /// </summary>
    void DoStep(LoginStep newStep)
    {
        mStep = newStep;
        mStepBeginTime = Time.realtimeSinceStartup;

        newStep.Being();
    }

    public void PlatfromLogin(PlatformLoginState.LoginPlatformType platformType, bool _bind)
    {
        DoStep(new LoginPlatformStep(this, platformType, _bind));
    }


    /// <summary>
    /// Aborts the current step so its callbacks become no-ops, then clears it so Update stops
    /// checking.
    /// </summary>
    void OnLoginFail()
    {
        if (mStep != null)
        {
            mStep.Abort();
        }
        mStep = null;
    }

    /// <summary>
    /// Example: a step that began at 100.0 s is failed on the first Update after 130.0 s. Steps
    /// that return false from NeedOverTimeCheck are never timed out.
    /// </summary>
    public void Update()
    {
        //检查超时！
        if (mStep != null && mStep.NeedOverTimeCheck() && Time.realtimeSinceStartup - mStepBeginTime > 30f)
        {
            OnLoginFail();
            return;
        }

    
    }
}
