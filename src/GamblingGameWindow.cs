/*
 * Runs a take-away counting game against a computer opponent. Each turn removes 1 to mPerMax from
 * a shared count, and whoever brings the count to zero or below wins. OnOpenGame resets the state,
 * OnClickOp accepts the player's pick and OnGoTurn applies each move. OnGoTurn records a history
 * entry, flips the turn, and schedules either OnAi after 1.25 seconds or OnEndGame after 1 second.
 * RefreshUI redraws the counter, the buttons and the history after every move, and OnEndGame
 * reports the result through the callback given at open.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamblingGameWindow : MyWindow
{
    /// <summary>
    /// One history entry: how many were taken, how many remained after the take, and whether the
    /// player (true) or the opponent made it.
    /// </summary>
    private struct DateNode
    {
        public int use; //使用个数
        public int left;//剩下个数
        public bool isme;
    }

    private enum GamblingTurn
    {
        my,
        other,
    }

    /// <summary>
    /// Whose move it is. RefreshUI, OnClickOp, OnAi and OnUpdate all branch on it, so it must be
    /// flipped before RefreshUI runs.
    /// </summary>
    private GamblingTurn mTurn;

    [SerializeField]
    private UILabel mLabNowCount;
    [SerializeField]
    private UILabel mLabTips;
    [SerializeField]
    private UILabel mLabOtherInfo;

    [SerializeField]
    private UIScrollView mScroll;
    [SerializeField]
    private UIGrid mGrid;
    [SerializeField]
    private GameObject mStInfo;

    [SerializeField]
    private Transform mTrOp;
    [SerializeField]
    private Transform mTrOther;

    /// <summary>
    /// Choice buttons in order: the button at index i takes i+1 from the count.
    /// </summary>
    [SerializeField]
    private List<Transform> mListOpTr = new List<Transform>();

    protected override void OnInitWindow()
    {
        for (int i = 0; i < mListOpTr.Count; i++)
        {
            UIEventListener uIEvent = UIEventListener.Get(mListOpTr[i].gameObject);
            // The stored value is the index plus one, so the first button means "take 1";
            // OnClickOp reads it back as the amount.
            uIEvent.parameter = i + 1;
            uIEvent.onClick = OnClickOp;
        }
    }

    /// <summary>
    /// Pool of history labels cloned from mStInfo. It only ever grows, and RefreshUI hides the
    /// surplus.
    /// </summary>
    private List<UILabel> mListInfoLab = new List<UILabel>();
    private List<DateNode> mListDateNode = new List<DateNode>();

    protected string mOtherName;
    protected int mSumCount;
    protected int mPerMax;
    protected System.Action<bool> actionCallBack;

    protected bool mIsWin;

    public void OnOpenGame(string _name, int _sum, int _perMax, System.Action<bool> _callback)
    {
        mListDateNode.Clear();
        mOtherName = _name;
        mSumCount = _sum;
        mPerMax = _perMax;
        actionCallBack = _callback;
        mIsWin = false;
        // The player always moves first.
        mTurn = GamblingTurn.my;

        // mStInfo is only a template for cloning history rows, so it stays hidden.
        mStInfo.SetActive(false);
        mLabTips.text = LanguageManager.Instance.GetLanguage(831, _perMax.ToString());

        RefreshUI();
    }

    private void OnClickOp(GameObject _go)
    {
        if(mTurn==GamblingTurn.my)
        {
            int _num = (int)(_go.GetComponent<UIEventListener>().parameter);

            // Ignores picks above the per-turn limit, even though RefreshUI already hides those
            // buttons.
            if (_num <=mPerMax)
            {
                OnGoTurn(_num);
            }
        }
    }

    protected void RefreshUI()
    {
        mLabNowCount.text = LanguageManager.Instance.GetLanguage(830, mSumCount.ToString());

        // When the count is used up, both the player's buttons and the opponent panel are hidden
        // while the end timer runs.
        if (mSumCount <= 0)
        {
            Utils.SetActive(mTrOp, false);
            Utils.SetActive(mTrOther, false);
        }
        else
        {
            if (mTurn == GamblingTurn.my)
            {
                Utils.SetActive(mTrOp, true);
                Utils.SetActive(mTrOther, false);

                for (int x = 0; x < mListOpTr.Count; x++)
                {
                    // The button at x is worth x+1 and is shown only if it fits both the remaining
                    // count and the limit. For example, with a count of 2 and a limit of 3, only
                    // the "1" and "2" buttons appear.
                    Utils.SetActive(mListOpTr[x], (x<mSumCount&&x<mPerMax));
                }
            }
            else
            {
                Utils.SetActive(mTrOp, false);
                Utils.SetActive(mTrOther, true);
                mLabOtherInfo.text = "";
            }
        }

        // Reuses pooled labels and clones a new one only when the history outgrows the pool.
        for (int j = 0; j < mListDateNode.Count; j++)
        {
            UILabel labInfo = null;
            if (j < mListInfoLab.Count)
            {
                labInfo = mListInfoLab[j];
            }
            else
            {
                GameObject go = GameObject.Instantiate(mStInfo);
                Utils.SetTransParent(go, mGrid.transform);
                labInfo = go.GetComponent<UILabel>();
                mListInfoLab.Add(labInfo);
            }
            Utils.SetActive(labInfo, true);

            if (mListDateNode[j].isme)
            {
                labInfo.text = LanguageManager.Instance.GetLanguage(826,
                    mListDateNode[j].use.ToString(), mListDateNode[j].left.ToString());
            }
            else
            {
                labInfo.text = LanguageManager.Instance.GetLanguage(825, mOtherName,
                    mListDateNode[j].use.ToString(), mListDateNode[j].left.ToString());
            }
        }

        // Hides pooled labels left over from a longer earlier game.
        for (int y = mListDateNode.Count; y < mListInfoLab.Count; y++)
        {
            Utils.SetActive(mListInfoLab[y], false);
        }

        mGrid.Reposition();
        mScroll.ResetPosition();
    }

    protected void OnGoTurn(int _num)
    {
        DateNode newDate = new DateNode();
        newDate.use = _num;
        mSumCount -= _num;
        // The remainder is stored after subtracting, so each row shows the count the move left
        // behind.
        newDate.left = mSumCount;

        // The side that just moved reached zero, so the win is decided here, before mTurn flips
        // below.
        if(mSumCount<=0)
        {
            mIsWin = mTurn == GamblingTurn.my ? true : false;

            TimerManager.StartTimer(1, TimeMode.Once, () =>
            {
                OnEndGame();
            });
        }
        else if (mTurn == GamblingTurn.my)
        {
            // Only a player move schedules the opponent. The opponent's own move just hands the
            // turn back.
            TimerManager.StartTimer(1.25f, TimeMode.Once, () =>
              {
                  OnAi();
              });
        }

        // The turn flips after the timer is scheduled. OnAi checks mTurn when the timer fires, and
        // by then it is "other".
        if (mTurn == GamblingTurn.my)
        {
            newDate.isme = true;
            mTurn = GamblingTurn.other;
        }
        else
        {
            newDate.isme = false;
            mTurn = GamblingTurn.my;
        }

        mListDateNode.Add(newDate);
        RefreshUI();
    }

    protected void OnAi()
    {
        if(mTurn==GamblingTurn.other)
        {
            // Tries to leave a multiple of mPerMax+1. For example, with a count of 10 and a limit
            // of 3, 10 % 4 = 2, so it takes 2 and leaves 8. When the count is already a multiple,
            // it picks at random from 1 to mPerMax, because the int upper bound of Random.Range is
            // exclusive.
            int rest = mSumCount % (mPerMax + 1);
            if (rest == 0)
            {
                OnGoTurn(Random.Range(1, mPerMax+1));
            }
            else
            {
                OnGoTurn(rest);
            }
        }
    }

    protected void OnEndGame()
    {
        if (mIsWin)
        {
            // Text 121 is shown on a win and 120 on a loss. Both confirm handlers close the window
            // and then pass the result to the callback.
            GameNotice.ShowConfrimWindow(121, (_a) =>
            {
                UIManager.Instance.CloseWindow<GamblingGameWindow>();
                if (actionCallBack != null)
                {
                    actionCallBack(true);
                }
            }, null, null, mOtherName);

        }
        else
        {
            GameNotice.ShowConfrimWindow(120, (_a) =>
            {
                UIManager.Instance.CloseWindow<GamblingGameWindow>();
                if (actionCallBack != null)
                {
                    actionCallBack(false);
                }
            }, null, null, mOtherName);
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<GamblingGameWindow>();
    }

    /// <summary>
    /// Timing and frame index for the animated suffix on the opponent's "thinking" text.
    /// </summary>
    private float mLastTime = 0;
    private int mFlagCount = 0;
    protected override void OnUpdate()
    {
        if (mTurn == GamblingTurn.other)
        {
            // Every half second of real time, the index steps through 1, 2, 0 and repeats, picking
            // one of three suffixes from GameUtils.timeFlag.
            if(Time.realtimeSinceStartup-mLastTime>0.5f)
            {
                mLastTime = Time.realtimeSinceStartup;
                mFlagCount++;
                if(mFlagCount>=3)
                {
                    mFlagCount = 0;
                }

                mLabOtherInfo.text = LanguageManager.Instance.GetLanguage(832, mOtherName)+GameUtils.timeFlag[mFlagCount];
            }
        }
      
    }
}
