/*
 * Raises one equipment item's strengthen level in exchange for gold. SetEquip shows the item, and
 * OnRefreshAttribute lists each attribute with its current and next-level value, switching to a
 * limit message at the player's level or the item's maximum. OnClickStrengthen checks the level,
 * the config data and the gold. ShowStrengthenEffect then plays the animation twice before
 * OnStrengthenEquip pays and adds one or more levels. The attribute list is refreshed, with
 * effects, when the EquipStrengthenUpdate event arrives, and gold changes refresh the cost label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 装备强化界面
/// </summary>
public class EquipStrengthenWindow : MyWindow
{
    /// <summary>
    /// 属性父节点
    /// </summary>
    [SerializeField]
    private UIGrid mGrid;

    /// <summary>
    /// 装备名称
    /// </summary>
    [SerializeField]
    private UILabel mLabName;

    /// <summary>
    /// 装备icon
    /// </summary>
    [SerializeField]
    private UISprite mSprIcon;

    /// <summary>
    /// 装备品质
    /// </summary>
    [SerializeField]
    private UISprite mSprRare;

    /// <summary>
    /// 当前等级
    /// </summary>
    [SerializeField]
    private UILabel mLabNowLevel;

    /// <summary>
    /// 等级提升
    /// </summary>
    [SerializeField]
    private UILabel mLabNextLevel;

    /// <summary>
    /// 消耗金币
    /// </summary>
    [SerializeField]
    private UILabel mLabCostGold;

    /// <summary>
    /// 操作节点
    /// </summary>
    [SerializeField]
    private Transform mTrOp;

    /// <summary>
    /// 到达上线父节点
    /// </summary>
    [SerializeField]
    private Transform mTrLimit;

    /// <summary>
    /// 装备栏
    /// </summary>
    private BetterScrollView mScrollMats;

    /// <summary>
    /// 动画
    /// </summary>
    [SerializeField]
    private UIGif mGifManufacture;

    /// <summary>
    /// 强化大师动画
    /// </summary>
    [SerializeField]
    private TweenPosition mTpForgeTarget;

    /// <summary>
    /// 到达上限的提示
    /// </summary>
    [SerializeField]
    private UILabel mLabTipsInfo;

    /// <summary>
    /// The item being strengthened; OnRefreshAttribute assumes SetEquip has set it.
    /// </summary>
    protected EquipItemInfo mEquipItemInfo;

    /// <summary>
    /// True while ShowStrengthenEffect runs; blocks further strengthen clicks.
    /// </summary>
    private bool mIsShowEffect;

    /// <summary>
    /// Pooled attribute rows, reused by index and hidden when not needed.
    /// </summary>
    protected List<PropertyItem> mListPropertyItem = new List<PropertyItem>();

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        RegisterEvent(GeneratorType.EquipStrengthenUpdate, OnEquipStrengthenUpdate);
    }

    public void SetEquip(EquipItemInfo _equip)
    {
        mEquipItemInfo = _equip;
        mSprIcon.spriteName = _equip.icon;
        mSprRare.spriteName = _equip.qualityIcon;
        mLabName.color = _equip.qualityColor;
        // Stops any tween and hides any animation left over from a previous item.
        mTpForgeTarget.enabled = false;
        Utils.SetActive(mGifManufacture, false);
        mIsShowEffect = false;
        OnRefreshAttribute();
    }

    /// <summary>
    /// 刷新属
    /// </summary>
    protected void OnRefreshAttribute(bool _show = false)
    {
        mLabName.text = mEquipItemInfo.name;
        mLabNowLevel.text = mEquipItemInfo.strengthenLevel.ToString();
        mLabNextLevel.text = (mEquipItemInfo.strengthenLevel + 1).ToString();
        // Rows follow the non-zero attributes in the strengthen property config. Each row shows
        // the item's base value and its value at the next level.
        PropertyData propData = LoaderManager.Instance.GetConfigData<PropertyData>(mEquipItemInfo.strengthenPropertID);
        AttributeSet nextAttr = mEquipItemInfo.GetStrengthenAttributeSet(mEquipItemInfo.strengthenLevel + 1);
        int index = 0;
        foreach (var item in propData.attributeSet)
        {
            if (item.Value != 0)
            {
                PropertyItem ui = null;
                if (index < mListPropertyItem.Count)
                {
                    ui = mListPropertyItem[index];
                    ui.Show(true);
                }
                else
                {
                    // New rows are created under the grid only when the pool runs out.
                    ui = new PropertyItem(mGrid.transform, 1);
                    mListPropertyItem.Add(ui);
                }
                int last = mEquipItemInfo.baseAttributeSet.GetAttributeValue(item.Key);
                int next = nextAttr.GetAttributeValue(item.Key);
                ui.SetUpProperty((PropertyType)item.Key, last, next);
                // With _show set, only rows whose value rises get the forge effect. For example,
                // 50 to 55 plays it, but 50 to 50 does not.
                if (_show && next > last)
                {
                    ui.ShowEffect("Effect/Ui/eff_ui_forge");
                }
                index++;
            }
        }

        for (int i = index; i < mListPropertyItem.Count; i++)
        {
            mListPropertyItem[i].Show(false);
        }
        mGrid.Reposition();

        // The player's level caps strengthening first, then the item's own maximum. Either cap
        // hides the controls and shows its own message.
        if (mEquipItemInfo.strengthenLevel >= PlayerInfo.instance.level)
        {
            Utils.SetActive(mTrLimit, true);
            Utils.SetActive(mTrOp, false);
            mLabTipsInfo.text = LanguageManager.Instance.GetLanguage(800);
        }
        else if (mEquipItemInfo.strengthenLevel >= mEquipItemInfo.maxStrengthenLevel)
        {
            Utils.SetActive(mTrLimit, true);
            Utils.SetActive(mTrOp, false);
            mLabTipsInfo.text = LanguageManager.Instance.GetLanguage(801);
        }
        else
        {
            Utils.SetActive(mTrLimit, false);
            Utils.SetActive(mTrOp, true);
        }

        OnRefreshGold();
    }

    protected void OnRefreshGold()
    {
        if (mEquipItemInfo == null)
        {
            return;
        }
        // Uses the same cost/gold format, in red when the cost exceeds the gold; for example,
        // 120/100.
        int cost = mEquipItemInfo.strengthenCostGold;
        mLabCostGold.text = cost + "/" + PlayerInfo.instance.gold.ToString();
        mLabCostGold.color = cost > PlayerInfo.instance.gold ? Color.red : Color.white;
    }

    public void OnClickStrengthen()
    {
        AudioSourceManager.Instance.PlaySound("click", false);
        if (mIsShowEffect)
        {
            return;
        }

        // The player-level cap and a missing PlayerData entry for the next level stop the click
        // silently. The maximum level is checked later, in OnStrengthenEquip.
        if (mEquipItemInfo == null || mEquipItemInfo.strengthenLevel >= PlayerInfo.instance.level)
        {
            return;
        }

        if (LoaderManager.Instance.GetConfigData<PlayerData>(mEquipItemInfo.strengthenLevel + 1) == null)
        {
            return;
        }

        int cost = mEquipItemInfo.strengthenCostGold;
        if (PlayerInfo.instance.gold < cost)
        {
            GameNotice.ShowNotcie(8);
        }
        else
        {
            StartCoroutine(ShowStrengthenEffect());
        }
    }

    /// <summary>
    /// 强化装备
    /// </summary>
    private void OnStrengthenEquip()
    {
        if (mEquipItemInfo != null)
        {
            int cost = mEquipItemInfo.strengthenCostGold;
            // Gold and the maximum are checked again because they are read after the animation,
            // not at click time.
            if (PlayerInfo.instance.gold >= cost && mEquipItemInfo.strengthenLevel < mEquipItemInfo.maxStrengthenLevel)
            {
                // Gold is paid before the bonus roll, so a bonus never costs extra.
                PlayerInfo.instance.gold -= cost;

                int add = 1;
                int luck = PlayerInfo.instance.GetProperty(PropertyType.Luck, PropertyPart.all);
                // Luck gives a luck-in-360 chance of 1 to luck/100 bonus levels. For example, luck
                // 250 succeeds on rolls 0 to 249 and adds 1 or 2 more.
                if (Random.Range(0, 360) < luck)
                {
                    add += Random.Range(1, luck / 100 + 1);
                }
                // Capped so the level never passes the maximum. For example, at level 9 of 10, an
                // add of 3 becomes 1.
                add = System.Math.Min(add, mEquipItemInfo.maxStrengthenLevel - mEquipItemInfo.strengthenLevel);
                // Bonus levels beyond the first are announced, with add - 1 as the count shown.
                if (add > 1)
                {
                    var addStr = LanguageManager.Instance.GetLanguage(818, add.ToString());
                    UIManager.Instance.OpenWindow<ResourcesAchieveWindow>(false).ShowAchieve("", addStr, add - 1, ItemQualityType.Green);
                }
                mEquipItemInfo.strengthenLevel = mEquipItemInfo.strengthenLevel + add;
            }
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<EquipStrengthenWindow>(false);
    }

    /// <summary>
    /// 属性改变
    /// </summary>
    private void OnPlayerAttrChange(System.EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> arg = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (arg == null)
        {
            return;
        }

        PropertyName name = arg.param2.propertyName;
        if (name == PropertyName.Gold)
        {
            OnRefreshGold();
        }
    }

    private void OnEquipStrengthenUpdate(System.EventArgs _e)
    {
        EventArgs<EquipItemInfo> arg = _e as EventArgs<EquipItemInfo>;
        if (arg == null)
        {
            return;
        }

        // Any strengthen update refreshes this window's item, with rise effects.
        OnRefreshAttribute(true);
    }

    protected IEnumerator ShowStrengthenEffect()
    {
        mIsShowEffect = true;
        mTpForgeTarget.enabled = true;
        mGifManufacture.gameObject.SetActive(true);
        // Plays the animation twice. Each Play callback decrements the count and ends the
        // frame-by-frame wait, so the loop waits for each run to finish.
        int showCount = 2;
        while (showCount > 0)
        {
            mTpForgeTarget.ResetToBeginning();
            mTpForgeTarget.PlayForward();
            AudioSourceManager.Instance.PlaySound("datie", false);
            bool hasover = false;
            mGifManufacture.Play(() =>
            {
                showCount--;
                hasover = true;
            });
            while (!hasover)
            {
                yield return null;
            }
        }

        // The flag clears before OnStrengthenEquip runs, and the level changes only after both
        // runs.
        mIsShowEffect = false;
        mGifManufacture.gameObject.SetActive(false);
        OnStrengthenEquip();
        AudioSourceManager.Instance.PlaySound("equipsuccess", false);
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>(false).ShowTips(809, 810);
    }

    public void OnClickEquipTips()
    {
        if (mEquipItemInfo != null)
        {
            UIManager.Instance.OpenWindow<DetailWindow>(false).RefreshDetail(mEquipItemInfo, ItemDetailOpenFrom.justTips, false);
        }
    }
}
