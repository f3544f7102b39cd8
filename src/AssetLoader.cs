/*
 * Runs a single persistent loader that downloads asset bundles, voice clips and uploads through a
 * throttled queue, and also syncs asset version tables and game-save data with a server. Public
 * request methods build a DownloadInfo and either start it at once or park it in a pending list.
 * Each frame Update drives DownLoadUpdate, which polls every active WWW and routes it to the
 * success, failure, timeout or stop handler, then promotes one pending entry. Finished bundles can
 * be kept in a cache that DownLoad answers from directly. The version tables (local file, packaged
 * file, server file) feed bundle sizes, cache versions and the list of bundles that need updating.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using UnityEngine.Networking;

/// <summary>
/// 通过WWW方式加载/下载AssetBundle
/// </summary>
public class AssetLoader : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; other code in this class also reaches the cache through it, so a second
	/// AssetLoader would replace it.
	/// </summary>
	public static AssetLoader Instance;

	/// <summary>
	/// Result codes handed to callbacks. The queue produces Success, Failed and TimeOut; the
	/// game-data download adds VerifyFaile and Frequently.
	/// </summary>
	public enum EResult
	{
		Unknown = -1,
		Success = 0,
		Failed = 1,
		TimeOut = 2,
		NotFound = 3,
		VerifyFaile = 4,    	// 服务器验证错误;
		Frequently = 5,			// 次数过多;
	}

    /// <summary>
    /// State for one queued request, shared by downloads and uploads; a non-empty formDatas is what
    /// marks an entry as an upload when it is restarted from the pending list.
    /// </summary>
    private class DownloadInfo
    {
        /// <summary>
        /// Multicast: repeat requests for the same shortURL append their callbacks here, so one
        /// transfer serves every caller.
        /// </summary>
        public Action<WWW, EResult> onComplete;
        public Action<float> onProgressUpdate;
        public WWW www;
        public byte[] formDatas;
        /// <summary>
        /// Set from Time.realtimeSinceStartup when an asset download starts; the timeout check
        /// measures elapsed real time from this value.
        /// </summary>
        public float beginTick;
        public WWWExistType existType;
        public Downloader downloader;
        public int complateFrameCount;
        public bool isVoice;
        public string shortURL = "";
        /// <summary>
        /// Used with post-decrement in DownLoadFailed: values 3, 2 and 1 each re-queue, and the
        /// check at 0 reports failure, so an entry gets up to four attempts.
        /// </summary>
        public int retry = 3;
        /// <summary>
        /// Only values above zero are enforced; -1 means the request never times out.
        /// </summary>
        public float timeout = -1f;

        /// <summary>
        /// Download constructor; the size comes from the version table (0 when the bundle isn't
        /// listed) and goes only to the Downloader handle.
        /// </summary>
        public DownloadInfo(string _shortURL, float _size, float _timeout, Action<WWW, EResult> _completeCallback, Action<float> _progressCallback, WWWExistType _existType = WWWExistType.NotExist)
        {
            shortURL = _shortURL;
            timeout = _timeout;
            onComplete = _completeCallback;
            onProgressUpdate = _progressCallback;
            existType = _existType;
            downloader = new Downloader(_shortURL, _size);
        }

        /// <summary>
        /// Upload constructor; timeout stays -1, so uploads are never timed out.
        /// </summary>
        public DownloadInfo(string _shortURL, float _size, byte[] _formData, Action<WWW, EResult> _completeCallback, Action<float> _progressCallback)
        {
            formDatas = _formData;
            onComplete = _completeCallback;
            onProgressUpdate = _progressCallback;
            shortURL = _shortURL;
            downloader = new Downloader(_shortURL, _size);
        }
    }

    //元数据表;
    private Dictionary<string, VersionNumInfo> assetBundleVersions = new Dictionary<string, VersionNumInfo>();
	//供玩家进入游戏执行更新操作的;
	protected Dictionary<string, VersionNumInfo> serverBundleVersion = new Dictionary<string, VersionNumInfo>();

    /// <summary>
    /// Upper bound on processingDownloads. Extra requests wait in pendingDownloads, and
    /// DownLoadUpdate moves at most one of them per frame.
    /// </summary>
    public int maxDownloads = 10;
    public string assetSeverPath = "";
    public string localAssetPath = "";
    public bool useLocalAsset = true;
    public bool enableAssetBundleLocalCache;
    public string voiceIP;				// 语音IP;
    public string upLoadURL;			// 上传地址;
    /// <summary>
    /// Built by Init and used as the prefix for every non-local asset URL and for the server
    /// VersionNum.txt.
    /// </summary>
    private string pathURL;
    /// <summary>
    /// Entries whose WWW is in flight; DownLoadUpdate removes each one as soon as it stops, fails,
    /// finishes or times out.
    /// </summary>
    private List<DownloadInfo> processingDownloads = new List<DownloadInfo>();
    /// <summary>
    /// FIFO of entries waiting for a free slot, including failed entries re-queued for retry with
    /// www set to null.
    /// </summary>
    private List<DownloadInfo> pendingDownloads = new List<DownloadInfo>();
    //增加缓存机制;
    private Dictionary<string, WWWExist> cache = new Dictionary<string, WWWExist>();
    /// <summary>
    /// Expired keys are gathered here during the cache enumeration and removed afterwards, because
    /// a Dictionary can't be changed while it is being enumerated.
    /// </summary>
    private List<string> clearList = new List<string>();
    /// <summary>
    /// Lifetime in unscaled seconds given to each new ExistTime cache entry.
    /// </summary>
    private float wwwExistTime = 5f;
	/// <summary>
	/// Set for the whole upload round trip so that UploadingGamedata ignores overlapping calls.
	/// </summary>
	bool mbIsUploading = false;			// 标记当前是上传游戏数据;

    /// <summary>
    /// Keeps the loader across scene loads and builds pathURL before the first Update polls the
    /// queue.
    /// </summary>
    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
        Init();
    }

    public void Init()
    {
        // The local mode reads from the assets folder inside the package archive at
        // Application.dataPath, through a jar:file URL.
        if (useLocalAsset)
        {
            pathURL = "jar:file://" + Application.dataPath + "!/assets/";
        }
        else
        {
            assetSeverPath = assetSeverPath.Trim().Replace("\\", "/");
            if (assetSeverPath.EndsWith("/") == false) { assetSeverPath += "/"; }
            pathURL = "http://" + assetSeverPath + "assets/";
        }

        // Normalizes again so that backslashes coming from Application.dataPath in the local
        // branch are also replaced.
        pathURL = pathURL.Replace("\\", "/");
        Debuger.Log("Asset Server: " + pathURL, LogPriority.High);
        Debuger.Log("AssetBundle Local Cache: " + (enableAssetBundleLocalCache ? "Enable" : "Disable"), LogPriority.High);
    }

    /// <summary>
    /// 更新网络Cache状态
    /// </summary>
    void Update()
    {
        // The queue is advanced before the cache ages, so a request served from the cache this
        // frame still sees its entry.
        DownLoadUpdate();

        // Only ExistTime entries count down; AlwaysExist entries stay until UnloadCache removes
        // them.
        foreach (KeyValuePair<string, WWWExist> w in cache)
        {
            if (w.Value._existType == WWWExistType.ExistTime)
            {
                // Unscaled delta time, so entries still expire while Time.timeScale is zero.
                w.Value.surplusTime -= Time.unscaledDeltaTime;
                if (w.Value.surplusTime <= 0)
                {
                    clearList.Add(w.Key);
                }
            }
        }

        // i never advances: each pass removes the head of clearList, so the loop drains it
        // completely. Unload(false) frees the bundle's data but keeps objects already loaded from
        // it.
        int i = 0;
        while (i < clearList.Count)
        {
            WWW www = cache[clearList[i]].www;
            www.assetBundle.Unload(false);
            www.Dispose();
            cache.Remove(clearList[i]);
            clearList.RemoveAt(i);
        }
    }

    /// <summary>
    /// index advances only when an entry stays in the list; after a removal the next entry slides
    /// into the same index, which is why those branches leave index unchanged.
    /// </summary>
    void DownLoadUpdate()
    {
        int index = 0;
        while (index < processingDownloads.Count)
        {
            DownloadInfo info = processingDownloads[index];

            // A stopped entry is removed without invoking any callback.
            if (info.downloader.stop)
            {
                processingDownloads.Remove(info);
                DownLoadStop(info);
            }
            // 增加对于WWW.error的判定
            else if (string.IsNullOrEmpty(info.www.error) == false)
            {
                processingDownloads.Remove(info);
                DownLoadFailed(info);
            }
            else if (info.www.isDone)
            {
                processingDownloads.Remove(info);

                DownLoadSuccess(info);
                // The final progress of 1 is sent after onComplete, so callers see completion
                // before full progress.
                if (info.onProgressUpdate != null) info.onProgressUpdate(1);
            }
            else
            {
                if (info.onProgressUpdate != null) info.onProgressUpdate(info.www.progress);
                // 处理超时
                if (info.timeout > 0)
                {
                    // Example: beginTick 10 and timeout 5 keep the entry until
                    // realtimeSinceStartup reaches 15, when it is removed and handled as a
                    // timeout.
                    if (Time.realtimeSinceStartup - info.beginTick >= info.timeout)
                    {
                        processingDownloads.Remove(info);
                        DownLoadTimeout(info);
                    }
                    else
                    {
                        ++index;
                    }
                }
                else
                {
                    ++index;
                }
            }
        }

        // 启动重试
        if (pendingDownloads.Count > 0 && processingDownloads.Count < maxDownloads)
        {
            DownloadInfo info = pendingDownloads[0];
            pendingDownloads.RemoveAt(0);
            processingDownloads.Add(info);
            DownAndUpLoad(info);
        }
    }

    /// <summary>
    /// 单个下载
    /// </summary>
    /// <param name="_shortURL">Short UR.</param>
    /// <param name="_onComplete">On complete.</param>
    /// <param name="_onProgressUpdate">On progress update.</param>
    /// <param name="_existType">Cache.</param>
    public Downloader DownLoad(string _shortURL, Action<WWW, EResult> _onComplete = null, Action<float> _onProgressUpdate = null, WWWExistType _existType = WWWExistType.NotExist)
    {
        // Public entry point: no timeout, not a voice request.
        return DownLoad(_shortURL, -1, _onComplete, _onProgressUpdate, false, _existType);
    }

    /// <summary>
    /// Same as DownLoad, but with a limit in real-time seconds measured from the moment the
    /// download starts.
    /// </summary>
    private Downloader DownloadInSeconds(string _shortURL, float _timeout, Action<WWW, EResult> _onComplete = null, Action<float> _onProgressUpdate = null, WWWExistType _existType = WWWExistType.NotExist)
    {
        return DownLoad(_shortURL, _timeout, _onComplete, _onProgressUpdate, false, _existType);
    }

    /// <summary>
    /// Three outcomes. On a cache hit onComplete runs immediately with Success, no progress is
    /// reported and null is returned. A request already queued absorbs the new callbacks and
    /// returns the existing Downloader. Anything else becomes a new entry.
    /// </summary>
    private Downloader DownLoad(string _shortURL, float _timeout, Action<WWW, EResult> _onComplete = null, Action<float> _onProgressUpdate = null, bool _isVoice = false, WWWExistType _existType = WWWExistType.NotExist)
    {
        WWWExist w;
        if (cache.TryGetValue(_shortURL, out w))
        {
            if (_onComplete != null) _onComplete(w.www, EResult.Success);
            return null;
        }
        // Duplicates are matched by shortURL across both lists, so each URL has at most one
        // transfer. The existType of a later duplicate request is not applied; the first request's
        // value is kept.
        DownloadInfo info = processingDownloads.Find(a => { return a.shortURL == _shortURL; });
        if (info == null)
        {
            info = pendingDownloads.Find(a => { return a.shortURL == _shortURL; });
        }

        // 如果已经在加载队列中（只需考虑没有缓存的情况即可）
        if (info != null)
        {
            // 2014年4月19日 考虑超时设定，只改就的值不够大的情况
            if (info.timeout > 0)
            {
                // Timeouts merge only when the existing entry has one. For example, with an
                // existing 5: a new 8 extends it to 8, a new 3 keeps 5, and a new -1 removes the
                // limit. An existing entry without a limit stays without one.
                if (_timeout <= 0 || (info.timeout < _timeout))
                {
                    info.timeout = _timeout;
                }
            }

            if (_onComplete != null)
            {
                info.onComplete += _onComplete;
            }

            if (_onProgressUpdate != null)
            {
                info.onProgressUpdate += _onProgressUpdate;
            }

            // A pending entry has no WWW yet; its priority is set when it starts. A running
            // request with no listeners drops to low thread priority.
            if (info.www != null)
            {
                if (info.onComplete == null && info.onProgressUpdate == null)
                    info.www.threadPriority = ThreadPriority.Low;
                else
                    info.www.threadPriority = ThreadPriority.Normal;
            }
        }
        // 否则插入新的下载队列
        else
        {
            // Bundles missing from the version table get size 0.
            float assetSize = 0;
            VersionNumInfo version = null;
            if (assetBundleVersions.TryGetValue(_shortURL, out version))
            {
                assetSize = version.size;
            }

            info = new DownloadInfo(_shortURL, assetSize, _timeout, _onComplete, _onProgressUpdate, _existType);
            info.isVoice = _isVoice;
            // Starts the request at once when a slot is free; otherwise it waits for
            // DownLoadUpdate to promote it.
            if (processingDownloads.Count < maxDownloads)
            {
                processingDownloads.Add(info);
                StartDownLoad(info);
            }
            else
            {
                pendingDownloads.Add(info);
            }
        }

        return info.downloader;
    }

    /// <summary>
    /// 上传;
    /// </summary>
    /// <returns>The load.</returns>
    /// <param name="datas">Datas.</param>
    /// <param name="_onComplete">On complete.</param>
    /// <param name="_onProgressUpdate">On progress update.</param>
    public Downloader UpLoad(byte[] datas, Action<WWW, EResult> _onComplete = null, Action<float> _onProgressUpdate = null)
    {
		// Upload target is always upLoadURL. Uploads are never de-duplicated or cached; each call
		// queues a new entry.
		string _shortURL = upLoadURL;
        // The size is in KB: 2048 bytes gives 2.
        DownloadInfo info = new DownloadInfo(_shortURL, (float)datas.Length / (float)1024, datas, _onComplete, _onProgressUpdate);

        if (processingDownloads.Count < maxDownloads)
        {
            processingDownloads.Add(info);
            StartUpLoad(info);
        }
        else
        {
            pendingDownloads.Add(info);
        }

        return info.downloader;
    }

    /// <summary>
    /// 下载沟通过程中的语音;
    /// </summary>
    /// <returns>The voice.</returns>
    /// <param name="_voiceName">Voice name.</param>
    /// <param name="_onComplete">On complete.</param>
    /// <param name="_onProgressUpdate">On progress update.</param>
    public Downloader DownLoadVoice(string _voiceName, Action<WWW, EResult> _onComplete = null, Action<float> _onProgressUpdate = null)
    {
        // The full URL serves as shortURL, so cache and duplicate lookups use it too. isVoice
        // makes StartDownLoad skip pathURL and the version table.
        string shortUrl = "http://" + voiceIP + "/" + _voiceName;
        return DownLoad(shortUrl, -1, _onComplete, _onProgressUpdate, true);
    }

    /// <summary>
    /// Does nothing for paths that aren't cached. The bundle is unloaded without destroying objects
    /// already loaded from it.
    /// </summary>
    public void UnloadCache(string _path)
    {
        WWWExist exist = null;
        if (cache.TryGetValue(_path, out exist))
        {
            exist.www.assetBundle.Unload(false);
            exist.www.Dispose();
            Instance.cache.Remove(_path);
        }
    }

    /// <summary>
    /// Returns bundles only for requests made with AlwaysExist or ExistTime and not yet expired;
    /// otherwise null.
    /// </summary>
    public AssetBundle GetAssetBundle(string _path)
    {
        WWWExist exist = null;
        if (cache.TryGetValue(_path, out exist))
        {
            return exist.www.assetBundle;
        }
        return null;
    }

    /// <summary>
    /// Chooses the voice or asset start path for new and promoted downloads; uploads go through
    /// StartUpLoad instead.
    /// </summary>
    void StartDownLoad(DownloadInfo _info)
    {
        if (_info.isVoice)
        {
            StartDownVoice(_info);
        }
        else
        {
            StartDownLoadAsset(_info);
        }
    }

    /// <summary>
    /// URL choice: listed and islocal reads from the package assets, listed and not local uses
    /// pathURL, and unlisted bundles also use pathURL.
    /// </summary>
    void StartDownLoadAsset(DownloadInfo _info)
    {
        VersionNumInfo info = null;
        bool isNotList = false;
        string URL = "";
        if (assetBundleVersions.TryGetValue(_info.shortURL, out info))
        {
            if (info.islocal)
            {
                URL = "jar:file://" + Application.dataPath + "!/assets/" + _info.shortURL;
            }
            else
            {
                URL = pathURL + _info.shortURL;
            }
        }
        else 
        {
            URL = pathURL + _info.shortURL;
            isNotList = true;
        }

        // Reset on every start, so a retried entry gets a fresh timeout window.
        _info.beginTick = Time.realtimeSinceStartup;
        // With local caching on and a table entry, LoadFromCacheOrDownload uses info.version as
        // the cache version, so a bundle already cached at that version is served without
        // downloading again.
        if (enableAssetBundleLocalCache)
        {
            if (info != null)
            {
                if (_info.www != null)
                {
                    _info.www.Dispose();
                }

				_info.www = WWW.LoadFromCacheOrDownload(URL, info.version);

                if (isNotList)// 不在差异表里,更新差异表;
                {
                    VersionNumInfo temp = new VersionNumInfo();
                    temp.islocal = false;
                    temp.size = info.size;
                    temp.version = info.version;
                    assetBundleVersions.Add(_info.shortURL, temp);
                    Instance.SaveBundleTable(assetBundleVersions);
                }
            }
            else 
            {
            	Debug.LogError ("Version number error, " + _info.shortURL);
            }

        }
        // Plain WWW when caching is disabled or the bundle has no table entry; retried entries
        // arrive here with www cleared by DownLoadFailed.
        if (_info.www == null) 
        {
			_info.www = new WWW(URL);
        }

        if (_info.www != null)
        {
            if (_info.onComplete == null && _info.onProgressUpdate == null)
                _info.www.threadPriority = ThreadPriority.Low;
            else
                _info.www.threadPriority = ThreadPriority.Normal;
        }
    }

    /// <summary>
    /// Voice URLs are already complete, so shortURL is requested as is, without the version table
    /// or the bundle cache.
    /// </summary>
    void StartDownVoice(DownloadInfo _info)
    {
        string URL = _info.shortURL;
        if (_info.www == null)
            _info.www = new WWW(URL);

        if (_info.www != null)
        {
            if (_info.onComplete == null && _info.onProgressUpdate == null)
                _info.www.threadPriority = ThreadPriority.Low;
            else
                _info.www.threadPriority = ThreadPriority.Normal;
        }
    }

    /// <summary>
    /// Posts a multipart form with the bytes in a "voice" field; passing a WWWForm turns the
    /// request into a POST to shortURL.
    /// </summary>
    void StartUpLoad(DownloadInfo _info)
    {
        WWWForm dataPuts = new WWWForm();
        dataPuts.AddBinaryData("voice", _info.formDatas);
        _info.www = new WWW(_info.shortURL, dataPuts);

        if (_info.www != null)
        {
            if (_info.onComplete == null && _info.onProgressUpdate == null)
                _info.www.threadPriority = ThreadPriority.Low;
            else
                _info.www.threadPriority = ThreadPriority.Normal;
        }
    }

    /// <summary>
    /// Used when a pending entry is promoted: a non-empty payload restarts it as an upload,
    /// anything else as a download.
    /// </summary>
    void DownAndUpLoad(DownloadInfo _info)
    {
        if (_info.formDatas != null && _info.formDatas.Length > 0)
        {
            StartUpLoad(_info);
            return;
        }
        StartDownLoad(_info);
    }


    /// <summary>
    /// The entry is cached before the callbacks run, so callbacks can already use GetAssetBundle.
    /// For NotExist requests the bundle is unloaded and the WWW disposed right after the callbacks,
    /// so callers must take what they need during the call. Exceptions thrown by callbacks are
    /// caught, and each subscriber's method is logged with the error.
    /// </summary>
    void DownLoadSuccess(DownloadInfo _info)
    {
        // 增加Cache机制;
        try
        {
            if (_info.existType == WWWExistType.AlwaysExist || _info.existType == WWWExistType.ExistTime)
            {
                WWWExist w = new WWWExist();
                w._existType = _info.existType;
                w.surplusTime = wwwExistTime;
                w.www = _info.www;
                // The indexer overwrites any earlier entry for the same shortURL.
                cache[_info.shortURL] = w;
            }
            if (_info.onComplete != null)    // 抛出下载成功事件
            {
                _info.onComplete.Invoke(_info.www, EResult.Success);
            }

            if (_info.existType == WWWExistType.NotExist)
            {
                // 2014年4月12日 晚上缓存问题修复;
                if (_info.www.assetBundle != null)
                {
                    _info.www.assetBundle.Unload(false);
                }

                _info.www.Dispose();
            }
        }
        catch (Exception e)
        {
            foreach (Delegate dg in _info.onComplete.GetInvocationList())
            {
                Debug.Log(dg.Method);
            }

            Debug.LogError(e);
        }

    }

    /// <summary>
    /// Retries re-enter pendingDownloads rather than processingDownloads, so they wait for a free
    /// slot and restart through DownAndUpLoad. Only the last failure reaches onComplete, with the
    /// WWW still holding its error.
    /// </summary>
    void DownLoadFailed(DownloadInfo _info)
    {
        if (_info.retry-- > 0)
        {
            _info.www.Dispose();
            _info.www = null;
            pendingDownloads.Add(_info);
            return;
        }

        Debuger.LogError("Failed to download " + _info.shortURL + ", " + _info.www.error);
        if (_info.onComplete != null) _info.onComplete(_info.www, EResult.Failed);
    }

    /// <summary>
    /// No retry: onComplete gets TimeOut with the WWW still alive, and the WWW is disposed
    /// afterwards.
    /// </summary>
    void DownLoadTimeout(DownloadInfo _info)
    {
        Debuger.LogWarning("Failed to download " + _info.shortURL + ", Time Out.");
        if (_info.onComplete != null) _info.onComplete(_info.www, EResult.TimeOut);
        _info.www.Dispose();
    }

    /// <summary>
    /// The WWW is disposed and no callback runs, so callers that stop a download hear nothing
    /// further.
    /// </summary>
    void DownLoadStop(DownloadInfo _info)
    {
        Debuger.LogWarning("Failed to download " + _info.shortURL + ", Stop.");
        _info.www.Dispose();
    }
    #region 版本对比

    /// <summary>
    /// 从Assets文件夹中获取版本文件;
    /// </summary>
    public void LoadVersionNum(Action<EResult> _onComplete)
    {
        // With local caching off, no table is loaded and Success is reported at once; bundles then
        // download without cache versions.
        if (enableAssetBundleLocalCache)
        {
            StartCoroutine(LoadVersionNum_Co(_onComplete));
        }
        else
        {
            if (_onComplete != null) _onComplete(EResult.Success);
        }
    }

    /// <summary>
    /// Each line of the server table reads "name,version,size", for example "ui/main,3,12.5", with
    /// the size parsed in invariant culture. The table is cleared before the request, so lookups
    /// made during the wait find no versions. A repeated name throws from Dictionary.Add.
    /// </summary>
    IEnumerator LoadVersionNum_Co(Action<EResult> _onComplete) 
    {
        assetBundleVersions.Clear();
        string URL = pathURL + "VersionNum.txt";

        WWW www = new WWW(URL);
        yield return www;
        // 从服务器下载更新表;
        if (string.IsNullOrEmpty(www.error) == false)
        {
            Debug.LogError("Download Server VersionTable Error: " + www.error);
            if (_onComplete != null) _onComplete(EResult.Failed);
            yield break;
        }

        StringReader stringReader = new StringReader(www.text);
        while (stringReader.Peek() >= 0)
        {
            VersionNumInfo assetInfo = new VersionNumInfo();
            string[] strArray = stringReader.ReadLine().Split(new char[] { ',' });
            string shortUrl = strArray[0];
            assetInfo.shortUrl = shortUrl;
            assetInfo.version = int.Parse(strArray[1]);
            assetInfo.size = float.Parse(strArray[2], System.Globalization.CultureInfo.InvariantCulture);
            assetBundleVersions.Add(shortUrl, assetInfo);
        }
        stringReader.Close();
        if (_onComplete != null) _onComplete(EResult.Success);
    }

    /// <summary>
    /// 更新资源大小;
    /// </summary>
    public void UpdateAssetSize(Action<EResult, float, List<string>> _onComplete)
    {
        if (enableAssetBundleLocalCache)
        {
            StartCoroutine(UpdateAssetSize_CO(_onComplete));
        }
        else
        {
            if (_onComplete != null) _onComplete(EResult.Success, 0, null);
        }
    }

    /// <summary>
    /// Builds the local table in two layers, first the persisted file and then the packaged file,
    /// saves the result, downloads the server table and compares them. It reports the total size
    /// and the names of every server bundle that is missing locally or has a higher server version.
    /// </summary>
    protected IEnumerator UpdateAssetSize_CO(Action<EResult, float, List<string>> _onComplete) 
    {
        assetBundleVersions.Clear();
        // 先读取本地的文件表;
        FileInfo localFileInfo = new FileInfo(Application.persistentDataPath + "/VersionNum.txt");
        if (localFileInfo.Exists)
        {
            StreamReader localStreamReader = localFileInfo.OpenText();
            while (localStreamReader.Peek() >= 0)
            {
                VersionNumInfo assetInfo = new VersionNumInfo();
                string[] strArray = localStreamReader.ReadLine().Split(new char[] { ',' });
                string shortUrl = strArray[0];
                assetInfo.shortUrl = shortUrl;
                assetInfo.version = int.Parse(strArray[1]);
                assetInfo.size = float.Parse(strArray[2], System.Globalization.CultureInfo.InvariantCulture);
                assetInfo.islocal = bool.Parse(strArray[3]);
                assetBundleVersions.Add(shortUrl, assetInfo);
            }
            localStreamReader.Close();
        }

        // 读取内部的文件表;
        WWW localWWW = new WWW(Application.streamingAssetsPath + "/VersionNum.txt");
        yield return localWWW;

        if (string.IsNullOrEmpty(localWWW.error))
        {
            StringReader localStreamReader = new StringReader(localWWW.text);
            while (localStreamReader.Peek() >= 0)
            {
                VersionNumInfo assetInfo;
                string[] strArray = localStreamReader.ReadLine().Split(new char[] { ',' });
                string shortUrl = strArray[0];
                if (assetBundleVersions.TryGetValue(shortUrl, out assetInfo))
                {
                    int localAssetVersion = int.Parse(strArray[1]);
                    // 如果本地资源比之前的新，则覆盖;
                    if (localAssetVersion > assetInfo.version)
                    {
                        assetInfo.version = localAssetVersion;
                        assetInfo.shortUrl = shortUrl;
                        assetInfo.size = float.Parse(strArray[2], System.Globalization.CultureInfo.InvariantCulture);
                        assetInfo.islocal = true;
                    }
                }
                else 
                {
                    assetInfo = new VersionNumInfo();
                    assetInfo.version = int.Parse(strArray[1]);
                    assetInfo.islocal = true;
                    assetInfo.size = float.Parse(strArray[2], System.Globalization.CultureInfo.InvariantCulture);
                    assetInfo.shortUrl = shortUrl;
                    assetBundleVersions.Add(shortUrl, assetInfo);
                }
            }
            localStreamReader.Close();
            // The merged table is saved only when the packaged table could be read.
            SaveBundleTable(assetBundleVersions);
        }

        serverBundleVersion.Clear();

        string URL = pathURL + "VersionNum.txt";
        WWW www = new WWW(URL);
        yield return www;
        // 从服务器下载更新表;
        if (string.IsNullOrEmpty(www.error) == false) 
        {
            Debug.LogError("Download Server VersionTable Error: " + www.error);
            // On failure the merged local table has already been saved; only the comparison is
            // skipped.
            if (_onComplete != null) _onComplete(EResult.Failed, 0, null);
            yield break;
        }
        StringReader stringReader = new StringReader(www.text);
        while (stringReader.Peek() >= 0)
        {
            VersionNumInfo assetInfo = new VersionNumInfo();
            string[] strArray = stringReader.ReadLine().Split(new char[] { ',' });
            string shortUrl = strArray[0];
            assetInfo.shortUrl = shortUrl;
            assetInfo.version = int.Parse(strArray[1]);
            assetInfo.size = float.Parse(strArray[2], System.Globalization.CultureInfo.InvariantCulture);
            assetInfo.islocal = false;
            serverBundleVersion.Add(shortUrl, assetInfo);
        }
        stringReader.Close();

        //前后比较,获取差异资源集;

        float needUpdateAssetSize = 0;
        List<string> needUpdateVersionInfos = new List<string>();
        foreach (KeyValuePair<string, VersionNumInfo> v in serverBundleVersion)
        {
            VersionNumInfo assetInfo = null;
            if (assetBundleVersions.TryGetValue(v.Key, out assetInfo))
            {
                if (v.Value.version > assetInfo.version)
                {
                    if (needUpdateVersionInfos.Contains(v.Key) == false)
                    {
                        needUpdateVersionInfos.Add(v.Key);
                    }
                    needUpdateAssetSize += v.Value.size;
                }
            }
            else 
            {
                if (needUpdateVersionInfos.Contains(v.Key) == false)
                {
                    needUpdateVersionInfos.Add(v.Key);
                }
                needUpdateAssetSize += v.Value.size;
            }
        }
        if (_onComplete != null) _onComplete(EResult.Success, needUpdateAssetSize, needUpdateVersionInfos);
    }

    /// <summary>
    /// 更新真实资源版本;
    /// </summary>
    /// <param name="assetPaths">Asset paths.</param>
    /// <param name="_progress">Progress.</param>
    /// <param name="_complete">On complete.</param>
    public void UpdateVersion(List<string> assetPaths, Action<float> _progress , Action _complete)
    {
        // Does nothing when caching is disabled, and then _complete is not called. With an empty
        // list no download starts, so _complete is not called either.
        if (enableAssetBundleLocalCache)
        {
			Dictionary<string, VersionNumInfo> UpdateTempBundleInfos = new Dictionary<string, VersionNumInfo>();		
			
			foreach (KeyValuePair<string, VersionNumInfo> n in assetBundleVersions) 
			{
				// The copy is keyed by shortUrl and holds the same VersionNumInfo objects as
				// assetBundleVersions, so changes made in the loop below show up in both.
				UpdateTempBundleInfos[n.Value.shortUrl] = n.Value;		// 用于后面批量写入版本表;
			}

			int curLoadCount = 0;
			float curProgress = 0;

			for (int i = 0; i < assetPaths.Count; i++) 
			{
                
				// 下载每一个资源;
				VersionNumInfo lVersionNumInfo;
				if (assetBundleVersions.TryGetValue(assetPaths[i], out lVersionNumInfo))
				{
					// The server version is set before the download starts, so StartDownLoadAsset
					// passes the new version to LoadFromCacheOrDownload and fetches the new bundle
					// rather than the cached one.
					lVersionNumInfo.version = serverBundleVersion[assetPaths[i]].version;
					lVersionNumInfo.islocal = false;		// 把它从本地抹掉;
				}
				else
				{
					lVersionNumInfo = new VersionNumInfo(serverBundleVersion[assetPaths[i]]);
					lVersionNumInfo.islocal = false;
					assetBundleVersions.Add(assetPaths[i], lVersionNumInfo);
				}

				DownVersionNumInfo(lVersionNumInfo, (path) => 
				{
					VersionNumInfo c;
					// Runs only on success. The table is rewritten after each finished bundle, so
					// an interrupted update keeps the bundles already done.
					bool ishave = UpdateTempBundleInfos.TryGetValue(path, out c); 
					if (ishave)
					{
						c.version = serverBundleVersion[path].version;
						c.islocal = false;
						SaveBundleTable(UpdateTempBundleInfos);
					}
					else
					{
						c = new VersionNumInfo(serverBundleVersion[path]);
						c.islocal = false;
						UpdateTempBundleInfos.Add(path, c);
						SaveBundleTable(UpdateTempBundleInfos);
					}

					curLoadCount++;
					// _complete fires only when every path has succeeded; a failed download never
					// reaches this callback, so the count never reaches assetPaths.Count.
					if (curLoadCount == assetPaths.Count && _complete != null)
					{
						_complete();
					}
				}, (_p) =>
				{
					// Each download reports deltas, so the sum is total progress in bundles. For
					// example, four paths each half done give 2 / 4 = 0.5.
					curProgress += _p;
					if(_progress != null)
					{
						_progress(curProgress/assetPaths.Count);
					}
				});
			}
        }
    }

    /// <summary>
    /// Turns cumulative per-download progress into increments. For example, 0.2 and then 0.5 report
    /// 0.2 and 0.3; the final 1 from DownLoadUpdate sends the remainder.
    /// </summary>
    void DownVersionNumInfo(VersionNumInfo _versionNumInfo, Action<string> _complete, Action<float> _progress)
    {
        // 一个断点下载增量;
        float progressDelta = 0;
        DownLoad(_versionNumInfo.shortUrl, (w, e) =>
        {
            if (e == EResult.Success) 
            {
                AssetBundle loadedBundle = w.assetBundle;
                if (_complete != null)
                {
                    _complete(_versionNumInfo.shortUrl);
                }
            }
            else
            {
                Debug.LogError("Download: " + _versionNumInfo.shortUrl + " ERROR, " + e);
            }
        }, (p) =>
        {
            float deltaProgress = p - progressDelta;
            progressDelta = p;
            if (_progress != null)
            {
                _progress(deltaProgress);
            }
        });
    }

    /// <summary>
    /// Rewrites the whole file as "shortUrl,version,size,islocal" lines, with sizes in invariant
    /// culture so that UpdateAssetSize_CO can parse them back. The name column comes from each
    /// value's shortUrl, not from the key.
    /// </summary>
    public void SaveBundleTable(Dictionary<string, VersionNumInfo> versionInfo) 
    {
        FileInfo t = new FileInfo(Application.persistentDataPath + "/VersionNum.txt");
        StreamWriter sw = t.CreateText();
        foreach (KeyValuePair<string, VersionNumInfo> n in versionInfo) 
        {
            string curAssetBundle = n.Value.shortUrl + "," + n.Value.version + "," + n.Value.size.ToString(System.Globalization.CultureInfo.InvariantCulture) +"," + n.Value.islocal;
            sw.WriteLine(curAssetBundle);
        }
        sw.Close();
    }

    /// <summary>
    /// 上传游戏数据;
    /// </summary>
    /// <param name="_onComplete">On complete.</param>
    /// <param name="_progress">Progress.</param>
    public void UploadingGamedata(Action<EResult> _onComplete = null, Action<float> _progress = null) 
    {
        // While an upload is in flight, further calls return without running their callback.
        if (mbIsUploading == false) {
			StartCoroutine (IUploadingGamedata (_onComplete, _progress));
		}
    }

    /// <summary>
    /// 下载游戏数据;
    /// </summary>
    /// <param name="_onComplete">在线游戏时间;第二个参数表示多少时间比较好;</param>
    /// <param name="_progress">Progress.</param>
    public void DownLoadingGamedata(Action<EResult, int> _onComplete, Action<float> _progress = null) 
    {
		StartCoroutine(IDownloadingGamedata(_onComplete, _progress));		
    }

    public void UploadingLog(byte[] _log, Action<EResult> _onComplete)
    {
        StartCoroutine(IUploadingLog(_log, _onComplete));
    }

    /// <summary>
    /// 验证游戏数据合法性，是否已经有档案;
    /// 档案会以账号名为档案名存储在Resource/Record文件夹下文件以.md5为后缀，他是一个文本，里面存了一个md5验证码;
    /// </summary>
    /// <param name="_onComplete"></param>
    public void HasGameData(Action<bool> _onComplete)
    {
        // Maps the result to a bool: true only when the record's md5 file could be fetched.
        StartCoroutine(IHasGameData(er => {
            if (_onComplete != null) _onComplete(er == EResult.Success);
        }));
    }
 
    /// <summary>
    /// 上传游戏记录;
    /// </summary>
    /// <param name="_onComplete"></param>
    /// <param name="_progress"></param>
    /// <returns></returns>
    IEnumerator IUploadingGamedata(Action<EResult> _onComplete, Action<float> _progress) 
    {
        // The flag is cleared only in the null-data path or inside the WebLoader callback, so it
        // stays set until the server answers.
        mbIsUploading = true;
        byte[] bytes = UploadData.PackageData();
        if (bytes == null) // 游戏档案版本和上次一致，不用上传;
        {
            mbIsUploading = false;
            if (_onComplete != null) _onComplete(EResult.Success);
            yield break;
        }
        Dictionary<string, string> _dict = new Dictionary<string, string>();
        // md5_cont is the lowercase hex MD5 of the packed record, from GetMD5.
        _dict["md5_cont"] = GetMD5(bytes);
        _dict["md5_uid"] = GameDataBase.GetMD5(MainGame.gameServerID + "SALT_PLACEHOLDER");
        // The coroutine ends right after sending; the result arrives later through the callback,
        // and the record bytes are attached as the "record" field.
        WebLoader.Instance.DownLoad("setRecord.php?", false, _dict, (r, www, _text) =>
        {
            if (r == WWWFormResult.Success)
            {
				// Only the exact reply "success" counts; any other text is reported as Failed.
				if(_text == "success")	
				{
					// The upload time is recorded only after the server confirms.
					UploadData.SetUpLoadTime(DateTime.Now.Ticks / NumberConst.TENMILLION);
					
					if (_onComplete != null) _onComplete(EResult.Success);
				}
				else if (_onComplete != null) 
				{
					_onComplete(EResult.Failed);
				}
            }
            else if (_onComplete != null) 
			{
				_onComplete(EResult.Failed);
			}
			mbIsUploading = false;
        }, _form =>
        {
            _form.AddBinaryData("record", bytes);
        });

        yield break;
    }

    /// <summary>
    /// 下载GameData;
    /// </summary>
    /// <param name="_onComplete"></param>
    /// <param name="_progress"></param>
    /// <returns></returns>
    IEnumerator IDownloadingGamedata(Action<EResult, int> _onComplete, Action<float> _progress) 
    {
        // Fetches the expected MD5 first, then downloads the record and accepts it only when its
        // MD5 matches. The server can also answer with status words instead of a record.
        bool isok = false;
        string md5 = "";
        WebLoader.Instance.DownLoad("getMd5.php?", true, null, (r, w, _text) =>
        {
            isok = true;
            if (r == WWWFormResult.Success)
            {
                md5 = _text;
            }
        });
        // Polls once per frame; the loop ends only when the WebLoader callback has run.
        while (!isok)
            yield return null;

        // An empty md5 means the request failed or the server sent no hash; nothing else is
        // fetched.
        if (string.IsNullOrEmpty(md5))
        {
            if (_onComplete != null) _onComplete(EResult.Failed, 0);
            yield break;
		}
        WWWForm form = new WWWForm();
        form.AddField("account", MainGame.gameServerID);
        form.AddField("version", GameParamData.Instance.gameVersion);

		// Posts the account and the game version as form fields, then polls every frame,
		// forwarding progress and stopping at the first error.
		string URL = MainGame.wwwIp + "cl1/cl1_getRecord.php";

        WWW www = new WWW(URL, form);

        while (www.isDone == false)
        {
            if (string.IsNullOrEmpty(www.error) == false)
            {
                if (_onComplete != null) _onComplete(EResult.Failed, 0);
                yield break;
            }
            if (_progress != null) _progress(www.progress);
            yield return null;
        }
        if (_progress != null) _progress(1);
        List<string> stringlist = Utils.GetStringListByComma(www.text);

		// The reply is split on commas and its first token decides the outcome. Anything that
		// isn't a known status word is treated as record data.
		switch (stringlist.Count > 0 ? stringlist[0] : "")
		{
			// Falls through to the tail, which reports Frequently.
			case "timeout":
				break;
			case "no key":
            case "no file":
                if (_onComplete != null) _onComplete(EResult.Failed, 0);
                yield break;
            default:
                // Hashes the whole response body, so the record passes only if the body is exactly
                // the bytes the server's MD5 was taken over.
                string MD5Hash = GetMD5(www.bytes);
                if (md5 == MD5Hash)
                {
                    WebLoader.Instance.DownLoad("RecordTimeStamp.php?", true, null, (r, text, _text) =>
                    {
                        // The record is unpacked before the timestamp result is checked, so the
                        // local data is replaced even when this call fails.
                        UploadData.UnpackageData(www.bytes);
                        if (r == WWWFormResult.Success)
                        {
                            if (_onComplete != null) _onComplete(EResult.Success, 0);
                        }
                        else if (_onComplete != null)
                        {
                            _onComplete(EResult.Failed, 0);
                        }
                        www.Dispose();
                    });
                    yield break;
                }
                else
                {
                    if (_onComplete != null) _onComplete(EResult.VerifyFaile, 0);
                    www.Dispose();
                    yield break;
                }
        }

        // Only the "timeout" case reaches this point.
        if (_onComplete == null) 
			yield break; 

        int onlinetime = 0;
        if (stringlist.Count > 1)
        {
            // Example: "timeout,120" reports Frequently with 120; a missing or non-numeric second
            // token reports 0.
            int.TryParse(stringlist[1], out onlinetime);
        }
        _onComplete(EResult.Frequently, onlinetime);
    }

    /// <summary>
    /// 是否有游戏档案，服务器读取档案文件是否存在;
    /// </summary>
    /// <param name="_onComplete"></param>
    /// <returns></returns>
    IEnumerator IHasGameData(Action<EResult> _onComplete) 
    {
        // Checks only that the md5 file can be fetched; its content is not read.
        WWW www = new WWW(MainGame.wwwIp + "Record/" + MainGame.gameServerID + ".md5");
        yield return www;
        if (www.error != null)
        {
            if (_onComplete != null) _onComplete(EResult.Failed);
            yield break;
        }
        if (_onComplete != null) _onComplete(EResult.Success);
    }

    /// <summary>
    /// 上传LOG;
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="_onComplete"></param>
    /// <returns></returns>
    IEnumerator IUploadingLog(byte[] bytes, Action<EResult> _onComplete)
    {
        WWWForm form = new WWWForm();
        form.AddField("account", MainGame.gameServerID);
        // The version field comes from the "nowVersion" preference, 100 when it isn't set.
        form.AddField("version", PlayerPrefs.GetInt("nowVersion", 100) + "");
        form.AddBinaryData("log", bytes);
        string URL = MainGame.wwwIp + "cl1/cl1_log.php";
        WWW www = new WWW(URL, form);
        yield return www;
        if (_onComplete != null) _onComplete(EResult.Success);
        Debug.Log(www.text);
    }

    /// <summary>
    /// 生成md5码;
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public string GetMD5(byte[] bytes)
    {
        // Example: a 0x0a byte becomes "0a", because "x2" pads to two lowercase hex digits; the
        // 16-byte hash therefore yields 32 characters.
        MD5CryptoServiceProvider MD5CSP = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] bytes1 = MD5CSP.ComputeHash(bytes);
        System.Text.StringBuilder mdStr = new System.Text.StringBuilder();
        for (int i = 0; i < bytes1.Length; i++)
        {
            mdStr.Append(bytes1[i].ToString("x2"));
        }
        return mdStr.ToString();
    }
    #endregion
    public void SendZuoBiLog(string _info)
    {
        // The directory is created when missing, and each call appends to log.txt in it, creating
        // the file first when it doesn't exist.
        string _path = Application.persistentDataPath + "//Log//";
        if (Directory.Exists(_path) == false) { Directory.CreateDirectory(_path); }

        FileInfo t = new FileInfo(_path + "log.txt");
        StreamWriter sw = null;
        if (t.Exists == false)
        {
            sw = t.CreateText();
        }
        else
        {
            sw = t.AppendText();
        }
        // Each entry is three lines: the server id, edsKey and the message. The file is flushed
        // and closed before UploadData.UploadLog is called.
        sw.WriteLine(MainGame.gameServerID + " ");
        sw.WriteLine(MainGame.edsKey + " ");
        sw.WriteLine(_info);
        sw.Flush();
        sw.Close();
        UploadData.UploadLog();
    }
}
