/*
 * Previews the result of combining a master slave with a helper: both head panels, a projected
 * growth range per main property, and the merged ability list. OnInitWindow builds the head
 * helpers and the mDicGrow labels, so it must run before ViewCombin. The growth range comes from
 * the average of both growSets, scaled by GameParamData percentages and coloured against the
 * master's min and max growth. The merged list keeps the higher-level ability for each configId.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 查看魂兽合成技能界面
/// </summary>
public class SlaveCombinViewWindow : MyWindow
{
    [SerializeField]
    BetterScrollView mScroll;
    [SerializeField]
    Transform mTrMasterHead;
    [SerializeField]
    Transform mTrHelpHead;

    SlaveViewShowUI mMastrtUI;
    SlaveViewShowUI mHelperUI;
    protected override void OnInitWindow()
    {
        mMastrtUI = new SlaveViewShowUI(mTrMasterHead);
        mHelperUI = new SlaveViewShowUI(mTrHelpHead);
        Transform trgrow = transform.Find("grow");
        foreach (PropertyType ptype in GameUtils.mainPlayerPropertys)
        {
            // Expects a child "grow/<PropertyType>/value" for each main property. A missing one
            // makes Find return null and this line throw.
            mDicGrow[ptype] = trgrow.Find(ptype.ToString() + "/value").GetComponent<UILabel>();
        }
        mScroll.OnScrollInitFinish = _list =>
        {
            for (int i = 0; i < _list.size; i++)
            {
                SlaveAbilityItemUI ui = _list[i] as SlaveAbilityItemUI;
                if (ui != null)
                {
                    ui.actionClickAbility = OnClickAbility;
                }
            }
        };
    }

    protected Dictionary<PropertyType, UILabel> mDicGrow = new Dictionary<PropertyType, UILabel>();

    public void ViewCombin(SlaveInfo _master,SlaveInfo _helper)
    {
        mMastrtUI.SetSlave(_master);
        mHelperUI.SetSlave(_helper);

        // The two growth sets are added and then divided by 2, giving the average.
        AttributeProtectSet sumset = _master.growSet + _helper.growSet;
        sumset.Divide(2);
        AttributeProtectSet minset = _master.minGrowSet;
        AttributeProtectSet maxset = _master.maxGrowSet;
        foreach (KeyValuePair<PropertyType, UILabel> kv in mDicGrow)
        {
            int value = sumset.GetAttributeValue(kv.Key);
            int min = minset.GetAttributeValue(kv.Key);
            int max = maxset.GetAttributeValue(kv.Key);

            // Growth is stored in hundredths. For example, with value 1100, slaveCombinMin 90 and
            // slaveCombinMax 110, showmin is 990 ("9.90") and showmax is 1210, capped to the
            // master's max (say 1150, shown "11.50").
            int showmin = value * GameParamData.Instance.slaveCombinMin / 100;
            int showmax = Mathf.Min(max, value * GameParamData.Instance.slaveCombinMax / 100);
            string left = GameUtils.GetColorFormatString((showmin / 100f).ToString("0.00"), GameUtils.GetQualityColorByRate(showmin, min, max));
            string right = GameUtils.GetColorFormatString((showmax / 100f).ToString("0.00"), GameUtils.GetQualityColorByRate(showmax, min, max));
            kv.Value.text = left + "~" + right;
        }

        List<AbilityInfo> masterlist = _master.GetAbilityList();
        // The helper contributes only its normal abilities, while the master contributes its full
        // list.
        List<AbilityInfo> blist = _helper.GetNormalAbilityList();
        for(int i = 0; i < blist.Count; i ++)
        {
            // For a matching configId, the helper's ability replaces the master's only when its
            // level is strictly higher; on equal levels the master's stays. Unmatched helper
            // abilities are appended.
            AbilityInfo temp = masterlist.Find(a => (a.configId == blist[i].configId));
            if(temp == null)
            {
                masterlist.Add(blist[i]);
            }
            else if(temp.level < blist[i].level)
            {
                // Remove then Add moves the replacing ability to the end of the list.
                masterlist.Remove(temp);
                masterlist.Add(blist[i]);
            }
        }
        mScroll.ClearData();
        mScroll.AddItemList(masterlist);
        mScroll.ResetPosition();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SlaveCombinViewWindow>(false);
    }

    protected void OnClickAbility(AbilityInfo _abilityinfo)
    {
        if(_abilityinfo !=null)
        {
            TipsWindow ui = UIManager.Instance.OpenWindow<TipsWindow>(false);
            string tittle = GameUtils.GetColorFormatString(_abilityinfo.name, GameUtils.GetAbilityQualityColor(_abilityinfo.level));
            ui.ShowTips(tittle, _abilityinfo.abilityPropertyDes);
        }
    }
}
