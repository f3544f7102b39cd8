/// <summary>
/// Grants Dodge after UseBlood and keeps it until roundParam rounds have started. Rounds are
/// counted in OnEnterRound and checked in OnExitRound, and another UseBlood restarts the count.
/// </summary>
public class YaoJiDaShiImpact : AbilityImpact {

    int curRound = 0;
    bool useBlood = false;
    public override void UseBlood(int _addhp)
    {
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Dodge, intParam * 100);
        useBlood = true;
        curRound = 0;
    }

    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        if (useBlood)
        {
            curRound++;
        }
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
        // With roundParam 2, the count reaches 1 and then 2 on entering rounds, and the bonus is
        // removed when the second round exits.
        if (useBlood && curRound >= roundParam)
        {
            curRound = 0;
            useBlood = false;
            mAbilityInfo.abilityPropertys.Clear();
        }
    }

    public override void ChangeScene()
    {
        mAbilityInfo.abilityPropertys.Clear();
    }
}
