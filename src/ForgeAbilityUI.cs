/*
 * Scroll-list row for one CombinAbilityCount entry. It shows the ability name with its level
 * bonus, the rate, and a marker when the entry is better than what the current forge target has.
 * Data arrives through the scroll object, OnChange redraws the row, and a click opens a tips
 * window for the ability at that level.
 */
using UnityEngine;
public class ForgeAbilityUI : BetterScrollObject
{
    public UILabel mLabName;
    public UILabel mLabRate;
    public Transform mTrNew;

    protected override void OnInit()
    {
        
    }

    public CombinAbilityCount nowInfo
    {
        get
        {
            if(Data != null)
            {
                return Data as CombinAbilityCount;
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
        CombinAbilityCount info = nowInfo;
        if(info != null)
        {
            // If the config lookup fails, the name label keeps its old text, but the rate and
            // marker are still refreshed.
            AbilityData data = LoaderManager.Instance.GetConfigData<AbilityData>(info.abilityid);
            if(data != null)
            {
                // For example, level 2 gives "<name> Lv+2", coloured by that level.
                mLabName.text = LanguageManager.Instance.GetLanguage(data.nameLID) + " Lv+" + info.level;
                mLabName.color = GameUtils.GetAbilityQualityColor(info.level);
            }
            mLabRate.text = info.rate + "%";
            // Compares against ForgeTab's static target. The marker shows when that item lacks the
            // ability or has it at a lower level.
            AbilityInfo find = ForgeTab.forgeEquip.FindAbilityInfo(info.abilityid);
            Utils.SetActive(mTrNew, find == null || find.level < info.level);
        }
    }

    public void OnClickTips()
    {
        AudioSourceManager.Instance.PlaySound("click");
        CombinAbilityCount info = nowInfo;
        if (info != null)
        {
            AbilityInfo abilityInfo = AbilityInfo.NewAbilityInfo(info.abilityid, info.level);
            if(abilityInfo != null)
            {
                TipsWindow window = UIManager.Instance.OpenWindow<TipsWindow>();
                // The title is coloured by the level in the same way as the row's name label.
                string title = GameUtils.GetColorFormatString(abilityInfo.name, GameUtils.GetAbilityQualityColor(abilityInfo.level));
                window.ShowTips(title, abilityInfo.abilityPropertyDes);
            }
        }
    }
}
