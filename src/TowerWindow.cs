/*
 * Drives the tower entry screen: shows the best tower level, the gold cost and the chosen starting
 * floor. The start floor is picked through TowerChooseWindow. A challenge checks handbook
 * progress, the lock state and gold before charging gold and starting the climb. Other buttons
 * open tips, the ranking, or the exchange shop with ShopManager's shop data.
 */
using UnityEngine;

/// <summary>
/// 爬塔界面
/// </summary>
public class TowerWindow : MyWindow
{
    #region  参数
    [SerializeField]
    private UILabel mLabTower;          //爬塔数量
    [SerializeField]
    private UILabel mLabCost;           //挑战花费
    [SerializeField]
    private UILabel mLabStartLevel;     //起始层数
    #endregion

    int mStartFloor;

    #region  属性相关
    protected override void OnOpenWindow()
    {
        mLabTower.text = PlayerInfo.instance.towerMaxLevel.ToString();
        mLabCost.text = PlayerInfo.instance.towerCostGold.ToString();
        //爬塔起始层数
        mStartFloor = Mathf.Max(1, PlayerInfo.instance.towerMaxLevel - 10);
        mLabStartLevel.text = mStartFloor.ToString();
    }
    #endregion

    #region  点击按钮
    /// <summary>
    /// 点击开始挑战
    /// </summary>
    public void OnClickChanllge() {
        // Requires more than five handbook entries and handbook 23 to be opened; otherwise notice
        // 221 is shown and nothing is charged.
        if (HandbookManager.GetInst().GetHandBookCount() <= 5 || !HandbookManager.GetInst().HasOpenHandBook(23)) {
            GameNotice.ShowNotcie(221);
            return;
        }
        if (PlayerStage.Instance.player.lockThing) {
            GameNotice.ShowNotcie(195);
            return;
        }
        // Gold is deducted before the climb starts; with too little gold, notice 8 is shown
        // instead.
        if (PlayerInfo.instance.gold >= PlayerInfo.instance.towerCostGold) {
            PlayerInfo.instance.gold -= PlayerInfo.instance.towerCostGold;
            // A start floor above the best level minus ten is pulled back down: a chosen 20 with a
            // best of 25 becomes 15; lower choices are kept.
            if (mStartFloor > PlayerInfo.instance.towerMaxLevel - 10)
            {
                mStartFloor = Mathf.Max(1, PlayerInfo.instance.towerMaxLevel - 10);
            }
            GameUtils.ToClimbingTower(mStartFloor);
        }
        else
        {
            GameNotice.ShowNotcie(8);
        }
    }
    /// <summary>
    /// 点击选择层数
    /// </summary>
    public void OnClickChooseStartFloor() {
        // The chooser's callback overwrites the start floor and its label; the limit is checked
        // again in OnClickChanllge.
        UIManager.Instance.OpenWindow<TowerChooseWindow>().OpenTowerStartFloor(mStartFloor, (a) =>
        {
            mStartFloor = a;
            mLabStartLevel.text = mStartFloor.ToString();
        });
    }
    /// <summary>
    /// 点击tips
    /// </summary>
    public void OnClickTips() {
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(849, 850);
    }
    /// <summary>
    /// 关闭窗口
    /// </summary>
    public void OnClickClose() {
        UIManager.Instance.CloseWindow<TowerWindow>();
    }
    /// <summary>
    /// 点击排行榜按钮
    /// </summary>
    public void OnClickRank() {
        RankManager.GetInst().OpenRank(ServerRankType.tower);
    }

    /// <summary>
    /// 点击商店按钮
    /// </summary>
    public void OnClickExchange() {
        // With no shop data from ShopManager, notice 183 is shown instead of opening the shop.
        TowerShopData shopData = ShopManager.GetInst().GetTowerShopData();
        if (shopData != null) {
            UIManager.Instance.OpenWindow<TowerExchangeWindow>().OpenShop(shopData);
        } else {
            GameNotice.ShowNotcie(183);
        }
    }
    #endregion
}
