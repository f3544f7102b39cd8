/*
 * Queues reward notices and shows them one at a time as floating ResourcesAchieveUI popups under
 * mTrRoot, spaced at least showTimeSpace seconds apart in real time. ShowAchieve and
 * ShowSlaveProfitAchieve only enqueue, dropping the oldest notices once the queue reaches
 * GameUtils.maxQueueWaitCount. OnUpdate dequeues one notice once the spacing has passed. Finished
 * popups hide themselves and go back to a pool queue, which ShowAchieveUI draws from before
 * loading a new prefab. Closing clears pending notices but keeps the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesAchieveWindow : MyWindow
{
    static int maxCount = 5;
    /// <summary>
    /// Measured with Time.realtimeSinceStartup, so the spacing is unaffected by Time.timeScale.
    /// </summary>
    static float showTimeSpace = 0.4f;

    public Transform mTrRoot;
    List<ResourcesAchieveUI> mListResourcesAchieveUI = new List<ResourcesAchieveUI>();

    Queue<ResourcesAchieveUI> mQuResourcesAchieveUI = new Queue<ResourcesAchieveUI>();

    /// <summary>
    /// Pending notices waiting for their turn on screen.
    /// </summary>
    Queue<SlaveProfitInfoNode> mQuShow = new Queue<SlaveProfitInfoNode>();

    protected struct SlaveProfitInfoNode
    {
        public string icon;
        public string name;
        public int count;
        public ItemQualityType qtype;

        public SlaveProfitInfoNode(string _icon, string _name, int _count, ItemQualityType _qtype = ItemQualityType.Green)
        {
            icon = _icon;
            name = _name;
            count = _count;
            qtype = _qtype;
        }
    }

    private float mLastShowTime;

    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
        mbLockDepth = true;
    }

    protected override void OnOpenWindow()
    {
        // Stamping the open time makes the first notice wait 0.4 s after the window opens.
        mLastShowTime = Time.realtimeSinceStartup;
    }

    protected override void OnCloseWindow()
    {
        mQuShow.Clear();
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegisterEvent()
    {
    }

    public void ShowSlaveProfitAchieve(SlaveProfitInfo _info, int _count, ItemQualityType _qtype)
    {
        // Oldest notices are discarded first, so a burst keeps only the most recent ones.
        while (mQuShow.Count >= GameUtils.maxQueueWaitCount)
        {
            mQuShow.Dequeue();
        }
        mQuShow.Enqueue(new SlaveProfitInfoNode(_info.icon, _info.name, _count, _qtype));
    }

    public void ShowAchieve(string _icon, string _name, int _count, ItemQualityType _qtype = ItemQualityType.Green)
    {
        while (mQuShow.Count >= GameUtils.maxQueueWaitCount)
        {
            mQuShow.Dequeue();
        }
        mQuShow.Enqueue(new SlaveProfitInfoNode(_icon, _name, _count, _qtype));
    }

    protected override void OnUpdate()
    {
        if (mQuShow.Count > 0)
        {
            if (Time.realtimeSinceStartup - mLastShowTime >= showTimeSpace)
            {
                mLastShowTime = Time.realtimeSinceStartup;

                SlaveProfitInfoNode info = mQuShow.Dequeue();

                ShowAchieveUI(info);
            }
        }
    }

    void ShowAchieveUI(SlaveProfitInfoNode _info)
    {
        ResourcesAchieveUI ui = null;
        // Pooled popups are reused before any new prefab is loaded.
        if (mQuResourcesAchieveUI.Count > 0)
        {
            ui = mQuResourcesAchieveUI.Dequeue();
        }
        else
        {
            GameObject go = LoaderManager.Instance.GetUIPrefab("ResourcesAchieveUI", true);
            Utils.SetTransParent(go, mTrRoot);
            ui = go.GetComponent<ResourcesAchieveUI>();
            // The return-to-pool callback is attached only when a popup is created. Reused popups
            // keep it.
            ui.actionFinish = delegate (ResourcesAchieveUI a)
            {
                Utils.SetActive(a.trans, false);
                mQuResourcesAchieveUI.Enqueue(a);
            };
        }
        string nameDes = "";
        // A count of int.MaxValue marks a notice that shows the name alone. A positive count
        // shows, for example, "name +5" in the quality color. Zero or a negative count shows red
        // NGUI-tagged text such as "name -3".
        if (_info.count == int.MaxValue)
        {
            nameDes = _info.name;
        }
        else if (_info.count > 0)
        {
            nameDes = GameUtils.GetColorFormatString(_info.name + " +" + _info.count, Utils.GetQualityColor(_info.qtype));
        }
        else
        {
            nameDes = "[ff0000]" + _info.name + " " + _info.count + "[-]";
        }

        // Orange quality starts its pop-in at scale 2.2 instead of 1.8. Both last 2 s.
        if (ItemQualityType.Orange == _info.qtype)
        {
            ui.StartShow(_info.icon, nameDes, 2, 2.2f);
        }
        else
        {
            ui.StartShow(_info.icon, nameDes, 2, 1.8f);
        }
    }

}
