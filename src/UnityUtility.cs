/*
 * Delays work by frames and shows configured notice windows. FrameAction collapses repeated
 * FireAction calls into one callback run a set number of frames later, through TimerManager.
 * FramesTimer.Start is a coroutine that waits a frame count or any YieldInstruction, then runs a
 * callback unless it was stopped or its owner is inactive. GameNotice looks up a GameNoticeData
 * entry by id, fills its text from the arguments and opens a notice or confirm window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class FrameAction
{    
    /// <summary>
    /// The callback gets this FrameAction, so it can read param.
    /// </summary>
    public Action<FrameAction> mianAction;
    public object param;
    /// <summary>
    /// Static, so every FrameAction uses the same delay.
    /// </summary>
    static public int waitFrame = 1;

    protected bool mbWaiting = false;
    public void FireAction()
    {
        if (null == mianAction)
            return;

        // Calls made while a timer is pending are dropped, so several calls during the wait give
        // one invocation.
        if (!mbWaiting)
        {
            mbWaiting = true;
            TimerManager.StartFramer(waitFrame, TimeMode.Once, () =>
            {
                mbWaiting = false;

                // Checked again because mianAction may be cleared during the wait.
                if (null != mianAction)
                    mianAction(this);
            });
        }
    }
}

public class FramesTimer
{
    /// <summary>
    /// Simply wait for exact number of frames and invoke callback.
    /// </summary>
    public static IEnumerator<YieldInstruction> Start(FramesTimer _timer, MonoBehaviour _owner, YieldInstruction _waitFor, System.Action _callback)
    {
        var f = _waitFor as WaitForFrames;
        if (f != null)
        {
            // With frames at zero or below nothing is yielded, and the callback check runs on the
            // first step.
            for (int i = 0; i < f.frames; i++)
                yield return null;
        }
        else
        {
            yield return _waitFor;
        }

        bool isValidCoroutineOwner = _owner && _owner.enabled && _owner.gameObject.activeSelf;
        // With no owner only stop gates the callback; with an owner it must be enabled and its
        // GameObject active itself.
        if (!_timer.stop && ((_owner == null) || isValidCoroutineOwner))
        {
            _callback();
        }
    }

    public bool stop = false;

    public class WaitForFrames : YieldInstruction
    {
        public int frames;

        public WaitForFrames(int _frames)
        {
            frames = _frames;
        }
    }
}

public class GameNotice
{
    public static bool showInPlayerWnd = false;
    //提示表(GameNoticeData)的id
    public const int notice9 = 9, notice29 = 29, notice30 = 30, notice47 = 47, notice51 = 51, notice53 = 53, notice70 = 70, notice71 = 71;
    public const int notice72 = 72, notice73 = 73, notice94 = 94, notice108 = 108, notice119 = 119, notice128 = 128, notice130 = 130, notice139 = 139;
    public const int notice140 = 140, notice146 = 146, notice148 = 148, notice174 = 174, notice175 = 175, notice188 = 188, notice189 = 189, notice204 = 204;
    //显示提示框
    static public void ShowNotcie(int _id, params string[] _param)
    {
        GameNoticeData data = LoaderManager.Instance.GetConfigData<GameNoticeData>(_id);
        if (null != data)
        {
            // The entries of _param fill the {0}, {1}… slots of data.info in order.
            var strShow = string.Format(data.info, _param);

            var noticewnd = UIManager.Instance.OpenWindow<NoticeWindow>(false);
            noticewnd.ShowNotcie(data, strShow);
        }
    }

    static public void ShowConfrimWindow(int noticeId, Action<object> confirmAC = null, Action<object> cancelAC = null, object actionParams = null, params object[] formatParams)
    {
        GameNoticeData data = LoaderManager.Instance.GetConfigData<GameNoticeData>(noticeId);
        // An unknown id logs an error and opens no window, while ShowNotcie just returns.
        if (null == data)
        {
            Debuger.LogError("ConfirmNotice Can not find Language ID: " + noticeId);
            return;
        }
        string info = string.Format(data.info, formatParams);

        var confirmWnd = UIManager.Instance.OpenWindow<ConfirmWindow>(false);
        confirmWnd.ShowConfirm(data, info, confirmAC, cancelAC, actionParams);
    }
}
