/*
 * Plays a dialog as a drifting stream of text rows. The DialogInfo content is split on '&', one
 * row label is released every 0.7 seconds, and each label fades in, rises and fades out over seven
 * seconds. Labels are recycled through a queue instead of being destroyed. When every row has been
 * shown and every label has expired, nextDialogID is followed or the window closes. On close, the
 * callback receives every dialog that was started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 类文本窗口
/// </summary>
public class VoiceoverWindow : MyWindow
{
    [SerializeField]
    Transform mTrData;

    [SerializeField]
    UILabel mLabSt;

    protected DialogInfo mDialogInfo;
    protected Action<List<DialogInfo>, List<DialogChoiceInfo>> mCloseCallback;
    List<DialogChoiceInfo> mListDialogChoiceInfo = new List<DialogChoiceInfo>();
    List<DialogInfo> mListDialogInfo = new List<DialogInfo>();

    string[] mArrStr;
    int mNowIndex;
    bool mHasOver;
    float mLastPreTime;

    List<UINode> mListUINode = new List<UINode>();
    Queue<UINode> mQuWait = new Queue<UINode>();

    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    /// <summary>
    /// Expects the DialogInfo at index 0 and the close callback at index 1; both are cast directly,
    /// so other types throw.
    /// </summary>
    protected override void OnSetWndParamList(List<object> _params)
    {
        mDialogInfo = (DialogInfo)_params[0];
        mCloseCallback = (Action<List<DialogInfo>, List<DialogChoiceInfo>>)_params[1];
    }

    protected override void OnOpenWindow()
    {
        EventGenerator.FireEvent(GeneratorType.DialogOpen, true);
        mListDialogChoiceInfo.Clear();
        mListDialogInfo.Clear();
        // Labels still active from an earlier opening are hidden and pooled, so a reopened window
        // starts empty.
        for (int i = 0; i < mListUINode.Count; i++)
        {
            Utils.SetActive(mListUINode[i].nameLab, false);
            mQuWait.Enqueue(mListUINode[i]);
        }
        mListUINode.Clear();
        CurveShowRowText(mDialogInfo);
    }

    protected override void OnCloseWindow()
    {
        EventGenerator.FireEvent(GeneratorType.DialogOpen, false);
        if (mCloseCallback != null)
            mCloseCallback.Invoke(mListDialogInfo, mListDialogChoiceInfo);
    }

    protected void CurveShowRowText(DialogInfo _dialogInfo)
    {
        mDialogInfo = _dialogInfo;
        mListDialogInfo.Add(mDialogInfo);
        // Empty entries are dropped before line breaks are stripped, so a segment of only "\r\n"
        // becomes an empty row: "A&\r\n&B" yields "A", "" and "B".
        mArrStr = mDialogInfo.content.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < mArrStr.Length; i++)
        {
            mArrStr[i] = mArrStr[i].Replace("\r\n", "");
        }
        mNowIndex = 0;
        mHasOver = false;
        // A zero timestamp lets the first row appear on the next update instead of waiting another
        // 0.7 seconds.
        mLastPreTime = 0;
    }

    public void OnClickSkip()
    {
        CloseWindow();
    }

    private void ShowNextDialogTab()
    {
        // Set before deciding, so OnUpdate stops if the window closes; CurveShowRowText clears it
        // again when a next dialog starts.
        mHasOver = true;
        if (mDialogInfo != null && mDialogInfo.nextDialogID != 0)
        {
            DialogInfo nextDialogInfo = DialogInfo.NewDialogInfo(mDialogInfo.nextDialogID);
            if (nextDialogInfo != null)
            {
                CurveShowRowText(nextDialogInfo);
            }
            else
            {
                CloseWindow();
            }
        }
        else
        {
            CloseWindow();
        }
    }

    private void CloseWindow()
    {
        UIManager.Instance.CloseWindow<VoiceoverWindow>();
    }

    protected override void OnUpdate()
    {
        if (mHasOver)return;
        if (mNowIndex < mArrStr.Length && Time.realtimeSinceStartup - mLastPreTime >= 0.7f)
        {
            mLastPreTime = Time.realtimeSinceStartup;
            UINode node = null;
            if (mQuWait.Count > 0)
                node = mQuWait.Dequeue();
            else
            {
                GameObject go = GameObject.Instantiate(mLabSt.gameObject);
                Utils.SetTransParent(go, mTrData);
                node = new UINode(go);
            }
            Utils.SetActive(node.nameLab, true);
            node.nameLab.text = mArrStr[mNowIndex];
            node.Show();
            mNowIndex++;
            mListUINode.Add(node);
        }
        // Expired labels are hidden and queued here, then RemoveAll drops those same labels from
        // the active list using the same hasOver value.
        for (int i = 0; i < mListUINode.Count; i++)
        {
            mListUINode[i].OnUpdata();
            if (mListUINode[i].hasOver)
            {
                Utils.SetActive(mListUINode[i].nameLab, false);
                mQuWait.Enqueue(mListUINode[i]);
            }
        }
        mListUINode.RemoveAll(a => { return a.hasOver; });
        // The next dialog waits until the last label has fully faded, not just until the last row
        // was released.
        if (mNowIndex >= mArrStr.Length && mListUINode.Count == 0)
        {
            ShowNextDialogTab();
        }
    }

    class UINode
    {
        public UILabel nameLab;

        float mTemp;

        public UINode(GameObject _go)
        {
            nameLab = _go.GetComponent<UILabel>();
        }

        public void Show()
        {
            mTemp = 0;
        }

        /// <summary>
        /// A label expires seven seconds after Show reset its timer.
        /// </summary>
        public bool hasOver
        {
            get
            {
                return mTemp >= 7;
            }
        }

        public void OnUpdata()
        {
            // Alpha rises over the first second and falls over the last, so at 6.5 seconds it is
            // 0.5. Height moves linearly from -100 to 260 over seven seconds, so at 3.5 seconds it
            // sits at 80.
            mTemp += Time.deltaTime;
            if (mTemp <= 1)
            {
                nameLab.alpha = Mathf.Lerp(0, 1, mTemp);
            }
            else if (mTemp >= 6)
            {
                nameLab.alpha = Mathf.Lerp(0, 1, 7 - mTemp);
            }
            else
            {
                nameLab.alpha = 1;
            }
            Utils.SetLocalPositionY(nameLab.transform, Mathf.Lerp(-100, 260, mTemp / 7));
        }
    }
}
