/*
 * Adds up HP lost by the player and fails once the total reaches challengeParam. The running total
 * starts from challengeLevelInfo.curParam and is written back there after each loss, so progress
 * is shared through the level info.
 */
using System;

/// <summary>
/// 挑战HP损失条件，损失大于设定值为失败
/// </summary>
public class HpCondition : ChallengeCondition
{

    private int hp;

    public override void Active()
    {
        base.Active();
        // Starting from curParam continues any total already stored in the level info instead of
        // starting at zero.
        hp = challengeLevelInfo.curParam;
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    void OnPlayerAttrChange(EventArgs _e)
    {
        var _args = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (_args == null)
            return;

        PropertyName _name = _args.param2.propertyName;
        if(_name == PropertyName.Hp)
        {
            // Only decreases count; healing does not lower the total. With curParam 0 and
            // challengeParam 10, losses of 4 and then 6 reach 10 and fail on the second hit.
            if(_args.param2.intdelta < 0)
            {
                hp += -_args.param2.intdelta;
                challengeLevelInfo.curParam = hp;
                if (hp >= challengeLevelInfo.challengeParam)
                {
                    FailNotif();
                }
            }
        }
    }

}
