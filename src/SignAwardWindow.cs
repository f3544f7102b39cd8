/*
 * Sign-in reward window. On open it loads all DaySignAwardData, sorts them, fills the scroll view,
 * and sets the tip text to entry 872 when triple sign is on and 871 otherwise. The scroll init
 * callback collects the item objects. A tripleSign flag change or a sign success refreshes those
 * items and the tips in place. Closing returns every item's effect to the pool, and the mall
 * button opens ShopWindow on the money page.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignAwardWindow : MyWindow
{
    [SerializeField]
    private BetterScrollView mScroll;
    [SerializeField]
    private UILabel mLabTips;

    List<SignAwardItemUI> mListSignAwardItemUI = new List<SignAwardItemUI>();

    protected override void OnInitWindow()
    {
        mScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            mListSignAwardItemUI.Clear();
            for (int i = 0; i < _list.size; i++)
            {
                SignAwardItemUI ui = _list[i] as SignAwardItemUI;
                if (ui != null)
                {
                    mListSignAwardItemUI.Add(ui);
                }
            }
        };
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.IapFlagChange, OnIapFlagChange);
        RegisterEvent(GeneratorType.IapSignSuccess, OnIapSignSuccess);
    }

    protected override void OnOpenWindow()
    {
        RefreshAward();
        mScroll.ResetPosition();
        mLabTips.text = LanguageManager.Instance.GetLanguage(IapManager.GetInst().isTripleSign ? 872 : 871);
    }

    protected override void OnCloseWindow()
    {
        for (int i = 0; i < mListSignAwardItemUI.Count; i++)
        {
            mListSignAwardItemUI[i].RevertEffect();
        }
    }

    protected void RefreshAward()
    {
        List<DaySignAwardData> info = LoaderManager.Instance.GetAllConfigData<DaySignAwardData>();
        // Days not yet passed (id at or after signNowDay) come first in id order, and passed days
        // come last. For example, with signNowDay 3 and ids 1 to 5 the order is 3, 4, 5, 1, 2.
        info.Sort(delegate (DaySignAwardData a, DaySignAwardData b)
        {
            int sa = a.id < IapManager.GetInst().signNowDay ? 1 : 0;
            int sb = b.id < IapManager.GetInst().signNowDay ? 1 : 0;
            if (sa != sb)
            {
                return sa.CompareTo(sb);
            }
            return a.id.CompareTo(b.id);
        });
        mScroll.ClearData();
        mScroll.AddItemList(info);
    }
    /// <summary>
    /// Refreshes the existing items without re-sorting, so the order set at opening stays until the
    /// window is reopened.
    /// </summary>
    protected void UpdateAward()
    {
        for (int i = 0; i < mListSignAwardItemUI.Count; i++)
        {
            mListSignAwardItemUI[i].RefreshUI();
        }
        mLabTips.text = LanguageManager.Instance.GetLanguage(IapManager.GetInst().isTripleSign ? 872 : 871);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SignAwardWindow>();
    }

    void OnIapFlagChange(System.EventArgs _e)
    {
        EventArgs<IapFlagType> e = _e as EventArgs<IapFlagType>;
        // Flag changes other than tripleSign are ignored.
        if (e == null)
        {
            return;
        }
        if (e.param1 == IapFlagType.tripleSign)
        {
            UpdateAward();
        }
    }

    void OnIapSignSuccess(System.EventArgs _e)
    {
        UpdateAward();
    }

    public void OnClickMall()
    {
        AudioSourceManager.Instance.PlaySound("click");
        UIManager.Instance.OpenWindow<ShopWindow>().SetShowPage(ShopType.moneyShop);
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(875, 876);
    }
}
