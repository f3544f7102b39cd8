/*
 * Lists every HeroData config in a scroll view of ModelItemUI entries, shows the fashion-stone
 * count, and lets the player pick an unlocked hero. The scroll view's init callback collects the
 * entries and hooks their choose action. Attribute events refresh every entry, and closing the
 * window recycles their previews.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ModelChooseWindow : MyWindow
{
    [SerializeField] private BetterScrollView mScrollView;
    [SerializeField] private UILabel mLabNowCount;
    protected List<ModelItemUI> mListModelItemUI = new List<ModelItemUI>();
    protected override void OnInitWindow()
    {
        // Rebuilt on each scroll init: entries that are not ModelItemUI are skipped, and each kept
        // entry reports its choice through OnClickChoose.
        mScrollView.OnScrollInitFinish = (_list) =>
        {
            mListModelItemUI.Clear();
            for (int i = 0; i < _list.size; i++)
            {
                ModelItemUI item = _list[i] as ModelItemUI;
                if (item != null)
                {
                    item.actionChoose = OnClickChoose;
                    mListModelItemUI.Add(item);
                }
            }
        };
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    protected override void OnOpenWindow()
    {
        List<HeroData> _list = LoaderManager.Instance.GetAllConfigData<HeroData>();
        // The data is cleared before adding, so reopening does not duplicate heroes.
        mScrollView.ClearData();
        mScrollView.AddItemList(_list);
        mScrollView.ResetPosition();
        RefreshCount();
    }

    protected override void OnCloseWindow()
    {
        for (int i = 0; i < mListModelItemUI.Count; i++)
        {
            mListModelItemUI[i].Recycle();
        }
    }

    protected void RefreshCount()
    {
        mLabNowCount.text = "" + BagManager.GetInst().GetItemCount(BagManager.fashionStone);
    }

    protected void OnClickChoose(HeroData _hdata)
    {
        // The window closes first. The hero id is written only when the current id is nonzero.
        UIManager.Instance.CloseWindow<ModelChooseWindow>();
        if (PlayerInfo.instance.heroID != 0)
        {
            PlayerInfo.instance.heroID = _hdata.id;
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ModelChooseWindow>();
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(886, 887);
    }
    void OnPlayerAttrChange(EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> _real = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (_real == null)
        {
            return;
        }
        PropertyName name = _real.param2.propertyName;
        switch (name)
        {
            // Any of these can change an entry's owned, current or cost state, so every entry and
            // the stone count are refreshed.
            case PropertyName.HeroID:
            case PropertyName.HeroFlag:
            case PropertyName.FashionStone:
                for (int i = 0; i < mListModelItemUI.Count; i++)
                {
                    mListModelItemUI[i].RefreshInfo();
                }
                RefreshCount();
                break;
        }
    }
}
