/*
 * Challenge failure screen: plays a defeat sound on open, then either returns to town or restarts
 * the current scene, closing itself first in both cases.
 */
using UnityEngine;
/// <summary>
/// 挑战关卡失败界面
/// </summary>
public class ChallengeFailWindow : MyWindow
{
    protected override void OnOpenWindow()
    {
        AudioSourceManager.Instance.PlaySound("ch_lose" );
    }

    public void OnClickClose()
    {
        // 无尽地牢 从大厅进去 从大厅出来
        UIManager.Instance.CloseWindow<ChallengeFailWindow>();
        PlayerStage.Instance.ToTownScene();
    }
    public void OnClickAgain()
    {
        UIManager.Instance.CloseWindow<ChallengeFailWindow>();
        PlayerStage.Instance.RestartScene();
    }
}
