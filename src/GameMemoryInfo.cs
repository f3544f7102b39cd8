/*
 * Pairs a GameMemoryData config row with a timestamp and formats both as a dated line of localized
 * text.
 */
using UnityEngine;
using System;
public class GameMemoryInfo
{

    public long time;

    protected GameMemoryData mGameMemoryData;

    public GameMemoryInfo(GameMemoryData _data)
    {
        mGameMemoryData = _data;
    }

    /// <summary>
    /// Logs an error and returns null when the id is not in config, so callers must check the
    /// result.
    /// </summary>
    public static GameMemoryInfo NewGameMemoryInfo(int _id)
    {
        GameMemoryData data = LoaderManager.Instance.GetConfigData<GameMemoryData>(_id);
        if (data != null)
        {
            return new GameMemoryInfo(data);
        }
        Debug.LogError("can not find the GameMemoryData id = " + _id);
        return null;
    }




    /// <summary>
    /// Month and day are padded to two digits, so month 3 and day 5 give "-03-05"; the time is
    /// first converted with GameUtils.GetServerTime.
    /// </summary>
    public string des
    {
        get {
            DateTime _time = GameUtils.GetServerTime(time);
            return _time.Year + "-" + _time.Month.ToString("00") 
            + "-" + _time.Day.ToString("00")+ " " +LanguageManager.Instance.GetLanguage(mGameMemoryData.infoLid);
         }
    }
    public int configID
    {
        get { return mGameMemoryData.id; }
    }
}
