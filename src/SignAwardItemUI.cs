/*
 * One day entry in the sign-in reward list, bound to a DaySignAwardData through Data. RefreshUI
 * fills the day label and the claim button text, adding "x3" while triple sign is on. It then
 * shows the reward icons and calls RefreshState, which sets the claim markers and particle effect
 * by comparing the entry id with IapManager's signNowDay. Only the current day holds a pooled
 * effect; other days return theirs to ParticlePool. RevertEffect lets the window release it on
 * close. OnClickAward sends the claim request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SignAwardItemUI : BetterScrollObject
{
    [SerializeField]
    private Transform mTrBk;
    [SerializeField]
    private Transform mTrAward;//可领取图标
    [SerializeField]
    private Transform mTrHasGet;//已领取图标
    [SerializeField]
    private UIGrid mGrid;
    [SerializeField]
    private UILabel mLabDay;
    [SerializeField]
    private UILabel mLabBtnName;
    [SerializeField]
    private Transform mTrEffect;
    private UIEffect mUIEffect;
    private ParticleCtrl mParticleCtrl;
    private StraightAround mStraightAround;

    List<FinalItemUI> mListItem = new List<FinalItemUI>();

    public DaySignAwardData nowInfo
    {
        get
        {
            // Null when no data is bound or the data is not a DaySignAwardData.
            if (Data != null)
            {
                return Data as DaySignAwardData;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        DaySignAwardData info = nowInfo;
        if (info != null)
        {
            // Language entry 873 takes the day id as its format argument.
            mLabDay.text = LanguageManager.Instance.GetLanguage(873, info.id.ToString()); //"第 {0} 天";
            if (IapManager.GetInst().isTripleSign)
            {
                mLabBtnName.text = LanguageManager.Instance.GetLanguage(874) + "x3"; //"领取";
            }
            else
            {
                mLabBtnName.text = LanguageManager.Instance.GetLanguage(874);
            }
            List<IComonIconInfo> iconInfo = RewardInfo.NewRewardInfo(info.rewardID).GetAwardItemList();
            // Reward cells are pooled the same way as elsewhere: reuse existing cells, create new
            // ones at 0.8 scale under the grid, and hide the extras.
            for (int i = 0; i < iconInfo.Count; i++)
            {
                FinalItemUI ui = null;
                if (i < mListItem.Count)
                {
                    ui = mListItem[i];
                    ui.gameObject.SetActive(true);
                }
                else
                {
                    GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
                    go.AddComponent<UIDragBetterScrollView>();
                    Utils.SetTransParent(go, mGrid.transform);
                    go.transform.localScale = Vector3.one * 0.8f;
                    ui = go.GetComponent<FinalItemUI>();
                    mListItem.Add(ui);
                }
                ui.SetFinalItemUI(iconInfo[i], true);
            }
            for (int i = iconInfo.Count; i < mListItem.Count; i++)
            {
                mListItem[i].gameObject.SetActive(false);
            }
            mGrid.Reposition();

            RefreshState();
        }
    }

    public void RefreshState()
    {
        DaySignAwardData info = nowInfo;
        if (info != null)
        {
            // Days before signNowDay show as claimed. The current day shows the claim icon
            // while signCanGet is true and the claimed mark otherwise. Later days show neither.
            if (info.id < IapManager.GetInst().signNowDay)
            {
                Utils.SetActive(mTrAward, false);
                Utils.SetActive(mTrHasGet, true);
            }
            else if (info.id == IapManager.GetInst().signNowDay)
            {
                Utils.SetActive(mTrAward, IapManager.GetInst().signCanGet);
                Utils.SetActive(mTrHasGet, !IapManager.GetInst().signCanGet);
            }
            else
            {
                Utils.SetActive(mTrAward, false);
                Utils.SetActive(mTrHasGet, false);
            }
            // Only the current day carries the particle effect.
            if (info.id == IapManager.GetInst().signNowDay)
            {
                //特效
                if (mParticleCtrl == null)
                {
                    if (mUIEffect == null)
                    {
                        mUIEffect = GameUtils.GetUIEffect(mTrEffect.gameObject, 100);
                    }
                    mParticleCtrl = GameUtils.ShowUIEffect(mParticleCtrl, mUIEffect, "Effect/Ui/eff_UI013");
                    mStraightAround = mParticleCtrl.GetComponent<StraightAround>();
                }
                if (mStraightAround != null)
                {
                    // The effect's StraightAround targets the background transform on every
                    // refresh.
                    mStraightAround.SetTarget(mTrBk.transform);
                }
                if (mParticleCtrl != null)
                {
                    mParticleCtrl.TurnOn = true;
                }
            }
            else
            {
                // When the entry is no longer the current day, the particle goes back to the pool
                // and both references are cleared, so a fresh one is fetched if it becomes current
                // again.
                if (mParticleCtrl != null)
                {
                    ParticlePool.Instance.RevertObject("Effect/Ui/eff_UI013", mParticleCtrl, true);
                    mParticleCtrl = null;
                    mStraightAround = null;
                }
            }
        }
    }

    public void RevertEffect()
    {
        // Same release as in RefreshState. SignAwardWindow calls this on close for every item.
        if (mParticleCtrl != null)
        {
            ParticlePool.Instance.RevertObject("Effect/Ui/eff_UI013", mParticleCtrl, true);
            mParticleCtrl = null;
            mStraightAround = null;
        }
    }

    public void OnClickAward()
    {
        AudioSourceManager.Instance.PlaySound("click");
        // The request is sent only while signCanGet is true and an entry is bound. GetSignGift
        // runs only on a Success result whose body is exactly "success"; any other reply changes
        // nothing here.
        if (IapManager.GetInst().signCanGet && nowInfo != null)
        {
            WebLoader.Instance.DownLoad("login_gift_get.php?", true, null, delegate (WWWFormResult r, UnityEngine.Networking.UnityWebRequest www, string _text)
            {
                if (r == WWWFormResult.Success && _text == "success")
                {
                    IapManager.GetInst().GetSignGift();
                }
            }, null);
        }

    }
}
