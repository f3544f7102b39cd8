/*
 * Fills one slave panel: name, level, icon, rarity, each main property's growth coloured by where
 * it falls between the slave's min and max growth, and its ability scroll. The constructor looks
 * up children by fixed paths, so the transform needs name, level, icon, icon/rare,
 * grow/<property>/value and scroll, or construction throws. ShowEffect plays a UI effect on a
 * child created under the icon on first use. SlaveCombinWindow uses one instance for each of its
 * two panels.
 */
using System.Collections.Generic;

public class SlaveShowUI
{
    public SlaveShowUI(UnityEngine.Transform _tr)
    {
        tr = _tr;
        mLabName = _tr.Find("name").GetComponent<UILabel>();
        mLabLevel = _tr.Find("level").GetComponent<UILabel>();
        mSprIcon = _tr.Find("icon").GetComponent<UISprite>();
        mSprRare = _tr.Find("icon/rare").GetComponent<UISprite>();

        UnityEngine.Transform trgrow = _tr.Find("grow");
        foreach (PropertyType ptype in GameUtils.mainPlayerPropertys)
        {
            mDicGrow[ptype] = trgrow.Find(ptype.ToString() + "/value").GetComponent<UILabel>();
        }
        mScroll = _tr.Find("scroll").GetComponent<BetterScrollView>();
        // Each ability item opens a tips window when clicked.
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
    public UnityEngine.Transform tr;
    protected BetterScrollView mScroll;
    protected UILabel mLabName;
    protected UILabel mLabLevel;
    protected UISprite mSprIcon;
    protected UISprite mSprRare;

    protected UIEffect mUIEffect;
    protected UnityEngine.GameObject mGoEffect;

    protected Dictionary<PropertyType, UILabel> mDicGrow = new Dictionary<PropertyType, UILabel>();

    public void SetSlave(SlaveInfo _info)
    {
        // A null slave only hides the panel; the widgets keep their earlier content.
        if (_info == null)
        {
            Utils.SetActive(tr, false);
            return;
        }
        Utils.SetActive(tr, true);
        mLabName.text = _info.name;
        mLabLevel.text = _info.level.ToString();
        mSprIcon.spriteName = _info.icon;
        mSprRare.spriteName = _info.qualityIcon;
        AttributeProtectSet min = _info.minGrowSet;
        AttributeProtectSet max = _info.maxGrowSet;
        foreach (KeyValuePair<PropertyType, UILabel> kv in mDicGrow)
        {
            int value = _info.growSet.GetAttributeValue(kv.Key);
            int low = min.GetAttributeValue(kv.Key);
            int high = max.GetAttributeValue(kv.Key);
            // Growth is stored in hundredths, so 1234 shows as "12.34".
            kv.Value.text = (value / 100f).ToString("0.00");
            // The colour reflects where value sits between the slave's low and high growth.
            kv.Value.color = GameUtils.GetQualityColorByRate(value, low, high);
        }

        List<AbilityInfo> masterlist = _info.GetAbilityList();
        mScroll.ClearData();
        mScroll.AddItemList(masterlist);
        mScroll.ResetPosition();
    }

    public void ShowEffect()
    {
        // The effect object is created under the icon on the first call and reused afterwards.
        if (mGoEffect == null)
        {
            mGoEffect = new UnityEngine.GameObject("effect");
            Utils.SetTransParent(mGoEffect, mSprIcon.transform);
        }
        if (mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
        }
        GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_UI020");
    }

    protected void OnClickAbility(AbilityInfo _abilityinfo)
    {
        if (_abilityinfo != null)
        {
            TipsWindow ui = UIManager.Instance.OpenWindow<TipsWindow>(false);
            string tittle = GameUtils.GetColorFormatString(_abilityinfo.name, GameUtils.GetAbilityQualityColor(_abilityinfo.level));
            ui.ShowTips(tittle, _abilityinfo.abilityPropertyDes);
        }
    }
}
