/*
 * Runs the tower-point exchange shop. OpenShop gathers the exchange entries of the given shop and
 * of every lower shop id down to 5. It passes them to the scroll view and selects the first one.
 * OnInitWindow connects each item the scroll view builds back to this window: clicks go to
 * OnClickChooseItem, and each item asks funIsSelect whether it holds the current selection.
 * RefreshShopItem draws the selected entry's item details and discounted cost, and runs again
 * whenever tower points change. OnClickExchange charges that same discounted cost and adds one of
 * the item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 爬塔兑换界面
/// </summary>
public class TowerExchangeWindow : MyWindow
{
    #region  参数
    [SerializeField]
    private UILabel mLabLevel;      //层级
    [SerializeField]
    private UILabel mLabPoint;      //爬塔积分
    [SerializeField]
    private UISprite mSprIcon;      //物品icon
    [SerializeField]
    private UILabel mLabName;       //物品名称
    [SerializeField]
    private UILabel mLabDes;        //描述
    [SerializeField]
    private UILabel mLabType;       //类型
    [SerializeField]
    private UILabel mLabCost;       //花费
    [SerializeField]
    private BetterScrollView mScroll;       //圆盘 
    /// <summary>
    /// Item UIs handed over by the scroll view once it has built them; OnClickChooseItem walks this
    /// list so every item redraws its selection mark.
    /// </summary>
    private List<TowerExchangeItemUI> mListTowerExcnageItemUI = new List<TowerExchangeItemUI>();

    private TowerShopData mTowerShopData;         //爬塔商店数据
    /// <summary>
    /// The entry shown in the detail panel, read by RefreshShopItem, OnClickExchange and every
    /// item's funIsSelect check.
    /// </summary>
    private TowerExchangeData mTowerExchangeData; //当前需要兑换的数据
    #endregion

    #region  注册事件
    protected override void OnInitWindow()
    {
        // Fires when the scroll view finishes creating its item objects; the list is cleared first
        // so only the items of the latest build are kept and wired.
        mScroll.OnScrollInitFinish = (_list) =>
        {
            mListTowerExcnageItemUI.Clear();
            for (int i = 0; i < _list.size; i++)
            {
                var ui = _list[i] as TowerExchangeItemUI;
                if (ui != null)
                {
                    ui.actionChooseItem = OnClickChooseItem;
                    // Compares by reference, so an item counts as selected only when it holds the
                    // very same config object as mTowerExchangeData.
                    ui.funIsSelect = (a) =>
                    {
                        return a == mTowerExchangeData;
                    };
                    mListTowerExcnageItemUI.Add(ui);
                }
            }
        };
    }
    
    protected override void OnRegisterEvent() {
        //注册玩家属性的改变
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }
    #endregion

    #region
    /// <summary>
    /// 打开商店
    /// </summary>
    /// <param name="_data"></param>
    public void OpenShop(TowerShopData _data) {
        mTowerShopData = _data;
        mLabLevel.text = _data.name;          //刷新标题
        var list = new List<TowerExchangeData>();      //创建列表
        for (int i = 0; i < _data.itemCount; i++)
        {
            //获取到data
            var configdata = LoaderManager.Instance.GetConfigData<TowerExchangeData>(_data.id * 100 + i);
            if (configdata != null)
            {
                list.Add(configdata);
            }
        }
        //把其他的层数加进去
        for (int i = _data.id - 1; i >= 5; i--) {
            //获取爬塔商店信息
            var towerShopData = LoaderManager.Instance.GetConfigData<TowerShopData>(i);
            if (towerShopData != null) {
                //循环获取商品信息
                for (int a = 0; a < towerShopData.itemCount; a++) {
                    var configdata = LoaderManager.Instance.GetConfigData<TowerExchangeData>(towerShopData.id * 100 + a);
                    if (configdata != null)
                    {
                        list.Add(configdata);
                    }
                }
            }
        }
        // The first entry, which comes from the current shop when it has any, becomes the
        // selection; with an empty list the earlier value of mTowerExchangeData stays.
        if (list.Count > 0)
        {
            mTowerExchangeData = list[0];
        }
        //赋值
        mScroll.ClearData();        
        mScroll.AddItemList(list);                                  //设置数据
        mScroll.ResetPosition();                                   //重置滚动区域
        // Called after the selection is reset so the detail panel matches the new list.
        RefreshShopItem();
    }
    /// <summary>
    /// 刷新商店界面显示
    /// </summary>
    protected void RefreshShopItem() {
        // With nothing selected the labels keep whatever they showed before.
        if (mTowerExchangeData == null) {
            return;
        }
        //获取道具信息
        var baseItemData = LoaderManager.Instance.GetConfigData<BagItemData>(mTowerExchangeData.itemId);
        if (baseItemData != null) {
            mSprIcon.spriteName = baseItemData.icon;
            mLabName.text = LanguageManager.Instance.GetLanguage(baseItemData.nameLid);
            mLabType.text = GameUtils.GetWeaponProficiencyName(baseItemData.level) + " " + LanguageManager.Instance.GetItemSubTypeName((ItemSubType)baseItemData.itemSubType);
            mLabDes.text = LanguageManager.Instance.GetLanguage(865, LanguageManager.Instance.GetLanguage(baseItemData.nameLid));
            //花费值
            int needValue = (int)(mTowerExchangeData.proCostPoint * (100 - PlayerInfo.instance.GetParam(SpecPropertyType.towerShopCost, SpecPropertyParamType.intParam)) / 100);
            mLabCost.text = needValue.ToString();
            // Red marks a cost the player's current tower points cannot cover.
            mLabCost.color = PlayerInfo.instance.towerPoint >= needValue ? Color.white : Color.red;
            mLabPoint.text = PlayerInfo.instance.towerPoint.ToString();
        }
    }
    /// <summary>
    /// 点击选择道具
    /// </summary>
    /// <param name="_tedata"></param>
    protected void OnClickChooseItem(TowerExchangeData _tedata) {
        // Clicking the entry that is already selected does nothing.
        if (mTowerExchangeData != _tedata) {
            mTowerExchangeData = _tedata;
            RefreshShopItem();
            // Every item re-runs its funIsSelect check, so the old highlight clears and the new
            // one shows.
            for (int i = 0; i < mListTowerExcnageItemUI.Count; i++) {
                mListTowerExcnageItemUI[i].RefreshSelect();
            }
        }
    }

    #endregion

    #region  属性相关
    /// <summary>
    /// 玩家属性改变
    /// </summary>
    /// <param name="_e"></param>
    private void OnPlayerAttrChange(EventArgs _e)
    {
        // Events whose payload is not this PlayerInfo/PropertyValueParam pair are ignored.
        EventArgs<PlayerInfo, PropertyValueParam> e = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (e == null)
        {
            return;
        }
        var param = e.param2;
        PropertyName proName = param.propertyName;
        // Only tower point changes matter here, since the point label and the cost colour depend
        // on them.
        if (proName == PropertyName.TowerPoint) {
            RefreshShopItem();
        }
    }
    #endregion

    #region  点击按钮
    /// <summary>
    /// 点击关闭界面
    /// </summary>
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<TowerExchangeWindow>();
    }
    /// <summary>
    /// 点击兑换
    /// </summary>
    public void OnClickExchange() {
        // Entries with no selection or a cost of zero or less cannot be exchanged.
        if(mTowerExchangeData != null && mTowerExchangeData.proCostPoint > 0) {
            //花费值
            int needValue = (int)(mTowerExchangeData.proCostPoint * (100 - PlayerInfo.instance.GetParam(SpecPropertyType.towerShopCost, SpecPropertyParamType.intParam)) / 100);
            if (PlayerInfo.instance.towerPoint >= needValue) {
                // Points are deducted before the single item is added to the bag.
                PlayerInfo.instance.towerPoint -= needValue;
                //增加道具
                BagManager.GetInst().AddItem(mTowerExchangeData.itemId, 1);
            } else {
                // Shown when tower points are below the discounted cost; nothing is deducted.
                GameNotice.ShowNotcie(177);
            }
        }
    }
    /// <summary>
    /// 点击tips按键
    /// </summary>
    public void OnClickTips() {
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(867, 868);
    }
    /// <summary>
    /// 下一层点击tips按钮
    /// </summary>
    public void OnClickNextTips() {
        AudioSourceManager.Instance.PlaySound("click");
        if (mTowerShopData != null) {
            //获取下一层的数据
            var data = LoaderManager.Instance.GetConfigData<TowerShopData>(mTowerShopData.id + 1);
            if (data != null) {
                UIManager.Instance.OpenWindow<TextWindow>().ShowTips(LanguageManager.Instance.GetLanguage(869, data.towerLevel.ToString(), data.name));
            }
        }
    }
    #endregion

}
