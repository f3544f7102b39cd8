/*
 * Records how many times each CD key id has been used and saves the counts through the protobuf
 * helpers of GameDataBase. Init sets the static instance and loads the saved Iap message into a
 * dictionary; SaveData writes the dictionary back along with MainGame.fileNumber. On load, a saved
 * file number that differs from a non-zero current number sets IapManager.fileIsZuobi.
 */
using NFMsg;
using System.Collections.Generic;

/// <summary>
/// cdkey 使用数量记录
/// </summary>
public class CDKeyManager : GameDataBase
{
    /// <summary>
    /// Set only in Init, so GetInst returns null until Init has run.
    /// </summary>
    private static CDKeyManager Instance;

    public static CDKeyManager GetInst()
    {
        return Instance;
    }

    public override void Init()
    {
        Instance = this;
        PBDeSerialize<Iap>((data) =>
        {
            for (int i = 0; i < data.cdkeys.Count; i++)
            {
                // Plain assignment: if the saved data has an id more than once, the last count
                // wins.
                mDicCdKey[data.cdkeys[i].id] = data.cdkeys[i].count;
            }
			// The check is skipped when MainGame.fileNumber is 0; otherwise the flag is set if the
			// stored number differs, and nothing here clears it.
			if(MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
			{
				IapManager.fileIsZuobi = true; 
			}

        }, true);
    }

    public override void SaveData()
    {
        Iap save = new Iap();

        // Every dictionary entry becomes one CdKey record, so ids that were never added are not
        // saved.
        foreach (var item in mDicCdKey)
        {
            CdKey _cdkey = new CdKey();
            _cdkey.id = item.Key;
            _cdkey.count = item.Value;
            save.cdkeys.Add(_cdkey);
        }

        save.filenumber = MainGame.fileNumber;

        ProtobufSave(save, true);
    }

    public override void Clear()
    {
        mDicCdKey.Clear();
    }

    /// <summary>
    /// 获取CdKey使用的数量
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public int GetCdKeyCount(string _id)
    {
        int _count = 0;
        // Unknown ids read as 0; the dictionary throws on a null id.
        if (mDicCdKey.TryGetValue(_id, out _count))
        {
            return _count;
        }
        return 0;
    }

    /// <summary>
    /// 添加CdKey的使用数量
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_addCount"></param>
    public void AddCdKeyCount(string _id, int _addCount = 1)
    {
        // Read, add, store: an id with count 2 and the default _addCount of 1 ends at 3, and a new
        // id ends at _addCount.
        int _count = GetCdKeyCount(_id);
        _count += _addCount;
        mDicCdKey[_id] = _count;
    }

    /// <summary>
    /// CdKey使用数量记录
    /// </summary>
    private Dictionary<string, int> mDicCdKey = new Dictionary<string, int>();
}
