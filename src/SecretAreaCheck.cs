/// <summary> 秘境回合检查类 </summary>
public class SecretAreaCheck : RoundCheck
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
        // The secret-area settlement callback resets the stand animation, then goes to town with
        // the drop flag.
        FamSettlementWindow.Open(() => { player.PlayAnimation(player.moveDir, "stand"); PlayerStage.Instance.ToTownScene(PlayerInfo.instance.isDrop); });
    }
}
