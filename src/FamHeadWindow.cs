/*
 * Top-right HUD for the family area run, showing round, torch, compass and point counters, with
 * system, community and escape buttons. The counters are filled on open, then updated from
 * PlayerAttribute and FamAttribute events, and each handler touches only the label whose property
 * changed. The right anchor is pulled in on very wide screens and rechecked on every resize until
 * that handler is removed when events are unregistered.
 */
using UnityEngine;

public class FamHeadWindow : MyWindow
{
    [SerializeField]
    private UIWidget mWidgetTopRight;

    [SerializeField]
    private UILabel mLabRound;

    [SerializeField]
    private UILabel mLabHuoju;

    [SerializeField]
    private UILabel mLabLuoPan;

    [SerializeField]
    private UILabel mLabPoint;

    protected override void OnInitWindow()
    {
        this.mbGuideLayerWnd = true;
        this.mbLockDepth = true;
    }

    protected override void OnOpenWindow()
    {
        this.mLabRound.text = PlayerInfo.instance.secreAreaRound.ToString();
        this.mLabHuoju.text = PlayerInfo.instance.torchRound.ToString();
        this.mLabLuoPan.text = PlayerInfo.instance.compassCount.ToString();
        this.mLabPoint.text = FamManager.GetInst().nowPoint.ToString();
        this.RefreshTopPos();
    }

    #region 事件处理

    protected override void OnRegisterEvent()
    {
        this.RegisterEvent(GeneratorType.PlayerAttribute, new System.Action<System.EventArgs>(this.OnPlayerAttrChange));
        this.RegisterEvent(GeneratorType.FamAttribute, new System.Action<System.EventArgs>(this.OnFamAttributeChange));
        UICamera.onScreenResize += this.OnScreenSizeChanged;
    }

    protected override void OnUnRegisterEvent()
    {
        UICamera.onScreenResize -= this.OnScreenSizeChanged;
    }

    protected void OnScreenSizeChanged()
    {
        this.RefreshTopPos();
    }

    protected void RefreshTopPos()
    {
        var size = NGUITools.screenSize;
        // Screens wider than 2.1 times their height count as wide: 2436 by 1125 gives 2436 >
        // 2362.5, so the anchor moves in by iponeXSpace, while 1920 by 1080 gives 1920 < 2268 and
        // keeps 0.
        var isbig = size.x > 2.1f * size.y;

        this.mWidgetTopRight.rightAnchor.absolute = isbig ? -UIManager.iponeXSpace : 0;
    }
    #endregion

    #region 按钮相应


    public void OnClickOpenSystem()
    {
        UIManager.Instance.OpenWindow<SystemWindow>();
    }

    public void OnClickCommunity()
    {
        GameUtils.LoginKtPlay();
    }

    public void OnClickEscape()
    {
        // Escaping asks for confirmation, then shows the settlement window, and returns to town
        // only when that window is closed.
        GameNotice.ShowConfrimWindow(103, (a) =>
        {
            FamSettlementWindow.Open(() =>
            {
                PlayerStage.Instance.ToTownScene(false);
            });
        });
    }
    #endregion

    #region 数值更新

    private void OnPlayerAttrChange(System.EventArgs _e)
    {
        var e = _e as EventArgs<PlayerInfo, PropertyValueParam>;

        if (e == null)
        {
            return;
        }

        var p = e.param2;

        // Property changes other than these three are ignored.
        switch (p.propertyName)
        {
            case PropertyName.TorchRound:
                this.mLabHuoju.text = PlayerInfo.instance.torchRound.ToString();
                break;
            case PropertyName.SecreAreaRound:
                this.mLabRound.text = PlayerInfo.instance.secreAreaRound.ToString();
                break;
            case PropertyName.CompassCount:
                this.mLabLuoPan.text = PlayerInfo.instance.compassCount.ToString();
                break;
        }

    }

    private void OnFamAttributeChange(System.EventArgs _e)
    {
        var e = _e as EventArgs<FamAttributeType>;

        if (e == null)
        {
            return;
        }

        var p = e.param1;

        // Only the current point total is shown here; other family attributes are ignored.
        if (p == FamAttributeType.nowpoint)
        {
            this.mLabPoint.text = FamManager.GetInst().nowPoint.ToString();
        }
    }
    #endregion
}
