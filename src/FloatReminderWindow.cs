/*
 * Runs three pooled popup queues in one window: attribute-change notices, flying award items and
 * stacked black reminders. The Show methods only add to queues, and OnUpdate takes items off on
 * timers, giving attribute notices priority over award items. Black reminders are stepped
 * separately. Each UI object comes from a pool for its type or is created from a prefab with a
 * finish callback. That callback hides and re-pools the object, updates the in-flight counters and
 * calls CheckState, which closes the window once every queue is empty and nothing is still
 * showing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Names the changed stat either by PropertyType or by PropertyName, and each constructor sets the
/// other field to None.
/// </summary>
public struct AttributeNoticeNode
{
    public PropertyName name;
    public PropertyType type;
    public int addvalue;
    public AttributeNoticeNode(PropertyType _type, int _addvalue)
    {
        name = PropertyName.None;
        type = _type;
        addvalue = _addvalue;
    }
    public AttributeNoticeNode(PropertyName _name, int _addvalue)
    {
        name = _name;
        type = PropertyType.None;
        addvalue = _addvalue;
    }
}
public class FloatReminderWindow : MyWindow
{
    protected class AwardItemNode
    {
        public ItemInfo iteminfo;
        public int count;
        public AwardItemNode(ItemInfo _info, int _count)
        {
            iteminfo = _info;
            count = _count;
        }
    }

    protected class BlackReminderNode
    {
        public string info;
        public string icon;
        public BlackReminderNode(string _info, string _icon)
        {
            info = _info;
            icon = _icon;
        }
    }

    public Transform mTrAwardItemStart;
    public Transform mTrAwardItemTarget;
    Queue<AwardItemNode> mQuAwardItemNode = new Queue<AwardItemNode>();
    Queue<AwardItemUI> mQuAwardItemUI = new Queue<AwardItemUI>();

    /// <summary>
    /// Counts award UIs still flying, and CheckState waits for it to reach 0.
    /// </summary>
    private int mAwardUIFlyCount;

    public Transform mTrBlackReminderRoot;
    private Queue<BlackReminderNode> mQuBlackReminderNode = new Queue<BlackReminderNode>();
    private Queue<FloatReminderBlackStyleUI> mQuReminderBlackUI = new Queue<FloatReminderBlackStyleUI>();
    /// <summary>
    /// Black reminders on screen, oldest first, so index 0 is the next one to end.
    /// </summary>
    private List<FloatReminderBlackStyleUI> mListShowingReminderBlackUI = new List<FloatReminderBlackStyleUI>();
    private static int maxShowBlackReminder = 6;
    private static float blackReminderSpace = 60f;
    private float mLastBlackReminderTime = 0f;
    /// <summary>
    /// False while the oldest reminder is ending. Its finish callback sets it back to true, so only
    /// one reminder ends at a time.
    /// </summary>
    private bool mLastShowEnd = true;

    private Queue<AttributeNoticeNode> mQuAttributeNoticeNode = new Queue<AttributeNoticeNode>();
    private Queue<PlayerAttributeNoticeUI> mQuPlayerAttributeNoticeUI = new Queue<PlayerAttributeNoticeUI>();

    public Transform mTrPos0;
    public Transform mTrPos1;
    private static int maxAttributeCount = 12;
    /// <summary>
    /// Counts attribute notice UIs still showing. It goes up when one is taken and down in that
    /// UI's finish callback.
    /// </summary>
    private int mShowingCount = 0;

    /// <summary>
    /// A single timestamp that paces both attribute notices and award items.
    /// </summary>
    private float mLastTime = 0f;

    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
        mbLockDepth = true;
    }
    /// <summary>
    /// Closing drops only the pending attribute notices; the other queues keep their entries.
    /// </summary>
    protected override void OnCloseWindow()
    {
        mQuAttributeNoticeNode.Clear();
    }

    public void ShowItemAward(ItemInfo _item, int _count)
    {
        mQuAwardItemNode.Enqueue(new AwardItemNode(_item, _count));
    }
    /// <summary>
    /// The finish callback is attached only when the UI is created. Pooled instances keep it, so
    /// reused ones need no new wiring.
    /// </summary>
    protected void OnShowFinalItemUI(AwardItemNode _node)
    {
        AwardItemUI _awarditem = null;
        if (mQuAwardItemUI.Count > 0)
        {
            _awarditem = mQuAwardItemUI.Dequeue();
            _awarditem.gameObject.SetActive(true);
        }
        else
        {
            GameObject _obj = LoaderManager.Instance.GetUIPrefab("AwardItemUI");
            Utils.SetTransParent(_obj, transform);
            _awarditem = _obj.GetComponent<AwardItemUI>();
            _awarditem.actionFinish = (AwardItemUI a) =>
            {
                mAwardUIFlyCount--;
                a.gameObject.SetActive(false);
                mQuAwardItemUI.Enqueue(a);
                CheckState();
            };
        }
        mAwardUIFlyCount++;
        _awarditem.ShowAward(_node.iteminfo, _node.count, mTrAwardItemStart.localPosition, mTrAwardItemTarget.localPosition);
    }

    #region BlackReminder
    public void ShowBlackReminder(string _str, string _spritename)
    {
        mQuBlackReminderNode.Enqueue(new BlackReminderNode(_str, _spritename));
    }
    /// <summary>
    /// Places the new reminder one space above the newest one shown, or at 0 when none are shown.
    /// It then sets the target slot from the number already showing. While an older reminder is
    /// ending, the others have already moved down one slot, so the target is one slot lower: with 3
    /// showing, it targets 180 normally and 120 during an ending.
    /// </summary>
    protected FloatReminderBlackStyleUI GetBlackReminderUI()
    {
        FloatReminderBlackStyleUI ui;
        if (mQuReminderBlackUI.Count > 0)
        {
            ui = mQuReminderBlackUI.Dequeue();
            ui.gameObject.SetActive(true);
        }
        else
        {
            GameObject _tObj = LoaderManager.Instance.GetUIPrefab("FloatReminderBlackStyleUI");
            Utils.SetTransParent(_tObj, mTrBlackReminderRoot);
            ui = _tObj.GetComponent<FloatReminderBlackStyleUI>();
            ui.actionFinished = (FloatReminderBlackStyleUI _ui) =>
            {
                _ui.gameObject.SetActive(false);
                mQuReminderBlackUI.Enqueue(_ui);
                mListShowingReminderBlackUI.Remove(_ui);
                mLastShowEnd = true;
                CheckState();
            };
        }
        int _count = mListShowingReminderBlackUI.Count;
        if (_count > 0)
        {
            Utils.SetLocalPositionY(ui.trans, Utils.GetLocalPositionY(mListShowingReminderBlackUI[_count - 1].trans) + blackReminderSpace);
        }
        else
        {
            Utils.SetLocalPositionY(ui.trans, 0);
        }

        if (mLastShowEnd)
        {
            ui.SetTargetY(_count * blackReminderSpace);
        }
        else
        {
            ui.SetTargetY((_count - 1) * blackReminderSpace);
        }
        mListShowingReminderBlackUI.Add(ui);
        return ui;
    }
    protected void OnShowBlackReminder(BlackReminderNode _node)
    {
        FloatReminderBlackStyleUI ui = GetBlackReminderUI();
        if (ui != null)
        {
            ui.StartShow(_node.info, _node.icon);
        }
    }
    /// <summary>
    /// Starts at most one queued reminder every 0.25 seconds, and only while fewer than 6 are
    /// showing. When no ending is in progress and the oldest reminder reports canFinish, every
    /// reminder's target moves down one slot, the oldest to -60, and the oldest one is ended.
    /// </summary>
    protected void OnUpdateBlackReminder()
    {
        if (mQuBlackReminderNode.Count > 0 && Time.realtimeSinceStartup - mLastBlackReminderTime >= 0.25f && mListShowingReminderBlackUI.Count < maxShowBlackReminder)
        {
            mLastBlackReminderTime = Time.realtimeSinceStartup;
            OnShowBlackReminder(mQuBlackReminderNode.Dequeue());
        }

        if (mLastShowEnd && mListShowingReminderBlackUI.Count > 0 && mListShowingReminderBlackUI[0].canFinish)
        {
            mLastShowEnd = false;
            for (int i = 0; i < mListShowingReminderBlackUI.Count; i++)
            {
                mListShowingReminderBlackUI[i].SetTargetY((i - 1) * blackReminderSpace);
            }
            mListShowingReminderBlackUI[0].EndShow();
        }
    }
    #endregion
    #region AttributeNotice
    /// <summary>
    /// Sorts gains before non-gains, with a value of 0 counted as a non-gain, then by property
    /// type, and adds them to the queue. Afterwards the oldest pending notices are dropped until
    /// fewer than 12 remain, so 15 pending leaves the newest 11.
    /// </summary>
    public void ShowPropertyType(List<AttributeNoticeNode> _list)
    {
        _list.Sort((AttributeNoticeNode a, AttributeNoticeNode b) =>
        {
            int ra = a.addvalue > 0 ? 0 : 1;
            int rb = b.addvalue > 0 ? 0 : 1;
            if (ra != rb)
            {
                return ra.CompareTo(rb);
            }
            return ((int)a.type).CompareTo((int)b.type);
        });
        for (int i = 0; i < _list.Count; i++)
        {
            mQuAttributeNoticeNode.Enqueue(_list[i]);
        }
        while (mQuAttributeNoticeNode.Count >= maxAttributeCount)
        {
            mQuAttributeNoticeNode.Dequeue();
        }
    }
    /// <summary>
    /// Unlike ShowPropertyType, this adds one notice without sorting or trimming the queue.
    /// </summary>
    public void ShowPropertyName(PropertyName _name, int _addvalue)
    {
        mQuAttributeNoticeNode.Enqueue(new AttributeNoticeNode(_name, _addvalue));
    }
    /// <summary>
    /// Reparents the UI on every call: to mTrPos1 when GameNotice.showInPlayerWnd is set, and to
    /// mTrPos0 otherwise. This way a pooled UI follows the current setting.
    /// </summary>
    protected PlayerAttributeNoticeUI GetPlayerAttributeNoticeUI()
    {
        mShowingCount++;
        PlayerAttributeNoticeUI _ui;
        if (mQuPlayerAttributeNoticeUI.Count > 0)
        {
            _ui = mQuPlayerAttributeNoticeUI.Dequeue();
            _ui.gameObject.SetActive(true);
        }
        else
        {
            _ui = LoaderManager.Instance.GetUIPrefab("PlayerAttributeNoticeUI").GetComponent<PlayerAttributeNoticeUI>();
            _ui.actionFinish = (PlayerAttributeNoticeUI a) =>
            {
                a.gameObject.SetActive(false);
                mQuPlayerAttributeNoticeUI.Enqueue(a);
                mShowingCount--;
                CheckState();
            };
        }
        Utils.SetTransParent(_ui.gameObject, GameNotice.showInPlayerWnd ? mTrPos1 : mTrPos0);
        return _ui;
    }
    #endregion
    /// <summary>
    /// Attribute notices go out one every 0.35 seconds and hold back award items until their queue
    /// is empty. Award items then go out one every 0.25 seconds, using the same timestamp. Black
    /// reminders are stepped every frame no matter what.
    /// </summary>
    protected override void OnUpdate()
    {
        if (mQuAttributeNoticeNode.Count > 0)
        {
            if (Time.realtimeSinceStartup - mLastTime >= 0.35f)
            {
                mLastTime = Time.realtimeSinceStartup;
                AttributeNoticeNode node = mQuAttributeNoticeNode.Dequeue();
                PlayerAttributeNoticeUI obj = GetPlayerAttributeNoticeUI();
                if (obj != null)
                {
                    obj.ShowUI(node);
                }
            }
        }
        else if (mQuAwardItemNode.Count > 0 && Time.realtimeSinceStartup - mLastTime >= 0.25f)
        {
            mLastTime = Time.realtimeSinceStartup;
            OnShowFinalItemUI(mQuAwardItemNode.Dequeue());
        }
        OnUpdateBlackReminder();
    }

    /// <summary>
    /// Called only from finish callbacks, so the window closes when the last popup finishes rather
    /// than when a queue empties.
    /// </summary>
    private void CheckState()
    {
        if (mListShowingReminderBlackUI.Count <= 0 && mQuBlackReminderNode.Count <= 0
            && mQuAwardItemNode.Count <= 0 && mAwardUIFlyCount == 0
            && mShowingCount == 0 && mQuAttributeNoticeNode.Count <= 0
        )
        {
            UIManager.Instance.CloseWindow<FloatReminderWindow>(false);
        }
    }
}
