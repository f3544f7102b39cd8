/*
 * Builds an upgrade panel of 300 condition slots in a scroll view. Each cell shows the required
 * item's icon, greyed until that slot is finished, with a flag when the bag already holds a
 * qualifying item. Clicking an unfinished cell opens an item picker, and consuming one chosen item
 * marks the slot finished through PlayerInfo. The window listens for ShengJianUp to redraw every
 * collected cell and the progress label. Once all slots are finished, its Up button grants config
 * id 34023 a single time.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipUpItemUI : BetterScrollObject
{
    [SerializeField]
    private Transform tr;

    [SerializeField]
    private UISprite sprIcon;

    [SerializeField]
    private Transform trFlag;

    [SerializeField]
    private GameObject effectGo;

    private UIEffect mUIEffect;

    /// <summary>
    /// Returns the bound scroll data as EquipConditionData, or null when nothing is bound or the
    /// data is of another type.
    /// </summary>
    public EquipConditionData nowConditionData
    {
        get
        {
            if (this.Data != null)
            {
                return this.Data as EquipConditionData;
            }

            return null;
        }
    }

    /// <summary>
    /// Runs when the scroll view rebinds this cell, so the cell is redrawn for its new data and
    /// index.
    /// </summary>
    protected override void OnChange()
    {
        this.RefreshUI();
    }

    public void RefreshUI()
    {
        var configdata = this.nowConditionData;

        if (configdata == null)
        {
            return;
        }

        // itemID holds comma-separated ids; only the first one supplies the icon, both here and in
        // OnClickUI.
        var itemlist = Utils.GetIntListByComma(configdata.itemID);

        if (itemlist.Count > 0)
        {
            var config1 = LoaderManager.Instance.GetConfigData<BagItemData>(itemlist[0]);

            if (config1 != null)
            {
                this.sprIcon.spriteName = config1.icon;
            }
        }

        // CurIndex is the slot number passed to PlayerInfo, so a cell's finished state follows its
        // position in the scroll list.
        if (PlayerInfo.instance.HasFinishShengJian(this.CurIndex))
        {
            this.sprIcon.SetGrey(false);
            Utils.SetActive(this.trFlag, false);
        }
        else
        {
            this.sprIcon.SetGrey(true);
            // The flag is shown only for unfinished slots whose condition some bag item satisfies,
            // hinting that the slot can be completed now.
            Utils.SetActive(this.trFlag, BagManager.GetInst().HasItem((a) =>
            {
                return GameUtils.IsConditionItem(a, (int)BagType.item, configdata);
            }, true));
        }
    }

    public void ShowEffect()
    {
        AudioSourceManager.Instance.PlaySound("growsuccess");

        if (this.mUIEffect == null)
        {
            // The effect wrapper is created on first use and reused afterwards.
            this.mUIEffect = GameUtils.GetUIEffect(this.effectGo, 100);
        }

        GameUtils.ShowUIEffect(null, this.mUIEffect, "Effect/Ui/eff_UI020");
    }

    public void OnClickUI()
    {
        AudioSourceManager.Instance.PlaySound("click");
        var configdata = this.nowConditionData;

        if (configdata == null)
        {
            return;
        }

        if (PlayerInfo.instance.HasFinishShengJian(this.CurIndex))
        {
            return;
        }

        BagItemData itemconfig = null;
        var itemlist = Utils.GetIntListByComma(configdata.itemID);

        if (itemlist.Count > 0)
        {
            itemconfig = LoaderManager.Instance.GetConfigData<BagItemData>(itemlist[0]);
        }

        if (itemconfig == null)
        {
            return;
        }

        var name = "";
        var value = configdata.value;
        var config = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(configdata.property.ToString());

        if (config != null)
        {
            name = LanguageManager.Instance.GetLanguage(config.nameLid);

            // The value is shown scaled by perRate when that is positive, e.g. 500 with perRate
            // 100 shows as 5; with no name config the raw value and an empty name are used.
            if (config.perRate > 0)
            {
                value /= config.perRate;
            }
        }

        var tipStr = LanguageManager.Instance.GetLanguage(156, name, GameUtils.GetConditionName(configdata.type), value, LanguageManager.Instance.GetLanguage(itemconfig.nameLid));
        var nextStr = "";
        var itemconfig1 = LoaderManager.Instance.GetConfigData<BagItemData>((int)GameUtils.abilityUpItemID[(int)BagType.item]);

        if (itemconfig1 != null)
        {
            nextStr = LanguageManager.Instance.GetLanguage(161, LanguageManager.Instance.GetLanguage(itemconfig1.nameLid));
        }

        // The first delegate filters which bag items the picker offers; the second runs on
        // selection, and it finishes the slot and plays the effect only if removing one of that
        // item succeeds.
        UIManager.Instance.OpenWindow<ItemSelectWindow>().SumbitTask(ItemSelectType.matUse, tipStr, nextStr, (a) =>
         {
             return GameUtils.IsConditionItem(a, (int)BagType.item, configdata);
         }, (a) =>
         {
             if (BagManager.GetInst().RemoverItemCount(a.instatceId, 1))
             {
                PlayerInfo.instance.FinishShengJian(this.CurIndex);
                this.ShowEffect();
            }
         });
    }
}

public class EquipUpWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabExp;

    [SerializeField]
    private Transform mTrOp;

    [SerializeField]
    private BetterScrollView mScroll;

    private List<EquipUpItemUI> mListEquipUpItemUI = new List<EquipUpItemUI>();

    protected override void OnInitWindow()
    {
        // Cells are created by the scroll view, so their references are gathered when it finishes
        // initialising; OnShengJianUp relies on this list.
        this.mScroll.OnScrollInitFinish = (a) =>
        {
            this.mListEquipUpItemUI.Clear();

            for (int i = 0; i < a.size; i++)
            {
                var ui = a[i] as EquipUpItemUI;

                if (ui != null)
                {
                    this.mListEquipUpItemUI.Add(ui);
                }
            }
        };
    }

    protected override void OnRegisterEvent()
    {
        this.RegisterEvent(GeneratorType.ShengJianUp, new System.Action<System.EventArgs>(this.OnShengJianUp));
    }

    protected override void OnOpenWindow()
    {
        var list = new List<EquipConditionData>();

        //从10000 - 10300
        for (int i = 0; i < 300; i++)
        {
            // Slot configs use ids 10000 plus the slot index, in order, so list position and
            // CurIndex line up with the id offset.
            var config = LoaderManager.Instance.GetConfigData<EquipConditionData>(10000 + i);

            list.Add(config);
        }

        this.mScroll.ClearData();
        this.mScroll.AddItemList(list);
        this.mScroll.ResetPosition();
        this.RefreshState();
    }

    protected void RefreshState()
    {
        // The progress text shows the finished count against a fixed total of 300, the same count
        // the loop in OnOpenWindow loads.
        this.mLabExp.text = LanguageManager.Instance.GetLanguage(178, PlayerInfo.instance.GetFinishExpShengJian().ToString(), 300.ToString());

        // The Up control stays grey until every slot is finished.
        Utils.SetGrey(this.mTrOp, !PlayerInfo.instance.IsAllFinishShengJian());
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<EquipUpWindow>();
    }

    public void OnClickUp()
    {
        if (PlayerInfo.instance.IsAllFinishShengJian())
        {
            // The reward is given only if the player has no item 34023 in the bag and none
            // equipped, so repeated clicks do not grant duplicates.
            if (!BagManager.GetInst().HasItem((a) =>
            {
                return a.configId == 34023;
            }, true) && PlayerInfo.instance.GetEquipCountByConfigID(34023) == 0)
            {
                AudioSourceManager.Instance.PlaySound("growsuccess");

                UIManager.Instance.CloseWindow<EquipUpWindow>();

                BagManager.GetInst().AddItem(34023, 1, true, 5);

                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.shengjian, 1, AchievementUpdateType.add, 0);
            }
            return;
        }
    }

    private void OnShengJianUp(System.EventArgs _e)
    {
        // Every collected cell is redrawn, not only the changed one, followed by the progress
        // label and the Up state.
        for (int i = 0; i < this.mListEquipUpItemUI.Count; i++)
        {
            this.mListEquipUpItemUI[i].RefreshUI();
        }

        this.RefreshState();
    }
}
