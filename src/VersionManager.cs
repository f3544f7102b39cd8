/*
 * Simple data holders for downloads: a URL with its size and a stop flag, version records, and a
 * WWW request with its type and remaining time.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Downloader
{
    public string shortURL
    {
        get;
        private set;
    }
    public bool stop
    {
        get;
        set;
    }
    public float size
    {
        get;
        private set;
    }

    public Downloader(string _shortURL, float _size)
    {
        shortURL = _shortURL;
        size = _size;
    }
}

public class VersionNumInfo
{
    public string shortUrl;
    public int version;
    public float size;
    public bool islocal = false;

    /// <summary>
    /// Copies the URL, version and size, while islocal keeps its default of false.
    /// </summary>
    public VersionNumInfo(VersionNumInfo _versionNumInfo)
    {
        this.shortUrl = _versionNumInfo.shortUrl;
        this.version = _versionNumInfo.version;
        this.size = _versionNumInfo.size;
    }

    public VersionNumInfo()
    {
    }
}

public class WWWExist
{
    public UnityEngine.WWW www;
    public WWWExistType _existType;
    public float surplusTime = 0;
}
