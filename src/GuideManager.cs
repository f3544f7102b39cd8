/*
 * Runs the tutorial guide queue. Init restores the saved list of guide ids, or, when PBDeSerialize
 * reports failure, seeds every config flagged init == 1; SaveData writes back the distinct root
 * ids still queued. Each Tick counts down a short frame wait set by UpdateGuide, then either
 * finishes the current guide and queues its successor, or shows the first eligible guide. While a
 * guide is showing and no wait is pending, it is closed after cdTime real seconds or once CanClose
 * says so, and its chain is re-queued from its root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuideManager : GameDataBase {
    /// <summary>
    /// Pending GuideBase objects in priority order: scans show the first eligible one, successors
    /// go to the front and re-queued roots to the back.
    /// </summary>
    protected ArrayList mListGuide = new ArrayList();
    /// <summary>
    /// -1 means no scan is pending; UpdateGuide sets it to 2 and OnUpdate counts it down.
    /// </summary>
    protected int mWaitFrameCount = -1;
    /// <summary>
    /// Set by Init; GetInst returns null until Init has run.
    /// </summary>
    static GuideManager Instance;
    public static GuideManager GetInst()
    {
        return Instance;
    }
    public override void Init()
    {
        Instance = this;
        if (!PBDeSerialize<NFMsg.GuideData>((data) =>{
                for (int i=0;i<data.guideidx.Count;i++)
                {
                    GuideData gd = LoaderManager.Instance.GetConfigData<GuideData>(data.guideidx[i]);
                    // A saved guide is restored only while the player's level is within its
                    // maxLevel, e.g. maxLevel 10 at level 12 is dropped.
                    if (gd != null && gd.maxLevel >= PlayerInfo.instance.level)
                    {
                        var g = NewGuide(gd);
                        if (g != null)
                            mListGuide.Add(g);
                    }
                }
                // 新仙境文件编号不正确则需要防作弊
                if(MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
                {
                    // Only raised when MainGame.fileNumber is nonzero; a saved number of 0 then
                    // counts as a mismatch too.
                    IapManager.fileIsZuobi = true;
                }

            }
            , true))
        {
            // Fallback: every config flagged init == 1 becomes a starting guide, in config order.
            var all = LoaderManager.Instance.GetAllConfigData<GuideData>();
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i].init == 1)
                {
                    var g = NewGuide(all[i]);
                    if (g != null)
                        mListGuide.Add(g);
                }
            }
        }
    }
    public override void SaveData()
    {
        // Only roots are saved, so a chain in progress resumes from its first step: queued rootIDs
        // 5, 5, 0, 7 save [5, 7], and rootID 0 guides are not saved.
        HashSet<int> root = new HashSet<int>();
        var proto = new NFMsg.GuideData();
        for (int i = 0; i < mListGuide.Count; i++)
        {
            var g = mListGuide[i] as GuideBase;
            if (g.rootID!=0 && !root.Contains(g.rootID))
            {
                root.Add(g.rootID);
                proto.guideidx.Add(g.rootID);
            }
        }
        // Stored so the next Init can compare it with MainGame.fileNumber.
        proto.filenumber = MainGame.fileNumber;
        ProtobufSave(proto, true);
    }
    public override void Clear()
    {
         mListGuide.Clear();
    }
    public override void Tick()
    {
        OnUpdate();
    }
    protected GuideBase mCurGuide = null;
    public GuideBase nowGuide
    {
        get
        {
            return mCurGuide;
        }
    }

    public override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.FunOpen, OnFunOpen);
    }

    /// <summary>
    /// A null config or an unlisted type gives null, and every caller skips null.
    /// </summary>
    GuideBase NewGuide(GuideData gd)
    {
        if (gd != null)
        {
            switch ((GuideType)gd.type)
            {
                case GuideType.normalClick:
                    return new GuideNormalClick(gd);
                case GuideType.useBloodClick:
                    return new UseBloodClick(gd);
                case GuideType.LearnSkillClick:
                    return new LearnSkillClick(gd);
                case GuideType.useBombClick:
                    return new UseBombClick(gd);
                case GuideType.walkClick:
                    return new GuideWalkClick(gd);
                case GuideType.npcTalk:
                    return new GuideNpcTalk(gd);
                case GuideType.mobAttack:
                    return new GuideMobAttack(gd);
                case GuideType.breakerAttack:
                    return new GuideBreakerAttack(gd);
                case GuideType.portalClick:
                    return new GuidePortalClickClick(gd);
                case GuideType.putItemClick:
                    return new GuidePutItemClick(gd);
                case GuideType.exchangeBagItemClick:
                    return new ExchangeBagItemClick(gd);
                case GuideType.normalBtnClick:
                    return new NormalBtnClick(gd);
                case GuideType.recommendBtnClick:
                    return new RecommendBtnClick(gd);
            }
        }
        return null;
    }

    public void UpdateGuide()
    {
        // Defers the scan: the next tick counts down to 1 and the tick after reaches 0 and runs
        // OnUpdateGuide.
        mWaitFrameCount = 2;
    }

    protected void OnUpdateGuide()
    {
        if (mCurGuide != null)
        {
            // If the current guide cannot finish yet, nothing changes until another UpdateGuide
            // schedules a scan.
            if (mCurGuide.CanFinsh())
            {
                mListGuide.Remove(mCurGuide);
                if (mCurGuide.nextID != 0)
                {
                    GuideData gd = LoaderManager.Instance.GetConfigData<GuideData>(mCurGuide.nextID);
                    var g = NewGuide(gd);
                    if (g != null)
                    {
                        // Index 0 makes the successor the first candidate in the scan UpdateGuide
                        // schedules below.
                        mListGuide.Insert(0, g);
                    }
                }
                // Finish runs after the queue edits, and mCurGuide is cleared so the next scan
                // starts with no current guide.
                mCurGuide.Finish();
                mCurGuide = null;
                UpdateGuide();
                return;
            }
        }
        else
        {
            for (int i = 0; i < mListGuide.Count; i++)
            {
                GuideBase g = mListGuide[i] as GuideBase;
                // Tried in list order; openFun 0 means no function gate. The first guide that
                // passes every check becomes current and the scan stops; if none passes, mCurGuide
                // stays null until another UpdateGuide.
                if (!g.hasShow && PlayerInfo.instance.level >= g.needLevel)
                {
                    // 检查功能功能开启
                    if (g.openFun == 0 || FunctionManager.GetInst().IsOpenFun((FuncType)g.openFun))
                    {
                        if (g.CanShow())
                        {
                            mCurGuide = g;
                            mCurGuide.Show();
                            return;
                        }
                    }
                }
            }
        }
    }

    protected void CloseGuide(GuideBase _guide)
    {
        // A guide no longer in the queue is ignored entirely.
        int idx = mListGuide.IndexOf(_guide);
        if (idx >= 0)
        {
            mListGuide.RemoveAt(idx);
            if (_guide == mCurGuide)
            {
                mCurGuide.Finish();
                mCurGuide = null;
            }
            // A fresh copy of the root goes to the back of the queue, so an interrupted chain
            // later restarts from its first step.
            if (_guide.rootID != 0)
            {
                GuideData gd = LoaderManager.Instance.GetConfigData<GuideData>(_guide.rootID);
                var g = NewGuide(gd);
                if (g != null)
                {
                    mListGuide.Add(g);
                }
                // A rescan is scheduled only when the closed guide was not itself the root;
                // otherwise the re-added root waits for the next UpdateGuide, such as one from a
                // function-open event.
                if (_guide.rootID != _guide.condigID)
                    UpdateGuide();
            }
        }
    }

    public void OnUpdate()
    {
        // After UpdateGuide sets 2, tick one goes 2→1, tick two goes 1→0 and scans, tick three
        // goes 0→-1 and does nothing, and the close check resumes on tick four. A shown guide
        // cannot time out during this wait.
        if (mWaitFrameCount >= 0)
        {
            mWaitFrameCount--;
            if (mWaitFrameCount == 0)
            {
                OnUpdateGuide();
            }
            return;
        }

        if (mCurGuide != null && mCurGuide.hasShow)
        {
            // realtimeSinceStartup ignores Time.timeScale, so cdTime counts real seconds even
            // while paused; startTime 30.0 with cdTime 8 closes at 38.0.
            if (Time.realtimeSinceStartup - mCurGuide.startTime >= mCurGuide.cdTime || mCurGuide.CanClose())
            {
                CloseGuide(mCurGuide);
            }
        }
    }

    // 功能开启
    void OnFunOpen(System.EventArgs _e)
    {
        // The event arguments are ignored; any function opening triggers a rescan two ticks later.
        UpdateGuide();
    }

    public void AddGuide(int _id)
    {
        // Queued guides are checked by condigID; if the id is already queued, nothing is added.
        foreach (var i in mListGuide)
        {
            GuideBase gb = (GuideBase)i;
            if (gb.condigID == _id)
                return;
        }

        GuideData gd = LoaderManager.Instance.GetConfigData<GuideData>(_id);
        // Only configs flagged init == 1 can be added this way.
        if (gd != null && gd.init == 1)
        {
            var g = NewGuide(gd);
            if (g != null)
                mListGuide.Add(g);
        }
    }
}
