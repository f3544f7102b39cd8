/*
 * Runs a ten-slot prize wheel for the family area, driven by up to two independent spinning
 * selectors. FamTurntableUI steps one selector around slots 0 to 9 at a random interval fixed per
 * spin as OnUpdate is ticked, placing it through the position callback and reporting the landing
 * slot through the finish callback. FamTurntableWindow lays out the prize items, spends one stone
 * per spin, starts the second selector only on a probability roll and grants the landed prize for
 * each selector. It blocks closing and new spins while any selector is still turning.
 */
using System.Collections.Generic;
using UnityEngine;

//家族乐园转盘UI
public class FamTurntableUI
{
    protected int mIdx;

    protected Transform mTrSelect;

    /// <summary>
    /// Callbacks shared with the window: one places the selector over a slot, and the other
    /// receives the final slot.
    /// </summary>
    protected System.Action<Transform, int> actionPosition;

    protected System.Action<int> actionFinish;

    public FamTurntableUI(int _idx, Transform _tr
                          , System.Action<Transform, int> _actionPos, System.Action<int> _actionFinish)
    {
        this.mIdx = _idx;
        this.mTrSelect = _tr;

        this.actionPosition = _actionPos;
        this.actionFinish = _actionFinish;
    }

    #region 转盘控制
    /// <summary>
    /// 开始转盘
    /// </summary>
    public void StartTurntable()
    {
        this.mShowAni = true;
        // Later selectors step more slowly: index 0 waits 0.02 s per step, while index 1 waits
        // between 0.04 and 0.05 s.
        this.mSpaceTime = UnityEngine.Random.Range(20f / 1000, 30f / 1000) * this.mIdx + 20f / 1000;
        // Random.Range with ints excludes the upper bound, so index 0 takes 30 to 39 steps and
        // index 1 takes 40 to 58.
        this.mTurntableCount = UnityEngine.Random.Range(10, 20) * (this.mIdx + 1) + 20;
        this.mNowIndex = 0;
        this.mLastTurntableTime = Time.realtimeSinceStartup;

        Utils.SetActive(mTrSelect, true);

        AudioSourceManager.Instance.PlaySound("zhuanpan");

        if (actionPosition != null)
        {
            actionPosition(this.mTrSelect, this.mNowIndex);
        }
    }

    /// <summary>
    /// 结束转盘
    /// </summary>
    protected void EndTurntable()
    {
        this.mShowAni = false;
        if (actionFinish != null)
        {
            actionFinish(this.mNowIndex);
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void OnUpdate()
    {

        if (this.mShowAni)
        {
            if (Time.realtimeSinceStartup - mLastTurntableTime >= this.mSpaceTime)
            {
                mLastTurntableTime = Time.realtimeSinceStartup;
                this.mTurntableCount--;
                // The slot wraps at 10, and since each spin starts at slot 0 the landing slot is
                // the step count modulo 10, so 33 steps stop on slot 3.
                this.mNowIndex = (this.mNowIndex + 1) % 10;

                if (actionPosition != null)
                {
                    actionPosition(this.mTrSelect, this.mNowIndex);
                }

                // The count reaches zero exactly once per spin, because it starts positive and
                // drops by one per step.
                if (this.mTurntableCount == 0)  //结束
                {
                    this.EndTurntable();
                }

            }
        }

    }

   
   
    protected bool mShowAni;

    protected float mLastTurntableTime;

    protected int mTurntableCount;

    protected int mNowIndex;

    protected float mSpaceTime;
    #endregion
}


public class FamTurntableWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabCount;

    [SerializeField]
    private Transform mTrSelect1;

    [SerializeField]
    private Transform mTrSelect2;

    [SerializeField]
    private Transform mTrData;

    [SerializeField]
    private Transform mTrBtn;

    //数据
    private List<FinalItemUI> mListItem = new List<FinalItemUI>();
    //转动UI
    private FamTurntableUI mTurntableUI1;
    private FamTurntableUI mTurntableUI2;

    protected override void OnInitWindow()
    {
        var list = LoaderManager.Instance.GetAllConfigData<FamTurntableData>();

        for (int i = 0; i < list.Count; i++)
        {
            // Items are placed only at children named pos0, pos1 and so on that exist;
            // UpdatePositon and EndTurntable index this list by slot number, so it needs ten
            // entries.
            var tr = this.mTrData.Find("pos" + i);
            if (tr != null)
            {
                var ui = LoaderManager.Instance.GetUIPrefab("FinalItemUI").GetComponent<FinalItemUI>();
                Utils.SetTransParent(ui.gameObject, tr);
                ui.transform.localScale = Vector3.one * 1.3f;
                var iteminfo = ItemInfo.NewItemInfo(list[i].itemid, list[i].count, list[i].quality);
                if (iteminfo is EquipItemInfo)
                {
                    (iteminfo as EquipItemInfo).ClearEquipInfo();
                }
                ui.SetFinalItemUI(iteminfo, true);
                this.mListItem.Add(ui);
            }
        }

        this.mTurntableUI1 = new FamTurntableUI(0, this.mTrSelect1, this.UpdatePositon, this.EndTurntable);
        this.mTurntableUI2 = new FamTurntableUI(1, this.mTrSelect2, this.UpdatePositon, this.EndTurntable);
    }

    protected override void OnOpenWindow()
    {
        // Both selectors start hidden, and a selector appears once its spin starts.
        Utils.SetActive(this.mTrSelect1, false);
        Utils.SetActive(this.mTrSelect2, false);
        this.mShowCount = 0;
        Utils.SetGrey(this.mTrBtn, false);
        this.UpdateCost();
    }

    public void OnClickClose()
    {
        if (!this.isShowAin)
        {
            UIManager.Instance.CloseWindow<FamTurntableWindow>();
        }

    }

    public void OnClickLuck()
    {
        if (!this.isShowAin)
        {
            // The stone is spent before the spin starts; with none left, a notice is shown
            // instead.
            if (BagManager.GetInst().RemoveItemByConfigId(BagManager.miJingStone, 1))
            {
                this.UpdateCost();
                this.StartTurntable();
            }
            else
            {
                GameNotice.ShowNotcie(99);
            }
        }
    }

    //开始转盘
    protected void StartTurntable()
    {
        Utils.SetGrey(this.mTrBtn, true);
        // mShowCount counts the running selectors; the second selector starts only if a roll under
        // NumberConst.TENTHOUSAND falls below the player's double-spin probability, and its marker
        // is hidden otherwise.
        this.mShowCount = 1;
        this.mTurntableUI1.StartTurntable();

        if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.famTurntableDoubelRate, SpecPropertyParamType.probability))
        {
            this.mShowCount++;
            this.mTurntableUI2.StartTurntable();
        }
        else
        {
            Utils.SetActive(this.mTrSelect2, false);
        }

        AudioSourceManager.Instance.PlaySound("zhuanpan");
    }

    //更新位置
    protected void UpdatePositon(Transform _tr, int _idx)
    {
        _tr.position = this.mListItem[_idx].transform.position;
    }

    //一个转盘结束
    protected void EndTurntable(int _idx)
    {
        this.mListItem[_idx].ShowEffect("Effect/Ui/eff_UI020");
        AudioSourceManager.Instance.PlaySound("growsuccess");
        //发放物品
        var config = LoaderManager.Instance.GetConfigData<FamTurntableData>(_idx + 1);

        if (config != null)
        {
            var count = (int)config.addCount;

            // Luck is read as a chance out of 1000, so Luck 50 doubles the count 5 percent of the
            // time; when the double service is also active the count is multiplied by 4, e.g. an
            // addCount of 10 becomes 40.
            if (UnityEngine.Random.Range(0, 1000) < PlayerInfo.instance.GetProperty(PropertyType.Luck))
            {
                count *= 2;
                UIManager.Instance.OpenWindow<ResourcesAchieveWindow>().ShowAchieve("", LanguageManager.Instance.GetLanguage(96), int.MaxValue, ItemQualityType.Green);
            }

            if(IapManager.GetInst().isDoubleSer)
            {
                count *= 2;
            }

            BagManager.GetInst().AddItem(config.itemid, count, true, (int)config.addQuality);
        }

        this.mShowCount--;

        // The button is ungreyed only after the last running selector has finished.
        if (!this.isShowAin)
        {
            Utils.SetGrey(this.mTrBtn, false);
        }
    }

    protected void UpdateCost()
    {
        var requireCount = 1;
        var nowCount = BagManager.GetInst().GetItemCount(BagManager.miJingStone);
        mLabCount.text = requireCount + "/" + nowCount;
        mLabCount.color = requireCount > nowCount ? Color.red : Color.white;
    }


    protected bool isShowAin
    {
        get
        {
            return this.mShowCount > 0;
        }
    }

    private int mShowCount;

    protected override void OnUpdate()
    {
        // Both selectors are ticked every frame; one that is not spinning does nothing.
        this.mTurntableUI1.OnUpdate();
        this.mTurntableUI2.OnUpdate();
    }
}
