/*
 * Builds and drives a popup that shows one item's details and the actions the player may take on
 * it. RefreshDetail fills the header, then for equipment stacks base, forge, special, suit and
 * ability sections top to bottom, adding their heights to a running topHeight. Each later section,
 * the description, the bottom bar and both backgrounds are shifted or stretched by that amount
 * from baselines captured in OnInitWindow. It then builds a list of action nodes from the item and
 * the place the window was opened from, and maps them onto pooled button clones whose clicks all
 * route to OnClickOp. OnClickOp carries out the action through the bag, player and window managers
 * and then closes the window unless a branch returns early.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// Every layout offset is computed relative to the scene positions and sizes recorded in
/// OnInitWindow, so that method must run before the first RefreshDetail call.
/// </summary>
public class DetailWindow : MyWindow
{
    /// <summary>
    /// Root of the whole panel; it is moved vertically at the end of each refresh so the grown
    /// panel stays roughly centred.
    /// </summary>
    [SerializeField]
    Transform mTrRoot;
    [SerializeField]
    UISprite mSprIcon;
    [SerializeField]
    Transform mTrLock;
    [SerializeField]
    UILabel mLabName;
    [SerializeField]
    UISprite mSprRare;
    [SerializeField]
    UILabel mLabDes;
    [SerializeField]
    UILabel mLabNum;
    [SerializeField]
    UILabel mLabLevel;
    [SerializeField]
    UILabel mLabLevelTitle;
    [SerializeField]
    UILabel mLabScore;
    [SerializeField]
    Transform mTrBaseProperty;
    [SerializeField]
    UIGrid mGridBaseProperty;
    [SerializeField]
    Transform mTrForgeProperty;
    [SerializeField]
    UIGrid mGridForgeProperty;
    [SerializeField]
    Transform mTrSpecProperty;
    [SerializeField]
    UIGrid mGridSpecProperty;
    [SerializeField]
    UIGrid mGridOp;
    [SerializeField]
    Transform mTrManufactureEffect;
    [SerializeField]
    Transform mTrAbility;
    [SerializeField]
    UIGrid mGridAbility;
    [SerializeField]
    Transform mTrSuit;
    [SerializeField]
    UILabel mLabSuitName;
    [SerializeField]
    Transform mTrSuitProperty;

    [SerializeField]
    Transform mTrBottom;
    [SerializeField]
    UISprite mSprBgDown;
    [SerializeField]
    UISprite mSprBgUp;

    /// <summary>
    /// Template for action buttons: it is hidden at init and only cloned, so the template itself
    /// never appears among the visible buttons.
    /// </summary>
    [SerializeField]
    GameObject mGoStBtn;
    /// <summary>
    /// Container of the resolve control; RefreshDetail shows it only for unequipped, unlocked
    /// equipment opened from the normal source that has a resolveId above zero.
    /// </summary>
    [SerializeField]
    Transform mTrFenjie;

    /// <summary>
    /// Item currently displayed; OnClickOp and the lock-change handler read it, so it must be set
    /// by RefreshDetail before any button is clicked.
    /// </summary>
    protected ItemInfo mItemInfo;
    /// <summary>
    /// Origin of the current display, kept so a lock-change refresh reuses it and so the use action
    /// can tell the matUse case apart.
    /// </summary>
    protected ItemDetailOpenFrom mItemDetailOpenFrom;
    /// <summary>
    /// Pool of base-attribute rows: rows are reused by index, new ones are appended only when an
    /// item has more attributes than any item shown before, and surplus rows are hidden rather than
    /// destroyed.
    /// </summary>
    protected List<PropertyItem> mListPropertyItem = new List<PropertyItem>();
    protected List<PropertyItem> mListForgenPropertyItem = new List<PropertyItem>();
    /// <summary>
    /// Special-property rows come from the EquipSpecProperty UI prefab and are hidden through their
    /// tr transform; the suit and ability pools below are instead cleared by passing null to their
    /// setters.
    /// </summary>
    protected List<EquipSpecPropertyItem> mListEquipSpecPropertyItem = new List<EquipSpecPropertyItem>();
    protected List<AbilityPropertyItem> mListAbilityPropertyItem = new List<AbilityPropertyItem>();
    protected List<EquipSuitPropertyItem> mListEquipSuitPropertyItem = new List<EquipSuitPropertyItem>();
    /// <summary>
    /// Button wrappers, parallel in index to the action list built in RefreshDetail; entry i always
    /// shows action i.
    /// </summary>
    protected List<DetailOpBtn> mListDetailOpBtn = new List<DetailOpBtn>();
    /// <summary>
    /// Baseline local Y positions, captured once; each refresh places a section at its baseline
    /// minus the height of everything shown above it, so positions never drift across refreshes.
    /// </summary>
    protected float initSuitY;
    protected float initAbilityY;
    protected float initForgenY;
    protected float initSpectY;
    protected float initDesY;
    /// <summary>
    /// Baseline sprite heights of the two backgrounds; each refresh sets them to baseline plus
    /// topHeight instead of adding to their current height.
    /// </summary>
    protected float initBgDownY;
    protected float initBgUpY;
    /// <summary>
    /// Height of the description label as laid out in the scene; only growth beyond this is added
    /// to the panel height.
    /// </summary>
    protected float desYSpace;
    /// <summary>
    /// Created lazily on the first effect request and then reused for later ones.
    /// </summary>
    UIEffect mUIEffect;

    /// <summary>
    /// Hides the button template and records every baseline that RefreshDetail offsets from.
    /// </summary>
    protected override void OnInitWindow()
    {
        mGoStBtn.SetActive(false);
        initSuitY = Utils.GetLocalPositionY(mTrSuit);
        initAbilityY = Utils.GetLocalPositionY(mTrAbility);
        initForgenY = Utils.GetLocalPositionY(mTrForgeProperty);
        initSpectY = Utils.GetLocalPositionY(mTrSpecProperty);
        initDesY = Utils.GetLocalPositionY(mLabDes.transform);
        // Integer sprite heights are stored as floats here and cast back to int when the
        // backgrounds are resized.
        initBgDownY = mSprBgDown.height;
        initBgUpY = mSprBgUp.height;
        desYSpace = mLabDes.height;
    }


    /// <summary>
    /// The window listens only for bag item flag changes; everything else is refreshed by explicit
    /// RefreshDetail calls.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.BagItemFlagChange, OnBagItemFlagChange);
    }


    /// <summary>
    /// Rebuilds the whole view for an item; _from decides which actions are offered, and
    /// _showEffect adds a sound and a UI effect. Sections are laid out in order base, forge,
    /// special, suit, ability, description, because each one's Y depends on the heights accumulated
    /// before it.
    /// </summary>
    public void RefreshDetail(ItemInfo _itemInfo, ItemDetailOpenFrom _from = ItemDetailOpenFrom.normal, bool _showEffect = false)
    {
        mItemInfo = _itemInfo;
        mItemDetailOpenFrom = _from;
        mLabName.text = _itemInfo.name;
        // Name colour and frame sprite are both chosen from the item's quality value.
        mLabName.color = Utils.GetQualityColor(_itemInfo.quality);
        mSprIcon.spriteName = _itemInfo.icon;
        mSprRare.spriteName = Utils.GetSpriteNameOfFrameByItemType(_itemInfo.quality);
        // Refreshed on every call, which is what keeps the lock marker in step after the
        // lock-change event re-runs this method.
        Utils.SetActive(mTrLock, _itemInfo != null && _itemInfo.isLock);
        // Running height of all content shown above the current section; for non-equipment it
        // stays zero until the description is measured.
        float topHeight = 0;
        // Actions are collected first and only turned into buttons after layout, so both branches
        // below can add to the same list.
        List<ItemOpTypeNode> opTypeList = new List<ItemOpTypeNode>();
        // Equipment takes the long branch with attribute sections; every other item hides those
        // sections and only shows count, MP cost and actions.
        if (_itemInfo is EquipItemInfo)
        {
            Utils.SetActive(mLabNum, false);
            Utils.SetActive(mLabScore, true);
            Utils.SetActive(mLabLevel, true);
            EquipItemInfo equip = _itemInfo as EquipItemInfo;
            mLabScore.text = equip.combatValue.ToString();
            // The resolve control needs all of: normal origin, not worn, either no strengthen
            // property or already hasEatEquip, not locked, and a positive resolveId.
            Utils.SetActive(mTrFenjie, _from == ItemDetailOpenFrom.normal && !equip.isEquip && (equip.strengthenPropertID <= 0 || equip.hasEatEquip) && !equip.isLock && equip.resolveId > 0);
            mLabLevelTitle.text = LanguageManager.Instance.GetLanguage(58);
            mLabLevel.text = GameUtils.GetWeaponProficiencyName(equip.level);

            // Item the player wears in the same sub-type slot, or null; its attributes are the
            // baseline for the difference shown on each row, and identity with this item decides
            // between unequip and equip actions below.
            EquipItemInfo curEquip = PlayerInfo.instance.GetEquip(equip.itemSubType);
            AttributeProtectSet curBaseSet = null;
            AttributeProtectSet curForgenSet = null;
            int baseCount = 0;
            int rowCount = 0;
            // When the item has no base attributes the section is hidden and topHeight stays zero,
            // so the forge section keeps its scene position.
            if (equip.baseAttributeSet.Count() > 0)
            {
                Utils.SetActive(mTrBaseProperty, true);
                curBaseSet = curEquip != null ? curEquip.baseAttributeSet : null;
                baseCount = 0;
                foreach (KeyValuePair<int, ProtectInt> pair in equip.baseAttributeSet)
                {
                    // The row shows value minus the worn item's value for the same key; with
                    // nothing worn the baseline is 0, so value 120 against a worn 100 shows 20,
                    // and viewing the worn item itself shows 0.
                    int startPropertyValue = curBaseSet != null ? curBaseSet.GetAttributeValue(pair.Key) : 0;
                    PropertyItem item;
                    // Reuse pooled rows while they last, creating new ones under the grid only
                    // past the end of the pool.
                    if (baseCount < mListPropertyItem.Count)
                    {
                        item = mListPropertyItem[baseCount];
                        item.Show(true);
                    }
                    else
                    {
                        item = new PropertyItem(mGridBaseProperty.transform, 3);
                        mListPropertyItem.Add(item);
                    }
                    item.RefreshProperty((PropertyType)pair.Key, pair.Value, (int)(pair.Value - startPropertyValue), true);
                    ++baseCount;
                }
                // Rows left over from a previous, longer item are hidden so they do not show stale
                // values.
                for (int i = baseCount; i < mListPropertyItem.Count; ++i)
                {
                    mListPropertyItem[i].Show(false);
                }
                mGridBaseProperty.Reposition();
                // Rows are laid out two per line, so the count is rounded up: 5 attributes give
                // 5/2 = 2, the odd bit adds one, 3 rows; 4 give exactly 2.
                rowCount = baseCount / 2;
                if (baseCount > 0 && (baseCount & 0x1) > 0)
                {
                    ++rowCount;
                }
                // Section height is rows times grid cell height, plus 10 padding when at least one
                // row exists; 3 rows of 30 give 100.
                topHeight = rowCount * mGridBaseProperty.cellHeight;
                if (rowCount > 0)
                {
                    topHeight += 10f;
                }
            }
            else
            {
                Utils.SetActive(mTrBaseProperty, false);
            }

            if (equip.forgeAttributeSet.Count() > 0)
            {
                Utils.SetActive(mTrForgeProperty, true);
                // Moved down by the height of the base section; with base hidden this is just the
                // scene position.
                Utils.SetLocalPositionY(mTrForgeProperty, initForgenY - topHeight);
                curForgenSet = curEquip != null ? curEquip.forgeAttributeSet : null;
                // baseCount is reused here as the forge row counter, reset so pool indexing starts
                // at zero.
                baseCount = 0;

                foreach (KeyValuePair<int, ProtectInt> pair in equip.forgeAttributeSet)
                {
                    int startPropertyValue = curForgenSet != null ? curForgenSet.GetAttributeValue(pair.Key) : 0;
                    PropertyItem item;
                    if (baseCount < mListForgenPropertyItem.Count)
                    {
                        item = mListForgenPropertyItem[baseCount];
                        item.Show(true);
                    }
                    else
                    {
                        item = new PropertyItem(mGridForgeProperty.transform, 3);
                        mListForgenPropertyItem.Add(item);
                    }
                    item.RefreshProperty((PropertyType)pair.Key, pair.Value, (int)(pair.Value - startPropertyValue), true);
                    ++baseCount;
                }
                for (int i = baseCount; i < mListForgenPropertyItem.Count; ++i)
                {
                    mListForgenPropertyItem[i].Show(false);
                }
                mGridForgeProperty.Reposition();

                rowCount = baseCount / 2;
                if (baseCount > 0 && (baseCount & 0x1) > 0)
                {
                    ++rowCount;
                }
                // Added to, not assigned, so the special section below sits under both base and
                // forge rows.
                topHeight += rowCount * mGridForgeProperty.cellHeight;
                if (rowCount > 0)
                {
                    topHeight += 10f;
                }
            }
            else
            {
                Utils.SetActive(mTrForgeProperty, false);
            }

            // Special properties use one row per entry instead of two per row.
            if (equip.specPropertyList.Count > 0)
            {
                Utils.SetActive(mTrSpecProperty, true);
                // Placed below base and forge by the accumulated height.
                Utils.SetLocalPositionY(mTrSpecProperty, initSpectY - topHeight);
                for (int i = 0; i < equip.specPropertyList.Count; i++)
                {
                    EquipSpecPropertyItem specPropertyItem = null;
                    if (i < mListEquipSpecPropertyItem.Count)
                    {
                        specPropertyItem = mListEquipSpecPropertyItem[i];
                        Utils.SetActive(specPropertyItem.tr, true);
                    }
                    else
                    {
                        // New special rows are instantiated from a UI prefab and parented to the
                        // grid, unlike base rows which build themselves from a parent transform.
                        var info = LoaderManager.Instance.GetUIPrefab("EquipSpecProperty");
                        Utils.SetTransParent(info, mGridSpecProperty.gameObject);
                        specPropertyItem = new EquipSpecPropertyItem(info.transform);
                        mListEquipSpecPropertyItem.Add(specPropertyItem);
                    }
                    specPropertyItem.SetSpecProperty(equip.specPropertyList[i]);
                }
                for (int i = equip.specPropertyList.Count; i < mListEquipSpecPropertyItem.Count; ++i)
                {
                    Utils.SetActive(mListEquipSpecPropertyItem[i].tr, false);
                }
                mGridSpecProperty.Reposition();

                // One cell per entry, so 3 entries in 25-unit cells add 75.
                topHeight += equip.specPropertyList.Count * mGridSpecProperty.cellHeight;
                // This padding test reads the rowCount left from the base or forge section, not
                // the number of special entries.
                if (rowCount > 0)
                {
                    topHeight += 10f;
                }
            }
            else
            {
                Utils.SetActive(mTrSpecProperty, false);
            }
            // The suit block is positioned before its visibility is decided, so its Y is updated
            // even when hidden.
            Utils.SetLocalPositionY(mTrSuit, initSuitY - topHeight);
            int suitHeight = 0;
            if (equip.hasSuit == false)
            {
                Utils.SetActive(mTrSuit, false);
            }
            else
            {
                Utils.SetActive(mTrSuit, true);
                mLabSuitName.text = equip.suitInfo.showName;
                // Suit rows are not in a grid; each is stacked manually under the previous one
                // using its own height.
                for (int i = 0; i < equip.suitInfo.suitEffects.Count; ++i)
                {
                    EquipSuitPropertyItem item = null;
                    if (i < mListEquipSuitPropertyItem.Count)
                    {
                        item = mListEquipSuitPropertyItem[i];
                    }
                    else
                    {
                        var info = LoaderManager.Instance.GetUIPrefab("EquipSuitProperty");
                        Utils.SetTransParent(info, mTrSuitProperty.transform);
                        item = new EquipSuitPropertyItem(info.transform);
                        mListEquipSuitPropertyItem.Add(item);
                    }
                    item.SetEquipSuitInfo(equip.suitInfo, equip.suitInfo.suitEffects[i]);
                    // Running offset: rows of height 30 and 50 land at Y 0 and -30 and leave
                    // suitHeight at 80.
                    Utils.SetLocalPositionY(item.tr, -suitHeight);
                    suitHeight += item.height;
                }
                // Surplus suit rows are blanked through a null info instead of being deactivated
                // here.
                for (int i = equip.suitInfo.suitEffects.Count; i < mListEquipSuitPropertyItem.Count; i++)
                {
                    mListEquipSuitPropertyItem[i].SetEquipSuitInfo(null, null);
                }
                // Total suit rows height plus 20 padding when the set lists any effect.
                topHeight += suitHeight;
                if (equip.suitInfo.suitEffects.Count > 0)
                {
                    topHeight += 20f;
                }
            }



            // Positioned below everything above it whether or not the ability section ends up
            // visible.
            Utils.SetLocalPositionY(mTrAbility, initAbilityY - topHeight);
            // Visibility uses abilityCount while the loop below walks abilityInfoList; the row
            // maths also uses abilityCount.
            if (equip.abilityCount <= 0)
            {
                Utils.SetActive(mTrAbility, false);
            }
            else
            {
                Utils.SetActive(mTrAbility, true);
                for (int i = 0; i < equip.abilityInfoList.Count; ++i)
                {
                    AbilityPropertyItem item = null;
                    if (i < mListAbilityPropertyItem.Count)
                    {
                        item = mListAbilityPropertyItem[i];
                    }
                    else
                    {
                        var info = LoaderManager.Instance.GetUIPrefab("AbilityProperty");
                        Utils.SetTransParent(info, mGridAbility.transform);
                        item = new AbilityPropertyItem(info.transform);
                        mListAbilityPropertyItem.Add(item);
                    }
                    item.SetAbilityInfo(equip.abilityInfoList[i]);
                }

                // Surplus ability rows are cleared with a null info rather than hidden.
                for (int i = equip.abilityInfoList.Count; i < mListAbilityPropertyItem.Count; ++i)
                {
                    mListAbilityPropertyItem[i].SetAbilityInfo(null);
                }
                mGridAbility.Reposition();
                // Same two-per-row rounding as the attribute sections: 3 abilities give 2 rows.
                rowCount = equip.abilityCount / 2;
                if (equip.abilityCount > 0 && (equip.abilityCount & 0x1) > 0)
                {
                    ++rowCount;
                }
                topHeight += rowCount * mGridAbility.cellHeight;
                if (rowCount > 0)
                {
                    topHeight += 10;
                }
            }


            // Actions depend on the opening origin; origins not listed here, such as justTips,
            // give equipment no buttons.
            switch (_from)
            {
                case ItemDetailOpenFrom.normal:
                    // Reference comparison: true only when this exact object is the one worn in
                    // its slot, which switches between the worn and unworn action sets.
                    if (equip == curEquip)
                    {
                        opTypeList.Add(new ItemOpTypeNode(ItemOpType.unEquip));
                        // Forge is offered only when the item allows it and the forge function is
                        // open for the player.
                        if (equip.CanForge() && FunctionManager.GetInst().IsOpenFun(FuncType.forge))
                            opTypeList.Add(new ItemOpTypeNode(ItemOpType.combin));
                        // Strengthen needs the item to allow it and player level at least 21; wash
                        // below needs a special equipment type and level at least 22.
                        if (equip.CanStrengthen() && PlayerInfo.instance.level >= 21)
                        {
                            opTypeList.Add(new ItemOpTypeNode(ItemOpType.strengthen));
                        }
                        if (equip.isSpecEquipType && PlayerInfo.instance.level >= 22)
                            opTypeList.Add(new ItemOpTypeNode(ItemOpType.wash));
                        
                        //超幻神剑
                        if (equip.configId == 34024 &&!BagManager.GetInst().HasItem((a) => a.configId == 34023)&& PlayerInfo.instance.GetEquipCountByConfigID(34023) == 0)
                        {
                            opTypeList.Add(new ItemOpTypeNode(ItemOpType.chaohuanshengjian));
                        }
                    }
                    else
                    {
                        // Unworn equipment always gets equip first, so it is the first button.
                        opTypeList.Add(new ItemOpTypeNode(ItemOpType.equip));
                        // Eat is listed only with strengthen and only while hasEatEquip is false;
                        // its enabled flag repeats the test OnClickOp makes before opening the
                        // selection.
                        if (equip.CanStrengthen() && PlayerInfo.instance.level >= 21)
                        {
                            opTypeList.Add(new ItemOpTypeNode(ItemOpType.strengthen));
                            if (!equip.hasEatEquip)
                                opTypeList.Add(new ItemOpTypeNode(ItemOpType.eat, FunctionManager.GetInst().IsOpenFun(FuncType.eat) || StoryManager.GetInst().evilValue > 0));
                        }
                        if (equip.isSpecEquipType && PlayerInfo.instance.level >= 22)
                        {
                            // Advanced also needs a positive matNextID, while wash only needs this
                            // level gate.
                            if (equip.level < 8 || PlayerInfo.instance.highestFloor > 10) //为了提高体验优先判断等级
                            {
                                if (equip.matNextID > 0)
                                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.advanced));
                                opTypeList.Add(new ItemOpTypeNode(ItemOpType.wash));
                            }
                        }
                        // Exactly one of the two lock actions is offered, matching the current
                        // lock state.
                        if (equip.isLock)
                        {
                            opTypeList.Add(new ItemOpTypeNode(ItemOpType.delLock));
                        }
                        else
                        {
                            opTypeList.Add(new ItemOpTypeNode(ItemOpType.addLock));
                        }

                        if (equip.configId == 34024 && !BagManager.GetInst().HasItem((a) => a.configId == 34023) && PlayerInfo.instance.GetEquipCountByConfigID(34023) == 0)
                        {
                            opTypeList.Add(new ItemOpTypeNode(ItemOpType.chaohuanshengjian));
                        }

                        // Putting in store needs the store level, an unsealed item and the same
                        // strengthen/eat condition as the resolve control.
                        if (PlayerInfo.instance.level >= BagManager.storeOpenLevel && !equip.isSeal)
                        {
                            if (equip.strengthenPropertID <= 0 || equip.hasEatEquip)
                                opTypeList.Add(new ItemOpTypeNode(ItemOpType.putstore));
                        }
                    }
                    break;
                // Each non-normal origin offers exactly one action tied to the calling screen.
                case ItemDetailOpenFrom.forgen:
                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.goon));
                    break;
                case ItemDetailOpenFrom.select:
                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.putincombin));
                    break;
                case ItemDetailOpenFrom.task:
                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.give));
                    break;
                case ItemDetailOpenFrom.matUse:
                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.use));
                    break;
                case ItemDetailOpenFrom.store:
                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.outstore));
                    break;
            }
        }
        else
        {
            // Non-equipment reuses the level label to show MP cost, titled with the MaxMp property
            // name; items with no cost hide it.
            int costMp = mItemInfo.costMp;
            if (costMp > 0)
            {
                Utils.SetActive(mLabLevel, true);
                mLabLevelTitle.text = Utils.GetPropertyCnName(PropertyType.MaxMp);
                mLabLevel.text = costMp.ToString();
            }
            else
                Utils.SetActive(mLabLevel, false);
            Utils.SetActive(mLabNum, true);
            mLabNum.text = _itemInfo.count.ToString();
            Utils.SetActive(mLabScore, false);
            Utils.SetActive(mTrFenjie, false);
            // All equipment rows and containers are hidden so a previous equipment display leaves
            // nothing behind.
            for (int i = 0; i < mListPropertyItem.Count; ++i)
            {
                mListPropertyItem[i].Show(false);
            }
            for (int i = 0; i < mListForgenPropertyItem.Count; ++i)
            {
                mListForgenPropertyItem[i].Show(false);
            }
            for (int i = 0; i < mListEquipSpecPropertyItem.Count; ++i)
            {
                Utils.SetActive(mListEquipSpecPropertyItem[i].tr, false);
            }
            Utils.SetActive(mTrSuit, false);
            Utils.SetActive(mTrAbility, false);
            Utils.SetActive(mTrForgeProperty, false);
            Utils.SetActive(mTrBaseProperty, false);
            Utils.SetActive(mTrSpecProperty, false);
            // task and matUse origins get one action each; justTips gets none, and every other
            // origin falls into the rules below.
            if (_from == ItemDetailOpenFrom.task)
            {
                opTypeList.Add(new ItemOpTypeNode(ItemOpType.give));
            }
            else if (_from == ItemDetailOpenFrom.matUse)
            {
                opTypeList.Add(new ItemOpTypeNode(ItemOpType.use));
            }
            else if (_from != ItemDetailOpenFrom.justTips)
            {
                // Listed sub-types get a use button, BuffItem only from player level 30; otherwise
                // a positive matNextID gives combining, and fam items get qidao.
                if (_itemInfo.itemSubType == ItemSubType.Instruction ||
                    _itemInfo.itemSubType == ItemSubType.ability ||
                    _itemInfo.itemSubType == ItemSubType.transfer || _itemInfo.itemSubType == ItemSubType.abilityReset
                    || _itemInfo.itemSubType == ItemSubType.weaponProficiencyExp || _itemInfo.itemSubType == ItemSubType.abilityexp
                    || _itemInfo.itemSubType == ItemSubType.suitStone || _itemInfo.itemSubType == ItemSubType.slaveWash||(_itemInfo.itemSubType == ItemSubType.BuffItem && PlayerInfo.instance.level >= 30))
                {
                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.use));
                }
                else if (_itemInfo.matNextID > 0)
                {
                    // Combining is shown disabled below matCombinLevel; the click handler repeats
                    // the check and shows a notice instead of acting.
                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.matcombin, PlayerInfo.instance.level >= _itemInfo.matCombinLevel));
                }
                else if (_itemInfo.itemSubType == ItemSubType.fam)
                {
                    //抽奖.
                    if (FamManager.GetInst().point <= 100)
                    {
                        opTypeList.Add(new ItemOpTypeNode(ItemOpType.qidao, false));
                    }
                    else
                    {
                        opTypeList.Add(new ItemOpTypeNode(ItemOpType.qidao, true));
                    }
                }
                //重置
                if (_itemInfo.itemSubType == ItemSubType.slaveAbilityBook)
                {
                    // Enabled only with at least two in the stack, matching the two items the
                    // reset removes.
                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.reset,_itemInfo.count>1));
                }
                // Priced items can be sold; unpriced ones can be discarded unless they are task
                // items or NewGift.
                if (_itemInfo.price > 0)
                {
                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.sell));
                }
                else if (_itemInfo.itemSubType != ItemSubType.task && _itemInfo.itemSubType != ItemSubType.NewGift)
                {
                    opTypeList.Add(new ItemOpTypeNode(ItemOpType.discard));
                }
            }
        }

        mLabDes.text = _itemInfo.des;


        // The description goes directly under all sections shown above it.
        Utils.SetLocalPositionY(mLabDes.transform, initDesY - topHeight);
        // Only growth past the scene height counts: a label that grows from 40 to 70 adds 30, and
        // a shorter text reduces topHeight.
        topHeight += mLabDes.height - desYSpace;

        // The bottom bar and both backgrounds move or stretch by the same total so the frame wraps
        // the content.
        Utils.SetLocalPositionY(mTrBottom, -topHeight);
        mSprBgDown.height = (int)(initBgDownY + topHeight);
        mSprBgUp.height = (int)(initBgUpY + topHeight);
        // The root rises by half the added height minus 20, so topHeight 100 puts it at Y 30 and
        // the panel stays centred.
        Utils.SetLocalPositionY(mTrRoot, topHeight / 2 - 20);
        // Button i shows action i; clones of the hidden template are created only when more
        // actions exist than pooled buttons.
        for (int i = 0; i < opTypeList.Count; i++)
        {
            DetailOpBtn item = null;
            if (i < mListDetailOpBtn.Count)
            {
                item = mListDetailOpBtn[i];
            }
            else
            {
                GameObject goSt = GameObject.Instantiate(mGoStBtn);
                Utils.SetTransParent(goSt, mGridOp.transform);
                item = new DetailOpBtn(goSt.transform);
                // Each clone's click is routed to OnClickOp with the action type set on that
                // button.
                item.actionClickOp = OnClickOp;
                mListDetailOpBtn.Add(item);
            }
            // The template is inactive, so reused and new clones are switched on explicitly.
            Utils.SetActive(mListDetailOpBtn[i].tran, true);
            mListDetailOpBtn[i].SetOpType(opTypeList[i].opType, opTypeList[i].enable);
        }

        // Buttons beyond the current action count are hidden, leaving them in the pool for later
        // refreshes.
        for (int i = opTypeList.Count; i < mListDetailOpBtn.Count; i++)
        {
            Utils.SetActive(mListDetailOpBtn[i].tran, false);
        }
        mGridOp.Reposition();
        // The sound and effect run through TimerManager.StartFramer with TimeMode.Once instead of
        // inline.
        if (_showEffect)
        {
            TimerManager.StartFramer(1, TimeMode.Once, () =>
            {
                AudioSourceManager.Instance.PlaySound("equipsuccess");
                if (mUIEffect == null)
                {
                    // Created on first use under the effect anchor, then kept for every later
                    // effect.
                    mUIEffect = GameUtils.GetUIEffect(mTrManufactureEffect.gameObject, 100);
                }
                GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_ui_zhuangbei01");
            });
        }
    }

    /// <summary>
    /// Bag flag events carry the item, the flag type and a bool; only lock changes cause a refresh.
    /// </summary>
    void OnBagItemFlagChange(System.EventArgs _e)
    {
        EventArgs<ItemInfo, ItemFlagType, bool> e = _e as EventArgs<ItemInfo, ItemFlagType, bool>;
        if (e == null)
            return;
        if (e.param2 == ItemFlagType.isLock)
        {
            // Rebuilds with the stored item and origin, leaving _showEffect at its default so the
            // effect does not replay.
            RefreshDetail(mItemInfo, mItemDetailOpenFrom);
        }
    }

    /// <summary>
    /// Performs one action for the stored item; every case that reaches the end closes the window,
    /// while early returns leave it open so a notice can be read.
    /// </summary>
    protected void OnClickOp(ItemOpType _opType)
    {
        switch (_opType)
        {
            case ItemOpType.discard:

                AudioSourceManager.Instance.PlaySound("click");

                // Removal happens only if the player confirms; the item name fills the notice
                // text.
                GameNotice.ShowConfrimWindow(GameNotice.notice51, (a) =>
                {
                    BagManager.GetInst().RemoveItem(mItemInfo);
                }, null, null, mItemInfo.name);
                break;
            case ItemOpType.sell:
                //卖出
                UIManager.Instance.OpenWindow<NumberInputWindow>().OpenNumberInput(mItemInfo, (_item, _count) =>
                {
                    // The sale is capped at the stack size and gold is paid only if the bag
                    // removal succeeds: input 10 on a stack of 6 at price 5 removes 6 and pays 30.
                    int resCut = Mathf.Min(_item.count, _count);
                    if (BagManager.GetInst().RemoverItemCount(_item.instatceId, resCut))
                        PlayerInfo.instance.gold += resCut * _item.price;
                });
                break;
            case ItemOpType.combin:
                //锻造
                AudioSourceManager.Instance.PlaySound("click");
                TotalWindow tw = UIManager.Instance.OpenWindow<TotalWindow>();
                // The forge tab reads this static field, so it is set before switching tabs.
                ForgeTab.forgeEquip = this.mItemInfo as EquipItemInfo;
                tw.ChanegTab(TabType.Forge);
                break;
            case ItemOpType.strengthen:
                //强化
                AudioSourceManager.Instance.PlaySound("click");
                EquipStrengthenWindow esw = UIManager.Instance.OpenWindow<EquipStrengthenWindow>();
                esw.SetEquip(this.mItemInfo as EquipItemInfo);
                break;
            case ItemOpType.eat:
                //吞噬
                AudioSourceManager.Instance.PlaySound("click");
                // Repeats the enable test used when the button was listed; when it fails, a notice
                // shows the current evilValue.
                if (FunctionManager.GetInst().IsOpenFun(FuncType.eat) || StoryManager.GetInst().evilValue > 0)
                    UIManager.Instance.OpenWindow<ItemSelectWindow>().ShowSelect(ItemSelectType.eat, this.mItemInfo);
                else
                    GameNotice.ShowConfrimWindow(GameNotice.notice108, null, null, null, StoryManager.GetInst().evilValue.ToString());
                break;
            case ItemOpType.advanced:
                //晋升
                AudioSourceManager.Instance.PlaySound("click");
                EquipAdvancedWindow eaw = UIManager.Instance.OpenWindow<EquipAdvancedWindow>();
                eaw.SetEquip(this.mItemInfo as EquipItemInfo);
                break;
            case ItemOpType.wash:
                //洗炼
                AudioSourceManager.Instance.PlaySound("click");
                EquipWashWindow ew = UIManager.Instance.OpenWindow<EquipWashWindow>();
                ew.SetEquip(this.mItemInfo as EquipItemInfo);
                break;
            case ItemOpType.equip:
                {
                    AudioSourceManager.Instance.PlaySound("click");
                    GameUtils.OnUseItem(this.mItemInfo);
                }
                break;
            case ItemOpType.reset:
                //洗魔
                AudioSourceManager.Instance.PlaySound("click");
                // Needs two in the stack because a reset consumes two; the reward is granted only
                // if removal succeeds.
                if (mItemInfo.count < 2) {
                    GameNotice.ShowNotcie(GameNotice.notice189);
                }
                else
                {
                    GameNotice.ShowConfrimWindow(GameNotice.notice188,(_t) =>
                    {
                        if(BagManager.GetInst().RemoverItemCount(mItemInfo.instatceId,2))
                            Utils.HarvestReward(70004, 1, 100);
                    });
                }
                break;
            case ItemOpType.resolve:
                {   
                    //分解
                    var curEquip = this.mItemInfo as EquipItemInfo;
                    // Locked equipment is refused before any confirmation, and the early return
                    // keeps the window open.
                    if(curEquip.isLock)
                    {
                        GameNotice.ShowNotcie(GameNotice.notice148);
                        return;
                    }
                    // Shared resolve step run directly or after confirmation; the seal check runs
                    // inside it, so a sealed item is refused only after any confirmation.
                    System.Action rc = () =>
                    {
                        if (curEquip.isSeal)
                        {
                            AudioSourceManager.Instance.PlaySound("click");
                            GameNotice.ShowNotcie(GameNotice.notice30);
                            return;
                        }
                        AudioSourceManager.Instance.PlaySound("fenjie");
                        BagManager.GetInst().ResolveEquip(this.mItemInfo);
                    };
                    // Confirmation is chosen by priority: Orange quality first, then a special
                    // type above level 1, then ignoreResolve; other items resolve at once.
                    if (curEquip.quality == ItemQualityType.Orange)
                    {
                        GameNotice.ShowConfrimWindow(GameNotice.notice73, (_t) =>
                        {
                            rc();
                        });
                    }
                    else if(curEquip.isSpecEquipType && curEquip.level>1)
                    {
                        GameNotice.ShowConfrimWindow(GameNotice.notice119, (_t) =>
                        {
                            rc();
                        });
                    }
                    else if(curEquip.ignoreResolve)
                    {
                        GameNotice.ShowConfrimWindow(GameNotice.notice128, (_t) =>
                        {
                            rc();
                        },null,null,curEquip.name);
                    }
                    else
                    {
                        rc();
                    }
                    
                }
                break;
            case ItemOpType.putstore:
                AudioSourceManager.Instance.PlaySound("click");
                // A full store refuses the item with a notice; otherwise the item is moved and a
                // different notice confirms it.
                if (BagManager.GetInst().GetStoreCount() >= BagManager.GetInst().GetStoreCapacity())
                    GameNotice.ShowNotcie(GameNotice.notice130);
                else
                {
                    BagManager.GetInst().PutInStore(this.mItemInfo);
                    GameNotice.ShowNotcie(GameNotice.notice139);
                }
                break;
            case ItemOpType.outstore:
                AudioSourceManager.Instance.PlaySound("click");
                BagManager.GetInst().TakeOutStore(this.mItemInfo);
                GameNotice.ShowNotcie(GameNotice.notice140);
                break;
            case ItemOpType.unEquip:
                AudioSourceManager.Instance.PlaySound("click");
                {
                    EquipItemInfo curEquip = this.mItemInfo as EquipItemInfo;
                    // Sealed equipment cannot be taken off; the early return keeps the window
                    // open.
                    if (curEquip.isSeal)
                    {
                        GameNotice.ShowNotcie(GameNotice.notice29);
                        return;
                    }
                    PlayerInfo.instance.UnfixEquip(curEquip);
                }
                break;
            case ItemOpType.use:
                AudioSourceManager.Instance.PlaySound("click");
                // From matUse, use means handing the item to the caller through the giveItem
                // event; the window is closed here since the return skips the closing line.
                if (mItemDetailOpenFrom == ItemDetailOpenFrom.matUse)
                {
                    EventGenerator.FireEvent(GeneratorType.giveItem, mItemInfo);
                    UIManager.Instance.CloseWindow<DetailWindow>();
                    return;
                }
                // Ability items whose ability is already at its learn limit are refused before any
                // branch below.
                if (mItemInfo.itemSubType == ItemSubType.ability && PlayerInfo.instance.IsMaxLearnAbility(mItemInfo.skillID))
                {
                    GameNotice.ShowNotcie(GameNotice.notice9);
                    return;
                }
                if (mItemInfo.itemSubType == ItemSubType.transfer)
                {
                    if(MainGame.Instance.isInCombat)
                    {
                        GameNotice.ShowNotcie(GameNotice.notice94);
                        return;
                    }
                    UIManager.Instance.OpenWindow<TransferWindow>().OpenTransfer(mItemInfo);
                }
                else if(mItemInfo.itemSubType == ItemSubType.BuffItem)
                {
                    if(MainGame.Instance.isInCombat)
                        UIManager.Instance.OpenWindow<BuffItemWindow>();
                    else
                        GameNotice.ShowNotcie(GameNotice.notice146);
                }
                else if (mItemInfo.itemSubType == ItemSubType.ability)
                {
                    //use to LearnAbility
                    AbilityInfo curAbility = PlayerInfo.instance.GetAbilityInfo(mItemInfo.skillID);
                    // Consumes up to GetMaxNeedExp items, creating a level 1 info when the ability
                    // is not yet known: a stack of 8 against a need of 5 uses 5.
                    if (curAbility != null && curAbility.isMaxLearnLevel)
                        GameNotice.ShowNotcie(GameNotice.notice47, curAbility.name);
                    else
                    {
                        if (curAbility == null)
                            curAbility = AbilityInfo.NewAbilityInfo(mItemInfo.skillID, 1);
                        int curUseCount = Mathf.Min(mItemInfo.count, curAbility.GetMaxNeedExp());
                        if (BagManager.GetInst().RemoverItemCount(mItemInfo.instatceId, curUseCount))
                            PlayerInfo.instance.LearnAbility(mItemInfo.skillID, curUseCount);
                    }
                }
                else if (mItemInfo.itemSubType == ItemSubType.weaponProficiencyExp)
                {
                    //使用武器大师材料
                    int curUseCount = mItemInfo.count;
                    // The whole stack is consumed, and the experience gain is itemValue times
                    // count, added only when proficiency info exists for the weapon type.
                    if (BagManager.GetInst().RemoverItemCount(mItemInfo.instatceId, curUseCount))
                    {
                        WeaponProficiencyInfo weaponInfo = PlayerInfo.instance.GetWeaponProficiencyInfo(mItemInfo.weaponType);
                        if (weaponInfo != null)
                        {
                            weaponInfo.exp += mItemInfo.itemValue * curUseCount;
                            string nameStr = LanguageManager.Instance.GetLanguage(GameNotice.notice53, LanguageManager.Instance.GetWeaponTypeName(mItemInfo.weaponType));
                            UIManager.Instance.OpenWindow<ResourcesAchieveWindow>().ShowAchieve("", nameStr, mItemInfo.itemValue * curUseCount);
                        }
                    }
                }
                else if (mItemInfo.itemSubType == ItemSubType.abilityexp)
                {
                    // Both skill-related sub-types open the skill tab on its actor view; the
                    // static tab type is set before the tab change so the tab reads it.
                    tw = UIManager.Instance.OpenWindow<TotalWindow>();
                    AbilityTab.abilityTabType = AbilityTabType.actor;
                    tw.ChanegTab(TabType.Skill);
                }
                else if(mItemInfo.itemSubType == ItemSubType.abilityReset)
                {
                    tw = UIManager.Instance.OpenWindow<TotalWindow>();
                    AbilityTab.abilityTabType = AbilityTabType.actor;
                    tw.ChanegTab(TabType.Skill);
                }
                else if (mItemInfo.itemSubType == ItemSubType.suitStone)
                {
                }
                else if (mItemInfo.itemSubType == ItemSubType.slaveWash)
                {
                    UIManager.Instance.OpenWindow<SlaveChooseWindow>().SlaveChoose(null, SlaveChooseType.wash,(_slave)=> {
                        if (_slave != null)
                            UIManager.Instance.OpenWindow<SlaveWashWindow>().WashSlave(_slave);
                    });
                }
                else
                {
                    // The fallback consumes one item and only applies its use if removal succeeds.
                    if (BagManager.GetInst().RemoverItemCount(mItemInfo.instatceId, 1))
                        GameUtils.OnUseItem(mItemInfo);
                }
                break;
            case ItemOpType.putincombin:
                AudioSourceManager.Instance.PlaySound("click");
                EventGenerator.FireEvent(GeneratorType.combinPutIn, mItemInfo);
                break;
            case ItemOpType.goon:
                AudioSourceManager.Instance.PlaySound("click");
                break;
            case ItemOpType.matcombin:
                {
                    AudioSourceManager.Instance.PlaySound("click");
                    if (PlayerInfo.instance.level < mItemInfo.matCombinLevel)
                    {
                        GameNotice.ShowNotcie(GameNotice.notice70, mItemInfo.name, mItemInfo.matCombinLevel.ToString());
                        return;
                    }
                    // Four items make one of matNextID, with the remainder left in the stack: 10
                    // items remove 8 and add 2; fewer than 4 shows a notice.
                    int newCount = mItemInfo.count / 4;
                    if (newCount <= 0)
                    {
                        GameNotice.ShowNotcie(GameNotice.notice53);
                    }
                    else if (BagManager.GetInst().RemoverItemCount(mItemInfo.instatceId, newCount * 4))
                        BagManager.GetInst().AddItem(mItemInfo.matNextID, newCount);
                }
                break;
            case ItemOpType.qidao:
                AudioSourceManager.Instance.PlaySound("click");
                // The same point threshold used when the button was enabled decides between the
                // turntable window and a notice.
                if (FamManager.GetInst().point > 100)
                {
                    UIManager.Instance.OpenWindow<FamTurntableWindow>();
                }
                else
                    GameNotice.ShowNotcie(GameNotice.notice204);

                break;
            case ItemOpType.addLock:
                AudioSourceManager.Instance.PlaySound("click");
                // Setting the flag is expected to raise the bag flag event that redraws this
                // window's lock marker and buttons.
                mItemInfo.isLock = true;
                GameNotice.ShowNotcie(GameNotice.notice71);
                break;
            case ItemOpType.chaohuanshengjian://超幻神剑召唤
                AudioSourceManager.Instance.PlaySound("click");
                UIManager.Instance.OpenWindow<EquipUpWindow>();
                break;
            case ItemOpType.delLock:
                AudioSourceManager.Instance.PlaySound("click");
                mItemInfo.isLock = false;
                GameNotice.ShowNotcie(GameNotice.notice72);
                break;
            case ItemOpType.give:
                AudioSourceManager.Instance.PlaySound("click");
                EventGenerator.FireEvent(GeneratorType.giveItem, mItemInfo);
                break;
        }
        // Reached by every case that does not return early, so most actions also close the window.
        UIManager.Instance.CloseWindow<DetailWindow>();
    }

    /// <summary>
    /// Closes without acting on the item.
    /// </summary>
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<DetailWindow>();
    }

    /// <summary>
    /// Routes the resolve control to the shared action handler, so its lock, seal and confirmation
    /// rules apply; non-equipment is ignored.
    /// </summary>
    public void OnCliclFenjie()
    {
        if (mItemInfo != null && mItemInfo is EquipItemInfo)
        {
            OnClickOp(ItemOpType.resolve);
        }
    }

    /// <summary>
    /// Plays a click for any item, but shows the tips only for equipment whose CanShiling returns
    /// true.
    /// </summary>
    public void OnClickDes()
    {
        AudioSourceManager.Instance.PlaySound("click");
        if (mItemInfo != null && mItemInfo is EquipItemInfo)
        {
            EquipItemInfo equipItem = mItemInfo as EquipItemInfo;
            if (equipItem.CanShiling())
            {
                UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(GameNotice.notice174, GameNotice.notice175);
            }
        }
    }
}
