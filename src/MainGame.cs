/*
 * Persistent root component of the game. Awake sets the singleton, seeds the ProtectInt random
 * values, adds the helper components and reads stored key-chain flags back through
 * OnKeyChainValueChange. Start hooks the ShareSDK handlers and opens the launch stage. Each frame
 * it ticks the shared managers and runs a game-speed check. Pausing saves data and clears
 * wwwLoginTime; resuming re-queries the server time, settles the review reward and restarts the
 * speed check. It also holds the lazily created, PlayerPrefs-backed device identifiers and the key
 * and IV derived from edsKey, plus the share and payment callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.Networking;

public class MainGame : MonoBehaviour
{
    public static MainGame Instance;

    public bool totalReadConfig;
    [HideInInspector]
    [SerializeField]
    private int debugerMask = -1;
    [HideInInspector]
    [SerializeField]
    private bool openWriteLog;

    protected ShareSDK mShareSDK;

    protected bool mbCheckSpeed = false;
    protected float mCheckSpeedUnityTime;
    protected float mCheckSpeedRealtimeSinceStartup;
    protected long mCheckSpeedTime;
    protected int mCheckFps;
    protected int mCheckCount;

    /// <summary>
    /// Real time at which the review page was opened, or 0 when no review visit is pending.
    /// OnApplicationPause reads it on resume.
    /// </summary>
    float mCommentTime;
    [HideInInspector]
    public long wwwLoginTime = 0l;
    [HideInInspector]
    public bool hasInvited;
    [HideInInspector]
    public bool hasICloud;
    protected static string mGameServerID;
    protected static string mEdsKey;
    protected static byte[] mCrypticKey;
    protected static byte[] mCrypticIV;
    [HideInInspector]
    public bool isCSThreeOpen;
    
    protected bool openRecharge;
    private StreamWriter mSwLog;

    private void Awake()
    {
        Debug.Log(" " + GameDataBase.dontClearChacePath);
        Instance = this;
        DontDestroyOnLoad(gameObject);


        // OR-ing with 1 makes each value odd and so never zero, whatever Range returns.
        ProtectInt.randomValue1 = UnityEngine.Random.Range(1, 100000000) | 1;
        ProtectInt.randomOrderValue = UnityEngine.Random.Range(1, 100000000) | 1;
        ProtectInt.randomOrder = UnityEngine.Random.Range(1, 10000) | 1;

        GameDataManager.NewManager();
        gameObject.AddComponent<WebLoader>();
        gameObject.AddComponent<NativeUtils>();
        AndroidIapManager.Instance.Create(gameObject);

        // NativeUtils.GetKeyChainValue reads PlayerPrefs and invokes this handler at once, so
        // mSaveKey, hasInvited and hasICloud are already set when Awake returns.
        NativeUtils.actionKeyChainValue += OnKeyChainValueChange;
        NativeUtils.GetKeyChainValue("SaveKey");
        NativeUtils.GetKeyChainValue("HasInvited");
        NativeUtils.GetKeyChainValue("HasiCloud");
    }

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 45;
        mShareSDK = gameObject.GetComponent<ShareSDK>();
        mShareSDK.authHandler = OnAuthResultHandler;
        mShareSDK.shareHandler = OnShareResultHandler;
        Utils.GetOrAddComponent<MobSDK>(gameObject).submitPolicyGrantResult(true);

        this.gameObject.AddComponent<IapSDK>();
        Stage.CreateStage<LaunchStage>();

        PlatformLoginManager.Instance.Init(mShareSDK);

        // Low-end devices get 10 pooled actor canvases instead of 40.
        if (Utils.IsLowDevice())
        {
            ActorCanvasPool.Instance.limitNum = 10;
        }
        else
        {
            ActorCanvasPool.Instance.limitNum = 40;
        }
    }

    // Update is called once per frame
    public static int mainFrame = 0;
    /// <summary>
    /// True on one frame in four: mainFrame values 3, 7, 11 and so on, where the low two bits are
    /// both 1.
    /// </summary>
    public static bool isUpdateFrame = false;
    /// <summary>
    /// Ticks Curve, TimerManager and GameDataManager before advancing mainFrame, so isUpdateFrame
    /// always refers to the current frame.
    /// </summary>
    private void Update()
    {
        Curve.Tick();
        TimerManager.Tick();
        GameDataManager.Instance.Tick();

        mainFrame++;
        isUpdateFrame = (mainFrame & 0x3) == 0x3;

        // The speed check runs only while mbCheckSpeed is set, which OnApplicationPause does on
        // resume. It compares how far three clocks moved over a window of just over 3 seconds of
        // scaled game time.
        if (mbCheckSpeed && Time.time - mCheckSpeedUnityTime > 3f)
        {
            float unityGap = Time.time - mCheckSpeedUnityTime;
            float realtimeSinceStartupGap = Time.realtimeSinceStartup - mCheckSpeedRealtimeSinceStartup;
            // GameUtils.nowTime is divided by 10,000,000 to put it on the same seconds scale as
            // the two Unity clocks.
            float nowTimeGap = (GameUtils.nowTime - mCheckSpeedTime) / 10000000.0f;

            // This is the sum of the three pairwise clock differences. Example: the game clock
            // moves 3 s while real time moves 1.5 s, giving 1.5 + 0 + 1.5 = 3, which is over 2 and
            // counts as a mismatch.
            if ((Mathf.Abs(unityGap - realtimeSinceStartupGap) +
                Mathf.Abs(realtimeSinceStartupGap - nowTimeGap) +
                Mathf.Abs(unityGap - nowTimeGap)) > 2)
            {
                mCheckCount++;
                // Only 10 consecutive mismatching windows trigger the penalty, because any
                // matching window resets the counter to 0. Setting timeScale to 0 stops Time.time,
                // so the check cannot fire again afterwards.
                if (mCheckCount >= 10)
                {
                    Time.timeScale = 0.0f;
                    GameUtils.DeadCycleNotice(209);
                    AssetLoader.Instance.SendZuoBiLog("timeScale Zuobi !!!");
                }
            }
            else
            {
                mCheckCount = 0;
            }

            ResetCheckTime();
        }
    }

    /// <summary>
    /// Starts a new measuring window from the current readings of all three clocks.
    /// </summary>
    protected void ResetCheckTime()
    {
        mCheckSpeedUnityTime = Time.time;
        mCheckSpeedRealtimeSinceStartup = Time.realtimeSinceStartup;
        mCheckSpeedTime = GameUtils.nowTime;
        mCheckFps = mainFrame;
    }

    private void OnDestroy()
    {
        GameDataManager.Instance.SaveData();
    }


    public void SetDebugMask(int _debugMask)
    {
        debugerMask = _debugMask;
        Debuger.debugerMask = debugerMask;
    }

    public void SetOpenWrite(bool _open)
    {
        openWriteLog = _open;
        Debuger.OpenWrite(openWriteLog);
    }

    private void NetProtocol(byte[] _bytes)
    {
        using (MemoryStream m = new MemoryStream(_bytes))
        {
        }
    }



    public string GetLogTextPath()
    {
        return Application.persistentDataPath;
    }

    public bool isInCombat
    {
        get
        {
            return Stage.GetStage<DungeonStage>() != null;
        }
    }

    public bool isChallenge
    {
        get
        {
            if (Stage.GetStage<ChallengeStage>() != null)
            {
                return true;
            }
            return false;
        }
    }

    public void GoAppStoreComment()
    {
        UIManager.Instance.OpenWindowByParam<WebWindow>("https://www.taptap.com/app/18816/review");
        mCommentTime = Time.realtimeSinceStartup;
    }



    public void GoAppStoreUpdate()
    {
        Application.OpenURL("https://www.taptap.com/app/18816");
    }

    /// <summary>
    /// On pause, saves data and clears wwwLoginTime so the next resume queries the server again. On
    /// resume, restarts the speed window so the time spent paused is not counted as a mismatch.
    /// </summary>
    private void OnApplicationPause(bool _isPause)
    {
        mbCheckSpeed = !_isPause;
        ResetCheckTime();
        if (_isPause == false)
        {
            // The review reward is granted once only, and only if the player stayed away at least
            // 25 real seconds. Example: opened at 100 s and resumed at 130 s gives 30 s and pays
            // out; resumed at 110 s gives nothing. In both cases the pending visit is cleared.
            if (mCommentTime > float.Epsilon)
            {
                if (Time.realtimeSinceStartup - mCommentTime >= 25.0f)
                {
                    mCommentTime = 0.0f;
                    if (IapManager.GetInst().hasRewardCommont == false)
                    {
                        IapManager.GetInst().hasRewardCommont = true;
                        IapManager.GetInst().money += GameParamData.Instance.protectRewardCommontMoney;
                    }
                }
            }

            mCommentTime = 0.0f;
          
            if (GameParamData.Instance != null)
            {
                LoginWWWServer();
            }
            if (IapManager.GetInst() != null)
            {
                IapManager.GetInst().TestZuoBi();
            }
        }
        else
        {
            GameDataManager.Instance.SaveData();
            HangUpManager.UpdateGameTime();
            Instance.wwwLoginTime = 0l;
        }
    }

    /// <summary>
    /// Does nothing while a server time is already held. The callback stores the result, which may
    /// be 0 on failure, and fires LoginWWWAccount. A failure shows a notice 3 seconds later, but
    /// only if HangUpManager reports open.
    /// </summary>
    public void LoginWWWServer()
    {
        if (Instance.wwwLoginTime != 0)
        {
            return;
        }

        GetServerTime((long a) =>
        {
            wwwLoginTime = a;
            EventGenerator.FireEvent(GeneratorType.LoginWWWAccount, wwwLoginTime);
            if (wwwLoginTime <= 0l)
            {
                TimerManager.StartTimer(3.0f, TimeMode.Once, () =>
                {
                    if (HangUpManager.GetInst() != null && HangUpManager.GetInst().HasOpen())
                    {
                        GameNotice.ShowNotcie((int)TipsNoticeDefine.LOGWWW_FAIL);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Calls _acllback exactly once on every path: immediately when offline, otherwise once the
    /// coroutine has finished or the user has answered the prompt.
    /// </summary>
    public void CheckVersion(Action _acllback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (_acllback != null)
            {
                _acllback();
            }
        }
        else
        {
            StartCoroutine(CheckVersion_CO(_acllback));
        }
    }

    IEnumerator CheckVersion_CO(Action _acllback)
    {
        float timeStart = Time.realtimeSinceStartup;
        WWW vurl = new WWW("http://www.game-studio.example/CastleLegendVersion.txt");
        // Waits at most 5 real seconds and stops early when the request finishes or reports an
        // error.
        while (Time.realtimeSinceStartup - timeStart <= 5.0f && vurl.isDone == false && string.IsNullOrEmpty(vurl.error))
        {
            yield return null;
        }
        if (vurl.isDone && !string.IsNullOrEmpty(vurl.text))
        {
            int iversion = 0;
            // A reply that does not parse as an int leaves iversion at 0, so no update prompt is
            // shown.
            int.TryParse(vurl.text, out iversion);
            if (iversion > GameParamData.Instance.gameVersion)
            {
                // Both buttons continue with _acllback. Confirming also opens the store page
                // first.
                GameNotice.ShowConfrimWindow((int)TipsNoticeDefine.Version_Tip,
                    (object _cb) =>
                    {
                        GoAppStoreUpdate();
                        if (_acllback != null)
                        {
                            _acllback();
                        }
                    }, (object _cel) =>
                    {
                        if (_acllback != null)
                        {
                            _acllback();
                        }
                    });
            }
            else
            {
                if (_acllback != null)
                {
                    _acllback();
                }
            }
        }
        else
        {
            if (_acllback != null)
            {
                _acllback();
            }
        }
    }


    //回调
    void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("authorize success !");
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; " +
                  "error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            if (type == PlatformType.QZone)
            {
                IapManager.GetInst().ShareQQSuccess();
            }
            else if (type == PlatformType.WeChatMoments)
            {
                IapManager.GetInst().ShareWebChatSuccess();
            }
            GameNotice.ShowNotcie((int)TipsNoticeDefine.MSG_SHARE_SUCCESS);
        }
        else if (state == ResponseState.Fail)
        {
            GameNotice.ShowNotcie((int)TipsNoticeDefine.MSG_SHARE_FAIL);
        }
        else if (state == ResponseState.Cancel)
        {
            GameNotice.ShowNotcie((int)TipsNoticeDefine.MSG_SHARE_FAIL);
        }
    }

    public bool IsShareClientValid(PlatformType _type)
    {
        return mShareSDK.IsClientValid(_type);
    }

    /// <summary>
    /// Deletes any earlier exported image, then tries to write the Resources texture _picname as a
    /// PNG under persistentDataPath. If that works, the local file is shared with share type 0;
    /// otherwise a remote image URL is shared with share type 4.
    /// </summary>
    public void ShowPlatformType(PlatformType _type, string _picname)
    {
        string savePic = Application.persistentDataPath + "/" + _picname + ".png";
        bool bSavePic = false;
        if (File.Exists(savePic))
        {
            File.Delete(savePic);
        }
        Texture2D picBytes = Resources.Load(_picname) as Texture2D;
        if (picBytes != null)
        {
            File.WriteAllBytes(savePic, picBytes.EncodeToPNG());
            bSavePic = true;
        }
        else
        {
            bSavePic = false;
        }
        ShareContent content = new ShareContent();
        if (bSavePic == false)
        {
            content.SetImageUrl("http://www.game-studio.example/upload_files/2.jpg");
            content.SetTitleUrl("http://www.game-studio.example/");
            content.SetShareType(4);
        }
        else
        {
            content.SetImagePath(savePic);
            content.SetShareType(0);
            content.SetTitleUrl("http://www.game-studio.example/");
        }



        content.SetTitle(LanguageManager.Instance.GetLanguage(84));
        content.SetComment("gamestudio");
        content.SetText(LanguageManager.Instance.GetLanguage(84));
        content.SetUrl("http://www.game-studio.example/");

        // Only the Mail platform gets recipients, and all three recipient fields use the same
        // address list.
        if (_type == PlatformType.Mail)
        {
            content.SetRecipients(GameParamData.Instance.mail);
            content.SetCCRecipients(GameParamData.Instance.mail);
            content.SetBCCRecipients(GameParamData.Instance.mail);
        }


        mShareSDK.ShareContent(_type, content);
    }

    public static string wwwIp
    {
        get { return "http://api.game-studio.example/"; }
    }

    /// <summary>
    /// Empty values are ignored, so a key that was never stored leaves the defaults in place. When
    /// the stored SaveKey equals the one already in memory, the "fileSaveing" flag is reset to 0;
    /// otherwise the new value is adopted.
    /// </summary>
    void OnKeyChainValueChange(string _key, string _value)
    {
        if (string.IsNullOrEmpty(_value))
        {
            return;
        }
        if (_key == "SaveKey")
        {
            if (mSaveKey == _value)
            {
                PlayerPrefs.SetInt("fileSaveing", 0);
            }
            else
            {
                mSaveKey = _value;
            }
        }
        else if (_key == "HasInvited")
        {
            hasInvited = _value == "1";
        }
        else if (_key == "HasiCloud")
        {
            hasICloud = _value == "1";
        }
    }

    /// <summary>
    /// Created once as a new GUID, then kept in PlayerPrefs under "gameServerID" and cached in
    /// memory. The setter writes only when the value changes.
    /// </summary>
    public static string gameServerID
    {
        get
        {
            if (string.IsNullOrEmpty(mGameServerID))
            {
                if (PlayerPrefs.HasKey("gameServerID"))
                {
                    mGameServerID = PlayerPrefs.GetString("gameServerID");
                }
                else
                {
                    mGameServerID = Guid.NewGuid().ToString();
                    PlayerPrefs.SetString("gameServerID", mGameServerID);
                }
            }
            return mGameServerID;
        }
        set
        {
            if (mGameServerID != value)
            {
                mGameServerID = value;
                PlayerPrefs.SetString("gameServerID", mGameServerID);
            }
        }
    }

    /// <summary>
    /// Same lazy create-and-persist pattern as gameServerID, under the PlayerPrefs key "OnlyKey".
    /// Every new value recomputes crypticKey and crypticIV so they stay derived from the current
    /// key.
    /// </summary>
    public static string edsKey
    {
        get
        {
            if (string.IsNullOrEmpty(mEdsKey))
            {
                if (PlayerPrefs.HasKey("OnlyKey"))
                {
                    mEdsKey = PlayerPrefs.GetString("OnlyKey");
                }
                else
                {
                    mEdsKey = Guid.NewGuid().ToString();
                    PlayerPrefs.SetString("OnlyKey", mEdsKey);
                }
                OnUpdateEdskey();
            }
            return mEdsKey;
        }

        set
        {
            if (mEdsKey != value)
            {
                mEdsKey = value;
                PlayerPrefs.SetString("OnlyKey", mEdsKey);
                OnUpdateEdskey();
            }
        }
    }

    /// <summary>
    /// A null key or IV is filled on first read, which may itself first create edsKey.
    /// </summary>
    public static byte[] crypticKey { get { if (mCrypticKey == null) { OnUpdateEdskey(); } return mCrypticKey; } }
    public static byte[] crypticIV { get { if (mCrypticIV == null) { OnUpdateEdskey(); } return mCrypticIV; } }

    /// <summary>
    /// Builds an 8-byte key and an 8-byte IV from fixed character positions of edsKey. The highest
    /// index used is 21, so edsKey must be at least 22 characters long; a GUID's default
    /// 36-character form meets this. The recursive read of edsKey ends because mEdsKey is already
    /// non-empty when this runs.
    /// </summary>
    protected static void OnUpdateEdskey()
    {
        string _edsKey = edsKey;
        mCrypticKey = Encoding.ASCII.GetBytes(_edsKey[6].ToString() + _edsKey[0].ToString() + _edsKey[17].ToString() + _edsKey[10].ToString() + _edsKey[20].ToString() + _edsKey[8].ToString() + _edsKey[4].ToString() + _edsKey[12].ToString());
        mCrypticIV = Encoding.ASCII.GetBytes(_edsKey[16].ToString() + _edsKey[10].ToString() + _edsKey[7].ToString() + _edsKey[1].ToString() + _edsKey[2].ToString() + _edsKey[18].ToString() + _edsKey[14].ToString() + _edsKey[21].ToString());
    }

    //以keychain储存---------------------------------------------
    static string mSaveKey = "";
    /// <summary>
    /// The setter also writes the value through NativeUtils.SetKeyChainValue, which Awake reads
    /// back at the next launch.
    /// </summary>
    public static string saveKey
    {
        get
        {
            return mSaveKey;
        }
        set
        {
            mSaveKey = value;
            NativeUtils.SetKeyChainValue("SaveKey", mSaveKey);
        }
    }


    bool mbServerCmd = true;
    public bool serverCmd
    {
        get { return mbServerCmd; }
    }


    public static int fileNumber;

    public bool IsTestVersion()
    {
        return !openRecharge;
    }

    /// <summary>
    /// The reply is a comma list: field 0 is the time; fields 1, 2 and 3 are "1"/other flags for
    /// serverCmd, isCSThreeOpen and openRecharge. Each flag is updated only if its field is
    /// present. Any failure, including an unparseable time, ends with _ca(0).
    /// </summary>
    protected void GetServerTime(Action<long> _ca)
    {
        WebLoader.Instance.DownLoad("settime.php?", true, null, (WWWFormResult r, UnityWebRequest www, string _text) =>
        {
            if (r == WWWFormResult.Success)
            {
                List<string> strs = Utils.GetStringListByComma(_text);

                if (strs.Count >= 1)
                {
                    if (strs.Count >= 2)
                    {
                        mbServerCmd = strs[1] == "1";
                    }
                    if (strs.Count >= 3)
                    {
                        isCSThreeOpen = strs[2] == "1";
                    }
                    if (strs.Count >= 4)
                    {
                        openRecharge = strs[3] == "1";
                    }

                    long a;
                    if (long.TryParse(strs[0], out a))
                    {
                        if (_ca != null)
                        {
                            _ca(a);
                        }
                        return;
                    }
                }
            }

            if (_ca != null)
            {
                _ca(0);
            }
        });
    }

    //写log
    string condition = "";
    string stackTrace = "";
    /// <summary>
    /// Writes only errors, exceptions and asserts, and only while on a local-area network. An entry
    /// identical to the previous one, in both message and stack, is skipped. Each entry opens
    /// log.txt, appends a timestamped block and closes the file again.
    /// </summary>
    private void HandleLog(string _condition, string _stackTrace, LogType type)
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            switch (type)
            {
                case LogType.Assert:
                case LogType.Exception:
                case LogType.Error:
                    {
                        if (condition != _condition || stackTrace != _stackTrace)
                        {
                            condition = _condition;
                            stackTrace = _stackTrace;
                            string filepath = Application.persistentDataPath + "//Log//";
                            if (!Directory.Exists(filepath))//如果文件夹不存在
                            {
                                Directory.CreateDirectory(filepath);
                            }
                            FileInfo t = new FileInfo(filepath + "log.txt");

                            if (!t.Exists)
                            {
                                mSwLog = t.CreateText();
                            }
                            else
                            {
                                mSwLog = t.AppendText();
                            }
                            mSwLog.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            mSwLog.WriteLine(type.ToString() + ":" + _condition + "\n");
                            mSwLog.WriteLine(_stackTrace);
                            mSwLog.WriteLine("---------------------------------------");
                            mSwLog.Flush();
                            mSwLog.Close();
                        }
                        break;
                    }
                case LogType.Warning:
                case LogType.Log:
                default:
                    {
                        break;
                    }
            }
        }
    }

    LoginTransaction mLoginTransaction;
    /// <summary>
    /// Creates a new transaction on every call, replacing the previous one without aborting its
    /// step.
    /// </summary>
    LoginTransaction GetLoginTransaction()
    {
        mLoginTransaction = new LoginTransaction();
        return mLoginTransaction;
    }

    public void StartPlatform(PlatformLoginState.LoginPlatformType type, bool _bind)
    {
        GetLoginTransaction().PlatfromLogin(type, _bind);
    }
    public void OnWechatPayCallBack(string trade)
    {
        IapImplementWeChat.OnWechatPayCallBack(trade);
    }
    public void OnWechatPayCallBackError(string trade)
    {
        IapImplementWeChat.OnWechatPayCallBackError(trade);
    }
    public void OnWechatPayCallBackCancel(string trade)
    {
        IapImplementWeChat.OnWechatPayCallBackError(trade);
    }
    /// <summary>
    /// Takes the text between the first '{' and the next '}' as the result code. Example:
    /// "resultStatus={9000};memo={}" gives "9000", which counts as success. With no braces the code
    /// stays empty and the error path runs.
    /// </summary>
    public void AliPayCallBack(string trade)
    {
        string stage = "";


        bool bReadStage = false;

        for (int a = 0; a < trade.Length; ++a)
        {
            if (trade[a] == '{')
            {
                bReadStage = true;
                continue;
            }
            else if (trade[a] == '}')
            {
                break;
            }
            if (bReadStage == true)
                stage += trade[a].ToString();
        }

        if (stage == "9000")
        {
            IapImplementAli.OnAliPayCallBack(trade);
        }
        else
        {
            IapImplementAli.OnAliPayCallBackError(trade);
        }

    }
}
