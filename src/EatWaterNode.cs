/*
 * Drinks from an MPWell in one step, adds one to the mpFountain achievement count and reports
 * Success.
 */
using UnityEngine;

public class EatWaterNode : PerformNode
{
    private Actor actor;
    private MPWell mpWell;

    public void SetWater(Actor _actor, MPWell _mpWell)
    {
        actor = _actor;
        mpWell = _mpWell;
    }

    protected override ActionResult OnExcute()
    {
        mpWell.Drinking();
        EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.mpFountain, 1, AchievementUpdateType.add, 0);
        return ActionResult.Success;
    }

    public override void ResetData()
    {
        base.ResetData();

        actor = null;
        mpWell = null;
    }
}
