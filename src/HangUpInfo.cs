/*
 * Wraps one idle-zone config row together with its reward, and derives the values that depend on
 * the player, such as the turn length after reductions and whether the zone is unlocked.
 */
using UnityEngine;

public class HangUpInfo
{
    HangUpData mHangUpData;
    public RewardInfo reward;

    public HangUpInfo(HangUpData _data)
    {
        mHangUpData = _data;
        reward = RewardInfo.NewRewardInfo(_data.rewardID);
    }

    public string name
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(mHangUpData.nameLanId);
        }
    }
    public int configID
    {
        get
        {
            return mHangUpData.id;
        }
    }
    public int cd
    {
        get
        {
            // Turn length in seconds is the configured protectCD minus the player's hangupSubTime
            // reduction; for example, 60 minus 15 gives 45.
            return ((int)mHangUpData.protectCD - PlayerInfo.instance.GetParam(SpecPropertyType.hangupSubTime, SpecPropertyParamType.intParam));
        }
    }
    public int openLevel
    {
        get
        {
            return mHangUpData.openLevel;
        }
    }
    public bool isOpen
    {
        get
        {
            // A zone counts as unlocked once the player's highest floor reaches its openLevel.
            return openLevel <= PlayerInfo.instance.highestFloor;
        }
    }
}
