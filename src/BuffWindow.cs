/*
 * Read-only list of all the player's current buffs, filled on open only during combat with a
 * player present; otherwise it opens empty.
 */
using UnityEngine;
/// <summary>
/// buff 界面
/// </summary>
public class BuffWindow : MyWindow
{
    [SerializeField]
    private BetterScrollView mScroll;
    protected override void OnOpenWindow()
    {
        mScroll.ClearData();
        if (MainGame.Instance.isInCombat)
        {
            Player m_player = PlayerStage.Instance.player;
            if(m_player != null)
            mScroll.AddItemList<BuffImpact>(m_player.buffImpact);
        }
        mScroll.ResetPosition();
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<BuffWindow>();
    }
}
