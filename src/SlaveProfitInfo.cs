/*
 * Wraps one SlaveProfitData config row so it can be shown through IComonIconInfo. NewProfitInfo is
 * the only way to build one; it logs and returns null when the id is missing. Every display getter
 * reads the config directly, and count is a local quantity kept at zero or above.
 */
using UnityEngine;


public class SlaveProfitInfo : IComonIconInfo
{
    //配置
    private SlaveProfitData mSlaveProfitData;
    /// <summary>
    /// Quantity held, set only through count.
    /// </summary>
    private int mCount;

    private SlaveProfitInfo()
    { }

    // 创建信息
    public static SlaveProfitInfo NewProfitInfo(int _configId)
    {
        // Returns null and logs an error when the config id has no row.
        SlaveProfitData tempData = LoaderManager.Instance.GetConfigData<SlaveProfitData>(_configId);
        if (tempData != null)
        {
            SlaveProfitInfo info = new SlaveProfitInfo();
            info.mSlaveProfitData = tempData;
            return info;
        }
        Debuger.LogError("Can not find the SlaveProfitData id = " + _configId);
        return null;
    }

    #region IComonIconInfo 数据
    public ComonIconInfoType commonType
    {
        get { return ComonIconInfoType.SlaveProfit; }
    }
    //配置id
    public int configId
    {
        get { return mSlaveProfitData.id; }
    }
    // 描述
    public string des
    {
        get { return mSlaveProfitData.description; }
    }
    // 图标
    public string icon
    {
        get
        {
            // icon and name return an empty string when no config is bound; the other getters
            // assume one is.
            if (mSlaveProfitData != null)
                return mSlaveProfitData.icon;
            return "";
        }
    }
    public ItemQualityType quality
    {
        get { return (ItemQualityType)mSlaveProfitData.quality; }
    }
    // 兑换金币数量
    public int exchangeGold
    {
        get { return mSlaveProfitData.exchangeGold; }
    }

    //奴隶死亡惩罚
    public int deathPenalty
    {
        get { return mSlaveProfitData.deathPenalty; }
    }

    public string qualityIcon
    {
        // Frame sprite chosen from the config's quality.
        get { return Utils.GetSpriteNameOfFrameByItemType(quality); }
    }

    public string name
    {
        get
        {
            if (mSlaveProfitData != null)
                return mSlaveProfitData.name;
            return "";
        }
    }

    public int count
    {
        get { return mCount; }
        set
        {
            // Negative values are clamped, so setting -3 stores 0.
            int nv = Mathf.Max(0, value);
            if (mCount != nv)
            {
                mCount = nv;
            }
        }
    }
    #endregion
}
