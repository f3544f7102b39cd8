/*
 * Generic message box. ShowConfirm stores the ok/cancel callbacks and a shared parameter, lays out
 * the buttons by notice type, and fills the title, info and button texts, falling back to language
 * entries. Either button closes the window first, then calls its callback with the stored
 * parameter.
 */
using System;

/// <summary>
/// 通用MessageBox
/// </summary>
public class ConfirmWindow : MyWindow
{
    [UnityEngine.SerializeField]
    private UnityEngine.Transform mTrOk;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform mTrCancel;

    [UnityEngine.SerializeField]
    private UILabel mLabTitle;

    [UnityEngine.SerializeField]
    private UILabel mLabOk;

    [UnityEngine.SerializeField]
    private UILabel mLabCancel;

    [UnityEngine.SerializeField]
    private UILabel mLabInfo;

    private GameNoticeData mData;
    private string mStrInfo;
    System.Action<object> actionOk;
    System.Action<object> actionCancel;
    object mActionParam;

    private string mCancelStr;
    private float mLeftTime;

    public void ShowConfirm(GameNoticeData _data, string _info,
        System.Action<object> _okcall, System.Action<object> _cancelcall, object _param)
    {
        mData = _data;
        mStrInfo = _info;
        actionOk = _okcall;
        actionCancel = _cancelcall;
        mActionParam = _param;

        // The callbacks are replaced before this check, so null data keeps the previous texts and
        // layout but uses the new callbacks.
        if (mData == null)
        {
            return;
        }
        // choose shows both buttons at x 100 and -100, comfirm centres OK alone, and none hides
        // both. OnCloseWindow re-shows both buttons, so the next call starts from a full layout.
        if (mData.noticeType == GameNoticeType.choose)
        {
            Utils.SetActive(mTrCancel, true);
            Utils.SetLocalPositionX(mTrOk, 100);
            Utils.SetLocalPositionX(mTrCancel, -100);
        }
        else if (mData.noticeType == GameNoticeType.comfirm)
        {
            Utils.SetActive(mTrCancel, false);
            Utils.SetLocalPositionX(mTrOk, 0);
        }
        else if (mData.noticeType == GameNoticeType.none)
        {
            Utils.SetActive(mTrOk, false);
            Utils.SetActive(mTrCancel, false);
        }

        mLabInfo.text = mStrInfo;
        // Null or empty strings fall back to language entries: 16 for the title, 17 for OK and 18
        // for cancel.
        mLabTitle.text = string.IsNullOrEmpty(mData.titleStr) ? LanguageManager.Instance.GetLanguage(16) : mData.titleStr;
        mLabOk.text = string.IsNullOrEmpty(mData.okStr) ? LanguageManager.Instance.GetLanguage(17) : mData.okStr;

        mCancelStr = string.IsNullOrEmpty(mData.cancelStr) ? LanguageManager.Instance.GetLanguage(18) : mData.cancelStr;
        mLeftTime = mData.time;
        // A positive time is added to the cancel text: cancel text X with time 5 reads "X(5)".
        // mLeftTime keeps the time.
        if (mData.time > 0)
        {
            mLeftTime = mData.time;
            mLabCancel.text = string.Format("{0}({1})", mCancelStr, mData.time.ToString());
        }
        else
        {
            mLabCancel.text = mCancelStr;
        }
    }


    protected override void OnCloseWindow()
    {
        Utils.SetActive(mTrOk, true);
        Utils.SetActive(mTrCancel, true);
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegisterEvent()
    {
    }

    private void OnOk()
    {
        UIManager.Instance.CloseWindow<ConfirmWindow>();
        if (actionOk != null)
        {
            actionOk(mActionParam);
        }
    }

    public void OnClickOk()
    {
        OnOk();
    }

    public void OnClickCancel()
    {
        UIManager.Instance.CloseWindow<ConfirmWindow>();
        if (actionCancel != null)
        {
            actionCancel(mActionParam);
        }
    }
}
