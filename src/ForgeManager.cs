/*
 * Keeps the learned forge entries, keyed by config id. It rebuilds them from the encrypted save at
 * Init and queues their ids for saving on SaveData. Init sets the instance used by GetInst and
 * loads each saved id through AddForgeInfo in init mode, so no learn event fires. Later calls to
 * AddForgeInfo fire ForgeLearn, and FunctionManager reacts to that event by opening the forge
 * function. Every lookup method returns a new list, so a caller can change the list without
 * touching the dictionary.
 */
using System.Collections.Generic;
using NFMsg;
using ProtoBuf;
using UnityEngine;


public class ForgeManager : GameDataBase
{

    /// <summary>
    /// Holds at most one entry per config id, so AddForgeInfo ignores an id that is already
    /// present.
    /// </summary>
    private readonly Dictionary<int, ForgeInfo> forgeInfos = new Dictionary<int, ForgeInfo>();
    static ForgeManager Instance;
    public static ForgeManager GetInst()
    {
        return Instance;
    }

    public override void Init()
    {
        Instance = this;
        PBDeSerialize<Forge>((Forge data) =>
        {
            for (int i = 0; i < data.configId.Count; i++)
            {
                AddForgeInfo(data.configId[i], true);
            }
            // A fileNumber of 0 is the value read when PlayerPrefs holds no counter, so the check
            // is skipped then; for example, saved 5 against stored 6 sets IapManager.fileIsZuobi.
            if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
            {
                IapManager.fileIsZuobi = true;
            }
        });
    }

    public override void Clear()
    {
        forgeInfos.Clear();
    }

    /// <summary>
    /// Passing _init as true suppresses the ForgeLearn event, which Init uses while loading. An id
    /// for which NewForge returns null is only logged and is not stored.
    /// </summary>
    public void AddForgeInfo(int _configId, bool _init = false)
    {
        if (!forgeInfos.ContainsKey(_configId))
        {
            ForgeInfo mForgeInfo = ForgeInfo.NewForge(_configId);
            if (mForgeInfo != null)
            {
                forgeInfos[_configId] = mForgeInfo;
                if (_init == false)
                    EventGenerator.FireEvent(GeneratorType.ForgeLearn, mForgeInfo);
            }
            else
            {
                Debuger.LogError("can not find the froge id = " + _configId);
            }
        }
    }

    /// <summary>
    /// Scans every entry in dictionary order and returns a new list, which is empty when no entry
    /// matches.
    /// </summary>
    public List<ForgeInfo> GetForgeInfoByItemType(ItemSubType _itemSubType)
    {
        List<ForgeInfo> forgeInfoList = new List<ForgeInfo>();
        Dictionary<int, ForgeInfo>.Enumerator iter = forgeInfos.GetEnumerator();

        while (iter.MoveNext())
        {
            if (iter.Current.Value.itemsubType == _itemSubType)
            {
                forgeInfoList.Add(iter.Current.Value);
            }
        }
        return forgeInfoList;
    }

    /// <summary>
    /// Calls List.Contains once per entry, so the cost grows with both counts; an empty type list
    /// gives an empty result.
    /// </summary>
    public List<ForgeInfo> GetForgeInfoByItemType(List<ItemSubType> _itemSubTypes)
    {
        List<ForgeInfo> forgeInfoList = new List<ForgeInfo>();
        Dictionary<int, ForgeInfo>.Enumerator iter = forgeInfos.GetEnumerator();

        while (iter.MoveNext())
        {
            if (_itemSubTypes.Contains(iter.Current.Value.itemsubType))
            {
                forgeInfoList.Add(iter.Current.Value);
            }
        }
        return forgeInfoList;
    }

    public List<ForgeInfo> GetForgeInfos()
    {
        List<ForgeInfo> forgeInfoList = new List<ForgeInfo>();
        Dictionary<int, ForgeInfo>.Enumerator iter = forgeInfos.GetEnumerator();

        while (iter.MoveNext())
        {
            forgeInfoList.Add(iter.Current.Value);
        }
        return forgeInfoList;
    }

    /// <summary>
    /// An empty dictionary queues nothing, so the file from the previous save is left as it is.
    /// </summary>
    public override void SaveData()
    {
        if (forgeInfos.Count > 0)
        {
            Dictionary<int, ForgeInfo>.Enumerator iter = forgeInfos.GetEnumerator();
            Forge triggerSave = new Forge();
            while (iter.MoveNext())
            {
                // Only the keys are saved; Init rebuilds each ForgeInfo from config through
                // ForgeInfo.NewForge.
                triggerSave.configId.Add(iter.Current.Key);
            }
            triggerSave.filenumber = MainGame.fileNumber;
            ProtobufSave(triggerSave);
        }
    }
}
