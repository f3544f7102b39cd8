/*
 * Shows the upgrade screen for one ability: its name, its current and next max learn level, the
 * descriptions for the next up level, and up to six condition slots. SetAbility reads the up data
 * for level upLevel + 1 and resolves its condition ids into EquipConditionData configs. Those
 * configs are paired, in order, with the slot UIs built in OnInitWindow. A slot lets the player
 * hand in a matching bag item through ItemSelectWindow, which finishes that condition, and
 * RefreshUI runs again whenever the AbilityPutUpMat event fires. Pressing up plays a staggered
 * effect on the slots, then raises upLevel if CanUp still holds and closes the window; mShowEffect
 * blocks input while that runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityUpWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UILabel mLabNowLv;
    [SerializeField]
    private UILabel mLabNextLv;
    [SerializeField]
    private UILabel mLabInfo;
    [SerializeField]
    private UISprite mSprFlag;
    [SerializeField]
    private UILabel mLabExInfo;
    [SerializeField]
    private UISprite mSprExFlag;
    [SerializeField]
    private Transform mTrNode;
    [SerializeField]
    private Transform mTrOp;


    private AbilityInfo mAbilityInfo;
    private AbilityUpData mAbilityUpData;

    /// <summary>
    /// One slot per child "node0".."node5"; a slot's position in this list is the condition index
    /// it passes to IsFinishCondition and FinishCondition.
    /// </summary>
    private List<AbilityUpUI> mListAbilityUpUI = new List<AbilityUpUI>();
    /// <summary>
    /// Conditions of the next up level in listed order; entry i is shown in slot i.
    /// </summary>
    private List<EquipConditionData> mListEquipConditionData = new List<EquipConditionData>();
    /// <summary>
    /// True while ShowForgeEffect runs; OnClickClose and OnClickUp return early while it is set.
    /// </summary>
    private bool mShowEffect;



    protected override void OnInitWindow()
    {
        // Exactly six slots are built, so conditions past the sixth are never displayed.
        for (int i = 0; i < 6; i++)
        {
            Transform trTemp = mTrNode.Find("node" + i);
            AbilityUpUI ui = new AbilityUpUI(i, trTemp);
            mListAbilityUpUI.Add(ui);
        }
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.AbilityPutUpMat, OnAbilityPutUpMat);
    }

    public void SetAbility(AbilityInfo _ability)
    {
        mLabName.text = LanguageManager.Instance.GetLanguage(155, _ability.name);
        mAbilityInfo = _ability;
        // When this is null the condition list stays empty and RefreshUI returns without touching
        // any label.
        mAbilityUpData = mAbilityInfo.GetCurAbilityUpData(_ability.upLevel + 1);
        mListEquipConditionData.Clear();
        if (mAbilityUpData != null)
        {
            // An id with no EquipConditionData config is dropped, which moves every later
            // condition one slot earlier.
            List<int> listTemp = mAbilityUpData.conditions.GetIntListByComma();
            for (int i = 0; i < listTemp.Count; i++)
            {
                EquipConditionData data = LoaderManager.Instance.GetConfigData<EquipConditionData>(listTemp[i]);
                if (data != null)
                {
                    mListEquipConditionData.Add(data);
                }
            }
        }
        RefreshUI();
        // Cleared again here so a newly set ability starts with input enabled.
        mShowEffect = false;
    }

    protected void RefreshUI()
    {
        if (mAbilityUpData == null ||
            mAbilityInfo == null)
            return;

        // The current level label shows maxLearnLevel, which already includes the bonus of the
        // current up data.
        mLabNowLv.text = mAbilityInfo.maxLearnLevel.ToString();
        AbilityUpData temp = mAbilityInfo.GetCurAbilityUpData(mAbilityInfo.upLevel + 1);
        if (temp != null)
        {
            // 这里需要先扣除之前的已经计算的相对属性。
            if (mAbilityInfo.abilityUpData != null)
            {
                // The current bonus is taken out before the next one is added: maxLearnLevel 10
                // with current addLevel 2 and next addLevel 5 shows 10 + 5 - 2 = 13.
                mLabNextLv.text = (mAbilityInfo.maxLearnLevel + temp.addLevel - mAbilityInfo.abilityUpData.addLevel).ToString();
            }
            else
            {
                // With no current up data nothing is included yet, so 10 with next addLevel 5
                // shows 15.
                mLabNextLv.text = (mAbilityInfo.maxLearnLevel + temp.addLevel).ToString();
            }
        }
        // The flag follows the next level, so upLevel 1 gives sprite "suit2".
        mSprFlag.spriteName = "suit" + (mAbilityInfo.upLevel + 1);
        mSprExFlag.spriteName = mSprFlag.spriteName;
        mLabInfo.text = mAbilityInfo.GetUpDes(mAbilityInfo.upLevel + 1);
        mLabExInfo.text = mAbilityInfo.GetFixedDes(mAbilityInfo.upLevel + 1);
        // Places the extra text 4 units below the bottom of the info label, so it must run after
        // the info text is set and its height is known.
        mLabExInfo.transform.SetLocalPositionY(mLabInfo.transform.GetLocalPositionY() - mLabInfo.height - 4);

        // UI的显示
        for (int i = 0; i < mListEquipConditionData.Count && i < mListAbilityUpUI.Count; i++)
        {
            // Slots past the condition count get no SetCondition call and keep whatever they
            // showed before.
            mListAbilityUpUI[i].SetCondition(mAbilityInfo, mListEquipConditionData[i]);
        }

        // Greys the upgrade control when CanUp is false; OnClickUp checks CanUp again on its own.
        mTrOp.SetGrey(!mAbilityInfo.CanUp());
    }

    public void OnClickClose()
    {
        if (mShowEffect)
            return;
        UIManager.Instance.CloseWindow<AbilityUpWindow>();
    }

    public void OnClickUp()
    {
        if (mShowEffect)
            return;

        // Does nothing when the ability cannot be upgraded yet.
        if (mAbilityInfo.CanUp())
        {
            StartCoroutine(ShowForgeEffect());
        }
    }

    protected IEnumerator ShowForgeEffect()
    {
        // Set before any waiting so clicks are ignored for the whole animation.
        mShowEffect = true;
        // 1、按照随机的顺序进行显示
        List<AbilityUpUI> listTemp = new List<AbilityUpUI>(mListAbilityUpUI);
        // Each pass picks a random remaining slot and waits 0.1 s, so six slots take 0.6 s before
        // the 0.5 s pause below.
        while (listTemp.Count > 0)
        {
            // The integer Range excludes its upper bound, so index always points into listTemp.
            int index = Random.Range(0, listTemp.Count);
            listTemp[index].ShowEffect();
            listTemp.RemoveAt(index);
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.5f);
        // 2、如果可以升级，属性等级+1
        if (mAbilityInfo.CanUp())
        {
            // CanUp is checked again after the animation; only then does upLevel change, the sound
            // and achievement popup play, and this window close.
            mAbilityInfo.upLevel++;
            AudioSourceManager.Instance.PlaySound("levelup");
            
            UIManager.Instance.OpenWindow<ResourcesAchieveWindow>().ShowAchieve(mAbilityInfo.icon, LanguageManager.Instance.GetLanguage(160, mAbilityInfo.name), 1, ItemQualityType.Green);
            UIManager.Instance.CloseWindow<AbilityUpWindow>();
        }
        // Reset whether or not the upgrade happened, so a failed attempt can be retried.
        mShowEffect = false;
    }

    private void OnAbilityPutUpMat(System.EventArgs _e)
    {
        RefreshUI();
    }

    /// <summary>
    /// Drives one condition slot: its icon, a flag for whether a usable item is owned, the click
    /// that opens item selection, and a hit effect.
    /// </summary>
    class AbilityUpUI
    {
        public int index;
        public Transform tr;
        public UISprite sprIcon;
        public Transform trFlag;
        public GameObject effectGo;

        private AbilityInfo mAbilityInfo;
        private EquipConditionData mEquipConditionData;
        private UIEffect mUIEffect;

        public AbilityUpUI(int _idx, Transform _tr)
        {
            index = _idx;
            tr = _tr;
            sprIcon = _tr.Find("icon").GetComponent<UISprite>();
            trFlag = _tr.Find("flag");
            // The whole slot is the click target, routed to OnClickUI.
            UIEventListener.Get(_tr.gameObject).onClick = OnClickUI;
            effectGo = _tr.Find("effect").gameObject;
        }

        public void SetCondition(AbilityInfo _abilityInfo, EquipConditionData _data)
        {
            mAbilityInfo = _abilityInfo;
            mEquipConditionData = _data;
            Refresh();
        }

        public void ShowEffect()
        {
            AudioSourceManager.Instance.PlaySound("growsuccess");
            if (mUIEffect == null)
            {
                // Created on the first ShowEffect call and reused after that.
                mUIEffect = GameUtils.GetUIEffect(effectGo, 100);
            }
            GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_UI020");
        }

        public void Refresh()
        {
            // A slot that never got a condition is left as it is.
            if (mEquipConditionData == null)
                return;

            // Only the first item id of the condition sets the icon.
            List<int> listItemID = mEquipConditionData.itemID.GetIntListByComma();
            if (listItemID.Count > 0)
            {
                BagItemData temp = LoaderManager.Instance.GetConfigData<BagItemData>(listItemID[0]);
                if (temp != null)
                {
                    sprIcon.spriteName = temp.icon;
                }
            }
            // A finished condition shows its icon in full colour with no flag; an unfinished one
            // is greyed, and the flag shows whether the bag holds an item that satisfies it at the
            // current upLevel.
            if (mAbilityInfo.IsFinishCondition(index))
            {
                sprIcon.SetGrey(false);
                trFlag.SetActive(false);
            }
            else
            {
                sprIcon.SetGrey(true);
                trFlag.SetActive(BagManager.GetInst().HasItem((ItemInfo a) =>
                {
                    return GameUtils.IsConditionItem(a, mAbilityInfo.upLevel, mEquipConditionData);
                }, true));
            }
        }

        protected void OnClickUI(GameObject _go)
        {
            AudioSourceManager.Instance.PlaySound("click");
            // The click sound plays even for an empty slot.
            if (mEquipConditionData == null)
                return;

            // Only unfinished conditions open the selection window.
            if (!mAbilityInfo.IsFinishCondition(index))
            {
                BagItemData temp = null;
                List<int> listItemID = mEquipConditionData.itemID.GetIntListByComma();
                if (listItemID.Count > 0)
                {
                    temp = LoaderManager.Instance.GetConfigData<BagItemData>(listItemID[0]);
                }
                // Without an item config for the first id there is nothing to name, so no window
                // opens.
                if (temp == null)
                    return;

                string strProperty = "";
                // protectValue is divided by perRate when it is positive, with integer truncation:
                // 550 with perRate 100 shows 5.
                int value = (int)mEquipConditionData.protectValue;
                PropertyNameData propertyData = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(mEquipConditionData.property.ToString());
                if (propertyData != null)
                {
                    strProperty = LanguageManager.Instance.GetLanguage(propertyData.nameLid);
                    if (propertyData.perRate > 0)
                    {
                        value = value / propertyData.perRate;
                    }
                }
                string str = LanguageManager.Instance.GetLanguage(156, strProperty, GameUtils.GetConditionName((int)mEquipConditionData.protectType), value, LanguageManager.Instance.GetLanguage(temp.nameLid));

                string strType = "";
                // The hint item is chosen by the current upLevel in abilityUpItemID, and its name
                // goes into message 161.
                temp = LoaderManager.Instance.GetConfigData<BagItemData>((int)(GameUtils.abilityUpItemID[mAbilityInfo.upLevel]));
                if (temp != null)
                {
                    strType = LanguageManager.Instance.GetLanguage(161, LanguageManager.Instance.GetLanguage(temp.nameLid));
                }

                // The filter is the same predicate the flag uses; after a pick, one item is
                // removed, and only if removal succeeds does the slot play its effect and finish
                // the condition.
                UIManager.Instance.OpenWindow<ItemSelectWindow>().SumbitTask(ItemSelectType.matUse, str, strType,
                    (ItemInfo a) =>
                    {
                        return GameUtils.IsConditionItem(a, mAbilityInfo.upLevel, mEquipConditionData);
                    },
                    (ItemInfo a) =>
                    {
                        // 看是否减除了物品
                        if (BagManager.GetInst().RemoverItemCount(a.instatceId, 1, true))
                        {
                            ShowEffect();
                            mAbilityInfo.FinishCondition(index);
                        }
                    });
            }
        }

    }


}
