/*
 * Consumes a buff pickup in one run. Each id in buff.buffId is added to the actor as a single
 * stack, and the pickup is used. The main window effect plays if that window is found, and the
 * buffnum achievement rises by one.
 */
using UnityEngine;

public class EatBuffNode : PerformNode
{
    private Actor actor;
    private Buff buff;

    public void SetBuffInfo(Actor _actor, Buff _buff)
    {
        actor = _actor;
        buff = _buff;
    }

    protected override ActionResult OnExcute()
    {
        for (int i = 0; i < buff.buffId.Length; i++)
        {
            actor.AddBuff(null, buff.buffId[i], null, 1);
        }

        buff.UseBuff();

        MainWindow window = UIManager.Instance.FindWindow<MainWindow>();
        if (window != null)
        {
            window.ShowEffect();
        }

        EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.buffnum, 1, AchievementUpdateType.add, 0);

        return ActionResult.Success;
    }

    public override void ResetData()
    {
        base.ResetData();

        actor = null;
        buff = null;
    }
}
