/*
 * Tracks story chapters and their stories: StoryChapterInfo and StoryInfo wrap per-chapter and
 * per-story config rows, and StoryManager owns all chapters in a dictionary keyed by chapter id.
 * Story ids are built as chapterId * 1000 + position, so a story id alone locates its chapter.
 * Init builds the chapters from config and then applies the saved lock, open and new flags and the
 * dialogue counters, and SaveData writes the same fields back. Stories open through AddStory,
 * either directly or when a chapter unlocks because the player's highest floor reaches its
 * OpenFloor. GetFormatStr expands {key} tags in story text using the manager's counters and the
 * player's values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one chapter's config row, its unlock state and the StoryInfo objects built for it.
/// </summary>
public class StoryChapterInfo
{
    protected StoryChapterData mStoryChapterData;
    /// <summary>
    /// Shown over sumCount in progressStr; for example, 2 finished out of 5 configured stories
    /// gives "2/5".
    /// </summary>
    public int finishCount;
    public List<StoryInfo> storyinfoList
    {
        get
        {
            return mListStoryInfo;
        }
    }
    protected List<StoryInfo> mListStoryInfo = new List<StoryInfo>();
    /// <summary>
    /// Chapters start locked. Init clears this from saved data, or OpenUnlockStoryChapter clears it
    /// once the player's highest floor reaches OpenFloor.
    /// </summary>
    public bool isLocked = true;
    public StoryChapterInfo(StoryChapterData _data)
    {
        mStoryChapterData = _data;
        // Stories are looked up by chapterId * 1000 + i + 1, so chapter 3 with storyCount 2 loads
        // ids 3001 and 3002.
        for (int i = 0; i < _data.storyCount; ++i)
        {
            StoryData info = LoaderManager.Instance.GetConfigData<StoryData>(_data.id * 1000 + i + 1);
            // A missing row is logged and skipped, so the list can be shorter than sumCount, which
            // still reports the configured storyCount.
            if (info != null)
            {
                StoryInfo pinfo = new StoryInfo(info);
                mListStoryInfo.Add(pinfo);
            }
            else
            {
                Debuger.LogError("Can not find the StoryData id = " + i);
            }
        }
    }

    public string name
    {
        get
        {
            return Utils.GetLanguage(mStoryChapterData.nameLid);
        }
    }
    public int sumCount
    {
        get
        {
            return mStoryChapterData.storyCount;
        }
    }
    public string progressStr
    {
        get
        {
            return finishCount + "/" + sumCount;
        }
    }
    public int configID
    {
        get
        {
            return mStoryChapterData.id;
        }
    }
    public int OpenFloor
    {
        get
        {
            return mStoryChapterData.openFloor;
        }
    }
    public StoryInfo GetStoryInfo(int _configid)
    {
        // Returns null when no story in this chapter has the id, such as an id that belongs to
        // another chapter.
        return mListStoryInfo.Find(a => a.configID == _configid);
    }

    public StoryInfo firstStory
    {
        get
        {
            // Null for a chapter whose story list is empty.
            if (mListStoryInfo.Count > 0)
            {
                return mListStoryInfo[0];
            }
            return null;
        }
    }
    public bool hasNewStory
    {
        get
        {
            for (int i = 0; i < mListStoryInfo.Count; ++i)
            {
                if (mListStoryInfo[i].isNew)
                    return true;
            }
            return false;
        }
    }
    public bool hasAllOpen
    {
        get
        {
            // True for an empty list, since no story fails the check.
            for (int i = 0; i < mListStoryInfo.Count; ++i)
            {
                if (!mListStoryInfo[i].hasOpen)
                    return false;
            }
            return true;
        }
    }
}

/// <summary>
/// Wraps one StoryData row together with its open and new flags.
/// </summary>
public class StoryInfo
{
    protected StoryData mStoryData;

    /// <summary>
    /// Set by AddStory and by Init from save data. Once it is true, AddStory leaves the story
    /// unchanged.
    /// </summary>
    public bool hasOpen = false;

    private bool mIsNew = false;

    public StoryInfo(StoryData _data)
    {
        mStoryData = _data;
    }

    public string name
    {
        get
        {
            return Utils.GetLanguage(mStoryData.nameLid);
        }
    }

    public int configID
    {
        get
        {
            return mStoryData.id;
        }
    }

    public int storyValue
    {
        get
        {
            return mStoryData.storyValue;
        }
    }
    public int propertyId
    {
        get
        {
            return mStoryData.propertyId;
        }
    }
    public int dataLids
    {
        get
        {
            return mStoryData.dataLids;
        }
    }
    public string GetDesStr()
    {
        // Removes every '&' from the localized description text.
        return LanguageManager.Instance.GetLanguage(mStoryData.dataLids).Replace("&","");
    }
    public bool isNew
    {
        get
        {
            return mIsNew;
        }
        set
        {
            // Fires StoryNewUpdate only when the value actually changes, so assigning the same
            // value twice raises one event.
            if (mIsNew != value)
            {
                mIsNew = value;
                EventGenerator.FireEvent(GeneratorType.StoryNewUpdate, this);
            }
        }
    }

    /// <summary>
    /// 章节序号
    /// </summary>
    public int chapterIdx
    {
        get
        {
            // Integer division recovers the chapter id; for example, story 3002 gives 3.
            return configID / 1000;
        }
    }
}

/// <summary>
/// Owns all chapters. Instance is set in Init, so GetInst returns null before Init has run.
/// </summary>
public class StoryManager : GameDataBase
{
    private static StoryManager Instance = null;
    /// <summary>
    /// 曾跟左道童子做过交易
    /// </summary>
    public int evilValue = 0;
    /// <summary>
    /// 与镇长交易的次数
    /// </summary>
    public int goodValue = 0;
    /// <summary>
    /// These counters, with evilValue and goodValue, are changed by OnFinishDialog and round-trip
    /// through SaveData and Init.
    /// </summary>
    public int gameReason = 0;
    public int dialogueParam = 0;
    /// <summary>
    /// Bit field: OnFinishDialog sets bit n - 1 for an event parameter n.
    /// </summary>
    public long eventParam = 0;

    /// <summary>
    /// Cycles through 0 to 3 in ShowStory's "ciyuanbazang" case. SaveData does not write it, so the
    /// cycle restarts with each new manager.
    /// </summary>
    private int mGiveGoldCount = 0;

    private Dictionary<int, StoryChapterInfo> mDicStory = new Dictionary<int, StoryChapterInfo>();

    public static StoryManager GetInst()
    {
        return Instance;
    }

    /// <summary>
    /// Each value is a single bit, the same form as the bits OnFinishDialog sets in eventParam.
    /// </summary>
    public enum StoryEventName
    {
        refuseJianSuDashi = 1,
        giveGoldToMiniLaoRen1 = 1 << 1,
        giveGoldToMiniLaoRen2 = 1 << 2,
        acceptXunwenLaoRenGold = 1 << 3,
        challengeMaNiWuSi = 1 << 4,
        giveGoldToMiniLaoRen3 = 1 << 5,
        helpWeiBiYa = 1 << 6,
        killGeNaiYa = 1 << 7,
        daDuKillDragon = 1 << 8
    }

    #region - 继承方法 -

    public override void Init()
    {
        Instance = this;
        List<StoryChapterData> configs = LoaderManager.Instance.GetAllConfigData<StoryChapterData>();
        foreach (StoryChapterData item in configs)
        {
            StoryChapterInfo info = new StoryChapterInfo(item);
            // Dictionary.Add throws on a duplicate chapter id, including when Init runs a second
            // time without Clear.
            mDicStory.Add(info.configID, info);        //把剧本的章节添加到字段中
        }
        // The callback applies saved state to the newly built chapters and skips chapters or
        // stories that are no longer in config. OpenUnlockStoryChapter runs only when
        // PBDeSerialize returns true.
        if (!PBDeSerialize<NFMsg.ChapterData>(data =>
          {
              for (int i = 0; i < data.chapterInfos.Count; ++i)
              {
                  StoryChapterInfo info = GetStoryChapterInfo(data.chapterInfos[i].configId);
                  if (info != null)
                  {
                      info.isLocked = data.chapterInfos[i].locked == 1;
                  }
                  if (info == null)
                  {
                      continue;
                  }
                  for (int j = 0; j < data.chapterInfos[i].storyInfos.Count; ++j)
                  {
                      StoryInfo stInfo = info.GetStoryInfo(data.chapterInfos[i].storyInfos[j].configId);
                      if (stInfo != null)
                      {
                          // Assignment goes through the isNew setter, so restoring a new story
                          // fires StoryNewUpdate during Init.
                          stInfo.isNew = (data.chapterInfos[i].storyInfos[j].isNew == 1);
                          stInfo.hasOpen = (data.chapterInfos[i].storyInfos[j].hasOpen == 1);
                      }
                  }
              }
              evilValue = data.evilValue;
              goodValue = data.goodValue;
              gameReason = data.gameReason;
              dialogueParam = data.dialogueParam;
              eventParam = data.eventParam;
              // A nonzero current file number that differs from the saved filenumber sets
              // IapManager.fileIsZuobi. SaveData writes MainGame.fileNumber so this comparison can
              // be made on the next load.
              if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
              {
                  IapManager.fileIsZuobi = true;
              }
          }, true))
        {
            OpenUnlockStoryChapter();
        }
    }
    public override void SaveData()
    {
        // Writes every chapter and every story with the same fields the Init callback reads back,
        // so a field added here needs matching handling there.
        Dictionary<int, StoryChapterInfo>.Enumerator enor = mDicStory.GetEnumerator();
        NFMsg.ChapterData msgChapters = new NFMsg.ChapterData();
        while (enor.MoveNext())
        {
            NFMsg.ChapterInfo msg = new NFMsg.ChapterInfo();
            msg.configId = enor.Current.Value.configID;
            msg.locked = enor.Current.Value.isLocked ? 1 : 0;
            List<StoryInfo> infos = enor.Current.Value.storyinfoList;
            for (int i = 0; i < infos.Count; ++i)
            {
                NFMsg.StoryInfo info = new NFMsg.StoryInfo();
                info.configId = infos[i].configID;
                info.isNew = infos[i].isNew ? 1 : 0;
                info.hasOpen = infos[i].hasOpen ? 1 : 0;
                msg.storyInfos.Add(info);
            }
            msgChapters.chapterInfos.Add(msg);
        }
        msgChapters.evilValue = evilValue;
        msgChapters.goodValue = goodValue;
        msgChapters.gameReason = gameReason;
        msgChapters.dialogueParam = dialogueParam;
        msgChapters.eventParam = eventParam;
        msgChapters.filenumber = MainGame.fileNumber;
        ProtobufSave(msgChapters, true);
    }

    public override void Clear()
    {
        // Drops all chapters. GetStoryChapterInfo then returns null until Init rebuilds them.
        mDicStory.Clear();
    }

    public override void OnRegisterEvent()
    {
        // Changes to the highest floor reach OnPlayerAttrChange, which reruns the chapter unlock.
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    #endregion
    /// <summary>
    /// Unlocks every chapter and opens every configured story through AddStory. AddStory skips
    /// stories that are already open, so their storyValue is not added twice.
    /// </summary>
    public void AddAllStoryTest()
    {
        List<StoryChapterData> configs = LoaderManager.Instance.GetAllConfigData<StoryChapterData>();
        foreach (KeyValuePair<int, StoryChapterInfo> item in mDicStory)
        {
            item.Value.isLocked = false;
        }
        foreach (StoryChapterData item in configs)
        {
            int num = item.storyCount;
            for (int i = 0; i < num; ++i)
            {
                AddStory(item.id * 1000 + i + 1);
            }
        }
    }

    /// <summary>
    /// 获取故事章节列表
    /// </summary>
    /// <returns></returns>
    public List<StoryChapterInfo> GetStoryChapterInfoList()
    {
        // Returns a copy, so callers can change the list without touching the dictionary. The
        // order follows the dictionary.
        return new List<StoryChapterInfo>(mDicStory.Values);
    }

    /// <summary>
    /// 根据ID获取故事列表
    /// </summary>
    /// <param name="_configid"></param>
    /// <returns></returns>
    public StoryChapterInfo GetStoryChapterInfo(int _configid)
    {
        StoryChapterInfo info;
        if (mDicStory.TryGetValue(_configid, out info))
        {
            return info;
        }
        return null;
    }

    /// <summary>
    /// 替换故事文本中的特殊标签
    /// </summary>
    /// <param name="_str"></param>
    /// <returns></returns>
    public string GetFormatStr(string _str)
    {
        // Scans one character at a time: text inside braces becomes a key passed to GetDataString,
        // and everything else is copied. With evilValue 3, "Pay {evilgold}" becomes "Pay 600".
        // Text after an unclosed '{' is not output.
        string reStr = "";
        string keyStr = "";
        bool isKey = false;
        for (int i = 0; i < _str.Length; ++i)
        {
            if (_str[i] == '{')
            {
                isKey = true;
                keyStr = "";
            }
            else if (_str[i] == '}')
            {
                reStr += GetDataString(keyStr);
                isKey = false;
            }
            else if (isKey)
            {
                keyStr += _str[i].ToString();
            }
            else
            {
                reStr += _str[i].ToString();
            }
        }
        return reStr;
    }
    protected string GetDataString(string _name)
    {
        switch (_name)
        {
            case "evilgold":
                return evilGold.ToString();
            case "traingold":
                return trainGold.ToString();
            case "jiaohua":
                return PlayerInfo.instance.jiaoHuaZhongDu.ToString();
            case "beiguvalue":
                return PlayerInfo.instance.beiguValue.ToString();
            case "beigucost":
                return PlayerInfo.instance.beiguCost.ToString();
            case "hongliansuolian":
                // A hongLianCount of 2 gives (2 + 1) * 30 = 90.
                return ((PlayerInfo.instance.hongLianCount + 1) * 30).ToString();
            case "honglianqiyue":
                return (PlayerInfo.instance.hongLianCount + 1).ToString();
            case "anqiyuan":
                return (PlayerInfo.instance.GetAnQiYuanCount() + 1).ToString();
            case "anqiyuankillcount":
                return PlayerInfo.instance.anQiYuanKillCount.ToString();
            default:
                // An unknown key comes back as its bare name, without the braces.
                return _name;
        }
    }
    /// <summary>
    /// 与左道童子接触过次数，与左道童子交易邪恶金币计算公式= max(1, 左道童子接触过次数)*200
    /// </summary>
    public int evilGold
    {
        get
        {
            // An evilValue of 0 or below gives 200, and an evilValue of 3 gives 600.
            return System.Math.Max(1, evilValue) * 200;
        }
    }
    /// <summary>
    /// 捐赠经验的数额，与左道童子接触过次数计算公式= max(1, 左道童子接触过次数)
    /// </summary>
    public int trainGold
    {
        get
        {
            return Math.Max(1, evilValue);
        }
    }

    /// <summary>
    /// 对话选择结束后
    /// </summary>
    /// <param name="_info"></param>
    public void OnFinishDialog(DialogChoiceInfo _info)
    {
        // The choice's deltas are added to the running counters.
        gameReason += _info.gameReason;
        evilValue += _info.evil;
        goodValue += _info.good;
        // For choices with configID above 200, the parameter accumulates and a negative value
        // resets it to 0. Otherwise it replaces the stored value.
        if (_info.configID > 200)
        {
            if (_info.dialogueParam < 0)
            {
                dialogueParam = 0;
            }
            else
            {
                dialogueParam += _info.dialogueParam;
            }
        }
        else
        {
            dialogueParam = _info.dialogueParam;
        }

        // An event parameter of 3 sets bit 2, adding 4 to eventParam. A value of 0 or below sets
        // nothing.
        if (_info.eventParam > 0)
        {
            eventParam |= (((long)1) << (_info.eventParam - 1));
        }
    }

    protected int OpenUnlockStoryChapter()
    {
        Dictionary<int, StoryChapterInfo>.Enumerator enor = mDicStory.GetEnumerator();
        // Unlocks each locked chapter whose OpenFloor is at most the highest floor and opens its
        // first story, chapterId * 1000 + 1. It stops at the first chapter whose first story was
        // newly opened and returns that chapter's id, leaving later chapters for a later call. If
        // none qualifies, it returns 0.
        int floor = PlayerInfo.instance.highestFloor;
        while (enor.MoveNext())
        {
            if (enor.Current.Value.isLocked)
            {
                if (enor.Current.Value.OpenFloor <= floor)
                {
                    enor.Current.Value.isLocked = false;
                    if (AddStory(enor.Current.Value.configID * 1000 + 1))
                    {
                        return enor.Current.Value.configID;
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 增加对话
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public bool AddStory(int _id)
    {
        // Gets the chapter id from the story id; for example, 3002 / 1000 = 3.
        int chapterConfigid = _id / 1000;

        StoryChapterInfo chapter = GetStoryChapterInfo(chapterConfigid);
        if (chapter != null)
        {
            StoryInfo info = chapter.GetStoryInfo(_id);
            // Only an unopened story is changed, so a repeat call returns false and grants
            // nothing.
            if (info != null && !info.hasOpen)
            {
                info.hasOpen = true;
                // The setter fires StoryNewUpdate.
                info.isNew = true;
                PlayerInfo.instance.storyPoint += info.storyValue;
                if (info.propertyId != 0)
                {
                    PlayerInfo.instance.AdditionalProperty(info.propertyId);
                }
                // Checked after opening, so the achievement update fires when this story is the
                // one that completes its chapter.
                if (chapter.hasAllOpen)
                {
                    EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.story, 1, AchievementUpdateType.add, chapter.configID);
                }
                return true;
            }
            return false;
        }
        return false;
    }

    private void OnPlayerAttrChange(EventArgs _e)
    {
        var ee = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        // Events with other argument types are ignored.
        if (ee == null) return;
        PropertyName ptype = ee.param2.propertyName;
        if (ptype == PropertyName.HighestFloor)
        {
            OpenUnlockStoryChapter();
        }
    }

    /// <summary>
    /// 发生了什么事件，并做处理
    /// </summary>
    /// <param name="_event"></param>
    /// <param name="_param"></param>
    public void ShowStory(string _event, string _param = "")
    {
        switch (_event)
        {
            case "seal":
                EquipItemInfo temp = PlayerInfo.instance.GetEquip(ItemSubType.Sword);
                if (temp != null && temp.isSeal)
                {
                    PlayerInfo.instance.UnfixEquip(temp);
                }
                break;
            case "initAbility":
            {
                UIManager.Instance.OpenWindow<AbilityChooseWindow>();
            }
            break;
            case "dravilix":
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.dravilix, 1, AchievementUpdateType.add, 0);
                break;
            case "thanksgiving":
                if (!string.IsNullOrEmpty(_param))
                {
                    // int.Parse throws on a parameter that is not empty and not numeric.
                    EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.thanksgiving, 1, AchievementUpdateType.greaterEqual, int.Parse(_param));
                }
                break;
            case "ciyuanbazang":
                int amounts = 0;
                // A failed parse leaves amounts at 0, so no gold is given.
                int.TryParse(_param, out amounts);
                // The multiplier runs 1, 2, 3, 4 and then repeats. With the parameter "50",
                // successive calls give 50, 100, 150, 200, and then 50 again.
                int tempGold = amounts * (mGiveGoldCount + 1);
                PlayerInfo.instance.gold += tempGold;
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.thanksgiving, tempGold, AchievementUpdateType.add, 2);
                mGiveGoldCount = (mGiveGoldCount + 1) % 4;
                break;
            default:
                break;
        }
    }
}
