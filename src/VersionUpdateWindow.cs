/*
 * Shows the version-update message with reward icons from reward config 72001. The claim button
 * sends a request to the server. When the reply text is "1" it grants the reward once, guarded by
 * hasVersionAward, and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 版本更新窗口
/// </summary>
public class VersionUpdateWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabInfo;
    [SerializeField]
    private UIGrid mGird;
    private List<FinalItemUI> mListFinalItemUI = new List<FinalItemUI>();
    private RewardInfo mRewardInfo;
    /// <summary>
    /// 更新界面
    /// </summary>
    protected override void OnOpenWindow() {
        mLabInfo.text = LanguageManager.Instance.GetLanguage(700);
        mRewardInfo = RewardInfo.NewRewardInfo(72001);
        List<IComonIconInfo> listIcon = mRewardInfo.GetAwardItemList();
        for (int i = 0; i < listIcon.Count; i++) {
            FinalItemUI curUI = null;
            // Existing item UIs are reused; a new one is made from the prefab only when there are
            // more icons than UIs.
            if (i < mListFinalItemUI.Count)
            {
                curUI = mListFinalItemUI[i];
                mListFinalItemUI[i].gameObject.SetActive(true);
            }
            else
            {
                var curObj = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
                // New items are scaled to 0.8 before being parented under the grid.
                curObj.transform.localScale = Vector3.one * 0.8f;
                Utils.SetTransParent(curObj, mGird.transform);
                curUI = curObj.GetComponent<FinalItemUI>();
                mListFinalItemUI.Add(curUI);
            }
            curUI.SetFinalItemUI(listIcon[i], true);
        }
        // UIs left over from an earlier, longer icon list are hidden.
        for (int i = listIcon.Count; i < mListFinalItemUI.Count; i++) {
            mListFinalItemUI[i].gameObject.SetActive(false);
        }
        mGird.Reposition();
    }

    /// <summary>
    /// 点击按钮
    /// </summary>
    public void OnClickAward() {
        AudioSourceManager.Instance.PlaySound("click");
        WebLoader.Instance.DownLoad("update_gift.php?", true, null, (a, r, _text)=> {
            // The window closes only when the response object is non-null and its text is "1";
            // otherwise it stays open.
            if (r != null && _text == "1") {
                //做领取操作
                if (IapManager.GetInst().hasVersionAward) {
                    // The flag is cleared before the reward is granted, so one flag yields one
                    // claim.
                    IapManager.GetInst().hasVersionAward = false;
                    mRewardInfo.CalculationReward(1, 100);
                    mRewardInfo.GetReward();
                }
                UIManager.Instance.CloseWindow<VersionUpdateWindow>();
            }
        }, null);
    }
}
