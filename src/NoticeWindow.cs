/*
 * Shows two kinds of game notices: ordinary ones that stack as sliding nodes, and pop-ups shown
 * one at a time in a single fading panel. ShowNotcie only queues data, and OnUpdate releases one
 * ordinary notice per 0.25 seconds and starts a pop-up whenever none is visible. Node objects move
 * between the pool mQuNotice and the on-screen list mListShowingNotice. Each finished animation
 * calls OnCheckState, which closes the window once both queues are empty and nothing is on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class NoticeWindow : MyWindow {

    private Queue<NoticeNodeUI> mQuNotice = new Queue<NoticeNodeUI>();

    public List<NoticeNodeUI> mListShowingNotice = new List<NoticeNodeUI>();

    public List<NoticeNodeUI> mListShowingPopNotice = new List<NoticeNodeUI>();

    public Transform mTrNotice;

    public NoticeNodeUI mGoNoticeNode;

    public Transform mTrPop;

    public UILabel mLabPopInfo;

    private static int maxShowCount = 5;

    private static float notiperYSpace = 40f;

    private static int maxNoticeCount = 12;

    private float mUpdateLastTime;

    private Queue<NoticeStData> mQu = new Queue<NoticeStData>();

    private Queue<NoticeStData> mPopQu = new Queue<NoticeStData>();

    private bool mIsShowPop;

    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
        mbLockDepth = true;
        Utils.SetActive(mGoNoticeNode.transform, _active: false);
        // Enqueuing the template makes the first notice reuse it. Clones are made only when the
        // pool is empty and fewer than maxShowCount are showing, so no more than five nodes ever
        // exist.
        mQuNotice.Enqueue(mGoNoticeNode);
        Utils.SetActive(mTrPop, _active: false);
    }

    public void ShowNotcie(GameNoticeData _data, string _str)
    {
        NoticeStData noticeStData = new NoticeStData(_data, _str);
        if (noticeStData.mData.noticeType == GameNoticeType.notice)
        {
            mQu.Enqueue(noticeStData);
            // Trimming happens after the enqueue, so at most 11 items stay queued: with 11
            // waiting, a new one makes 12 and the oldest is dropped.
            while (mQu.Count >= maxNoticeCount)
            {
                mQu.Dequeue();
            }
        }
        else
        {
            mPopQu.Enqueue(noticeStData);
            while (mPopQu.Count >= maxNoticeCount)
            {
                mPopQu.Dequeue();
            }
        }
    }

    protected override void OnUpdate()
    {
        // realtimeSinceStartup ignores time scale, so notices keep flowing while the game is
        // paused.
        if (mQu.Count > 0 && Time.realtimeSinceStartup - mUpdateLastTime > 0.25f)
        {
            mUpdateLastTime = Time.realtimeSinceStartup;
            NoticeStData _data = mQu.Dequeue();
            OnShowNotice(_data);
        }
        if (mPopQu.Count > 0 && !mIsShowPop)
        {
            mIsShowPop = true;
            Utils.SetActive(mTrPop, _active: true);
            Utils.SetAlpa(mTrPop, 1f);
            NoticeStData noticeStData = mPopQu.Dequeue();
            mLabPopInfo.text = noticeStData.mStrInfo;
            Curve.StartCurve(Ease.Type.QuadIn, 1f, 0f, 4f, delegate (float a)
            {
                // Unity's overloaded equality makes this true once the window object is destroyed,
                // so the callbacks never touch a destroyed panel.
                if (!(this == null))
                {
                    Utils.SetAlpa(mTrPop, a);
                }
            }, delegate
            {
                if (!(this == null))
                {
                    Utils.SetActive(mTrPop, _active: false);
                    // Clearing the flag lets the next OnUpdate start the next queued pop-up.
                    mIsShowPop = false;
                    OnCheckState();
                }
            }, 1f);
        }
    }

    private void OnShowNotice(NoticeStData _data)
    {
        NoticeNodeUI noticeNodeUI = null;
        if (mQuNotice.Count > 0)
        {
            noticeNodeUI = mQuNotice.Dequeue();
        }
        else if (mListShowingNotice.Count >= maxShowCount)
        {
            noticeNodeUI = mListShowingNotice[mListShowingNotice.Count - 1];
            mListShowingNotice.RemoveAt(mListShowingNotice.Count - 1);
            noticeNodeUI.RemoveShow();
        }
        else
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(mGoNoticeNode.gameObject);
            Utils.SetTransParent(gameObject, mTrNotice);
            noticeNodeUI = gameObject.transform.GetComponent<NoticeNodeUI>();
        }
        noticeNodeUI.mLabInfo.text = _data.mStrInfo;
        Utils.SetActive(noticeNodeUI.transform, _active: true);
        // The completion callback returns the node to the pool and may close the window.
        noticeNodeUI.ShowNormalAni(delegate (NoticeNodeUI a)
        {
            mListShowingNotice.Remove(a);
            Utils.SetActive(a.transform, _active: false);
            mQuNotice.Enqueue(a);
            OnCheckState();
        });
        mListShowingNotice.Insert(0, noticeNodeUI);
        for (int i = 0; i < mListShowingNotice.Count; i++)
        {
            UISprite mSprBk = mListShowingNotice[i].mSprBk;
            // The newest node sits at y 0 and each older one higher. height/2 is integer division,
            // so a 51-high background gives 40+25=65 per step, putting index 2 at 130.
            Utils.SetLocalPositionY(mListShowingNotice[i].transform, (notiperYSpace + mSprBk.height / 2) * i);
        }
    }

    private void OnCheckState()
    {
        if (mListShowingNotice.Count == 0 && mQu.Count == 0 && mPopQu.Count == 0 && !mIsShowPop)
        {
            UIManager.Instance.CloseWindow<NoticeWindow>();
        }
    }

    protected class NoticeStData
    {
        public GameNoticeData mData;

        public string mStrInfo;

        public NoticeStData(GameNoticeData _data, string _str)
        {
            mData = _data;
            mStrInfo = _str;
        }
    }
}
