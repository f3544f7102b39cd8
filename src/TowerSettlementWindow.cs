/*
 * Shows the end-of-run tower summary. Open shows the window and stores a close callback. On open,
 * the floor node shows the current and best tower levels. Closing ends the tower run through
 * PlayerInfo and then invokes the stored callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 爬塔结算界面
/// </summary>
public class TowerSettlementWindow : MyWindow
{
    #region  参数
    [SerializeField]
    private Transform mTrData;
    #endregion

    Action _close;

    protected override void OnInitWindow()
    {
        // Expects a child named "floor" under mTrData.
        mNodeFloor = new SettlementNode(mTrData.Find("floor"));
    }

    #region  属性相关
    protected override void OnOpenWindow() {
        mNodeFloor.SetSettlement(PlayerInfo.instance.towerLevel, PlayerInfo.instance.towerMaxLevel);
    }
    #endregion

    #region  点击按钮
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<TowerSettlementWindow>();
		// The tower run is ended before the callback runs, so the callback sees the ended state.
		PlayerInfo.instance.OnEndTower();
		if(_close != null){
			_close();
		}
    }
	#endregion
	
	#region 接口
	public static void Open(Action _close){
		var window = UIManager.Instance.OpenWindow<TowerSettlementWindow>();
		window._close = _close;
    }
    #endregion
    
    #region 结算
    private SettlementNode mNodeFloor;
    #endregion
}
