/*
 * Click handlers for a notice window: close it through UIManager, or hand off to NativeUtils.
 */
using UnityEngine;

/// <summary>
/// 胜利之志即将开放窗口
/// </summary>
public class DraviLixWindow : MyWindow
{
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<DraviLixWindow>();
    }

    public void OnClickJionQQ()
    {
        NativeUtils.JoinQQGroup();
    }
}
