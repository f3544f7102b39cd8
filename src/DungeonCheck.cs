/// <summary> 水晶幻境回合检查 </summary>
public class DungeonCheck : RoundCheck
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
        IapManager.GetInst().OnCheckRobot (false);
        StageType curStageType=    Stage.GetCurStageType();
        // Once revives are used up, only the death-penalty path remains; otherwise an item can be
        // spent to revive.
        if (PlayerInfo.instance.nowRevivedCount >= PlayerInfo.instance.maxRevivedCount)
        {
                GameNotice.ShowConfrimWindow(83, (a) => {
                    // The penalty is applied first. The dialog's callback then goes to town and
                    // refills hp to max.
                    GameUtils.OnDeathPenalty(true);
                    Utils.OpenDailog(10000, null, () => {
                        
                        PlayerStage.Instance.ToTownScene(PlayerInfo.instance.isDrop);
                        PlayerInfo.instance.lastHp = (ProtectInt)player.maxHp;
                        PlayerInfo.instance.hp = player.maxHp;
                        });
                });
        }
        else
        {
            // The prompt shows death gold, death exp and revives left, e.g. max 3 with 1 used
            // shows 2.
            GameNotice.ShowConfrimWindow(26, (a) =>{
                    // With none of item 10 in the bag, a notice shows and the gold shop opens with
                    // OpenDeathWindow as its callback, so the prompt can return.
                    if (BagManager.GetInst().GetItemCount(10) == 0)
                    {
                        GameNotice.ShowNotcie(38);
                        UIManager.Instance.OpenWindow<ShopWindow>().SetShowPage(ShopType.goldShop, ()=>{ OpenDeathWindow(); });
                    }
                    else
                    {
                        BagManager.GetInst().RemoveItemByConfigId(10);
                        PlayerInfo.instance.lastHp = (ProtectInt)player.maxHp;
                        PlayerInfo.instance.hp = player.maxHp;
                        // reviveMp adds a percentage of maxMp, e.g. maxMp 200 and reviveMp 25 add
                        // 200*25/100 = 50 mp.
                        var reviveMp = PlayerInfo.instance.GetParam(SpecPropertyType.reviveMp, SpecPropertyParamType.intParam);
                        if (reviveMp > 0)
                        {
                            PlayerInfo.instance.mp += PlayerInfo.instance.maxMp * reviveMp / 100;
                        }
                        player.PlayAnimation(player.moveDir, "stand");
                        player.OnResurgence();
                        AudioSourceManager.Instance.PlaySound("relive");
                        // The count limits later prompts. SetRound then gives the turn back to the
                        // player when the stage is a DungeonStage.
                        PlayerInfo.instance.nowRevivedCount++;
                        DungeonStage curStage = Stage.GetStage<DungeonStage>();
                        if (curStage != null)
                        {
                            curStage.SetRound(RoundType.OneselfRound);
                        }
                    }
            }, (a)=> {
                // Declining applies the same penalty but goes to town with false instead of the
                // drop flag.
                GameUtils.OnDeathPenalty(true);
                Utils.OpenDailog(10000, null, () => {
                   
                   PlayerStage.Instance.ToTownScene(false);
                   PlayerInfo.instance.lastHp = (ProtectInt)player.maxHp;
                   PlayerInfo.instance.hp = player.maxHp;
                   });
            }, null, new object[]{PlayerInfo.instance.deathGold.ToString(), PlayerInfo.instance.deathExp.ToString(),
                (PlayerInfo.instance.maxRevivedCount - PlayerInfo.instance.nowRevivedCount).ToString() });
        }
    }
}
