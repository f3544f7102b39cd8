/*
 * A guide step that waits for the player to walk to one tile on a named floor. It shows only over
 * an unobstructed MainWindow on that floor. Showing it subscribes to the player's coordinate
 * changes and marks the target. Each move either completes the guide on arrival or refreshes the
 * guide window, whose highlighted direction button is recomputed from the player's current
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Logger = Debuger;

/// <summary>
/// 指导行走
/// 1. 显示范围图
/// 2. 界面上出现提示
/// 3. 显示指导箭头
/// 4. 走到位置时，指导完成，指导箭头消失，提示消失
/// </summary>
public class GuideWalkClick : GuideBase
{
    // param
    string mFloor; // 层
    int mLx; // 坐标
    int mLy; // 坐标
    bool mHasArrive;
    GuideWindow mGuideWindow;

    public GuideWalkClick(GuideData _data) :
        base(_data)
    {

    }

    protected override void InitParam()
    {
        // Expects "floor;x,y". If either part is missing, the coordinates stay as they were.
        string[] _mParam = param.Split(new[] { ';' });
        if (_mParam.Length >= 2)
        {
            mFloor = _mParam[0];
            List<int> _mIntList = Utils.GetIntListByComma(_mParam[1]);
            if (_mIntList.Count >= 2)
            {
                mLx = _mIntList[0];
                mLy = _mIntList[1];
            }
        }
        mHasArrive = false;
    }


    public override bool CanShow()
    {
        MyWindow _win = UIManager.Instance.FindWindow("MainWindow");
        return _win != null && !UIManager.Instance.HasTopperWnd(_win) && _win.hasOpen &&
            _win.openState == GuiOpenState.Opened && PlayerStage.Instance.tileMapName == mFloor;
    }

    public override Transform GetGuideTransform()
    {
        MyWindow _win = UIManager.Instance.FindWindow("MainWindow");
        if (_win == null)
        {
            return null;
        }

        if (PlayerStage.Instance.player == null)
        {
            return null;
        }

        int _mDir = GameUtils.GetMoveDir(PlayerStage.Instance.player.xPos, PlayerStage.Instance.player.yPos, mLx, mLy);
        // The button path is built from the move direction toward the target, so the highlighted
        // button changes as the player moves.
        Transform _mT = Utils.FindChildTrans(_win.transform, "op/btn" + _mDir);
        if (_mT == null)
        {
            Logger.Log("guide id = " + condigID + " can not path in " + mGuideData.wndName + " uipath = " + mGuideData.uiPath);
            return null;
        }
        return _mT;
    }

    public override bool CanFinsh()
    {
        return mHasArrive;
    }

    protected override void OnShow()
    {
        // OnFinish removes this handler, so each shown guide subscribes exactly once.
        PlayerStage.Instance.player.coordinateChange += OnPlayerCordinateChange;
        PlayerStage.Instance.ShowIndicator(mLx, mLy);
        mGuideWindow = UIManager.Instance.OpenWindow<GuideWindow>();
        mGuideWindow.OnRefreshGuide();
    }

    protected override void OnFinish()
    {
        PlayerStage.Instance.player.coordinateChange -= OnPlayerCordinateChange;
        PlayerStage.Instance.HideIndicator();
        UIManager.Instance.CloseWindow<GuideWindow>();
    }

    protected void OnPlayerCordinateChange(SceneObj _obj, int _x, int _y)
    {
        if (_obj.xPos == mLx && _obj.yPos == mLy)
        {
            // Arrival flips CanFinsh to true and asks the manager to re-evaluate guides.
            mHasArrive = true;
            GuideManager.GetInst().UpdateGuide();
        }
        else
        {
            if (mGuideWindow != null)
            {
                mGuideWindow.OnRefreshGuide();
            }
        }
    }

    public override bool CanClose()
    {
        return false;
    }
}
