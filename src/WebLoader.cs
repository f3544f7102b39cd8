/*
 * Sends form POSTs to the game server and hands each reply to a callback. WebLoader keeps at most
 * one in-flight WebLoaderInfo per head and polls them every frame. It restarts a request that
 * errors or runs 90 seconds, and marks it failed after its third start. Finished requests are
 * removed and then get OnFinish. StartLoader builds the form from account, version, a verification
 * number, the caller's fields and an optional init hook. When verification is on, the reply must
 * carry that number encrypted after the payload.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine.Networking;

public class WebLoaderInfo{
    public string head;
    public Dictionary<string,string> param;
    public Action<WWWFormResult,UnityWebRequest,string> actionCallBack;
    public Action<WWWForm> actionInitFun;
    public bool needVer{
		get
		{
            // True only for a nonzero value; when verification is on, StartLoader draws one from
            // [1073741823, int.MaxValue), which is never 0.
            return mVerificationValue > 0;
		}
	}
    public int tryCount;
    public float loaderTime;
    protected ProtectInt mVerificationValue = (ProtectInt)0;
    public UnityWebRequest newWWW;
    public bool isSuccess;
    public void StartLoader(bool _needver) {
		// A fresh value is drawn on every start, retries included.
		mVerificationValue = (ProtectInt)(_needver ? SecureRandomRange(1073741823, int.MaxValue) : 0);
		WWWForm form = new WWWForm();
        
        form.AddField("account", MainGame.gameServerID);
        // Before GameParamData exists, the version stored in PlayerPrefs is sent, or 0 if none is
        // stored.
        if (GameParamData.Instance == null)
        {
            form.AddField("version", PlayerPrefs.GetInt("nowVersion", 0).ToString());
        }
        else
        {
            form.AddField("version", GameParamData.Instance.gameVersion.ToString());
        }
		form.AddField("verification", mVerificationValue.ToString());
        if(param != null){
            foreach (var item in param)
            {
                // Entries with a null or empty value are left out of the form.
                if(!string.IsNullOrEmpty(item.Value)){
                    form.AddField(item.Key, item.Value);
                }
            }
        }
        // The hook runs after all other fields are added, so it can append more.
        if(actionInitFun != null){
            actionInitFun(form);
        }
        newWWW = UnityWebRequest.Post(MainGame.wwwIp + "cl1/cl1_" + head, form);
        newWWW.SendWebRequest();
        // tryCount and loaderTime drive the retry limit and the 90-second timeout in
        // WebLoader.Update.
        tryCount ++;
        loaderTime = Time.realtimeSinceStartup;
    }

    static int SecureRandomRange(int _min, int _max){
        byte[] buf = new byte[4];
        using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
        {
            rng.GetBytes(buf);
        }
        // Maps 4 random bytes into [_min, _max) by modulo. Example: for _max − _min = 1073741824,
        // the result is _min plus 0 to 1073741823, so at most 2147483646.
        return _min + (int)(BitConverter.ToUInt32(buf, 0) % (uint)(_max - _min));
    }

    public void OnFinish(){
        if(actionCallBack != null){
            string text = newWWW.downloadHandler.text;
            if (!string.IsNullOrEmpty(text) && text[0] == 0xFEFF)
            {      //判断数据头，去掉utf-8的BOM头
                if (text.Length > 2 && text[1] == 0xFEFF)
                {   //如果有两个连续的Bom特殊字符
                    text = text.Substring(2);
                }
                else
                {
                    text = text.Substring(1);
                }
            }

            if (isSuccess)
            {
                if (needVer)
                {
                    // A verified reply is "payload encryptedNonce". A mismatch fails, and so does a
                    // reply without the nonce.
                    string[] datas = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Only the first two space-separated parts are used. A decrypted value that
                    // does not parse becomes 0, which never equals a nonzero verification value.
                    if (datas.Length >= 2)
                    {
                        CdKeyGen.Crypto3DES des = new CdKeyGen.Crypto3DES();
                        string verStr = des.Decrypt3DES(datas[1]);
                        int ver = 0;
                        int.TryParse(verStr, out ver);
                        if (mVerificationValue == ver)
                        {
                            actionCallBack(WWWFormResult.Success, newWWW, datas[0].Trim());
                        }
                        else
                        {
                            actionCallBack(WWWFormResult.fail, newWWW, "");
                        }
                    }
                    else
                    {
                        actionCallBack(WWWFormResult.fail, newWWW, "");
                    }
                }
                else
                {
                    actionCallBack(WWWFormResult.Success, newWWW, text.Trim());
                }
            }
            else
            {
                actionCallBack(WWWFormResult.fail, newWWW, "");
            }
            // Cleared so the callback fires at most once for this request.
            actionCallBack = null;
        }
        // The request is disposed even when there is no callback to run.
        newWWW.Dispose();
    }
}

public class WebLoader : MonoBehaviour {
    private List<WebLoaderInfo> mListLoader = new List<WebLoaderInfo>();
    private List<WebLoaderInfo> mListFinishLoader = new List<WebLoaderInfo>();
    public static WebLoader Instance;
    void Awake(){
        Instance = this;
        // Keeps this loader and its pending requests alive across scene loads.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// With no network, the callback fails at once and receives a null request.
    /// </summary>
    public void DownLoad(string _head,bool _needver,Dictionary<string,string> _param,Action<WWWFormResult,UnityWebRequest,string> _callback,Action<WWWForm> _initfun = null){
        if(Application.internetReachability == NetworkReachability.NotReachable){
            if(_callback != null){
                _callback(WWWFormResult.fail, null, "");
            }
            return;
        }
        // A request for a head that is already in flight is dropped without calling its callback.
        if(FindWebLoaderInfo(_head) != null){
            return;
        }
        WebLoaderInfo info = new WebLoaderInfo();
        info.head = _head;
        info.param = _param;
        info.actionCallBack = _callback;
        info.actionInitFun = _initfun;
        mListLoader.Add(info);
        info.StartLoader(_needver);

    }

    protected WebLoaderInfo FindWebLoaderInfo(string _head){
        for (int i = 0,max = mListLoader.Count;i < max;i++)
        {
            if(mListLoader[i].head == _head){
                return mListLoader[i];
            }
        }
        return null;
    }

    void Update()
    {
        for (int i = 0,max = mListLoader.Count; i < max; i++)
        {
            // An error, or 90 seconds since the last start, counts as a failed attempt. Three
            // starts in total are made before giving up.
            if(Time.realtimeSinceStartup - mListLoader[i].loaderTime >= 90 || !string.IsNullOrEmpty(mListLoader[i].newWWW.error)){
                if(mListLoader[i].tryCount >= 3){
                    var info = mListLoader[i];
                    info.isSuccess = false;
                    mListFinishLoader.Add(info);
                }else{
                    mListLoader[i].newWWW.Dispose();
                    // needVer is read before StartLoader draws a new value, so a verified request
                    // stays verified on retry.
                    mListLoader[i].StartLoader(mListLoader[i].needVer);
                }
            }else if(mListLoader[i].newWWW.isDone){
                var info = mListLoader[i];
                info.isSuccess = true;
                mListFinishLoader.Add(info);
            }
        }

        // Entries are removed only after the scan, so the loop's indices stay valid. Removal comes
        // before OnFinish, so a callback may request the same head again.
        if(mListFinishLoader.Count > 0){
            for (int i = 0,max = mListFinishLoader.Count; i < max; i++)
            {
                mListLoader.Remove(mListFinishLoader[i]);
                mListFinishLoader[i].OnFinish();
            }
            mListFinishLoader.Clear();
        }
    }
}
