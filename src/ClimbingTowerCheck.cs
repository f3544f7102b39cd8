/// <summary> 爬塔回合检查类 </summary>
public class ClimbingTowerCheck : RoundCheck
{
    public override bool Check()
    {
        if (player.isDie || PlayerInfo.instance.isDrop)
        {
            OpenDeathWindow();
            return false;
        }

        return true;
    }

    void OpenDeathWindow()
    {
        // The settlement callback resets the player to the stand animation, then returns to town
        // with the drop flag.
        TowerSettlementWindow.Open(()=> { player.PlayAnimation(player.moveDir, "stand");PlayerStage.Instance.ToTownScene(PlayerInfo.instance.isDrop); });
    }
}
