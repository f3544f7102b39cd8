/*
 * Adds up MP spent by the player and fails once the total reaches challengeParam. The running
 * total starts from challengeLevelInfo.curParam and is written back there after each loss.
 */
using System;

/// <summary>
/// 挑战MP损失条件，损失大于设定值为失败
/// </summary>
public class MpCondition : ChallengeCondition
{

    private int mp;

    public override void Active()
    {
        base.Active();
        mp = challengeLevelInfo.curParam;
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    void OnPlayerAttrChange(EventArgs _e)
    {
        var _args = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (_args == null)
            return;

        PropertyName _name = _args.param2.propertyName;
        if (_name == PropertyName.Mp)
        {
            // Only decreases count, so restoring MP does not lower the total. With challengeParam
            // 6, spending 2 and then 4 fails on the second spend.
            if (_args.param2.intdelta < 0)
            {
                mp += -_args.param2.intdelta;
                challengeLevelInfo.curParam = mp;
                if (mp >= challengeLevelInfo.challengeParam)
                {
                    FailNotif();
                }
            }
        }
    }

}
