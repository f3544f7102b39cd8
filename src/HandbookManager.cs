/*
 * Keeps the player's unlocked handbook entries in memory, keyed and sorted by config id, and
 * persists them through the protobuf save. Init rebuilds the set from the saved message, SaveData
 * writes each entry back with its new flag, and the HandBookOpen event adds entries while the game
 * runs.
 */
using System.Collections.Generic;
public class HandbookManager : GameDataBase
{
    private static HandbookManager Instance;
    public static HandbookManager GetInst()
    {
        return Instance;
    }
    //词条字典
    SortedDictionary<int, HandbookInfo> mDicHandBook = new SortedDictionary<int, HandbookInfo>();

    public override void Init()
    {
        Instance = this;


        // Entries for which NewHandbookInfo returns null are skipped. A repeated config id in the
        // save overwrites the earlier one through the indexer instead of throwing.
        this.PBDeSerialize<NFMsg.HandbookData>((data) =>
        {
            for (int i = 0; i < data.handbooks.Count; ++i)
            {
                HandbookInfo info = HandbookInfo.NewHandbookInfo(data.handbooks[i].configId);
                if (info != null)
                {
                    // The save stores the flag as an int, where 1 means new; SaveData writes it
                    // back the same way.
                    info.isNew = (data.handbooks[i].isNew == 1);
                    mDicHandBook[info.configID] = info;
                }
            }
            // A nonzero MainGame.fileNumber that differs from the number stored with this data
            // sets IapManager.fileIsZuobi.
            if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
            {
                IapManager.fileIsZuobi = true;
            }
        }, true);
    }
    public override void SaveData()
    {
        NFMsg.HandbookData data = new NFMsg.HandbookData();
        var e = mDicHandBook.GetEnumerator();
        while (e.MoveNext())
        {
            NFMsg.HandbookInfo info = new NFMsg.HandbookInfo();
            info.configId = e.Current.Value.configID;
            info.isNew = e.Current.Value.isNew ? 1 : 0;
            data.handbooks.Add(info);
        }
        data.filenumber = MainGame.fileNumber;
        this.ProtobufSave(data, true);
    }
    public override void Clear()
    {
        mDicHandBook.Clear();
    }
    public override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.HandBookOpen, OnHandBookOpen);
    }
    public List<HandbookInfo> GetHandbookInfoList()
    {
        // Returns a copy, so callers can reorder or remove items without changing the dictionary.
        return new List<HandbookInfo>(mDicHandBook.Values);
    }
    public HandbookInfo GetHandbookInfo(int _configid)
    {
        HandbookInfo info;
        if (mDicHandBook.TryGetValue(_configid, out info))
        {
            return info;
        }
        return null;
    }
    public bool HasOpenHandBook(int _handbookID)
    {
        return (GetHandbookInfo(_handbookID) != null);
    }
    public int GetHandBookCount()
    {
        return mDicHandBook.Count;
    }
    /// <summary>
    /// Returns false when the id is already unlocked or NewHandbookInfo gives null. The presence
    /// check above is what keeps Dictionary.Add from throwing on a duplicate.
    /// </summary>
    public bool AddHandbook(int _configid)
    {
        if (GetHandbookInfo(_configid) != null)
        {
            return false;
        }
        HandbookInfo info = HandbookInfo.NewHandbookInfo(_configid);
        if (info != null)
        {
            info.isNew = true;
            mDicHandBook.Add(_configid, info);
            return true;
        }
        return false;
    }
    protected void OnHandBookOpen(System.EventArgs _e)
    {
        // Events carrying any other argument type are ignored; param1 is the config id to unlock.
        EventArgs<int> arg = _e as EventArgs<int>;
        if (arg == null)
        {
            return;
        }
        AddHandbook(arg.param1);
    }
}
