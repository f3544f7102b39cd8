/*
 * Lets the player pick how many of a stacked item to act on, from 1 up to the stack size, and
 * shows the matching total price. OpenNumberInput must run first because every other path reads
 * mItemInfo, and OnClickOk hands the chosen count to the caller's callback.
 */
using System;
using UnityEngine;

public class NumberInputWindow : MyWindow
{
    [SerializeField]
    private GameObject mGoAdd;

    [SerializeField]
    private GameObject mGoSub;

    [SerializeField]
    private UIInput mInputNum;

    [SerializeField]
    private UILabel mLabGold;

    protected ItemInfo mItemInfo;
    protected Action<ItemInfo, int> actionCallBack;
    private int mNowCount;

    protected override void OnInitWindow()
    {
        // Holding a button repeats its handler, and each call adds or subtracts the count that
        // LongPressHelper passes in.
        LongPressHelper.Get(mGoAdd, OnClickIncreaseBtn, _minSpace: 0.1f, _maxSpace: 0.1f);
        LongPressHelper.Get(mGoSub, OnClickDecreaseBtn, _minSpace: 0.1f, _maxSpace: 0.1f);
    }

    public void OpenNumberInput(ItemInfo _item,Action<ItemInfo,int> _callback)
    {
        mItemInfo = _item;
        actionCallBack = _callback;
        mNowCount = mItemInfo.count;
        UpdateCount();
    }

    protected void UpdateCount()
    {
        // Example: a stack of 5 priced 20 with mNowCount 7 clamps to 5 and shows 100.
        mNowCount = Mathf.Clamp(mNowCount, 1, mItemInfo.count);
        mInputNum.value = mNowCount.ToString();
        mLabGold.text = (mItemInfo.price * mNowCount).ToString();
    }

    protected void OnClickIncreaseBtn(GameObject _go, int _count)
    {
        AudioSourceManager.Instance.PlaySound("click");
        mNowCount += _count;
        UpdateCount();
    }

    protected void OnClickDecreaseBtn(GameObject _go, int _count)
    {
        AudioSourceManager.Instance.PlaySound("click");
        mNowCount -= _count;
        UpdateCount();
    }
    public void OnInputChange()
    {
        if (!string.IsNullOrEmpty(mInputNum.value))
        {
            // A failed parse sets mNowCount to 0, which the clamp in UpdateCount raises to 1.
            int.TryParse(mInputNum.value, out mNowCount);
            UpdateCount();
        }
    }
    public void OnClickOk()
    {
        UIManager.Instance.CloseWindow<NumberInputWindow>();
        if(actionCallBack!=null)
        {
            actionCallBack(mItemInfo, mNowCount);
        }
    }
    public void OnClickCancel()
    {
        UIManager.Instance.CloseWindow<NumberInputWindow>();
    }
}
