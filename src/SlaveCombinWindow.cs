/*
 * Main combine screen: the master fills the left panel and the helper is picked through
 * SlaveChooseWindow. OnClickCombin starts a coroutine that plays effects for about 0.75 seconds,
 * then calls PlayerInfo.OnCombinSlave and saves. mShowEffect blocks the view and combine buttons
 * while the sequence runs. The SlaveCombinSuccess event redraws the master and clears the helper
 * slot.
 */
using System.Collections;
using UnityEngine;

public class SlaveCombinWindow : MyWindow
{
    [SerializeField]
    Transform mTrNow;
    [SerializeField]
    Transform mTrNext;
    [SerializeField]
    Transform mTrEmpty;
    [SerializeField]
    Transform mTrOp;

    [SerializeField]
    Transform mTrEffect;

    SlaveShowUI mNowSlaveShowUI;
    SlaveShowUI mNextSlaveShowUI;

    SlaveInfo mMaster;
    SlaveInfo mHelper;

    /// <summary>
    /// True while ShowCombineEffect runs; view and combine clicks check it.
    /// </summary>
    bool mShowEffect;

    protected UIEffect mUIEffect;

    protected override void OnInitWindow()
    {
        mNowSlaveShowUI = new SlaveShowUI(mTrNow);
        mNextSlaveShowUI = new SlaveShowUI(mTrNext);
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.SlaveCombinSuccess, OnSlaveCombinSuccess);
    }

    public void OpenCombin(SlaveInfo _master,SlaveInfo _helper = null)
    {
        mMaster = _master;
        mNowSlaveShowUI.SetSlave(_master);
        RefreshHelper(_helper);
    }

    protected void RefreshHelper(SlaveInfo _helper)
    {
        mHelper = _helper;
        mNextSlaveShowUI.SetSlave(_helper);
        // With no helper, the empty prompt shows and the operation buttons hide.
        if (_helper == null)
        {            
            Utils.SetActive(mTrEmpty, true);
            Utils.SetActive(mTrOp, false);
        }
        else
        {
            Utils.SetActive(mTrEmpty, false);
            Utils.SetActive(mTrOp, true);
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SlaveCombinWindow>(false);
    }
    public void OnClickChooseSlave()
    {
        UIManager.Instance.OpenWindow<SlaveChooseWindow>(false).SlaveChoose(mMaster, SlaveChooseType.combin, a =>
         {
             // Picking the helper that is already set does nothing.
             if (mHelper != a)
             {
                 RefreshHelper(a);
             }
         });
    }
    public void OnClickView()
    {
        if (!mShowEffect && mMaster != null && mHelper!=null)
        {
            UIManager.Instance.OpenWindow<SlaveCombinViewWindow>(false).ViewCombin(mMaster, mHelper);
        }
    }
    public void OnClickCombin()
    {
        if (!mShowEffect && mMaster != null && mHelper != null)
        {
            StartCoroutine(ShowCombineEffect());
        }
    }
    protected IEnumerator ShowCombineEffect()
    {
        // Set before the first yield, so repeated clicks are refused at once.
        mShowEffect = true;
        AudioSourceManager.Instance.PlaySound("growsuccess");
        mNowSlaveShowUI.ShowEffect();
        mNextSlaveShowUI.ShowEffect();
        yield return new WaitForSeconds(0.5f);
        AudioSourceManager.Instance.PlaySound("equipsuccess");
        // The combine effect's UIEffect is created on first use and then reused.
        if(mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mTrEffect.gameObject, 100);
        }
        GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_UIGrow");
        yield return new WaitForSeconds(0.25f);
        // The actual combine happens after both waits, 0.5 s plus 0.25 s.
        PlayerInfo.instance.OnCombinSlave(mMaster, mHelper);
        GameDataManager.Instance.TrySaveData();
        mShowEffect = false;
    }
    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>(false).ShowTips(856, 857);
    }

    public void OnSlaveCombinSuccess(System.EventArgs _e)
    {
        // The master is redrawn from mMaster with its combined data, and the helper slot goes back
        // to empty.
        mNowSlaveShowUI.SetSlave(mMaster);
        RefreshHelper(null);
    }
}
