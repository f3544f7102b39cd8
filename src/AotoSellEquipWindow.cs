/*
 * Edits the hang-up auto-sell settings as one bitmask. Toggle i in the list stands for flag number
 * i + 1, and the two extra toggles stand for flags 20 and 21. Opening loads each toggle from the
 * stored flag, and any toggle change rebuilds the whole mask and stores it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AotoSellEquipWindow : MyWindow
{
    [SerializeField]
    private List<UIToggle> mListUIToggle;
    [SerializeField]
    private UIToggle mTogShiping;
    [SerializeField]
    private UIToggle mTogSuit;

    protected override void OnOpenWindow()
    {
        for (int i = 0; i < mListUIToggle.Count; i++)
        {
            // The handler is removed before the value is set so loading the stored state does not
            // fire OnOpChange, then added back.
            EventDelegate.Remove(mListUIToggle[i].onChange, OnOpChange);
            mListUIToggle[i].value = HangUpManager.GetInst().GetAotoSellFlag(i + 1);
            EventDelegate.Add(mListUIToggle[i].onChange, OnOpChange);
        }
        EventDelegate.Remove(mTogShiping.onChange, OnOpChange);
        mTogShiping.value = HangUpManager.GetInst().GetAotoSellFlag(20);
        EventDelegate.Add(mTogShiping.onChange, OnOpChange);
        EventDelegate.Remove(mTogSuit.onChange, OnOpChange);
        mTogSuit.value = HangUpManager.GetInst().GetAotoSellFlag(21);
        EventDelegate.Add(mTogSuit.onChange, OnOpChange);
    }

    protected void OnOpChange()
    {
        AudioSourceManager.Instance.PlaySound("switch");
        // 根据部位来判断类型
        int flag = 0;
        // The mask is rebuilt from every toggle: list toggles 0 and 2 plus the suit toggle give (1
        // << 1) | (1 << 3) | (1 << 21), and bit 0 is never set.
        for (int i = 0; i < mListUIToggle.Count; i++)
        {
            if (mListUIToggle[i].value)
            {
                flag |= 1 << (i + 1);
            }
        }
        if (mTogShiping.value)
        {
            flag |= 1 << 20;
        }
        if (mTogSuit.value)
        {
            flag |= 1 << 21;
        }
        HangUpManager.GetInst().SetAotoSellEquipFlag(flag);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<AotoSellEquipWindow>();
    }
}
