/*
 * Heads the in-tower screen: shows the current floor and tower points, and keeps the point label
 * in step with player attribute events. It also pulls the top-right widget inward on very wide
 * screens and lets the player leave the tower through a confirmation and the settlement window.
 */
using System;
using UnityEngine;

/// <summary>
/// 爬塔头部界面
/// </summary>
public class TowerHeadWindow : MyWindow
{
    #region  参数
    [SerializeField]
    private UIWidget mWidgetTopRight;       //右上角的按键
    [SerializeField]
    private UILabel mLabFloor;              //当前层数
    [SerializeField]
    private UILabel mLabPoint;              //积分信息
    
    #endregion

    protected override void OnInitWindow() {
        mbGuideLayerWnd = true;
        mbLockDepth = true;
    }

    /// <summary>
    /// 打开界面后刷新界面
    /// </summary>
    protected override void OnOpenWindow() {
        mLabFloor.text = PlayerInfo.instance.towerLevel.ToString();
        mLabPoint.text = PlayerInfo.instance.towerPoint.ToString();
        RefreshTopPos();
    }

    protected override void OnRegisterEvent() {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        // Subscribed here and removed in OnUnRegisterEvent; the two must stay paired so the
        // handler stops once the window is unregistered.
        UICamera.onScreenResize += OnScreenSizeChanged;
    }


    protected override void OnUnRegisterEvent() {
        UICamera.onScreenResize -= OnScreenSizeChanged;
    }

    protected void OnScreenSizeChanged() {
        RefreshTopPos();
    }

    /// <summary>
    /// 刷新右上角按钮的位置
    /// </summary>
    protected void RefreshTopPos()
    {
        Vector2 size = NGUITools.screenSize;
        // Screens wider than 2.1 times their height get the inset: 2436x1125 (about 2.17) moves
        // the anchor by -iponeXSpace, while 1920x1080 (about 1.78) keeps it at 0.
        bool needChange = size.x > 2.1f * size.y;
        mWidgetTopRight.rightAnchor.absolute = needChange ? -UIManager.iponeXSpace : 0;
    }

    #region  点击按钮
    /// <summary>
    /// 打开系统界面
    /// </summary>
    public void OnClickOpenSystem() {
        UIManager.Instance.OpenWindow<SystemWindow>();
    }
    /// <summary>
    /// 点击社区
    /// </summary>
    public void OnClickCommunity()
    {
        GameUtils.LoginKtPlay();
    }
    /// <summary>
    /// 点击逃离按钮
    /// </summary>
    public void OnClickEscape() {
        // After confirmation the settlement window opens with ToTownScene as its close callback,
        // so the scene change happens only when that window is closed.
        GameNotice.ShowConfrimWindow(149, (a) =>
        {
            TowerSettlementWindow.Open(()=> {
                PlayerStage.Instance.ToTownScene();
            });
        });
    }
    #endregion

    #region  玩家属性相关
    /// <summary>
    /// 玩家属性改变
    /// </summary>
    /// <param name="_e"></param>
    private void OnPlayerAttrChange(EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> e = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (e == null)
        {
            return;
        }
        var param = e.param2;
        PropertyName proName = param.propertyName;
        // Only the point label follows changes; the floor label is set just when the window opens.
        if (proName == PropertyName.TowerPoint) {
            mLabPoint.text = PlayerInfo.instance.towerPoint.ToString();
        }
    }
    #endregion
}
